/*
 * Shows the numbered steps of the spinner tutorial, and shows each one only until it is closed.
 * The completion flags are saved under the SpinnerTutorial key. Steps are driven by messages:
 * SpinnerTutorial with a step index shows that step's landscape and portrait objects with its
 * text, and SpinnerTutorialClose with an index hides everything and marks that step done. OnEnable
 * hides all tutorial objects, loads or seeds the flags and subscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using TMPro;

public class SpinnerTutorial : MonoBehaviour
{
	public GameObject[] TutorialPanels;
	public string[] tutorialMessage;
	public GameObject[] TutorialObj;
	public GameObject[] TutorialObjPort;
	private int numTutorialShowing;

	/// <summary>
	/// True means the step is finished. The step index selects the entry, so the list needs one
	/// entry for every index sent, and a saved list replaces the inspector one.
	/// </summary>
	public List<bool> tutorialActive;

	void OnEnable()
	{
		OnCloseTutorialsPanel();
		OnCloseTutorials();
		if(ES2.Exists("SpinnerTutorial"))
		{
			tutorialActive = ES2.LoadList<bool>("SpinnerTutorial");
		}
		else
		{
			ES2.Save(tutorialActive,"SpinnerTutorial");
		}

		MessageDispatcher.AddListener("SpinnerTutorial",OnShowTutorial,true);
		MessageDispatcher.AddListener("SpinnerTutorialClose",OnTutorialClose,true);

		if(ES2.Exists("ExplorationTutorial"))
		{
			List<bool> tempList = ES2.LoadList<bool>("ExplorationTutorial");
			// Replays step 0 when step 3 of the exploration tutorial is done; the listeners above
			// are already in place to show it.
			if(tempList[3])
			{
				MessageDispatcher.SendMessage(this,"SpinnerTutorial",0,0);
			}
		}
	}

	private void OnDisable()
	{
		MessageDispatcher.RemoveListener("SpinnerTutorial",OnShowTutorial,true);
		MessageDispatcher.RemoveListener("SpinnerTutorialClose",OnTutorialClose,true);
	}

	/// <summary>
	/// Acts only on unfinished steps. Steps 0 and 1 also show child 1 of their objects, step 3
	/// requests its own close after a 5 second delay, and step 2 hides the skip button on the
	/// landscape object only.
	/// </summary>
	void OnShowTutorial(IMessage rMessage)
	{
		int numTutorial = (int) rMessage.Data;
		if(tutorialActive[numTutorial] == false)
		{
			OnCloseTutorials();
			OnShowTutorialsPanel();
			TutorialObj[numTutorial].SetActive(true);
			TutorialObj[numTutorial].transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text =  tutorialMessage[numTutorial];
			TutorialObjPort[numTutorial].SetActive(true);
			TutorialObjPort[numTutorial].transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text =  tutorialMessage[numTutorial];
			if(numTutorial == 0 || numTutorial == 1)
			{
				TutorialObj[numTutorial].transform.GetChild(1).gameObject.SetActive(true);
				TutorialObjPort[numTutorial].transform.GetChild(1).gameObject.SetActive(true);
			}
			else if(numTutorial == 3)
			{
				MessageDispatcher.SendMessage(this,"SpinnerTutorialClose",3,5);
			}
			

			if(numTutorial == 0)
			{
				MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:ShowSpinner",0);
			}
			else if(numTutorial == 1)
			{
				MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:ShowSpinnerPopup",0);
			}
			else if(numTutorial == 2)
			{
				TutorialObj[numTutorial].transform.Find("skipbtn").gameObject.SetActive(false);
				MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:FinishTutorial",0);
				
			}
		}
	}

	/// <summary>
	/// Only step 1 can be skipped. It closes step 1 and then step 2, so both are marked done and
	/// step 2 never shows.
	/// </summary>
	public void OnSkipTutorial(int numTutorial)
	{
		if(numTutorial == 1)
		{
			MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:SkipWatchAds",0);
			MessageDispatcher.SendMessage(this,"SpinnerTutorialClose",1,0);
			MessageDispatcher.SendMessage(this,"SpinnerTutorialClose",2,0);
		}
	}

	/// <summary>
	/// Closing a step that is already done has no effect. Otherwise it hides everything and saves
	/// the step as done at once.
	/// </summary>
	void OnTutorialClose(IMessage rMessage)
	{
		int numTutorial = (int) rMessage.Data;
		if(tutorialActive[numTutorial] == false)
		{
			OnCloseTutorialsPanel();
			OnCloseTutorials();
			tutorialActive[numTutorial] = true;
			ES2.Save(tutorialActive,"SpinnerTutorial");
		}
	}

	void OnCloseTutorialsPanel()
	{
		for(int i = 0; i < TutorialPanels.Length;i++)
		{
			TutorialPanels[i].SetActive(false);
		}
	}
	void OnShowTutorialsPanel()
	{
		for(int i = 0; i < TutorialPanels.Length;i++)
		{
			TutorialPanels[i].SetActive(true);
		}
	}
	/// <summary>
	/// Also hides the panels, as OnCloseTutorialsPanel does, before hiding every step object and
	/// its child 1.
	/// </summary>
	void OnCloseTutorials()
	{
		for(int i = 0; i < TutorialPanels.Length;i++)
		{
			TutorialPanels[i].SetActive(false);
		}
		for(int i = 0 ; i < TutorialObj.Length;i++)
		{
			TutorialObj[i].SetActive(false);
			TutorialObj[i].transform.GetChild(1).gameObject.SetActive(false);
		}
		for(int i = 0 ; i < TutorialObjPort.Length;i++)
		{
			TutorialObjPort[i].SetActive(false);
			TutorialObjPort[i].transform.GetChild(1).gameObject.SetActive(false);
		}
	}
}
