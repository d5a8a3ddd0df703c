/*
 * Keeps one persistent object that records when the game was left and works out what happened
 * while it was away. Timestamps are saved as binary DateTime strings under "sysString" (global)
 * and "sysString_" plus the active scene, on quit, pause and scene change. On enable, each
 * generator flagged with a manager is caught up through getTimeManager, which adds to
 * numOfflineErn. If the absence was long enough, the total and the seconds away are dispatched as
 * a reward message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using com.ootii.Messages;

public class TimerSingleton : MonoBehaviour
{
	public string ActiveScene=string.Empty;

	private static TimerSingleton _instance;
	private TimeManager admultiplierStatus;
	private MainGeneratorScript mainGen;
	public double offlineSeconds=5;
	public double numOfflineErn;
	public string[] nameGenerators;
	private double rewardGet;
	private DateTime currentDate;
	private DateTime oldDate;
	private bool adplier;
	private bool adMultiplierStatus;
	private float origTime;

	/// <summary>
	/// On first access, finds any instance already in the scene and keeps its object across scene
	/// loads.
	/// </summary>
	public static TimerSingleton instance
	{
		get
		{
			
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<TimerSingleton>();
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		// The device name is reported once; the saved key makes later launches skip the report.
		if(!ES2.Exists("SendDeviceInfo")){
			MessageDispatcher.SendMessage (this,"OnGA_Report","Devices:"+SystemInfo.deviceName,0);
			ES2.Save(SystemInfo.deviceName,"SendDeviceInfo");
		}
		
		// limit the frame rate.
		Application.targetFrameRate = 60;
		
		// The first Awake claims the singleton, and any later copy, such as one from a reloaded
		// scene, destroys its own GameObject.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			if (this != _instance)
				Destroy(this.gameObject);
		}
	}

	void OnEnable()
	{
		// Start listening for messages
		MessageDispatcher.AddListener("OnStartChangeScene", OnStartChangeScene, true);

		// Needs an object named "Generators" with a MainGeneratorScript in the scene; its code
		// names drive the saved-key lookups below.
		mainGen = GameObject.Find ("Generators").GetComponent<MainGeneratorScript> ();
		nameGenerators = mainGen.genNames_Code;
		// The managed businesses earned while the game was away; the popup is sent once
		// GameManager listens.
		for(int i=0;i<nameGenerators.Length;i++){
			if(ES2.Exists("btnName_"+nameGenerators[i]+"?tag=HasManager") && ES2.Load<bool>("btnName_"+nameGenerators[i]+"?tag=HasManager")){
				getTimeManager(nameGenerators[i]);
			}
		}
		float seconds=getTimeOfflineSeconds();
		// The message, sent after a one-second delay, carries the earnings and the seconds away,
		// and goes out only when the absence exceeds offlineSeconds (5 by default) and something
		// was earned.
		if(seconds>offlineSeconds && numOfflineErn>0){
			MessageDispatcher.SendMessage(this,"OnCheckReward",new double[]{numOfflineErn,seconds},1f);
		}
		adplier = true;
		MessageDispatcher.SendMessage(this,"OnLoginGameServices",0,1f);
		// Reads stat index 10 only when the array is longer than 12; the TV tutorial message is
		// delayed by 600 seconds.
		if(GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats.Length>12 && GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats[10]){
			MessageDispatcher.SendMessage(this,"OnShowTvTutorial",0,600f);
		}
	}

	// A removed copy, or a disabled instance, stops listening; OnEnable listens again.
	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnStartChangeScene", OnStartChangeScene, true);
	}
	
	
	/// <summary>
	/// The leave time is saved under the outgoing scene's key before ActiveScene changes, so a
	/// later getTimeManager for that scene can measure the time away from it.
	/// </summary>
	void OnStartChangeScene(IMessage rMessage)
	{
		ES2.Save(DateTime.Now.ToBinary().ToString(),"sysString_"+this.ActiveScene);
		ActiveScene=(string)rMessage.Data;
		SceneManager.LoadScene("LoadScene");
	}
	
	/// <summary>
	/// Returns 0 when no global timestamp has been saved yet.
	/// </summary>
	public float getTimeOfflineSeconds(){
		float totalTime=0;
		if (ES2.Exists("sysString"))
		{
			currentDate = DateTime.Now;
			long timeDateBinary = Convert.ToInt64(ES2.Load<string>("sysString"));
			DateTime date = DateTime.FromBinary(timeDateBinary);
			
			totalTime= (float)currentDate.Subtract(date).TotalSeconds;
		}
		return totalTime;
	}

	/// <summary>
	/// Gives the remaining time clamped at zero: with 30 seconds left, 10 seconds away gives 20,
	/// and 45 seconds away gives 0.
	/// </summary>
	public float getTimeLeft(string genName){
		float tempTiempo=0;
		if(ES2.Exists("sysString_"+ActiveScene)){
			currentDate = DateTime.Now;
			long timeDateBinary = Convert.ToInt64(ES2.Load<string>("sysString_"+ActiveScene));
			DateTime date = DateTime.FromBinary(timeDateBinary);
			TimeSpan ts=currentDate.Subtract(date);
			float total=ES2.Load<float>("btnName_"+genName+"?tag=progressTime");
			float timeLeft=ES2.Load<float>("btnName_"+genName+"?tag=time_GenLeft");
			if(timeLeft< ts.TotalSeconds){
				tempTiempo=0;
			}else {
				tempTiempo=timeLeft-(float)ts.TotalSeconds;
			}
		}
	
		return tempTiempo;
	}
	
	public float getTimeManager(string genName){
		float tempTiempo=0.0f;
		if(ES2.Exists("sysString_"+ActiveScene)){
			currentDate = DateTime.Now;
			
			long timeDateBinary = Convert.ToInt64(ES2.Load<string>("sysString_"+ActiveScene));
			DateTime date = DateTime.FromBinary(timeDateBinary);
			
			TimeSpan ts=currentDate.Subtract(date);
			float total=ES2.Load<float>("btnName_"+genName+"?tag=progressTime");
			float timeLeft=ES2.Load<float>("btnName_"+genName+"?tag=time_GenLeft");
			
			// When the absence outlasts the remaining time, what is left of the cycle running now is
			// returned; otherwise the elapsed time is subtracted from it.
			if(timeLeft< ts.TotalSeconds){
				// With a 10-second cycle and 25 seconds away, cycles is 2.5 and residuo is 5, so 5
				// is returned and 2.5 cycles of profit are added.
				float cycles=(float)ts.TotalSeconds/total;
				float residuo= (float)ts.TotalSeconds % total;
				double amount = ES2.Load<double>("btnName_"+genName+"?tag=Amount");
				double profitU = ES2.Load<double>("btnName_"+genName+"?tag=UnlockedprofitMultiplier");
				double profitUp = ES2.Load<double>("btnName_"+genName+"?tag=UpgradeprofitMultiplier");
				double angelProfit = ES2.Load<double>("btnName_"+genName+"?tag=angelMultiplier");
				int level = ES2.Load<int>("btnName_"+genName+"?tag=Level");
				double totProfit=0;
				double ads=0;
				adMultiplierStatus = GameObject.Find ("TimeManager").GetComponent<TimeManager>().adMultiplierStatus;
				if (adMultiplierStatus) {
					ads = 2;
				}else{
					ads = 0;
				}
				// The multipliers are summed, and 1 is used only when all are zero; for example, 1
				// unlocked plus an active ad boost of 2 gives 3.
				if(profitU==0 && profitUp==0 && ads==0){
					totProfit=1;
				}else{
					totProfit=profitU+profitUp+ads;
				}
				
				// Profit for one full cycle, scaled by the generator's amount, level and angel
				// multiplier.
				double  ganancia = amount * level * totProfit * angelProfit;
				numOfflineErn += ganancia * cycles;
				tempTiempo = total - residuo;
			}else {
				tempTiempo=timeLeft-(float)ts.TotalSeconds;
			}

		
		}
		
		return tempTiempo;
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	
	
	void OnApplicationQuit()
	{
		// Both keys are written so the next launch can compute the global offline time and the
		// per-scene generator timing.
		ES2.Save(DateTime.Now.ToBinary().ToString(),"sysString");
		ES2.Save(DateTime.Now.ToBinary().ToString(),"sysString_"+ActiveScene);
	}
	
	void OnApplicationPause(bool pauseStatus) {
		// Pausing saves the same timestamps as quitting and clears adplier, and resuming sets it
		// back to true.
		if (pauseStatus) {
			ES2.Save(DateTime.Now.ToBinary().ToString(),"sysString");
			ES2.Save(DateTime.Now.ToBinary().ToString(),"sysString_"+ActiveScene);
			adplier=false;
		}else if(!pauseStatus){
			currentDate=DateTime.Now;
			if(!adplier){
				adplier=true;
			}
		}
	}
}
