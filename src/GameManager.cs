/*
 * Runs the game's top-level interface, keeping a landscape and a portrait copy of every panel,
 * screen, tab and marker in step and showing whichever matches the device orientation. Button
 * handlers show or hide screens, popups and upgrade tabs, and send messages through
 * MessageDispatcher for money changes, multiplier updates and tutorial steps. While enabled it
 * listens for offline-earnings, double-earnings, notification-marker and special-offer messages.
 * OnCheckReward stores the offline amount in OfflineNum, which OnDoubleScreen,
 * OnClaimDoubleEarningOffline and OnCollectOffline later read, so it must arrive before them. The
 * menuNotify flag set by the notification handlers drives the pulsing menu marker in Update.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Supplies worldName for orientation reports, totalMoney for purchase checks and
	/// GetStringForValue for every money label.
	/// </summary>
	public MoneyManager MoneyManagerObj;

	public GameObject menuPopup;

	public GameObject launchPopLand;
	public GameObject launchPopPort;


	public GameObject landscapePanel;
	public GameObject portraitPanel;

	/// <summary>
	/// Indexed by screen number, with GameScreensPort read at the same indices, so it must be at
	/// least as long. Index 0 is never hidden by OnEnable or OnShowScreen; 2 is the
	/// offline-earnings screen, 8 and 9 the ad-multiplier pair and 14 the special offer.
	/// </summary>
	public GameObject[] GameScreens;

	public GameObject[] GameScreensPort;


	/// <summary>
	/// One element per upgrade tab. Start and OnSwitchScreen index UpgradeScreenPort, upBtn and
	/// upBtnPort with the same index, so all four need at least this length.
	/// </summary>
	public GameObject[] UpgradeScreen;

	public GameObject[] UpgradeScreenPort;


	public TextMeshProUGUI multiplierText;

	public TextMeshProUGUI multiplierTextPort;

	/// <summary>
	/// OnShowScreen reads adMultiplierLimit to choose between screens 8 and 9.
	/// </summary>
	public TimeManager adLimiter;

	/// <summary>
	/// Each button needs a "Name/Name" child with a TextMeshProUGUI whose color marks the selected
	/// tab.
	/// </summary>
	public GameObject[] upBtn;
	public GameObject[] upBtnPort;

	public Color UpgradebtnActive = Color.white;
	public Color UpgradebtnDeactive = Color.black; 

	/// <summary>
	/// Cycles 1, 10, 100, 0 and back to 1 in OnChangeMultiplier, where 0 is labelled "MAX".
	/// </summary>
	private double multiplierNum = 1;

	public GameObject popupDoubleErning;

	public GameObject popupDoubleErningPort;

	public TextMeshProUGUI PopupTotalDoubleEarnings;

	/// <summary>
	/// Notification markers, indexed by the number carried in the notify messages; index 0 is
	/// shared by all three upgrade tabs.
	/// </summary>
	public GameObject[] menucircle;

	public GameObject[] menucirclePort;

    /// <summary>
    /// Its Image alpha pulses in Update while menuNotify is set.
    /// </summary>
    public GameObject menuMainCircle;


	/// <summary>
	/// All of these receive the same randomly picked tip.
	/// </summary>
	public TMPro.TextMeshProUGUI[] timeTextObj;

	/// <summary>
	/// Set by OnTriggerMenuNotifyOn and cleared by OnShowMenu and OnCloseMenu; read every frame in
	/// Update.
	/// </summary>
	private bool menuNotify;

	public GameObject[] specialOfferPopup;



	private string[] tipsMessage = new string[] {
 		"It's well worth taking the time to think about what you really want from your investments.",
 		"Hire a manager to watch over your investment",
		"Only consider higher risk investments once you’ve built up low and medium-risk investments.", 
		"It’s a basic rule of investing that to improve your chance of a better return you have to accept more risk.", 
		"Markets rise and fall all the time."
	};



	/// <summary>
	/// Hides every panel first, then picks one layout; the landscapecheck and portraitcheck flags
	/// are set here so the first Update does not redo the switch or send a report for the same
	/// orientation.
	/// </summary>
	void Start ()
	{

		landscapePanel.SetActive (false);
		portraitPanel.SetActive (false);

		multiplierNum = 1;
		multiplierText.text = "x1";
		multiplierTextPort.text = "x1";
		menuPopup.SetActive (false);

		menuMainCircle.SetActive(false);

		launchPopLand.SetActive (false);
		launchPopPort.SetActive (false);
		menuNotify = false;

		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			landscapePanel.SetActive (true);
			portraitPanel.SetActive (false);

			landscapecheck = true;
			portraitcheck = false;

		} else if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {

			landscapePanel.SetActive (false);
			portraitPanel.SetActive (true);

			portraitcheck = true;
			landscapecheck = false;

		} else {

			// Reached when the orientation is not one of the four upright ones, such as face up,
			// face down or unknown; a 1920x1080 screen then counts as landscape and 1080x1920 as
			// portrait.
			if (Screen.width > Screen.height) {
				landscapecheck = true;
				portraitcheck = false;
				landscapePanel.SetActive (true);
				portraitPanel.SetActive (false);
			} else {
				portraitcheck = true;
				landscapecheck = false;
				landscapePanel.SetActive (false);
				portraitPanel.SetActive (true);
			}
		}

		for (int h = 0; h < UpgradeScreen.Length; h++) {
			UpgradeScreen [h].SetActive (false);
			UpgradeScreenPort [h].SetActive (false);
		}

		for (int i = 0; i < menucircle.Length; i++) {
			menucircle [i].SetActive (false);
			menucirclePort [i].SetActive (false);
		}

		// Tab 0 starts selected, matching the active label color set on button 0 below.
		UpgradeScreen [0].SetActive (true);
		UpgradeScreenPort [0].SetActive (true);

		popupDoubleErning.SetActive (false);
		popupDoubleErningPort.SetActive (false);



		for (int k = 0; k < specialOfferPopup.Length; k++) {
			specialOfferPopup [k].SetActive (false);
		}


		// Indices 0 to 2 are fixed here, so each button array needs at least three entries.
		upBtn [0].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;
		upBtn [1].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
		upBtn [2].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
		upBtnPort [0].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;
		upBtnPort [1].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
		upBtnPort [2].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;


		StartApp = true;


	}

	void OnSetTipMessage ()
	{
		// Random.Range with int arguments excludes the maximum, so val runs from 0 to
		// tipsMessage.Length - 1.
		int val = UnityEngine.Random.Range (0, tipsMessage.Length);
		for (int i = 0; i < timeTextObj.Length; i++) {
			timeTextObj [i].text = tipsMessage [val];
		}

	}

	/// <summary>
	/// Also reached through the "OnCloseSpecialOffer" message via the wrapper further down.
	/// </summary>
	public void OnCloseSpecialoffer ()
	{


		// Most button handlers here send "PopButton" first, with data 1 and no delay.
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);

		for (int i = 0; i < specialOfferPopup.Length; i++) {
			specialOfferPopup [i].SetActive (false);

		}

		GameScreens [14].SetActive (false);

		GameScreensPort [14].SetActive (false);



	}

	public void OnSpecialoffer ()
	{

		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		for (int i = 0; i < specialOfferPopup.Length; i++) {
			specialOfferPopup [i].SetActive (true);

		}


		GameScreens [14].SetActive (true);

		GameScreensPort [14].SetActive (true);

	}



	/// <summary>
	/// Deselects every tab, then selects only numScreen. For example, OnSwitchScreen(1) hides all
	/// tabs and turns every label UpgradebtnDeactive, then shows tab 1 and turns its label
	/// UpgradebtnActive. numScreen must be below UpgradeScreen.Length.
	/// </summary>
	public void OnSwitchScreen (int numScreen)
	{

		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);



		for (int i = 0; i < UpgradeScreen.Length; i++) {
			UpgradeScreen [i].SetActive (false);
			UpgradeScreenPort [i].SetActive (false);

			upBtn [i].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
			upBtnPort [i].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;

		}

		upBtn [numScreen].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;
		upBtnPort [numScreen].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;


		UpgradeScreen [numScreen].SetActive (true);
		UpgradeScreenPort [numScreen].SetActive (true);
	}


	public void OnShowLaunchPop ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);

		launchPopLand.SetActive (true);
		launchPopPort.SetActive (true);
	}

	public void OnCloseLaunchPop ()
	{

		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		launchPopLand.SetActive (false);
		launchPopPort.SetActive (false);
	}


	/// <summary>
	/// Hides screens from index 1 up, leaving screen 0 visible, then registers the listeners. Each
	/// registration has a matching RemoveListener in OnDisable with the same handler and flag, so
	/// disabling and re-enabling does not leave duplicate handlers.
	/// </summary>
	void OnEnable ()
	{

		for (int i = 1; i < GameScreens.Length; i++) {
			GameScreens [i].SetActive (false);
			GameScreensPort [i].SetActive (false);
		}

		MessageDispatcher.AddListener ("OnCheckReward", OnCheckReward, true);

		MessageDispatcher.AddListener ("OnDoubleScreen", OnDoubleScreen, true);

		MessageDispatcher.AddListener ("OnTriggerMenuNotifyOn", OnTriggerMenuNotifyOn, true);

		MessageDispatcher.AddListener ("OnTriggerMenuNotifyOff", OnTriggerMenuNotifyOff, true);

		MessageDispatcher.AddListener ("OnRestMenuTriggers", OnRestMenuTriggers, true);

		MessageDispatcher.AddListener ("OnCloseSpecialOffer", OnCloseSpecialOffer, true);

	}


	void OnDisable ()
	{

		MessageDispatcher.RemoveListener ("OnCheckReward", OnCheckReward, true);

		MessageDispatcher.RemoveListener ("OnDoubleScreen", OnDoubleScreen, true);

		MessageDispatcher.RemoveListener ("OnTriggerMenuNotifyOn", OnTriggerMenuNotifyOn, true);

		MessageDispatcher.RemoveListener ("OnTriggerMenuNotifyOff", OnTriggerMenuNotifyOff, true);


		MessageDispatcher.RemoveListener ("OnRestMenuTriggers", OnRestMenuTriggers, true);

		MessageDispatcher.RemoveListener ("OnCloseSpecialOffer", OnCloseSpecialOffer, true);
	}


	/// <summary>
	/// Adapts the message-handler signature to the button handler OnCloseSpecialoffer.
	/// </summary>
	void OnCloseSpecialOffer (IMessage rMessage)
	{
		OnCloseSpecialoffer ();
	}


	/// <summary>
	/// Clears every marker but leaves menuMainCircle and menuNotify as they are.
	/// </summary>
	void OnRestMenuTriggers (IMessage rMessage)
	{
		for (int i = 0; i < menucircle.Length; i++) {
			menucircle [i].SetActive (false);
			menucirclePort [i].SetActive (false);
		}
	}



	/// <summary>
	/// Polls the orientation every frame. The check flags make the panel swap and the "OnGA_Report"
	/// message, carrying a string like "&lt;worldName&gt;-LandscapeLeft", happen once per change
	/// rather than every frame. Face-up, face-down and unknown orientations leave the current
	/// layout in place.
	/// </summary>
	void Update ()
	{
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			if (!landscapecheck) {
				landscapePanel.SetActive (true);
				portraitPanel.SetActive (false);

				landscapecheck = true;
				portraitcheck = false;

				MessageDispatcher.SendMessage (this, "OnGA_Report", MoneyManagerObj.worldName + "-" + Input.deviceOrientation.ToString (), 0);

				UnityEngine.Debug.Log ("Landscape");
			}
		}

		if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
			if (!portraitcheck) {
				landscapePanel.SetActive (false);
				portraitPanel.SetActive (true);
				portraitcheck = true;
				landscapecheck = false;

				MessageDispatcher.SendMessage (this, "OnGA_Report", MoneyManagerObj.worldName + "-" + Input.deviceOrientation.ToString (), 0);

				UnityEngine.Debug.Log ("Portrait");
			}

		}

		// Mathf.PingPong(Time.time, 1) rises from 0 to 1 and back over two seconds, so the color
		// moves from opaque green to the current RGB at zero alpha and back; at t = 0.5 it is
		// halfway between.
		if (menuNotify) {
			menuMainCircle.GetComponent<Image> ().color = Color.Lerp (Color.green, new Color (menuMainCircle.GetComponent<Image> ().color.r, menuMainCircle.GetComponent<Image> ().color.g, menuMainCircle.GetComponent<Image> ().color.b, 0), Mathf.PingPong (Time.time, 1));
		} else {
			// Keeps the RGB but forces alpha to 0, hiding the marker while no notification is
			// pending.
			menuMainCircle.GetComponent<Image> ().color = new Color (menuMainCircle.GetComponent<Image> ().color.r, menuMainCircle.GetComponent<Image> ().color.g, menuMainCircle.GetComponent<Image> ().color.b, 0);
		}

	}


	/// <summary>
	/// Clearing menuNotify stops the pulse from the next frame.
	/// </summary>
	public void OnShowMenu ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		menuPopup.SetActive (true);

		menuNotify = false;

		MessageDispatcher.SendMessage (this, "OnCloseTutorial", 3, 0);
	}


	/// <summary>
	/// Unlike OnShowMenu, this also deactivates the main marker.
	/// </summary>
	public void OnCloseMenu ()
	{

		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);

		menuNotify = false;

		menuMainCircle.SetActive(false);


		menuPopup.SetActive (false);
	}





	/// <summary>
	/// The data must be an int. Codes 11, 12 and 13 are upgrade tabs: the code switches to tab code
	/// minus 11, stores itself in numUpG and lights marker 0. Any other code lights the marker at
	/// that index. For example, 12 calls OnSwitchScreen(1), sets numUpG to 12 and lights
	/// menucircle[0].
	/// </summary>
	void OnTriggerMenuNotifyOn (IMessage rMessage)
	{

		int numScreen = (int)rMessage.Data;

		menuNotify = true;

		if (numScreen == 11 || numScreen == 12 || numScreen == 13) {

			if (numScreen == 11) {
				OnSwitchScreen (0);
			} else if (numScreen == 12) {
				OnSwitchScreen (1);
			} else if (numScreen == 13) {
				OnSwitchScreen (2);
			}

			numUpG = numScreen;

			numScreen = 0;
		}

        menuMainCircle.SetActive(true);

		menucircle [numScreen].SetActive (true);
		menucirclePort [numScreen].SetActive (true);
	}

	/// <summary>
	/// Upgrade code (11 to 13) that last lit marker 0; starts at 0.
	/// </summary>
	int numUpG;

	bool bolUpg;

	/// <summary>
	/// For codes 11 to 13, marker 0 is cleared only when the code matches numUpG. For example,
	/// turning on with 12 and then off with 13 leaves the marker lit. Other codes clear the marker
	/// at that index. menuNotify is left unchanged.
	/// </summary>
	void OnTriggerMenuNotifyOff (IMessage rMessage)
	{

		int numScreen = (int)rMessage.Data;

		if (numScreen == 11 || numScreen == 12 || numScreen == 13) {

			if (numUpG == numScreen) {
				bolUpg = true;
				numScreen = 0;
			} else {
				bolUpg = false;
			}

			if (bolUpg) {
				menucircle [0].SetActive (false);
				menucirclePort [0].SetActive (false);
			}

		} else {
			menucircle [numScreen].SetActive (false);
			menucirclePort [numScreen].SetActive (false);
		}
	}


	/// <summary>
	/// Base offline earnings from the first element of the OnCheckReward data; doubled amounts are
	/// computed where they are used.
	/// </summary>
	double OfflineNum;

	/// <summary>
	/// OnShowScreen(0) hides every other screen, including the offline screen 2, before the
	/// double-earnings popups show twice OfflineNum. Both popups are read through the
	/// "OfflineEarningSmallBg" child.
	/// </summary>
	void OnDoubleScreen (IMessage rMessage)
	{

		OnShowScreen (0);
		popupDoubleErning.SetActive (false);
		popupDoubleErningPort.SetActive (false);

		OnSetTipMessage ();

		popupDoubleErning.SetActive (true);
		popupDoubleErning.transform.Find ("OfflineEarningSmallBg").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum * 2);

		popupDoubleErningPort.SetActive (true);
		popupDoubleErningPort.transform.Find ("OfflineEarningSmallBg").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum * 2);


	}

	/// <summary>
	/// Credits twice the base amount; for example, OfflineNum 1500 sends 3000 with
	/// "OnIncrementMoney".
	/// </summary>
	public void OnClaimDoubleEarningOffline ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);

		MessageDispatcher.SendMessage (this, "OnIncrementMoney", OfflineNum * 2, 0);

		popupDoubleErning.SetActive (false);
		popupDoubleErningPort.SetActive (false);


		// The rating check runs only when a "RateReviewHandler" object exists in the scene.
		if (GameObject.Find ("RateReviewHandler")) {
			GameObject.Find ("RateReviewHandler").GetComponent<RateReviewScript> ().OnCheckIfHasRateReview ();
		}
	}

	/// <summary>
	/// The data must be a double array holding earnings at 0 and offline seconds at 1. Hours use
	/// TotalHours, so they can pass 24: 93784 seconds is 1 day 2:03:04, shown as "26:03:04". The
	/// landscape texts sit under "OfflineEarningSmallBg" and the portrait ones under
	/// "OfflineEarningBigBg".
	/// </summary>
	void OnCheckReward (IMessage rMessage)
	{
		double[] _offlineEarnings = (double[])rMessage.Data;


		OfflineNum = _offlineEarnings [0];


		double _timeIn = _offlineEarnings [1];

		TimeSpan time = TimeSpan.FromSeconds (_timeIn);



		GameScreens [2].SetActive (true);

		GameScreens [2].transform.Find ("OfflineEarningSmallBg").transform.Find ("TimeText").GetComponent<TextMeshProUGUI> ().text = "You were offline for " + ((int)time.TotalHours).ToString ("d2") + ":" + time.Minutes.ToString ("d2") + ":" + time.Seconds.ToString ("d2");
		GameScreens [2].transform.Find ("OfflineEarningSmallBg").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum);
		GameScreens [2].transform.Find ("OfflineEarningSmallBg").transform.Find ("DoubleEarnText").GetComponent<TextMeshProUGUI> ().text = "Watch Ad for " + "<color=#00FF01FF>double earnings </color> ($" + MoneyManagerObj.GetStringForValue (OfflineNum * 2) + ")";


		GameScreensPort [2].SetActive (true);
		GameScreensPort [2].transform.Find ("OfflineEarningBigBg").transform.Find ("TimeText").GetComponent<TextMeshProUGUI> ().text = "You were offline for " + ((int)time.TotalHours).ToString ("d2") + ":" + time.Minutes.ToString ("d2") + ":" + time.Seconds.ToString ("d2");
		GameScreensPort [2].transform.Find ("OfflineEarningBigBg").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum);
		GameScreensPort [2].transform.Find ("OfflineEarningBigBg").transform.Find ("DoubleEarnText").GetComponent<TextMeshProUGUI> ().text = "Watch Ad for " + "<color=#00FF01FF>double earnings </color> ($" + MoneyManagerObj.GetStringForValue (OfflineNum * 2) + ")";


	}




	/// <summary>
	/// Each step sends "OnUpdateMultiplier" with the new value, 0 standing for MAX. Tutorial step 8
	/// is then closed and step 9 requested with a delay of 10.
	/// </summary>
	public void OnChangeMultiplier ()
	{

		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);

		if (multiplierNum == 1) {
			multiplierNum = 10;
			MessageDispatcher.SendMessage (this, "OnUpdateMultiplier", multiplierNum, 0);
			multiplierText.text = "x10";
			multiplierTextPort.text = "x10";
		} else if (multiplierNum == 10) {
			multiplierNum = 100;
			MessageDispatcher.SendMessage (this, "OnUpdateMultiplier", multiplierNum, 0);

			multiplierText.text = "x100";
			multiplierTextPort.text = "x100";
		} else if (multiplierNum == 100) {
			multiplierNum = 0;

			MessageDispatcher.SendMessage (this, "OnUpdateMultiplier", multiplierNum, 0);

			multiplierText.text = "MAX";
			multiplierTextPort.text = "MAX";
		} else if (multiplierNum == 0) {
			multiplierNum = 1;
			MessageDispatcher.SendMessage (this, "OnUpdateMultiplier", multiplierNum, 0);

			multiplierText.text = "x1";
			multiplierTextPort.text = "x1";
		}


		MessageDispatcher.SendMessage (this, "OnCloseTutorial", 8, 0);
		MessageDispatcher.SendMessage (this, "OnShowTutorial", 9, 10);



	}

	/// <summary>
	/// Credits the base amount only and sends no "PopButton".
	/// </summary>
	public void OnCollectOffline ()
	{

		MessageDispatcher.SendMessage (this, "OnIncrementMoney", OfflineNum, 0);

		if (GameObject.Find ("RateReviewHandler")) {
			GameObject.Find ("RateReviewHandler").GetComponent<RateReviewScript> ().OnCheckIfHasRateReview ();
		}
	}

	/// <summary>
	/// Hides the menu and screens 1 and up. Screen 8 is replaced by screen 9 when adMultiplierLimit
	/// is 0. Some screens then clear their marker through "OnTriggerMenuNotifyOff", which this
	/// object also listens for: screen 1 clears marker 1, 3 clears 0, 4 clears 5, 5 clears 4 and 7
	/// clears 2. "PopButton" is sent last here rather than first.
	/// </summary>
	public void OnShowScreen (int numScreen)
	{
		
		menuPopup.SetActive (false);

		for (int i = 1; i < GameScreens.Length; i++) {
			GameScreens [i].SetActive (false);
			GameScreensPort [i].SetActive (false);
		}

		if (numScreen == 8) {
			if (adLimiter.adMultiplierLimit != 0) {
				GameScreens [8].SetActive (true);
				GameScreensPort [8].SetActive (true);

			} else {
				GameScreens [9].SetActive (true);
				GameScreensPort [9].SetActive (true);
			}

			MessageDispatcher.SendMessage (this, "OnCloseTutorial", 9, 0);
			MessageDispatcher.SendMessage (this, "OnShowTutorial", 10, 0.5f);

		} else {
			GameScreens [numScreen].SetActive (true);
			GameScreensPort [numScreen].SetActive (true);
		}

		if (numScreen == 1) {
			


			if (menucircle [1].activeSelf || menucirclePort [1].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 1, 0);

			}


			MessageDispatcher.SendMessage (this, "OnCloseTutorial", 3, 0);
		}


		if (numScreen == 3) {
			if (menucircle [0].activeSelf || menucirclePort [0].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 0, 0);

			}



			// Only in "MainScene", which is expected to contain "Upgrades/CashUpgradeManager" and
			// "Managers/TutorialManager" at these paths.
			if (Application.loadedLevelName == "MainScene") {

				if (GameObject.Find ("Upgrades/CashUpgradeManager").GetComponent<UpGradeScript> ().hasAvailableToBuy) {
					MessageDispatcher.SendMessage (this, "OnCloseTutorial", 12, 0);
				}


				// The length check guards the index 12 read. If that flag is set and an upgrade
				// can be bought, step 13 is shown; if it is not set, steps 12 and 13 are both
				// closed.
				if (GameObject.Find ("Managers/TutorialManager").GetComponent<TutorialManager> ().tutorialStats.Length > 12) {
					if (GameObject.Find ("Managers/TutorialManager").GetComponent<TutorialManager> ().tutorialStats [12]) {

						if (GameObject.Find ("Upgrades/CashUpgradeManager").GetComponent<UpGradeScript> ().hasAvailableToBuy) {
							MessageDispatcher.SendMessage (this, "OnShowTutorial", 13, 0);
						}

					} else {
						MessageDispatcher.SendMessage (this, "OnCloseTutorial", 12, 0);
						MessageDispatcher.SendMessage (this, "OnCloseTutorial", 13, 0);
					}
				}
			}

		}

		if (numScreen == 4) {
			if (menucircle [5].activeSelf || menucirclePort [5].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 5, 0);

			}
		}

		if (numScreen == 5) {
			if (menucircle [4].activeSelf || menucirclePort [4].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 4, 0);

			}

			MessageDispatcher.SendMessage (this, "OnShowTutorial", 4, 0);
		}


		if (numScreen == 7) {
			if (menucircle [2].activeSelf || menucirclePort [2].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 2, 0);

			}

			MessageDispatcher.SendMessage (this, "OnShowTutorial", 5, 0);
		}


		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
	}


	bool StartApp;
	/// <summary>
	/// Record which layout is active so Update acts only when the orientation changes.
	/// </summary>
	bool portraitcheck;
	bool landscapecheck;



	/// <summary>
	/// Reads the Easy Save keys "btnName_&lt;name&gt;?tag=Status" and "?tag=profit_x3". When the
	/// item is available and totalMoney is at least the saved price, the price is deducted and
	/// "OnBuy" is sent to "On&lt;name&gt;"; for example, "Bank" messages "OnBank". Money exactly
	/// equal to the price is enough.
	/// </summary>
	public void OnUpgradeProfit (string nameString)
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);


		bool _canBuy = ES2.Load<bool> ("btnName_" + nameString + "?tag=Status");
		if (_canBuy) {

			double _price = ES2.Load<double> ("btnName_" + nameString + "?tag=profit_x3");
			if (MoneyManagerObj.totalMoney >= _price) {
				MessageDispatcher.SendMessage (this, "OnDicrementMoney", _price, 0);
				MessageDispatcher.SendMessage (this, "On" + nameString, "OnBuy", 0);

			}


		}





	}

	/// <summary>
	/// Sends "HireManager" to "On&lt;name&gt;" only when the saved Status is true and HasManager is
	/// false. No money check is made here.
	/// </summary>
	public void OnBuyManager (string nameString)
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);

		bool _canBuy = ES2.Load<bool> ("btnName_" + nameString + "?tag=Status");

		bool _hasManager = ES2.Load<bool> ("btnName_" + nameString + "?tag=HasManager");


		if (_canBuy && !_hasManager) {

			MessageDispatcher.SendMessage (this, "On" + nameString, "HireManager", 0);

		}


	}







}
