using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the image for a clothing button.
/// </summary>
public class ButtonClothInventory : MonoBehaviour
{

	public Image texture;

	// Start is called before the first frame update
	void Start()
	{
		
	}

	void Setup(string name)
	{
	}

	// Update is called once per frame
	void Update()
	{
		
	}

}
