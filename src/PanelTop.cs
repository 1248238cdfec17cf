/*
 * Top bar holding the Techtron amount; SetTechtron writes the number and plays a short pulse:
 * scale to 1.3 in 0.05 s, wait 0.1 s, then back to 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class PanelTop : PanelBase
{
	public GameObject goTechtronAmount;

	void Awake()
	{
		// CanvasInterface.Instance must already exist when this Awake runs.
		CanvasInterface.Instance.panelTop = this;
		this.Hide();
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	internal void SetTechtron(int techtron)
	{
		if(goTechtronAmount && goTechtronAmount.GetComponentInChildren<TextMeshProUGUI>())
		{
			goTechtronAmount.GetComponentInChildren<TextMeshProUGUI>().text = techtron.ToString();
		}

		StartCoroutine(IAnimTechtronChange());
	}

	IEnumerator IAnimTechtronChange()
	{
		LeanTween.scale(goTechtronAmount, new Vector3(1.3f, 1.3f, 1f), 0.05f);
		yield return new WaitForSeconds(0.1f);
		LeanTween.scale(goTechtronAmount, new Vector3(1f, 1f, 1f), 0.05f);
	}
}
