/*
 * Plays or stops this object's AudioSource from a music setting kept per scene under
 * "musicCheck_1" plus the loaded scene name, where 1 means on and 2 means off. It keeps the IconOn
 * and IconOff children of each buttonColor entry in step with that setting. Start reads the
 * setting, or writes 1 if there is none. OnMusicController flips it, and "OnMusicSuspend" messages
 * pause or resume playback without changing it.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	public GameObject[] buttonColor;
	private string nameScene;
	private int musicNum;

	void Start () {
		nameScene = Application.loadedLevelName;
		// A stored value other than 1 or 2 leaves musicNum at 0 with the icons and audio
		// untouched, and the first toggle then turns music on.
		if(ES2.Exists("musicCheck_1" + nameScene)){
			if(ES2.Load<int>("musicCheck_1" + nameScene) == 1){
				OnMusicBtnStatus(1);
				musicNum = 1;
				gameObject.GetComponent<AudioSource>().Play();
			}else if(ES2.Load<int>("musicCheck_1" + nameScene) == 2){
				OnMusicBtnStatus(0);
				musicNum = 2;
				gameObject.GetComponent<AudioSource>().Stop();
			}
		}else{
			musicNum = 1;
			OnMusicBtnStatus(1);
			ES2.Save(1, "musicCheck_1"+ nameScene);
			gameObject.GetComponent<AudioSource>().Play();
		}
	}


	void OnEnable () {
		com.ootii.Messages.MessageDispatcher.AddListener("OnMusicSuspend", OnMusicSuspend, true);
	}

	void OnDisable () {
		com.ootii.Messages.MessageDispatcher.RemoveListener("OnMusicSuspend", OnMusicSuspend, true);
	}

	private void OnMusicSuspend(com.ootii.Messages.IMessage rMessage) {
		int a = (int)rMessage.Data;
		// Data 0 stops playback and 2 restarts it, but only while musicNum is 1, so music switched
		// off stays off. Any other value is ignored, and Data must be a boxed int for the cast.
		if(a == 0){
			if(musicNum == 1){
				gameObject.GetComponent<AudioSource>().Stop();
			}
		}else if(a == 2){
			if(musicNum == 1){
				gameObject.GetComponent<AudioSource>().Play();
			}
		}
	}


	public void OnMusicController(){
		Debug.Log (musicNum);
		if (musicNum == 1) {
			musicNum = 2;
			ES2.Save (2, "musicCheck_1"+ nameScene);
			gameObject.GetComponent<AudioSource>().Stop();
			OnMusicBtnStatus(0);
		} else {
			OnMusicBtnStatus(1);
			musicNum = 1;
			ES2.Save (1, "musicCheck_1"+ nameScene);
			gameObject.GetComponent<AudioSource>().Play();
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
		Debug.Log ("On Disable Music");
	}
}
