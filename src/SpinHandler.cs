/*
 * Runs a per-scene spin wheel that grants a timed multiplier, chips or time-warp hours, and keeps
 * the multiplier's countdown across sessions. OnEnable labels the wheel slots from the parallel
 * Rewards, giveRewards and rewardIcons arrays, wires the panel buttons, loads the saved multiplier
 * and subscribes to OnStartSpinBtn and OnSpinnerGiveReward. It then calls CalculateTime to
 * subtract the time spent away from the saved countdown. OnSpinnerGiveReward applies the slot
 * index it receives, and a Multiplier win starts the countdown in timeEventHolder, which Update
 * lowers each frame until it resets the multiplier to 0. Pause, quit and disable save the
 * remaining seconds so that CalculateTime can resume them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.ootii.Messages;
using TMPro;

public class SpinHandler : MonoBehaviour 
{
	/// <summary>
	/// Every panel is driven in lockstep and needs an ExitBtn child, child 5 as the default view,
	/// child 6 as the reward popup holding okaybtn, RewardIcon and RewardText, and
	/// DefaultPanel/Time-x/Time and Multiplier text objects.
	/// </summary>
	public GameObject[] SpinWheelPanel;
	/// <summary>
	/// Each child of a wheel is one slot, and slot i takes entry i of the reward arrays. A slot's
	/// children 0, 1 and 2 are the time-warp, multiplier and chips texts, and child 3 is the icon
	/// image.
	/// </summary>
	public GameObject[] wheelObj;

	public GameObject[] freespinBtn;

	/// <summary>
	/// Rewards, giveRewards and givetimeEvent share the slot index, so each needs an entry for
	/// every wheel slot. The kinds compared against are Multiplier, Chips, TimeWarp and Cash.
	/// </summary>
	public string[] Rewards;
	public double[] giveRewards;
	/// <summary>
	/// The order is fixed by the code: 0 is the multiplier icon, 1 is chips and 2 is time-warp.
	/// </summary>
	public Sprite[] rewardIcons;

	/// <summary>
	/// Saved under "SpinMultiplier" plus the scene name. It is set back to 0 whenever a countdown
	/// ends or has expired while away.
	/// </summary>
	public double TotalMultiplier;
	/// <summary>
	/// Countdown length in seconds that a Multiplier win at the same slot index starts.
	/// </summary>
	public float[] givetimeEvent;
	/// <summary>
	/// Seconds left on the current multiplier. 0 makes the free spin buttons read SPIN NOW!.
	/// </summary>
	private float timeEventHolder;

	/// <summary>
	/// True while a multiplier countdown runs. It gates the per-frame countdown and the saves on
	/// pause, quit and disable.
	/// </summary>
	public bool startSpinner;
	private bool canSpin;
	/// <summary>
	/// Set once OnStartSpinBtn arrives, after which OnCheckingIfCanActive stops counting
	/// generators.
	/// </summary>
	public bool SpinnerStatus;

	System.DateTime currentDate;
	System.DateTime oldDate;

	void OnEnable()
	{
		// Buttons start hidden; UpdateTime shows them again if the spinner was already unlocked or
		// if the generator check unlocks it now.
		for(int i = 0 ;i < freespinBtn.Length;i++)
		{
			freespinBtn[i].SetActive(false);
		}
		// On the first enable timeEventHolder is still 0, so the buttons read SPIN NOW! until
		// CalculateTime below restores a running countdown.
		UpdateTime();
		
		for(int i =0 ;i < SpinWheelPanel.Length;i++)
		{
			SpinWheelPanel[i].SetActive(false);
			// Listeners are added on every enable. OnDisable's RemoveAllListeners pairs with this
			// so that one click never runs the handler more than once.
			SpinWheelPanel[i].transform.Find("ExitBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnCloseSpinner);
			// Each panel opens in its default view with the reward popup hidden.
			SpinWheelPanel[i].transform.GetChild(5).gameObject.SetActive(true);
			SpinWheelPanel[i].transform.GetChild(6).Find("okaybtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnGreatButton);
			SpinWheelPanel[i].transform.GetChild(6).gameObject.SetActive(false);
		}

		// On the first run in a scene the inspector value is saved as the starting entry; after
		// that the saved value wins.
		if(ES2.Exists("SpinMultiplier" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name))
		{
			TotalMultiplier = ES2.Load<double>("SpinMultiplier" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
		else
		{
			ES2.Save<double>(TotalMultiplier,"SpinMultiplier" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
		OnUpdateTotalMultiplier();
		MessageDispatcher.AddListener("OnSpinnerGiveReward", OnSpinnerGiveReward, true);

		MessageDispatcher.AddListener("OnStartSpinBtn",OnStartSpinBtn,true);

		for(int j = 0; j < wheelObj.Length;j++)
		{
			// Every slot is first reset to show only its icon, then the text matching its reward
			// kind is shown.
			for(int i = 0, c = wheelObj[j].transform.childCount; i < c; ++i)
			{
				wheelObj[j].transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
				wheelObj[j].transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
				wheelObj[j].transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
				wheelObj[j].transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
				if(Rewards[i] == "Multiplier")
				{
					wheelObj[j].transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					// A multiplier slot shows only its text, so giveRewards 2 reads "x2" with the
					// icon hidden.
					wheelObj[j].transform.GetChild(i).GetChild(1).GetComponent<TextMeshProUGUI>().text = "x" + giveRewards[i].ToString();
					wheelObj[j].transform.GetChild(i).GetChild(3).GetComponent<UnityEngine.UI.Image>().sprite = rewardIcons[0]; 
					wheelObj[j].transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
				}
				else if(Rewards[i] == "Chips")
				{
					wheelObj[j].transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
					// For example, giveRewards 500 reads "500 Chips" next to the chips icon.
					wheelObj[j].transform.GetChild(i).GetChild(2).GetComponent<TextMeshProUGUI>().text = giveRewards[i].ToString() + " Chips";
					wheelObj[j].transform.GetChild(i).GetChild(3).GetComponent<UnityEngine.UI.Image>().sprite = rewardIcons[1]; 
				}
				else if(Rewards[i] == "TimeWarp")
				{
					wheelObj[j].transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
					wheelObj[j].transform.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().text = giveRewards[i].ToString() + " Hours Time-Warp";
					wheelObj[j].transform.GetChild(i).GetChild(3).GetComponent<UnityEngine.UI.Image>().sprite = rewardIcons[2]; 
				}
			}
		}

		// Runs last so that a resumed countdown updates panels whose labels and listeners are
		// already set.
		CalculateTime();
			
	}
	

	private void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnSpinnerGiveReward",OnSpinnerGiveReward,true);
		MessageDispatcher.RemoveListener("OnStartSpinBtn",OnStartSpinBtn,true);

		for(int j =0 ;j < SpinWheelPanel.Length;j++)
		{
			// Unity's object truth test skips panel entries whose objects have been destroyed.
			if(SpinWheelPanel[j])
			{
				if(SpinWheelPanel[j].transform.Find("ExitBtn"))
				{
					SpinWheelPanel[j].transform.Find("ExitBtn").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
					
					SpinWheelPanel[j].transform.GetChild(6).Find("okaybtn").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
				}
			}
		}

		// The remaining seconds are saved only while counting, because an ended countdown has
		// already saved 0 in Update.
		if(startSpinner)
		{
			ES2.Save<float>(timeEventHolder,"SpinMultiplierTime" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
		
	}

	/// <summary>
	/// Formats timeEventHolder with total hours rather than the hour part, so a day or more still
	/// counts up in hours: 93784 seconds reads "26:03:04". The free spin buttons read SPIN NOW! at
	/// exactly 0, while the panels always show the clock.
	/// </summary>
	void UpdateTime()
	{
		System.TimeSpan t = System.TimeSpan.FromSeconds(timeEventHolder);
		string resultTime = ((int)t.TotalHours).ToString("d2") + ":" +t.Minutes.ToString("d2") + ":" + t.Seconds.ToString("d2");
		
		
		if(timeEventHolder == 0)
		{
			resultTime = "SPIN NOW!";
		}
		{
			for(int i = 0 ; i < freespinBtn.Length ; i++)
			{
				// The SpinOpen key is saved once the spinner unlocks, and from then on the buttons
				// always show. Until then, each button reruns the generator check.
				if(ES2.Exists("SpinOpen" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name))
				{
					freespinBtn[i].SetActive(true);
				}
				else
				{
					OnCheckingIfCanActive();
				}
				freespinBtn[i].GetComponentInChildren<TextMeshProUGUI>().text = resultTime;
			}
			for(int j = 0; j < SpinWheelPanel.Length;j++)
			{
				SpinWheelPanel[j].transform.Find("DefaultPanel/Time-x/Time").GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":" +t.Minutes.ToString("d2") + ":" + t.Seconds.ToString("d2");
			}
		}
	}

	/// <summary>
	/// Unlocks the spinner only in the Resort and Banker scenes and only before SpinnerStatus is
	/// set. It walks the children of Generators/LandScape and counts those whose GeneratorScript
	/// has isActiveGen set. When the count reaches 4 it sends OnStartSpinBtn with a 0.5 second
	/// delay, saves SpinOpen and shows button i. The break ends only the generator loop.
	/// </summary>
	public void OnCheckingIfCanActive()
	{
		for(int i = 0 ; i < freespinBtn.Length ; i++)
		{
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Resort" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Banker")
			{
				if(SpinnerStatus == false)
				{
					int localnumGen = 0;
					if(GameObject.Find("Generators/LandScape"))
					{
						for(int i2 = 0; i2 < GameObject.Find("Generators/LandScape").transform.GetChildCount();i2++)
						{
							GameObject GenObj_ = GameObject.Find("Generators/LandScape").transform.GetChild(i2).gameObject;
							if(GenObj_.GetComponent<GeneratorScript>().isActiveGen)
							{
								localnumGen += 1;
							}
							if(localnumGen >= 4)
							{
								MessageDispatcher.SendMessage(this,"OnStartSpinBtn", 0, 0.5f);
								ES2.Save("","SpinOpen" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
								freespinBtn[i].SetActive(true);
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike OnUpdateMultiplierText, this also broadcasts OnSpinnerUpdate_ so that other listeners
	/// pick up the new multiplier.
	/// </summary>
	void OnUpdateTotalMultiplier()
	{
		for(int j = 0; j < SpinWheelPanel.Length;j++)
		{
			SpinWheelPanel[j].transform.Find("DefaultPanel/Time-x/Multiplier").GetComponent<TextMeshProUGUI>().text = "x" + TotalMultiplier.ToString();
		}
		MessageDispatcher.SendMessage(this,"OnSpinnerUpdate_",0,1);
	}

	/// <summary>
	/// Resumes a countdown across sessions. Both the saved remaining seconds and a timestamp saved
	/// under "sysString_" plus TimerSingleton.ActiveScene must exist. The time away is now minus
	/// that timestamp. If the saved seconds are less than the time away, the multiplier and timer
	/// are reset to 0 and saved. Otherwise the countdown continues: 3600 saved seconds and 600
	/// seconds away leave 3000.
	/// </summary>
	void CalculateTime()
	{
		string activeScene = GameObject.Find("GameTimer").GetComponent<TimerSingleton>().ActiveScene;

		if(ES2.Exists("SpinMultiplierTime" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) && ES2.Exists("sysString_" + activeScene))
		{
			currentDate = System.DateTime.Now;
			long temp = 0;
			
			if (ES2.Exists("sysString_" + activeScene))
			{
				// The string holds an Int64 in DateTime.ToBinary form, which FromBinary turns back
				// into the saved moment. Convert.ToInt64 throws if the string is not a number.
				temp = System.Convert.ToInt64(ES2.Load<string>("sysString_" + activeScene));
			}
			
			System.DateTime oldDate = System.DateTime.FromBinary(temp);
			System.TimeSpan difference = currentDate.Subtract(oldDate);
			
			float timeOldSave = ES2.Load<float>("SpinMultiplierTime" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			float resultOldTime = 0;
			if(timeOldSave < difference.TotalSeconds)
			{
				resultOldTime = 0;
				TotalMultiplier = 0;
				timeEventHolder = 0;
				ES2.Save<double>(TotalMultiplier,"SpinMultiplier" +  UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				ES2.Save<float>(timeEventHolder,"SpinMultiplierTime" +  UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				startSpinner = false;
				
				
				
			}
			else
			{
				resultOldTime = timeOldSave - (float)difference.TotalSeconds;

				startSpinner = true;
			}
			
			OnUpdateTotalMultiplier();
			// Set after the multiplier text update so that UpdateTime formats the recalculated
			// remainder.
			timeEventHolder = resultOldTime;
				
			UpdateTime();
		}
		
	}

	void OnCloseSpinner()
	{
		for(int i = 0; i < SpinWheelPanel.Length;i++)
		{
			SpinWheelPanel[i].SetActive(false);
		}
	}

	
	/// <summary>
	/// Opens every panel in its default view and logs the press. It closes tutorial step 0 and
	/// requests step 1; the tutorial ignores either request if that step is already done.
	/// </summary>
	public void OnShowSpinner()
	{
		MessageDispatcher.SendMessage(this,"OnGA_Report","Spinner:Press Free Sprin Button",0);
		
		for(int i = 0; i < SpinWheelPanel.Length;i++)
		{
			SpinWheelPanel[i].SetActive(true);
			SpinWheelPanel[i].transform.GetChild(5).gameObject.SetActive(true);
			SpinWheelPanel[i].transform.GetChild(6).gameObject.SetActive(false);
		}
		MessageDispatcher.SendMessage(this,"SpinnerTutorialClose",0,0);
		MessageDispatcher.SendMessage(this,"SpinnerTutorial",1,0);
	}

	/// <summary>
	/// The okay button on the reward popup returns every panel to the default spin view.
	/// </summary>
	public void OnGreatButton()
	{
		OnShowSpinner();
	}

	/// <summary>
	/// Marks the spinner as unlocked, which stops the generator check, shows the buttons and
	/// requests tutorial step 0.
	/// </summary>
	void OnStartSpinBtn(IMessage rMessage)
	{
		SpinnerStatus = true;
		for(int i = 0 ; i < freespinBtn.Length ; i++)
		{
			freespinBtn[i].SetActive(true);
		}
		MessageDispatcher.SendMessage(this,"SpinnerTutorial",0,0);
	}

	void OnSpinnerGiveReward(IMessage rMessage)
	{
		// The message data must be a boxed int slot index, or the cast throws.
		int NumGive = (int) rMessage.Data;

		if(Rewards[NumGive] == "Multiplier")
		{
			// A new win replaces the multiplier rather than adding to it. Winning x3 while x2 runs
			// gives x3 with a fresh countdown of givetimeEvent seconds.
			TotalMultiplier = giveRewards[NumGive];
			ES2.Save<double>(TotalMultiplier,"SpinMultiplier" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			
			OnUpdateMultiplierText();
			timeEventHolder = givetimeEvent[NumGive];
			startSpinner = true;
			for(int i = 0; i < SpinWheelPanel.Length;i++)
			{
				SpinWheelPanel[i].SetActive(true);
				SpinWheelPanel[i].transform.GetChild(5).gameObject.SetActive(true);
				SpinWheelPanel[i].transform.GetChild(6).gameObject.SetActive(false);
			}
			MessageDispatcher.SendMessage(this,"OnGA_Report","Spinner:x" + giveRewards[NumGive] + " Multiplier",0);
			MessageDispatcher.SendMessage(this,"OnSpinnerUpdate_",0,0);
		}
		else if(Rewards[NumGive] == "Cash")
		{
		}
		else if(Rewards[NumGive] == "Chips" || Rewards[NumGive] == "TimeWarp")
		{
			// Chips icon by default; the branches below overwrite it for their kind.
			Sprite TempSpinnerSprite = rewardIcons[1];
			string TempString = string.Empty;

			if(Rewards[NumGive] == "Chips")
			{
				TempSpinnerSprite =  rewardIcons[1];
				TempString = giveRewards[NumGive].ToString() + " Chips";
				MessageDispatcher.SendMessage(this,"OnIncrementGold",giveRewards[NumGive], 0f);
				MessageDispatcher.SendMessage(this,"OnGA_Report","Spinner:" + giveRewards[NumGive] + " Chips",0);
			}
			else if(Rewards[NumGive] == "TimeWarp")
			{
				TempSpinnerSprite =  rewardIcons[2];
				TempString = giveRewards[NumGive].ToString() + " Hours Time-Warp";
				// The hours are truncated to an int, so 2.5 sends 2.
				MessageDispatcher.SendMessage(this,"OnDealsTimeWarpInHour",(int) giveRewards[NumGive],0);
				MessageDispatcher.SendMessage(this,"OnGA_Report","Spinner:" + giveRewards[NumGive] + " Hours Time-Warp",0);
			}

			for(int i = 0; i < SpinWheelPanel.Length;i++)
			{
				SpinWheelPanel[i].SetActive(true);
				SpinWheelPanel[i].transform.GetChild(5).gameObject.SetActive(false);
				SpinWheelPanel[i].transform.GetChild(6).gameObject.SetActive(true);
				SpinWheelPanel[i].transform.GetChild(6).Find("RewardIcon").GetComponent<UnityEngine.UI.Image>().sprite = TempSpinnerSprite;
				SpinWheelPanel[i].transform.GetChild(6).Find("RewardText").GetComponent<TextMeshProUGUI>().text = TempString;
			}
			
		}

		// Sent after every reward, whatever its kind.
		MessageDispatcher.SendMessage(this, "OnRefreshGeneratorMoney",0,0);
	}

	/// <summary>
	/// Lowers the countdown by the frame time. Once it drops below zero, it stops the countdown,
	/// resets and saves the multiplier and the time as 0, starts the weekend deal if that handler
	/// exists, and clamps the time to 0 so the labels read 00:00:00. While it runs, the buttons
	/// show the clock instead of SPIN NOW!.
	/// </summary>
	void Update () 
	{
		if(startSpinner)
		{
			timeEventHolder -= Time.deltaTime;
			if(timeEventHolder < 0)
			{
				startSpinner = false;
				TotalMultiplier = 0;
				ES2.Save<float>(0,"SpinMultiplierTime" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				ES2.Save<double>(TotalMultiplier,"SpinMultiplier" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				if(GameObject.Find("WeekendDealsHandler"))
				{
					GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
				}
				OnUpdateTotalMultiplier();
				timeEventHolder = 0;
			}
			System.TimeSpan t = System.TimeSpan.FromSeconds(timeEventHolder);
			for(int i = 0; i < SpinWheelPanel.Length;i++)
			{
				SpinWheelPanel[i].transform.Find("DefaultPanel/Time-x/Time").GetComponent<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":" +t.Minutes.ToString("d2") + ":" + t.Seconds.ToString("d2");
			}
			for(int j = 0 ; j < freespinBtn.Length ; j++)
			{
				freespinBtn[j].GetComponentInChildren<TextMeshProUGUI>().text = ((int)t.TotalHours).ToString("d2") + ":" +t.Minutes.ToString("d2") + ":" + t.Seconds.ToString("d2");
			}
		}
	}

	/// <summary>
	/// Updates only the text. It sends no OnSpinnerUpdate_ message.
	/// </summary>
	void OnUpdateMultiplierText()
	{
		for(int i = 0; i < SpinWheelPanel.Length;i++)
		{
			SpinWheelPanel[i].transform.Find("DefaultPanel/Time-x/Multiplier").GetComponent<TextMeshProUGUI>().text = "x" + TotalMultiplier.ToString();
		}
	}

	void OnApplicationQuit()
	{
		if(startSpinner)
		{
			ES2.Save<float>(timeEventHolder,"SpinMultiplierTime" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}

	/// <summary>
	/// Pausing saves the remaining seconds. Resuming recalculates them from the saved timestamp,
	/// but only while a countdown was running.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			if(startSpinner)
			{
				ES2.Save<float>(timeEventHolder,"SpinMultiplierTime" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
		}
		else
		{
			if(startSpinner)
			{
				CalculateTime();
			}
		}
	}
	
}
