/*
 * Jail countdown panel: DisplayJail starts a 300-second coroutine that counts down in the main
 * text, then shows a Release button that calls FreeSomeone for the local player and closes the
 * panel. isDisplayingJail keeps a second DisplayJail from restarting a running countdown. StopJail
 * clears that flag, hides the panel and stops the coroutine.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelSpecialMapInfo : PanelBase
{
	public GameObject goMainButtonAdaptableSize;
	public GameObject goMainText;

	Coroutine coroutineJail;

	// Use this for initialization
	void Start () 
	{
		CanvasInterface.Instance.panelSpecialMapInfo = this;
		this.Hide();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void DisplayJail()
	{
		// The flag stays true through the countdown and until Release is clicked, so calls in that
		// time are ignored.
		if(isDisplayingJail == false)
		{
			if(coroutineJail != null)
				StopCoroutine(coroutineJail);

			coroutineJail = StartCoroutine(IEDisplayJail());
		}
	}

	bool isDisplayingJail = false;

	public void StopJail()
	{
		isDisplayingJail = false;
		this.Hide();

		if(coroutineJail != null)
			StopCoroutine(coroutineJail);
	}

	IEnumerator IEDisplayJail()
	{
		isDisplayingJail = true;
		this.Show();
		goMainButtonAdaptableSize.SetActive(false);

		int secondsToWait = 300;

		for(int s = 0; s < secondsToWait; s++)
		{
			if(goMainText)
				goMainText.GetComponentInChildren<Text>().text = string.Format(Translate.Get("You are in jail, you must wait here for {0} seconds before making a release request."), secondsToWait-s);

			// WaitForSecondsRealtime ignores Time.timeScale, so the text shows 300 down to 1 in
			// one-second real-time steps.
			yield return new WaitForSecondsRealtime(1);
		}

		// The name is read once the wait ends and captured for the Release click.
		string username = Engine.GetAccount().playername;

		if(goMainText)
			goMainText.GetComponentInChildren<Text>().text = Translate.Get("You can now make a release request.");

		if(goMainButtonAdaptableSize)
		{
			goMainButtonAdaptableSize.SetActive(true);
			goMainButtonAdaptableSize.GetComponentInChildren<Text>().text = Translate.Get("Release");
			// The listener of an earlier countdown is removed so one click sends one request.
			goMainButtonAdaptableSize.GetComponent<Button>().onClick.RemoveAllListeners();
			goMainButtonAdaptableSize.GetComponent<Button>().onClick.AddListener(delegate {
				CanvasInterface.Instance.FreeSomeone(username);
				goMainButtonAdaptableSize.SetActive(false);
				this.Hide();
				isDisplayingJail = false;
			});
		}

	}
}
