using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using TMPro;

/// <summary>
/// Shows the wheel tutorial steps once each; the per-step done flags are stored under
/// SpinnerTutorial and shared across scenes.
/// </summary>
public class SpinnerTutorial : MonoBehaviour
{
	public GameObject[] TutorialPanels;
	public string[] tutorialMessage;
	public GameObject[] TutorialObj;
	public GameObject[] TutorialObjPort;
	private int numTutorialShowing;

	/// <summary>
	/// Holds one flag per step index. It must be sized in the inspector before the first save,
	/// because steps index into it directly.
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

	void OnShowTutorial(IMessage rMessage)
	{
		int NumTutorail = (int) rMessage.Data;
		// A step is shown only until it is closed once; the close handler sets and saves its flag.
		if(tutorialActive[NumTutorail] == false)
		{
			OnCloseTutorials();
			OnShowTutorialsPanel();
			TutorialObj[NumTutorail].SetActive(true);
			TutorialObj[NumTutorail].transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text =  tutorialMessage[NumTutorail];
			TutorialObjPort[NumTutorail].SetActive(true);
			TutorialObjPort[NumTutorail].transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text =  tutorialMessage[NumTutorail];
			if(NumTutorail == 0 || NumTutorail == 1)
			{
				TutorialObj[NumTutorail].transform.GetChild(1).gameObject.SetActive(true);
				TutorialObjPort[NumTutorail].transform.GetChild(1).gameObject.SetActive(true);
			}
			else if(NumTutorail == 3)
			{
				// Step 3 closes itself after a 5 second delay.
				MessageDispatcher.SendMessage(this,"SpinnerTutorialClose",3,5);
			}
			

			if(NumTutorail == 0)
			{
				MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:ShowSpinner",0);
			}
			else if(NumTutorail == 1)
			{
				MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:ShowSpinnerPopup",0);
			}
			else if(NumTutorail == 2)
			{
				TutorialObj[NumTutorail].transform.Find("skipbtn").gameObject.SetActive(false);
				MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:FinishTutorial",0);
				
			}
		}
	}

	public void OnSkipTutorial(int numTutorial)
	{
		if(numTutorial == 1)
		{
			MessageDispatcher.SendMessage(this,"OnGA_Report","SpinnerTutorial:SkipWatchAds",0);
			// Skipping step 1 also marks step 2 as done, so neither step shows again.
			MessageDispatcher.SendMessage(this,"SpinnerTutorialClose",1,0);
			MessageDispatcher.SendMessage(this,"SpinnerTutorialClose",2,0);
		}
	}

	void OnTutorialClose(IMessage rMessage)
	{
		int NumTutorail = (int) rMessage.Data;
		if(tutorialActive[NumTutorail] == false)
		{
			OnCloseTutorialsPanel();
			OnCloseTutorials();
			tutorialActive[NumTutorail] = true;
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
