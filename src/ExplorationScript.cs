/*
 * Runs a timed exploration in Unity. The player picks a Rare or Common expedition, and a countdown
 * in Update shows its remaining time on every panel. Remaining time, boost cooldown and a
 * timestamp are saved through ES2 on disable, pause and quit. On enable or resume, the time spent
 * away is subtracted from them. A separate boost cooldown gates an ad that cuts two hours off the
 * run. Collecting sends gold, time-warp money and a multiplier through MessageDispatcher, then
 * returns the panels to their start screen.
 */
using System;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using com.ootii.Messages;
using UnityEngine.UI;


public class ExplorationScript : MonoBehaviour {

	/// <summary>
	/// Read only by OnTimeWarp, which counts a generator only when both hasManagerGen and
	/// isActiveGen are set.
	/// </summary>
	public GeneratorScript[] generatorsObj;
	public Camera MainCamera;
	/// <summary>
	/// Each panel must have these children: child 2 is the start screen with StartBtn, child 3 is
	/// the running-exploration view, and child 4 is the expedition list holding RareItem and
	/// CommonItem. Every method drives all panels into the same state.
	/// </summary>
	public GameObject[] explorationPanel;
	public GameObject[] explorationBoostWarning;
	/// <summary>
	/// True while a countdown runs. It gates ticking in Update, saving of the remaining times, and
	/// which branch a tap on the collect/boost button takes.
	/// </summary>
	public bool OnStartTime;
	/// <summary>
	/// Holds the full duration set at start; OnCalculateTime restores timeShowup to it when the
	/// time away outlasted the run.
	/// </summary>
	public float timeShowupTemp;
	public float timeShowup;
	bool OnSetupUI;
	/// <summary>
	/// Only its length is read, as the panel count for the header loop in Update.
	/// </summary>
	TextMeshProUGUI[] activeTextExploration;

	/// <summary>
	/// Set when Update's countdown reaches zero; while set, neither start method begins a new run
	/// until OnCollectExploration clears it.
	/// </summary>
	public bool OnCompleteExploration;

	public bool OnCanBoostExploration;
	/// <summary>
	/// Durations in seconds: index 0 is Rare, index 1 is Common. OnSetupExploration overwrites
	/// index 1 with a random 6, 8 or 9 hours.
	/// </summary>
	public float[] timeExplorSet1;
	public float[] timeMultiplierSet1;

	/// <summary>
	/// Reward tables indexed 0 for Rare and 1 for Common. moneySet_1 is cast to int and used as the
	/// number of time-warp days. chipSet_1 goes out as gold, and timeMultiplierSet1 pairs with
	/// MultiplierSet1 in the multiplier message.
	/// </summary>
	public double[] moneySet_1;
	public double[] chipSet_1;
	public double[] MultiplierSet1;

	/// <summary>
	/// "Rare", "Common" or empty. It is mirrored in the ES2 key ActiveExploration so a run survives
	/// re-enabling.
	/// </summary>
	public string stringActiveExploration = string.Empty;
	/// <summary>
	/// Boost cooldown length in seconds; timeBoostTemp restarts from it at each start and after
	/// each boost.
	/// </summary>
	public float timeBoost = 3600f;
	public float timeBoostTemp;
	/// <summary>
	/// True while the popup is open. Update writes the boost labels only then.
	/// </summary>
	public bool OnActiveScreen;

	public GameObject[] btnMultiplier;

	/// <summary>
	/// Entry i-1 labels child i of an item's Body, since child 0 is skipped. Each array needs at
	/// least the Body's child count minus one entries.
	/// </summary>
	public string[] RareNameReward_Set1;
	public string[] CommonNameReward_Set1;

	DateTime currentDate;

	/// <summary>
	/// English weekday name taken at enable time; the Rare item stays visible only when it is
	/// "Wednesday" or "Sunday".
	/// </summary>
	string dayToday = string.Empty;

