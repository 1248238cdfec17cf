/*
 * Small craft panel that starts hidden and opens or closes through its own toggle button; two
 * other buttons get fixed labels and call Engine.Main's purchase methods directly when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelRessourcesCraft : PanelBase
{
	public static PanelRessourcesCraft Instance;
	public GameObject goButtonOpenMe;
	public GameObject goButtonPlaceBomb;
	public GameObject goButtonRechargeEnergy;

	// Use this for initialization
	void Start () 
	{
		Instance = this;
		this.Hide();

		// GetComponentInChildren also searches the object itself, so the Button may sit on
		// goButtonOpenMe or below it.
		goButtonOpenMe.GetComponentInChildren<Button>().onClick.AddListener( delegate {
			this.Toggle();
		});

		goButtonPlaceBomb.GetComponentInChildren<Text>().text = "50";
		goButtonPlaceBomb.GetComponentInChildren<Button>().onClick.AddListener( delegate {

			Engine.Main.BuyBombByTechtron();
			
		});

		goButtonRechargeEnergy.GetComponentInChildren<Text>().text = "10";
		goButtonRechargeEnergy.GetComponentInChildren<Button>().onClick.AddListener( delegate {

			Engine.Main.BuyRechargeEnergyByTechtron();
			
		});		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
