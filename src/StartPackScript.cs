/*
 * Offers a starter pack for a limited time in each world, keyed by mainMoney.worldName. From saved
 * keys, OnEnable picks one of three states: finished, running or not yet offered. When finished,
 * the buttons are hidden and the weekend deal and exploration button are triggered. When running,
 * the buttons show and the countdown starts from timeEvent seconds. OnShowStarterPackFromUpgrade
 * moves a world from not yet offered to running. Update lowers the countdown and, on expiry, saves
 * the finished keys. Pause, quit and enable save or restore the remaining seconds against a stored
 * timestamp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using com.ootii.Messages;

public class StartPackScript : MonoBehaviour 
{
	public MoneyManager mainMoney;
	public GameObject[] PackPopup;
	public GameObject[] starterPackBtns;
	public GameObject[] MoneyStrings;
	public GameObject[] TimerString;
	public GameObject[] TimerStringBtn;
	System.DateTime currentDate;
    System.DateTime oldDate;

	/// <summary>
	/// Full offer length in seconds. timeEventHolder holds the seconds left.
	/// </summary>
	public float timeEvent;
	public float timeEventHolder;
	public bool startEventTime;
	
	void OnEnable()
	{
		// Starts at the full length. It is set to 0 when the offer is finished, and CalculateTime
		// replaces it when a saved time exists.
		timeEventHolder = timeEvent;
		if(ES2.Exists("DoneStarterPack" + mainMoney.worldName) )
		{
			for(int i = 0; i < starterPackBtns.Length; i++)
			{
				starterPackBtns[i].SetActive(false);
			}
			timeEventHolder = 0;
			if(GameObject.Find("WeekendDealsHandler"))
			{
				GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
			}
			MessageDispatcher.SendMessage(this,"OnShowExplorationBtn",0,0.5f);
		}
		else
		{
			if(ES2.Exists("ShowStarterPackFirstTime"))
			{
				startEventTime = true;
				for(int i = 0; i < starterPackBtns.Length; i++)
				{
					starterPackBtns[i].SetActive(true);
				}
				MessageDispatcher.SendMessage(this,"OnShowExplorationBtn",0,0.5f);
			}
			else
			{
				for(int i = 0; i < starterPackBtns.Length; i++)
				{
					starterPackBtns[i].SetActive(false);
				}
			}
		}

		// Started again on every enable.
		StartCoroutine(OnCheckCurrencyShop());

		CloseScreen();
		MessageDispatcher.AddListener("OnCloseStarterPack", OnCloseStarterPack, true);
		MessageDispatcher.AddListener("OnSuccessBuyStarterPack", OnSuccessBuyStarterPack, true);

		// Resumes only if remaining seconds were saved earlier.
		if(ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName))
		{
			CalculateTime();
		}
	}

	private void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnCloseStarterPack", OnCloseStarterPack, true);
		MessageDispatcher.RemoveListener("OnSuccessBuyStarterPack", OnSuccessBuyStarterPack, true);
	}

	/// <summary>
	/// Sends the fixed amount through OnIncrementMoney. Setting the time to 0 makes the next
	/// Update, while the offer runs, drop below zero and end the offer.
	/// </summary>
	void OnSuccessBuyStarterPack(IMessage rMessage)
	{	
		double getAmount = 1000000000;
		MessageDispatcher.SendMessage(this,"OnIncrementMoney",getAmount, 0f);
		timeEventHolder = 0;
	}

	void OnCloseStarterPack(IMessage rMessage)
	{
		CloseScreen();
	}


	public void OnShowPackPopup()
	{
		for(int i = 0; i < PackPopup.Length; i++)
		{
			PackPopup[i].SetActive(true);
		}
		
	}
	/// <summary>
	/// Requires a TutorialManager with more than 13 flags and flag 13 set. Because the
	/// ShowStarterPackFirstTime key is saved here, this runs at most once across sessions.
	/// </summary>
	public void OnShowStarterPackFromUpgrade()
	{
		if(GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats.Length > 13)
		{
			if(GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats[13] == true && !ES2.Exists("ShowStarterPackFirstTime"))
			{
				MessageDispatcher.SendMessage(this,"OnShowExplorationBtn",0,0.5f);
				ES2.Save(1,"ShowStarterPackFirstTime");
				startEventTime = true;
				for(int i = 0; i < starterPackBtns.Length; i++)
				{
					starterPackBtns[i].SetActive(true);
				}
			}
		}
	}

	public void OnClosePackPopup()
	{
		MessageDispatcher.SendMessage(this,"PopButton",1,0);
		CloseScreen();
	}
	void CloseScreen()
	{
		for(int i = 0; i < PackPopup.Length; i++)
		{
			PackPopup[i].SetActive(false);
		}
	}


	IEnumerator OnCheckCurrencyShop()
	{
		bool OnCheckCurrency = true;
		while(OnCheckCurrency)
		{
			// The flag is read before the 2 second wait, so the currency text updates 2 seconds
			// after the poll that saw it set.
			bool loadcurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().LoadMoneyCurrency;
			yield return new WaitForSeconds(2);
			if(loadcurrency == true)
			{
				OnCheckCurrency = false;
				OnUpdateCurrency();
			}
		}
	}
	void OnUpdateCurrency()
	{
		for(int i = 0; i < MoneyStrings.Length; i++)
		{
			MoneyStrings[i].GetComponent<TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[7];
		}
	}

	/// <summary>
	/// On expiry, it hides the buttons, saves the finished keys with 0 seconds, starts the weekend
	/// deal and shows the exploration button. The three label arrays are walked with one index
	/// taken from MoneyStrings.
	/// </summary>
	void Update () 
	{
		if(startEventTime)
		{
			timeEventHolder -= Time.deltaTime;
			if(timeEventHolder < 0)
			{
				startEventTime = false;
				for(int i = 0; i < starterPackBtns.Length; i++)
				{
					starterPackBtns[i].SetActive(false);
				}
				ES2.Save<int>(1,"DoneStarterPack" + mainMoney.worldName);
				ES2.Save<float>(0,"DoneStarterPackTime_1" + mainMoney.worldName);
				if(GameObject.Find("WeekendDealsHandler"))
				{
					GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
				}
				MessageDispatcher.SendMessage(this,"OnShowExplorationBtn",0,0.5f);
				timeEventHolder = 0;
			}
			System.TimeSpan t = System.TimeSpan.FromSeconds(timeEventHolder);
			for(int i = 0; i < MoneyStrings.Length; i++)
			{
				TimerString[i].GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":" +t.Minutes.ToString("d2") + ":" + t.Seconds.ToString("d2");
				TimerStringBtn[i].GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":" +t.Minutes.ToString("d2") + ":" + t.Seconds.ToString("d2");
			}
		}
	}
		


	/// <summary>
	/// Same resume rule as the spinner: 7200 saved seconds and 1800 seconds away leave 5400. If the
	/// time away is longer, the remainder is 0, and a running offer then ends on the next frame.
	/// </summary>
	void CalculateTime()
	{
		string activeScene = GameObject.Find("GameTimer").GetComponent<TimerSingleton>().ActiveScene;

		if(ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName) && ES2.Exists("sysString_" + activeScene))
		{
			currentDate = System.DateTime.Now;
			long temp = 0;
			
			if (ES2.Exists("sysString_" + activeScene))
			{
				temp = System.Convert.ToInt64(ES2.Load<string>("sysString_" + activeScene));
			}
			
			System.DateTime oldDate = System.DateTime.FromBinary(temp);
			System.TimeSpan difference = currentDate.Subtract(oldDate);
			
			float TempTime = ES2.Load<float>("DoneStarterPackTime_1" + mainMoney.worldName);
			float resultTime = 0;
			if(TempTime < difference.TotalSeconds)
			{
				resultTime = 0;
			}
			else
			{
				resultTime = TempTime - (float)difference.TotalSeconds;
			}
			timeEventHolder = resultTime;
		}
		
	}

	void OnApplicationQuit()
	{
		if(startEventTime)
		{
			ES2.Save<float>(timeEventHolder,"DoneStarterPackTime_1" + mainMoney.worldName);
		}
	}

	/// <summary>
	/// Resuming recalculates a running offer. If the offer had already finished, it triggers the
	/// weekend deal and exploration button again.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			if(startEventTime)
			{
				ES2.Save<float>(timeEventHolder,"DoneStarterPackTime_1" + mainMoney.worldName);
			}
		}
		else
		{
			if(startEventTime)
			{
				CalculateTime();
			}
			else
			{
				if(ES2.Exists("DoneStarterPack" + mainMoney.worldName) && ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName))
				{
					if(GameObject.Find("WeekendDealsHandler"))
					{
						GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
					}
					MessageDispatcher.SendMessage(this,"OnShowExplorationBtn",0,0.5f);
				}
			}
		}
	}
}
