using System;
using UnityEngine;
using com.ootii.Messages;
using TMPro;

/// <summary>
/// Limits ads that cut launch waiting time to five per day, and shows the ad button only while a
/// count remains and a launch timer is running.
/// </summary>
public class LaunchTimeManager : MonoBehaviour
{
	public GameObject[] launchPopup;
	public GameObject[] launchbtnMain;


	private float timeToReduce=10800f;
	private int numLaunchAds = 5;

	void OnEnable ()
	{
		if (ES2.Exists ("LaunchTimeAds")) {	
			numLaunchAds = ES2.Load<int> ("LaunchTimeAds");
		}
		MessageDispatcher.AddListener ("OnLaunchAds", OnLaunchAds);
		MessageDispatcher.AddListener ("OnShowWatchLauch", OnShowWatchLauch);
		MessageDispatcher.AddListener ("OnCheckCount", OnCheckCount);
		for (int i = 0; i < launchPopup.Length; i++) {		
			launchPopup [i].SetActive (false);
		}
		OnCheckingButton ();
		dayCheck ();

	}

	void OnDisable ()
	{
		MessageDispatcher.RemoveListener ("OnLaunchAds", OnLaunchAds);
		MessageDispatcher.RemoveListener ("OnShowWatchLauch", OnShowWatchLauch);
		MessageDispatcher.RemoveListener ("OnCheckCount", OnCheckCount);

	}

	private void OnCheckCount (IMessage rMessage)
	{
		// Restores the full daily allowance on request and saves it.
		numLaunchAds = 5;
		ES2.Save<int> (numLaunchAds, "LaunchTimeAds");
		OnCheckingButton ();
	}

	void OnShowWatchLauch (IMessage rMessage)
	{
		OnCheckingButton ();
	}

	void OnLaunchAds (IMessage rMessage)
	{
		numLaunchAds = numLaunchAds - 1;
		// Clamped at zero so extra ad messages cannot push the count negative.
		if (numLaunchAds <= 0) {
			numLaunchAds = 0;
		}
		ES2.Save<int> (numLaunchAds, "LaunchTimeAds");

		// Each ad cuts a fixed timeToReduce seconds.
		MessageDispatcher.SendMessage (this, "OnReduceTimeLaunch", timeToReduce, 0);
		OnCheckingButton ();
	}

	/// <summary>
	/// The button shows if either saved launch timer is still above zero and ads remain. The resort
	/// timer is checked first, and the other timer is used as a fallback when the resort timer has
	/// expired.
	/// </summary>
	private void OnCheckingButton ()
	{
		if (numLaunchAds <= 0) {
			LaunchBtn (0);

		} else if (ES2.Exists ("OpenResort")) {
			if (ES2.Load<float> ("OpenResort") <= 0) {
				LaunchBtn (0);
				OnCheckOldSchool ();
			} else {
				LaunchBtn (1);
			}
		} else if (ES2.Exists ("OpenOldSchool")) {
			if (ES2.Load<float> ("OpenOldSchool") <= 0) {
				LaunchBtn (0);
				OnCheckResort ();
			} else {
				LaunchBtn (1);
			}
		} else {
			LaunchBtn (0);
		}
	}

	private void OnCheckOldSchool ()
	{
		if (ES2.Exists ("OpenOldSchool")) {
			if (ES2.Load<float> ("OpenOldSchool") <= 0) {
				LaunchBtn (0);
			} else {
				LaunchBtn (1);
			}
		} else {
			LaunchBtn (0);
		}
	}

	private void OnCheckResort ()
	{
		if (ES2.Exists ("OpenResort")) {
			if (ES2.Load<float> ("OpenResort") <= 0) {
				LaunchBtn (0);
			} else {
				LaunchBtn (1);
			}

		} else {
			LaunchBtn (0);
		}
	}

	void LaunchBtn (int Status)
	{
		if (Status == 0) {
			for (int i = 0; i < launchbtnMain.Length; i++) {		
				launchbtnMain [i].SetActive (false);
			}
		} else {
			for (int i = 0; i < launchbtnMain.Length; i++) {		
				launchbtnMain [i].SetActive (true);
			}
		}
	}

	/// <summary>
	/// The allowance resets on the first check of a later calendar day than the saved time. The
	/// saved time is only replaced when a reset happens, on first run, or on pause or quit.
	/// </summary>
	private void dayCheck ()
	{
		
		if (ES2.Exists ("Launchbutton")) {
			string TempLast = ES2.Load<string> ("Launchbutton");
			// The saved string is written and parsed with the invariant culture, so a change of the
			// device's language or region does not break it.
			System.DateTime oldDate = System.Convert.ToDateTime (TempLast, System.Globalization.CultureInfo.InvariantCulture);
			System.DateTime newDate = System.DateTime.Now;
			TimeSpan dateDifference = newDate.Date.Subtract (oldDate.Date);
			if(dateDifference.Days >= 1){

			string currentDate = System.Convert.ToString (newDate, System.Globalization.CultureInfo.InvariantCulture);
			ES2.Save<string> (currentDate, "Launchbutton");
			// The restored count is saved with the new day, so a relaunch the same day keeps it.
			numLaunchAds = 5;
			ES2.Save<int> (numLaunchAds, "LaunchTimeAds");
			OnCheckingButton ();
			}
		} else {
			ES2.Save<string> (System.Convert.ToString (System.DateTime.Now, System.Globalization.CultureInfo.InvariantCulture), "Launchbutton");
		}

	}
		
	void OnShowPopUp ()
	{
		
		String message = "You have " + numLaunchAds.ToString () + " more ads you can watch today!";
		for (int i = 0; i < launchPopup.Length; i++) {		
			launchPopup [i].SetActive (true);
			launchPopup [i].transform.Find ("LookingToLunch/MessageText").GetComponent<TextMeshProUGUI> ().text = message;
		}
	}

	public void OnShowLaunchPopup ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		OnShowPopUp ();
		
	}

	public void OnCloseLaunchPopup ()
	{
		for (int i = 0; i < launchPopup.Length; i++) {		
			launchPopup [i].SetActive (false);
		}

	}

	void OnApplicationQuit ()
	{
		ES2.Save<string> (System.Convert.ToString (System.DateTime.Now, System.Globalization.CultureInfo.InvariantCulture), "Launchbutton");
	}

	void OnApplicationPause (bool pauseStatus)
	{
		
		
		// The time is stamped when the game is paused, and the day is re-checked when it resumes,
		// so a resume on a later day restores the allowance.
		if (pauseStatus) { 
			ES2.Save<string> (System.Convert.ToString (System.DateTime.Now, System.Globalization.CultureInfo.InvariantCulture), "Launchbutton");
		} else if (!pauseStatus) {
			dayCheck ();
		}
	}
}
