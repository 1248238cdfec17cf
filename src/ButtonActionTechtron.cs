using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the techtron cost and the shortcut key name on the button when it starts.
/// </summary>
public class ButtonActionTechtron : MonoBehaviour
{
	public Text goTechtronText;
	public Text goShortcutText;
	public int TechtronRequired;
	public KeyCode keyboardShortcut;

	// Start is called before the first frame update
	void Start()
	{
		goTechtronText.text = TechtronRequired + "";
		goShortcutText.text = keyboardShortcut + "";
	}

	// Update is called once per frame
	void Update()
	{
	}
}
