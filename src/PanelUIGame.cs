using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// Holds only the static Instance, which is set in Awake for other scripts.
/// </summary>
public class PanelUIGame : MonoBehaviour
{
	public static PanelUIGame Instance;



	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}


}
