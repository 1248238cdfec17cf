using UnityEngine;

/// <summary>
/// Behaviour attached to the knowledge button.
/// </summary>
public class ButtonKnowledge : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
