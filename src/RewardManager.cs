/*
 * Runs a countdown for a timed reward and shows its state in landscape and portrait copies of each
 * popup, button and shop entry. OnloadRewardTime runs 1.5 seconds after Awake and again on resume
 * after a pause. It reads the seconds left under "rewardtimeleft", subtracts the offline seconds
 * from TimerSingleton, and either marks the reward ready or resumes the countdown. Update counts
 * temptime down while timeStart is set. OnStartRewardTime picks a random reward and shows it,
 * OncloseRewardPopup restarts the countdown, and OnCloseClaimReward sends the reward as a message.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class RewardManager : MonoBehaviour {
	public GameObject shoprewardLand;
	public GameObject shoprewardPort;
	public GameObject shoprewardLandDis;
	public GameObject shoprewardPortDis;
	public GameObject rewardPopup;
	public GameObject rewardPopupClaim;
	public GameObject rewardPopupPort;
	public GameObject rewardPopupClaimPort;
	public GameObject rewardbtn;
	public GameObject rewardbtnPort;
	/// <summary>
	/// Countdown length in seconds, loaded into temptime each time a reward is taken.
	/// </summary>
	public float rewardTime;
	public TextMeshProUGUI rewardText;
	public TextMeshProUGUI rewardTextClaim;
	public TextMeshProUGUI rewardTextPort;
	public TextMeshProUGUI rewardTextClaimPort;
	/// <summary>
	/// Read with the same index as rewardNum, so rewardNum needs at least as many entries.
	/// </summary>
	public string[] rewardName;
	public int[] rewardNum;
	public bool timeStart;
	/// <summary>
	/// Starts true and turns false the first time the app pauses with a countdown running. From
	/// then on, every resume reruns OnloadRewardTime.
	/// </summary>
	private bool onload;
	private float temptime;
	public bool hasReward;
	private int rewardSelect;

	void Awake(){
		onload = true;
		hasReward = false;
		rewardPopup.SetActive (false);
		rewardPopupClaim.SetActive(false);
		rewardPopupPort.SetActive (false);
		rewardPopupClaimPort.SetActive(false);
		rewardbtn.SetActive (false);
		rewardbtnPort.SetActive (false);
		StartCoroutine (OnloadRewardTime ());
	}

	void OnEnable(){
		com.ootii.Messages.MessageDispatcher.AddListener("OnShowReward", OnShowReward, true);
	}

	void OnDisable(){
		com.ootii.Messages.MessageDispatcher.RemoveListener("OnShowReward", OnShowReward, true);
	}

	private void OnShowReward(com.ootii.Messages.IMessage rMessage) {
		rewardPopupClaim.SetActive (true);
		rewardPopupClaimPort.SetActive (true);
	}

	IEnumerator OnloadRewardTime(){
		yield return new WaitForSeconds (1.5f);
		// Only the key's existence is checked, not its stored bool. On a first run the reward is
		// not ready, no countdown runs, and false and 0 are written.
		if (ES2.Exists ("hasReward")) {
			temptime = ES2.Load<float> ("rewardtimeleft");
			// A stored 0 means the countdown had finished, as Update writes it.
			if (temptime == 0) {
				timeStart = false;
				hasReward = true;
				// The reward button appears only when a DailyRewardManager exists without a
				// pending daily reward, while the shop entries do not depend on it.
				if (GameObject.Find ("DailyRewardManager")) {
					if (!GameObject.Find ("DailyRewardManager").GetComponent<DailyRewardScript>().hasDailyReward) {
						rewardbtn.SetActive (true);
						rewardbtnPort.SetActive(true);
					}
				}
				shoprewardLand.SetActive (true);
				shoprewardPort.SetActive (true);
				shoprewardLandDis.SetActive (false);
				shoprewardPortDis.SetActive (false);
			} else {
				float temptimeOffline = TimerSingleton.instance.getTimeOfflineSeconds ();
				// Example: 300 s left and 120 s offline resumes at 180 s, while 400 s offline
				// makes the reward ready at once. Equal values leave 0, which Update turns into
				// ready on its next frame.
				if (temptime < temptimeOffline) {
					temptime = 0;
					timeStart = false;
					hasReward = true;
					shoprewardLand.SetActive (true);
					shoprewardPort.SetActive (true);
					shoprewardLandDis.SetActive (false);
					shoprewardPortDis.SetActive (false);
					if (GameObject.Find ("DailyRewardManager")) {
						if (!GameObject.Find ("DailyRewardManager").GetComponent<DailyRewardScript>().hasDailyReward) {
							rewardbtn.SetActive (true);
							rewardbtnPort.SetActive(true);
						}
					}
				} else {
					temptime = temptime - temptimeOffline;
					timeStart = true;
					rewardbtn.SetActive (false);
					rewardbtnPort.SetActive (false);
					hasReward = false;
					shoprewardLand.SetActive (false);
					shoprewardPort.SetActive (false);
					shoprewardLandDis.SetActive (true);
					shoprewardPortDis.SetActive (true);
				}
			}


		} else {
			rewardbtn.SetActive (false);
			rewardbtnPort.SetActive (false);
			hasReward = false;
			shoprewardLand.SetActive (false);
			shoprewardPort.SetActive (false);
			shoprewardLandDis.SetActive (true);
			shoprewardPortDis.SetActive (true);
			timeStart = false;
			temptime = 0f;
			ES2.Save (timeStart, "hasReward");
			ES2.Save (temptime, "rewardtimeleft");
		}
	}

	void Update(){
		if (timeStart) {
			temptime -= Time.deltaTime;
			// Saving 0 lets the next load find the reward ready even if the app closes before it
			// is claimed; the reward and the shop's buttons are ready at once, as on a load.
			if (temptime < 0) {
				timeStart = false;
				ES2.Save (0f, "rewardtimeleft");
				// temptime is refilled but timeStart stays false, so the next countdown waits for
				// OncloseRewardPopup.
				temptime = rewardTime;
				hasReward = true;
				shoprewardLand.SetActive (true);
				shoprewardPort.SetActive (true);
				shoprewardLandDis.SetActive (false);
				shoprewardPortDis.SetActive (false);
				if(GameObject.Find ("DailyRewardManager")){
					if (!GameObject.Find ("DailyRewardManager").GetComponent<DailyRewardScript>().hasDailyReward) {
						rewardbtn.SetActive (true);
						rewardbtnPort.SetActive(true);
					}
				}

			}
		}
	}

	public void OnCloseClaimReward(){
		rewardPopupClaim.SetActive (false);
		rewardPopupClaimPort.SetActive (false);
		com.ootii.Messages.MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		// A "chips" reward, in any letter case, sends gold, with rewardNum as a double; a "timewarp"
		// reward sends rewardNum hours of time warp, as an int.
		if (rewardName[rewardSelect].ToLower () == "chips") {
			com.ootii.Messages.MessageDispatcher.SendMessage (this, "OnIncrementGold", (double)rewardNum [rewardSelect], 0);
		} else if (rewardName [rewardSelect].ToLower () == "timewarp") {
			com.ootii.Messages.MessageDispatcher.SendMessage (this, "OnDealsTimeWarpInHour", rewardNum [rewardSelect], 0);
		}
	}

	public void OnStartRewardTime(){
		OnSelectReward ();
		rewardPopup.SetActive (true);
		rewardPopupPort.SetActive (true);
	}

	/// <summary>
	/// Taking the reward hides its buttons and shows a pending daily reward's buttons in their
	/// place. It then greys the shop entries and starts a fresh countdown of rewardTime seconds.
	/// </summary>
	public void OncloseRewardPopup(){
		rewardPopup.SetActive (false);
		rewardbtn.SetActive (false);
		rewardPopupPort.SetActive (false);
		rewardbtnPort.SetActive (false);
		hasReward = false;
		if (GameObject.Find ("DailyRewardManager")) {
			if (GameObject.Find ("DailyRewardManager").GetComponent<DailyRewardScript> ().hasDailyReward) {
				GameObject.Find ("DailyRewardManager").GetComponent<DailyRewardScript> ().dailyRewardbtn.SetActive (true);
				GameObject.Find ("DailyRewardManager").GetComponent<DailyRewardScript> ().dailyRewardbtnPort.SetActive (true);
			}
		}
		shoprewardLand.SetActive (false);
		shoprewardPort.SetActive (false);
		shoprewardLandDis.SetActive (true);
		shoprewardPortDis.SetActive (true);
		temptime = rewardTime;
		timeStart = true;
	}

	private void OnSelectReward(){
		// The int overload excludes the upper bound, so every rewardName index can be picked. An
		// empty rewardName yields 0 and the indexing below fails.
		rewardSelect = Random.Range (0, rewardName.Length);
		rewardText.text = rewardNum[rewardSelect].ToString () +" "+rewardName [rewardSelect];
		rewardTextClaim.text = rewardNum[rewardSelect].ToString () +" "+rewardName [rewardSelect];
		rewardTextPort.text = rewardNum[rewardSelect].ToString () +" "+rewardName [rewardSelect];
		rewardTextClaimPort.text = rewardNum[rewardSelect].ToString () +" "+rewardName [rewardSelect];
	}

	void OnApplicationQuit () {
		// Only a running countdown is written, because a finished one was already stored as 0 by
		// Update.
		if (timeStart) {
			ES2.Save (temptime, "rewardtimeleft");
		}
	}

	void OnApplicationPause(bool pauseStatus){
		// Writing the time left on pause lets the reload on resume subtract the time spent away.
		if (pauseStatus) {
			if (timeStart) {
				ES2.Save (temptime, "rewardtimeleft");
				onload = false;
			}
		}else{
			if(!onload){
				StartCoroutine (OnloadRewardTime ());
			}
		}
	} 
}