	void OnEnable()
	{
		DayOfWeek dayWeek = DateTime.Now.DayOfWeek;
		dayToday = dayWeek.ToString();

		activeTextExploration = new TextMeshProUGUI[explorationPanel.Length];

		// Resets the panels to the start screen first, so the restore below can switch them to the
		// running view afterwards.
		OnSetupExploration (true);

		OnActiveScreen = false;

		// An empty saved value means no run, because OnCollectExploration saves an empty string
		// when a run is collected.
		if(ES2.Exists("ActiveExploration") && !string.IsNullOrEmpty(ES2.Load<string>("ActiveExploration")) == true)
		{
			stringActiveExploration = ES2.Load<string> ("ActiveExploration");
			if (stringActiveExploration == "Rare") {
				// Restores the running view before OnCalculateTime, whose label writes target that
				// view.
				activeExploration (0);
			} else if (stringActiveExploration == "Common") {
				activeExploration (2);
			}

			if(ES2.Exists("ExplorationSetTime"))
			{
				OnCalculateTime ();
			}	
		
		}

		// Multiplier buttons stay hidden until the OnShowExplorationBtn message arrives.
		for (int a = 0; a < btnMultiplier.Length; a++) 
		{
			btnMultiplier [a].SetActive (false);
		}

		for (int a = 0; a < explorationBoostWarning.Length; a++) 
		{
			// Each button's listeners of an earlier enable are cleared before its own is added, so
			// a tap runs its handler once however often the component is enabled.
			explorationBoostWarning[a].transform.Find("NoBoost/OkBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			explorationBoostWarning[a].transform.Find("NoBoost/OkBtn").GetComponent<Button>().onClick.AddListener(delegate{OnCloseBoostWarning();});
			explorationBoostWarning [a].SetActive (false);

		}

		// Panels start hidden and are shown only by OnShowExplorationPopup.
		for (int a = 0; a < explorationPanel.Length; a++) 
		{
			explorationPanel [a].SetActive (false);
			explorationPanel[a].transform.GetChild(2).transform.Find("StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			explorationPanel[a].transform.GetChild(2).transform.Find("StartBtn").GetComponent<Button>().onClick.AddListener(delegate{OnSelectExploration();});
			explorationPanel[a].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer/RareItem/Body/Bottom/StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			explorationPanel[a].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer/RareItem/Body/Bottom/StartBtn").GetComponent<Button>().onClick.AddListener(delegate{OnStartRareExploration();});
			explorationPanel[a].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer/CommonItem/Body/Bottom/StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			explorationPanel[a].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer/CommonItem/Body/Bottom/StartBtn").GetComponent<Button>().onClick.AddListener(delegate{OnStartCommonExploration();});

			// This one button collects, boosts or warns, depending on state in
			// OnCollectExploration; other methods set its label.
			explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponent<Button>().onClick.AddListener(delegate{OnCollectExploration();});

			explorationPanel[a].transform.Find("ExitBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			explorationPanel[a].transform.Find("ExitBtn").GetComponent<Button>().onClick.AddListener(delegate{OnCloseExplorationPopup();});
		}

		// Registered here and removed in OnDisable with the same arguments, so the pair stays
		// balanced across enable cycles.
		MessageDispatcher.AddListener ("OnDoneWatchingBoost", OnDoneWatchingBoost, true);
		MessageDispatcher.AddListener ("OnShowExplorationBtn", OnShowExplorationBtn, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener ("OnDoneWatchingBoost", OnDoneWatchingBoost, true);
		MessageDispatcher.RemoveListener ("OnShowExplorationBtn", OnShowExplorationBtn, true);

		for (int a = 0; a < explorationPanel.Length; a++) 
		{
		}

		// Saving the timestamp, with a running exploration's remaining times, on disable lets
		// OnCalculateTime measure the time spent away.
		ES2.Save<string> (System.DateTime.Now.ToBinary ().ToString (), "ExplorationTimeLeftOffline");
		// Remaining times are written only while a run is active; after a finish,
		// ExplorationSetTime already holds 0.
		if(OnStartTime)
		{
			ES2.Save<float>(timeShowup,"ExplorationSetTime");
			ES2.Save<float>(timeBoostTemp,"ExplorationSetTimeBoost");
		}
	}

	/// <summary>
	/// Reveals the multiplier buttons and hides the Rare item on every weekday except Wednesday and
	/// Sunday.
	/// </summary>
	void OnShowExplorationBtn(IMessage rMessage)
	{
		for (int a = 0; a < btnMultiplier.Length; a++) 
		{
			btnMultiplier [a].SetActive (true);
		}

		Debug.Log ("Day Today "+dayToday);

		if(dayToday == "Wednesday" || dayToday == "Sunday")
		{
		}
		else
		{
			for (int a = 0; a < explorationPanel.Length; a++) 
			{
				explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/RareItem").gameObject.SetActive (false);

			}
		}


	}

	/// <summary>
	/// Cuts two hours (7200 s) off the run, clamped at zero. For example, 10000 s left becomes 2800
	/// s. With 5000 s left it becomes 0, and Update finishes the run on its next frame when the
	/// value drops below zero. The cooldown then restarts at timeBoost.
	/// </summary>
	void OnDoneWatchingBoost(IMessage rMessage)
	{
		if(timeShowup - 7200 < 0)
		{	
			timeShowup = 0;
		}
		else
		{
			timeShowup = timeShowup - 7200;
		}
		timeBoostTemp = timeBoost;

		OnCanBoostExploration = false;
	}

	/// <summary>
	/// Refreshes every panel's texts and rerolls the Common duration; with ifStart true it also
	/// shows the start screen and hides the other two views. Both items are re-shown here, so
	/// callers hide Rare again when the day requires it.
	/// </summary>
	void OnSetupExploration(bool ifStart)
	{


		for (int a = 0; a < explorationPanel.Length; a++) 
		{
			

			if (ifStart) 
			{
				explorationPanel [a].transform.GetChild (2).gameObject.SetActive (true);
				explorationPanel[a].transform.GetChild(3).gameObject.SetActive(false);
				explorationPanel[a].transform.GetChild(4).gameObject.SetActive(false);
			}

			explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/RareItem").gameObject.SetActive (true);
			explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/CommonItem").gameObject.SetActive (true);
			
			TimeSpan t = TimeSpan.FromSeconds (timeShowup);

			float[] randomTimes = new float[3] {
				21600,//6hrs
				28800,//8hrs
				32400,//9hrs
			};

			// Random.Range with int bounds excludes the maximum, so the index is 0, 1 or 2.
			timeExplorSet1 [1] = randomTimes[UnityEngine.Random.Range(0,randomTimes.Length)];

			TimeSpan t2 = TimeSpan.FromSeconds (timeExplorSet1[1]);
			TimeSpan t3 = TimeSpan.FromSeconds (timeExplorSet1[0]);
			// Hours use (int)TotalHours, so runs of a day or more don't wrap. For example, 100000
			// s shows "27:46:40".
			explorationPanel [a].transform.GetChild (3).transform.Find ("Header/BgTime/Text01").GetComponent<TextMeshProUGUI> ().text = ((int)t.TotalHours).ToString ("d2") + ":" + t.Minutes.ToString ("d2") + ":" + t.Seconds.ToString ("d2");

			explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/RareItem/Header/BgTime/Text01").GetComponent<TextMeshProUGUI> ().text = ((int)t3.TotalHours).ToString ("d2") + ":" + t3.Minutes.ToString ("d2") + ":" + t3.Seconds.ToString ("d2");
			explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/CommonItem/Header/BgTime/Text01").GetComponent<TextMeshProUGUI> ().text = ((int)t2.TotalHours).ToString ("d2") + ":" + t2.Minutes.ToString ("d2") + ":" + t2.Seconds.ToString ("d2");
			explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/RareItem/Body/Bottom/StartBtn").GetComponentInChildren<TextMeshProUGUI> ().text = "Start";
			explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/CommonItem/Body/Bottom/StartBtn").GetComponentInChildren<TextMeshProUGUI> ().text = "Start";

			GameObject bodyRare = explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/RareItem/Body").gameObject;
			// Starts at 1 because child 0 of Body carries no reward label.
			for(int i = 1; i < bodyRare.transform.childCount; i++)
			{
				bodyRare.transform.GetChild (i).Find ("AmountReward").GetComponent<TextMeshProUGUI> ().text = RareNameReward_Set1[i-1];
			}

			GameObject bodyCommon = explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/CommonItem/Body").gameObject;
			for(int i = 1; i < bodyCommon.transform.childCount; i++)
			{
				bodyCommon.transform.GetChild (i).Find ("AmountReward").GetComponent<TextMeshProUGUI> ().text = CommonNameReward_Set1[i-1];
			}
		}
	}

	/// <summary>
	/// Switches every panel to the running view and labels its button "Boost". The header colour,
	/// title and reward labels are copied from whichever item stringActiveExploration names.
	/// Setting OnSetupUI lets Update start ticking.
	/// </summary>
	void activeExploration(int numExploration)
	{
		for (int a = 0; a < explorationPanel.Length; a++) 
		{
			explorationPanel[a].transform.GetChild(2).gameObject.SetActive(false);
			explorationPanel[a].transform.GetChild(4).gameObject.SetActive(false);
			explorationPanel[a].transform.GetChild(3).gameObject.SetActive(true);
			explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponentInChildren<TextMeshProUGUI>().text = "Boost";

			GameObject body = explorationPanel[a].transform.GetChild(3).transform.Find("Body").gameObject;
			string[] rewardNames = {};
			if (stringActiveExploration == "Common") {
				
				explorationPanel[a].transform.GetChild(3).transform.Find("Header").gameObject.GetComponent<Image>().color = 
					explorationPanel[a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/CommonItem/Header").gameObject.GetComponent<Image>().color;

				explorationPanel[a].transform.GetChild(3).transform.Find("Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text = 
					explorationPanel[a].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer/CommonItem/Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text;

				rewardNames = CommonNameReward_Set1;
			} else if (stringActiveExploration == "Rare") {

				explorationPanel[a].transform.GetChild(3).transform.Find("Header").gameObject.GetComponent<Image>().color =
					explorationPanel[a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/RareItem/Header").gameObject.GetComponent<Image>().color;

				explorationPanel[a].transform.GetChild(3).transform.Find("Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text =
					explorationPanel[a].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer/RareItem/Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text;

				rewardNames = RareNameReward_Set1;
			}

			for (int i = 1; i < body.transform.childCount; i++) {

				body.transform.GetChild (i).Find ("AmountReward").GetComponent<TextMeshProUGUI> ().text = rewardNames[i-1];
			}

		}
		OnSetupUI = true;
		OnSetupBoostTime ();

	}

	/// <summary>
	/// Shows the remaining boost cooldown on every panel's BoostTime label.
	/// </summary>
	void OnSetupBoostTime()
	{
		TimeSpan t = TimeSpan.FromSeconds (timeBoostTemp);

		string timeStatus = ((int)t.TotalHours).ToString ("d2") + ":" + t.Minutes.ToString ("d2") + ":" + t.Seconds.ToString ("d2");

		for (int a = 0; a < explorationPanel.Length; a++) {

			explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = "Time to Boost\n"+timeStatus;
		}
	}

	void OnSelectExploration()
	{
		for (int a = 0; a < explorationPanel.Length; a++) 
		{
			explorationPanel [a].transform.GetChild (2).gameObject.SetActive (false);
			explorationPanel [a].transform.GetChild (4).gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Called when the countdown ends in Update or when offline time outlasted the run in
	/// OnCalculateTime. It stops the animation, reports the end, relabels the button "Collect", and
	/// zeroes and saves the boost cooldown. The header then shows 00:00:00 because t is built from
	/// that zero.
	/// </summary>
	void OnEndExploration()
	{
		MessageDispatcher.SendMessage (this, "OnStopAnimation", 0, 0);

		//Kirim GA
		MessageDispatcher.SendMessage (this, "OnGA_Report", "FINDINGSATOSHI:End:"+stringActiveExploration+ " Exploration", 0);

		for (int a = 0; a < explorationPanel.Length; a++) 
		{
			explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponentInChildren<TextMeshProUGUI>().text = "Collect";


			timeBoostTemp = 0;
			ES2.Save<float>(timeBoostTemp, "ExplorationSetTimeBoost");


			TimeSpan t = TimeSpan.FromSeconds (timeBoostTemp);

			string timeStatus = string.Empty;
			explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = timeStatus;

			explorationPanel[a].transform.GetChild(3).transform.Find("Header/BgTime/Text01").GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString ("d2") + ":" + t.Minutes.ToString ("d2") + ":" + t.Seconds.ToString ("d2");

		}
	}

	/// <summary>
	/// Ticks only while a run is active and the running view has been set up. The countdown and the
	/// boost cooldown both advance by Time.deltaTime each frame.
	/// </summary>
	void Update()
	{
		if (OnStartTime && OnSetupUI) 
		{
			float deltaTime = Time.deltaTime;
			timeShowup -= deltaTime;

			TimeSpan t = TimeSpan.FromSeconds (timeShowup);

			// On crossing zero the time is clamped, the stop is saved so a reload doesn't resume
			// it, and the run is marked complete before OnEndExploration.
			if (timeShowup < 0) 
			{
				timeShowup = 0;
				OnStartTime = false;
				ES2.Save<float>(0,"ExplorationSetTime");
				OnCompleteExploration = true;
				OnEndExploration ();
			}

			for (int a = 0; a < activeTextExploration.Length; a++) 
			{
				explorationPanel[a].transform.GetChild(3).transform.Find("Header/BgTime/Text01").GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2")+":"+t.Minutes.ToString("d2")+":"+t.Seconds.ToString("d2");
			}

			// OnStartTime is checked again because the block above may have cleared it this frame.
			// The cooldown ticks only while a boost isn't yet available.
			if (!OnCanBoostExploration && OnStartTime) 
			{
				timeBoostTemp -= deltaTime;

				TimeSpan t2 = TimeSpan.FromSeconds (timeBoostTemp);

				string timeStatusButton = "Time to Boost\n"+((int)t2.TotalHours).ToString ("d2") + ":" + t2.Minutes.ToString ("d2") + ":" + t2.Seconds.ToString ("d2");
				// Text for the warning dialog; the button label below uses the shorter "Time to
				// Boost" form.
				string timeStatus = "Boost will be available in \n"+((int)t2.TotalHours).ToString ("d2") + ":" + t2.Minutes.ToString ("d2") + ":" + t2.Seconds.ToString ("d2");

				// Reaching zero makes the boost available and blanks the countdown label; the
				// button's next tap goes to the ad branch.
				if (timeBoostTemp < 0) 
				{
					timeBoostTemp = 0;
					ES2.Save<float>(timeBoostTemp, "ExplorationSetTimeBoost");
					OnCanBoostExploration = true;

					timeStatusButton = string.Empty;

				} 
				else 
				{
					timeStatusButton = "Time to Boost\n"+((int)t2.TotalHours).ToString ("d2") + ":" + t2.Minutes.ToString ("d2") + ":" + t2.Seconds.ToString ("d2");
				}

				if(OnActiveScreen)
				{
					for (int a = 0; a < explorationPanel.Length; a++) 
					{
						explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = timeStatusButton;
					}

					for (int b = 0; b < explorationBoostWarning.Length; b++) 
					{
						explorationBoostWarning[b].transform.Find("NoBoost/Title").GetComponent<TextMeshProUGUI>().text = "Satoshi Exploration";
						explorationBoostWarning[b].transform.Find("NoBoost/OkBtn").GetComponentInChildren<TextMeshProUGUI>().text = "OKAY";
						explorationBoostWarning[b].transform.Find("NoBoost/Message").GetComponent<TextMeshProUGUI>().text = timeStatus;
					}
				}


			}
		}
	}

	/// <summary>
	/// Handles three states. A finished run pays out and resets. A running run with the boost ready
	/// requests an ad, and OnDoneWatchingBoost applies the boost once that message arrives.
	/// Otherwise a warning shows the cooldown left.
	/// </summary>
	void OnCollectExploration()
	{
		if (!OnStartTime) 
		{
			
			if (stringActiveExploration == "Common") {
				MessageDispatcher.SendMessage (this, "OnIncrementGold", chipSet_1[1], 0);
				// moneySet_1 is truncated to whole days before the time-warp payout.
				OnTimeWarp ((int)moneySet_1 [1]);

				// Message payload is {multiplier duration, multiplier value} for the Common entry.
				double[] timeMultiplierSet = new double[2] { timeMultiplierSet1 [1],MultiplierSet1[1]};
				MessageDispatcher.SendMessage (this, "OnStartMultiplierExploration", timeMultiplierSet, 0);
			} else if (stringActiveExploration == "Rare") {
				MessageDispatcher.SendMessage (this, "OnIncrementGold", chipSet_1[0], 0);

				OnTimeWarp ((int)moneySet_1[0]);

				double[] timeMultiplierSet = new double[2] { timeMultiplierSet1 [0],MultiplierSet1[0]};
				MessageDispatcher.SendMessage (this, "OnStartMultiplierExploration", timeMultiplierSet, 0);
			}

			//Kirim GA
			MessageDispatcher.SendMessage (this, "OnGA_Report", "FINDINGSATOSHI:Collect:"+stringActiveExploration+ " Exploration", 0);

			OnCompleteExploration = false;
			// Resetting re-shows the Rare item, so the loop below hides it again outside Wednesday
			// and Sunday.
			OnSetupExploration (true);

			// Clearing the saved type stops OnEnable from restoring a collected run.
			ES2.Save<string> (string.Empty, "ActiveExploration");
			stringActiveExploration = string.Empty;

			if(dayToday != "Sunday" && dayToday != "Wednesday")
			{
				for (int a = 0; a < explorationPanel.Length; a++) 
				{
					explorationPanel [a].transform.GetChild (4).transform.Find ("Expedition/Scroll/ItemContainer/RareItem").gameObject.SetActive (false);

				}

			}
		} 
		else if(OnCanBoostExploration)
		{
			GameObject.Find("Managers/AdManager").GetComponent<AdManagerScript>().OnWatchAd("BoostExploration");
		}
		else
		{
			TimeSpan t2 = TimeSpan.FromSeconds (timeBoostTemp);

			string timeStatus = "Boost will be available in \n"+((int)t2.TotalHours).ToString ("d2") + ":" + t2.Minutes.ToString ("d2") + ":" + t2.Seconds.ToString ("d2");

			for (int a = 0; a < explorationBoostWarning.Length; a++) 
			{
				explorationBoostWarning[a].SetActive(true);
				explorationBoostWarning[a].transform.Find("NoBoost/Title").GetComponent<TextMeshProUGUI>().text = "Satoshi Exploration";
				explorationBoostWarning[a].transform.Find("NoBoost/OkBtn").GetComponentInChildren<TextMeshProUGUI>().text = "OKAY";
				explorationBoostWarning[a].transform.Find("NoBoost/Message").GetComponent<TextMeshProUGUI>().text = timeStatus;
			}
		}
	}

	/// <summary>
	/// Converts each counted generator's earnings per cycle into earnings per hour and multiplies
	/// by 24 hours per day. For example, earningsPerCycle 50 with tempTime 10 s gives 5/s, 300/min
	/// and 18000/h. Two days then give 18000 × 48 = 864000. The total goes out as OnIncrementMoney
	/// and is shown in the warning dialog with the button relabelled "GREAT!".
	/// </summary>
	void OnTimeWarp(int numDaysExploration)
	{
		//Hitung Earning Per Cycle/Tempo untuk jadi Per Jam
		double earningTimeWarp = 0;
		for(int i = 0; i < generatorsObj.Length; i++)
		{
			if(generatorsObj[i].hasManagerGen && generatorsObj[i].isActiveGen)
			{
				double getEarningCycle = generatorsObj [i].earningsPerCycle;
				float getEarningTemp = generatorsObj [i].tempTime;
				double earningPerMinutes = (getEarningCycle / getEarningTemp) * 60;
				double earningPerHour = earningPerMinutes * 60;

				earningTimeWarp += earningPerHour * (24*numDaysExploration);
			}
		}

		MessageDispatcher.SendMessage (this, "OnIncrementMoney", earningTimeWarp, 0);


		MoneyManager moneyMgr = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>();
		string earningText = "You Just got ("+moneyMgr.GetNumberNoDecimal(earningTimeWarp)+") From "+numDaysExploration+" Days Time-Warp";

		for (int a = 0; a < explorationBoostWarning.Length; a++) 
		{
			explorationBoostWarning[a].SetActive(true);
			explorationBoostWarning[a].transform.Find("NoBoost/Title").GetComponent<TextMeshProUGUI>().text = "Satoshi Exploration";
			explorationBoostWarning[a].transform.Find("NoBoost/OkBtn").GetComponentInChildren<TextMeshProUGUI>().text = "GREAT!";
			explorationBoostWarning[a].transform.Find("NoBoost/Message").GetComponent<TextMeshProUGUI>().text = earningText;
		}
	}


	/// <summary>
	/// Shared close handler for the dialog, whether it showed a cooldown warning or a time-warp
	/// result.
	/// </summary>
	void OnCloseBoostWarning()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);

		for (int a = 0; a < explorationBoostWarning.Length; a++) 
		{
			explorationBoostWarning [a].SetActive (false);
		}
	}

	/// <summary>
	/// Starts a Common run only if none is running and none is waiting to be collected.
	/// timeBoostTemp is set before activeExploration so its boost label shows the full cooldown.
	/// OnStartTime is set last, after the view is ready.
	/// </summary>
	void OnStartCommonExploration()
	{
		if (!OnStartTime) 
		{
			if (!OnCompleteExploration) {
				MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
				stringActiveExploration = "Common";
				ES2.Save<string> (stringActiveExploration, "ActiveExploration");
				timeShowup = timeExplorSet1[1];
				timeShowupTemp = timeShowup;
				timeBoostTemp = timeBoost;
				activeExploration (2);
				OnStartTime = true;
				OnCanBoostExploration = false;

				MessageDispatcher.SendMessage (this, "OnStartAnimWalk", 0, 0);

				//Kirim GA
				MessageDispatcher.SendMessage (this, "OnGA_Report", "FINDINGSATOSHI:Start:"+stringActiveExploration+ " Exploration", 0);
			}
		} 
		else 
		{
			
		}
	}

	/// <summary>
	/// Same sequence as the Common start, using index 0 for duration.
	/// </summary>
	void OnStartRareExploration()
	{
		if (!OnStartTime) 
		{
			if (!OnCompleteExploration) {
				MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
				stringActiveExploration = "Rare";
				ES2.Save<string> (stringActiveExploration, "ActiveExploration");
				timeShowup = timeExplorSet1[0];
				timeShowupTemp = timeShowup;
				timeBoostTemp = timeBoost;
				activeExploration (0);
				OnStartTime = true;
				OnCanBoostExploration = false;

				MessageDispatcher.SendMessage (this, "OnStartAnimWalk", 0, 0);

				//Kirim GA
				MessageDispatcher.SendMessage (this, "OnGA_Report", "FINDINGSATOSHI:Start:"+stringActiveExploration+ " Exploration", 0);
			}
		} 
		else 
		{

		}
	}

	/// <summary>
	/// Restores the orthographic camera and stops the walk animation if a run is active, then hides
	/// all panels.
	/// </summary>
	void OnCloseExplorationPopup()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		MainCamera.orthographic = true;

		OnActiveScreen = false;

		if (OnStartTime) 
		{
			MessageDispatcher.SendMessage (this, "OnStopAnimation", 0, 0);
		}

		for (int a = 0; a < explorationPanel.Length; a++) 
		{
			explorationPanel [a].SetActive (false);
		}
	}

	/// <summary>
	/// Public entry that opens the popup with a perspective camera and resumes the walk animation
	/// when a run is active.
	/// </summary>
	public void OnShowExplorationPopup()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		MainCamera.orthographic = false;
		OnActiveScreen = true;

		for (int a = 0; a < explorationPanel.Length; a++) 
		{
			explorationPanel [a].SetActive (true);
		}

		if (OnStartTime) 
		{
			MessageDispatcher.SendMessage (this, "OnStartAnimWalk", 0, 0);
		}
	}

	/// <summary>
	/// Subtracts the time since the saved timestamp from the saved remaining times. For example,
	/// 28800 s saved and 3600 s away leaves 25200 s. If the time away exceeds the remainder, the
	/// run ends instead. Without a timestamp, temp stays 0, and FromBinary(0) lies in year 1, so
	/// any saved run counts as finished.
	/// </summary>
	void OnCalculateTime()
	{
		if (ES2.Exists ("ExplorationSetTime")) {
			currentDate = System.DateTime.Now;

			long temp = 0; 

			if (ES2.Exists ("ExplorationTimeLeftOffline")) {
				temp = Convert.ToInt64( ES2.Load<string>("ExplorationTimeLeftOffline"));
			}
			DateTime oldDate = DateTime.FromBinary (temp);
			TimeSpan difference = currentDate.Subtract (oldDate);

			float getExplorTime = ES2.Load<float> ("ExplorationSetTime");
			if (getExplorTime < difference.TotalSeconds) {
				timeShowup = timeShowupTemp;
				OnStartTime = false;
				ES2.Save<float>(0,"ExplorationSetTime");
				OnEndExploration ();

			} else {
				OnCompleteExploration = false;

				timeShowup = getExplorTime - (float)difference.TotalSeconds;
				OnStartTime = true;
			}
			if (!OnCanBoostExploration && OnStartTime) 
			{
				string timeStatusButton = "Boost Now!";

				// The cooldown gets the same treatment: 3600 s saved and 1000 s away leaves 2600
				// s.
				float getExplorTimeBoost = ES2.Load<float> ("ExplorationSetTimeBoost");
				if (getExplorTimeBoost < difference.TotalSeconds) 
				{
					timeBoostTemp = 0;
					ES2.Save<float>(timeBoostTemp, "ExplorationSetTimeBoost");
					OnCanBoostExploration = true;

					timeStatusButton = "Boost Now!";

				} 
				else 
				{
					timeBoostTemp = getExplorTimeBoost - (float)difference.TotalSeconds;

					TimeSpan t2 = TimeSpan.FromSeconds (timeBoostTemp);

					timeStatusButton = "Time to Boost\n"+((int)t2.TotalHours).ToString ("d2") + ":" + t2.Minutes.ToString ("d2") + ":" + t2.Seconds.ToString ("d2");
				}
				for (int a = 0; a < explorationPanel.Length; a++) 
				{
					explorationPanel[a].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = timeStatusButton;
				}


			} 
			else 
			{
			}

			// Re-stamping makes a later call measure only the time since this one, not the same
			// interval again.
			ES2.Save<string>(System.DateTime.Now.ToBinary().ToString (),"ExplorationTimeLeftOffline");
		} else {

		}
	}

	/// <summary>
	/// Same save as OnDisable, so quitting with a run active keeps its remaining times.
	/// </summary>
	void OnApplicationQuit() {
		ES2.Save<string> (System.DateTime.Now.ToBinary ().ToString (), "ExplorationTimeLeftOffline");

		if(OnStartTime)
		{
			ES2.Save<float>(timeShowup,"ExplorationSetTime");
			ES2.Save<float>(timeBoostTemp,"ExplorationSetTimeBoost");
		}
	}

	/// <summary>
	/// Pausing saves the timestamp and remaining times. Resuming clears OnStartTime first, so
	/// Update stops ticking the stale values. OnCalculateTime then sets it true again if time is
	/// still left.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) 
	{
		if (pauseStatus){
			ES2.Save<string> (System.DateTime.Now.ToBinary ().ToString (), "ExplorationTimeLeftOffline");
			if(OnStartTime)
			{
				ES2.Save<float>(timeShowup,"ExplorationSetTime");
				ES2.Save<float>(timeBoostTemp,"ExplorationSetTimeBoost");
			}

		}
		else if (!pauseStatus && OnStartTime) 
		{
			OnStartTime = false;
			OnCalculateTime ();
		}
	}
}
