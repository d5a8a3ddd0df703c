/*
 * Keeps a sound-effect setting per scene under "SoundCheck_1" plus the scene name (1 on, 2 off)
 * and plays a clip picked by each "PopButton" message. It also handles the settings panel's
 * buttons. Start fills the version labels, shows the setting panes instead of the credit panes,
 * and reads the setting or writes 1 if absent. OnMusicController flips the setting and updates the
 * IconOn and IconOff children of each buttonColor entry. BtnTapped opens outside pages or an email
 * draft, or swaps the setting and credit panes.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System;
using System.Security.Cryptography;

public class SettingScript : MonoBehaviour {
	private AudioSource audioPlayer;
	public string iOSRateMeLink;
	public string GplayRateMeLink;
	public GameObject[] buttonColor;
	public GameObject[] settingPane;
	public GameObject[] CreditPanel;
	public TextMeshProUGUI[] versionText;
	private int musicNum;
	private string nameScene;
	/// <summary>
	/// canAudio mirrors the stored setting, while startOpen holds back playback until half a second
	/// after the first pop message.
	/// </summary>
	public bool canAudio;
	public bool startOpen;

	void Start () {
		startOpen = false;
		audioPlayer = gameObject.GetComponent<AudioSource>();
		canAudio = false;
		nameScene = Application.loadedLevelName;
		for (int i = 0; i < versionText.Length; i++) {
			versionText [i].text = "Ver " + Application.version;
		}
		for (int i = 0; i < settingPane.Length; i++) {
			settingPane [i].SetActive (true);
		}
		for (int i = 0; i < CreditPanel.Length; i++) {
			CreditPanel [i].SetActive (false);
		}
		// A stored value other than 1 or 2 leaves musicNum at 0 and canAudio false, and the first
		// toggle then turns sound on.
		if(ES2.Exists("SoundCheck_1" + nameScene)){
			if(ES2.Load<int>("SoundCheck_1" + nameScene) == 1){
				musicNum = 1;
				OnMusicBtnStatus(1);
				canAudio = true;
			}else if(ES2.Load<int>("SoundCheck_1" + nameScene) == 2){
				musicNum = 2;
				OnMusicBtnStatus(0);
				canAudio = false;
			}
		}else{
			musicNum = 1;
			OnMusicBtnStatus(1);
			ES2.Save(1, "SoundCheck_1"+ nameScene);
			canAudio = true;
		}
	}

	public void OnMusicController(){
		Debug.Log (musicNum);
		if (musicNum == 1) {
			musicNum = 2;
			ES2.Save (2, "SoundCheck_1"+ nameScene);
			canAudio = false;
			OnMusicBtnStatus(0);
		} else {
			canAudio = true;
			OnMusicBtnStatus(1);
			musicNum = 1;
			ES2.Save (1, "SoundCheck_1"+ nameScene);
		}
	}

	private void OnMusicBtnStatus(int statsNum){
		if (statsNum == 0) {
			for (int i = 0; i < buttonColor.Length; i++) {
				buttonColor [i].transform.Find ("IconOn").gameObject.SetActive (false);
				buttonColor [i].transform.Find ("IconOff").gameObject.SetActive (true);
			}
		} else if (statsNum == 1) {
			for (int i = 0; i < buttonColor.Length; i++) {
				buttonColor [i].transform.Find ("IconOn").gameObject.SetActive (true);
				buttonColor [i].transform.Find ("IconOff").gameObject.SetActive (false);
			}
		}
	}

	private void OnApplicationQuit(){
	}


	void OnEnable () {
		com.ootii.Messages.MessageDispatcher.AddListener("PopButton", OnPopButton, true);
	}

	void OnDisable () {
		com.ootii.Messages.MessageDispatcher.RemoveListener("PopButton", OnPopButton, true);
	}   

	private void OnPopButton(com.ootii.Messages.IMessage rMessage) {
		// Any clip still playing is stopped before the clip is swapped.
		if(audioPlayer.isPlaying){
			audioPlayer.Stop ();
		}
		// Data 1 to 8 picks entry Data minus 1 of the AudioFiles list on the GameTimer object, so
		// Data 3 loads audioFiles[2]. Other values keep the previous clip.
		if ((int)rMessage.Data == 1) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [0];
		} else if ((int)rMessage.Data == 2) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [1];
		}else if ((int)rMessage.Data == 3) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [2];
		}else if ((int)rMessage.Data == 4) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [3];
		}else if ((int)rMessage.Data == 5) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [4];
		}else if ((int)rMessage.Data == 6) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [5];
		}else if ((int)rMessage.Data == 7) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [6];
		}else if ((int)rMessage.Data == 8) {
			audioPlayer.clip = GameObject.Find ("GameTimer").GetComponent<AudioFiles> ().audioFiles [7];
		}
		// While startOpen is false, each pop starts canTapAudio instead of playing. Pops in the
		// half second after the first one are therefore silent, and after that only canAudio
		// decides.
		if(canAudio && startOpen){
			audioPlayer.Play();
		}else{
			StartCoroutine(canTapAudio());
		}
	}

	IEnumerator canTapAudio(){
		yield return new WaitForSeconds (0.5f);
		startOpen = true;
	}

	/// <summary>
	/// Every tap plays the pop sound through AudioManager first, and an unmatched btnName does
	/// nothing more.
	/// </summary>
	public void BtnTapped(string btnName){
		AudioManager.playPopButton ();
		if(btnName == "likeus"){
			Application.OpenURL ("https://www.facebook.com/ExampleStudioApps");
		}else if(btnName == "moregames"){
			Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
		}else if(btnName == "privacy"){
			Application.OpenURL ("http://studio.example/privacy-policy/");
		}else if(btnName == "contactus"){
			string email = "support@studio.example";
			// Subject and body are escaped so they survive as mailto query values.
			string subject = MyEscapeURL("Feedback for Crypto Capitalist");
			string body = MyEscapeURL("message");
			Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
		}else if(btnName == "restore"){
			Debug.Log ("restore");
		}else if(btnName == "rateme"){
			// GplayRateMeLink is opened on every platform, and iOSRateMeLink is not read here.
			Application.OpenURL(GplayRateMeLink);
		}else if(btnName == "closecredits"){
			for (int i = 0; i < settingPane.Length; i++) {
				settingPane [i].SetActive (true);
			}
			for (int i = 0; i < CreditPanel.Length; i++) {
				CreditPanel [i].SetActive (false);
			}
		}else if(btnName == "credits"){
			for (int i = 0; i < settingPane.Length; i++) {
				settingPane [i].SetActive (false);
			}
			for (int i = 0; i < CreditPanel.Length; i++) {
				CreditPanel [i].SetActive (true);
			}
		}

	}
	private string MyEscapeURL (string url){
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
