/*
 * Runs a timed exploration mission: the player picks a rare mission or one of three common
 * missions from a list, Update counts it down, and when it reaches zero the chips, multiplier and
 * time-warp rewards are rolled, shown in a three-step popup and paid out through MessageDispatcher
 * messages. The state that ties the methods together is the active mission name, the remaining
 * seconds, a boost cooldown and a boost count. These are saved under ES2 keys together with a
 * timestamp on disable, pause and quit, so that OnCalculateTime can subtract the time spent away
 * on the next enable or resume. Every UI change is applied in the same way to each entry of
 * explorationPanel, whose children 2, 3 and 4 serve as the start view, the running-mission view
 * and the mission list. The running view's button requests an ad through AdManagerScript, and each
 * "OnDoneWatchingBoost" message cuts thirty minutes off the mission; once the boosts are spent, a
 * cooldown must run out before boosting is possible again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;
using System;
public class ExplorationScriptNew : MonoBehaviour
{
    /// <summary>
    /// Generators summed by the time-warp calculations; only those with a manager that are also
    /// marked active add to the amount.
    /// </summary>
    public GeneratorScript[] generatorsObj;
    /// <summary>
    /// Each panel gets identical UI changes, found by child index (2 start view, 3 running view, 4
    /// mission list), so the prefab's child order must stay as it is.
    /// </summary>
    public GameObject[] explorationPanel;
    /// <summary>
    /// Popups shared by the "boost not ready" message and the time-warp result; their OkBtn closes
    /// all of them through OnCloseBoostWarning.
    /// </summary>
    public GameObject[] explorationBoostWarning;
    /// <summary>
    /// Popups stepped through by OnStartCollectRewards, one reward per tap on their bg button.
    /// </summary>
    public GameObject[] RewardPpopup;
    /// <summary>
    /// Holds "Rare", "Common0", "Common1", "Common2" or empty; saved under ActiveExploration and
    /// read to pick the rewards and the header.
    /// </summary>
    public string stringActiveExploration = string.Empty;
    /// <summary>
    /// True while a mission counts down; Update, the collect button and the save hooks all branch
    /// on it.
    /// </summary>
    public bool OnStartTime;
    /// <summary>
    /// Full length of the last started mission, put back into timeShowup when OnCalculateTime finds
    /// the mission ran out while away.
    /// </summary>
    public float timeShowupTemp;
    public float timeShowup;
    /// <summary>
    /// Cooldown in seconds that starts once all boosts are used; 3600 is one hour.
    /// </summary>
    public float timeBoost= 3600;
    /// <summary>
    /// Set by activeExploration; Update counts down only after it, so the running view is set up
    /// before its clock is written.
    /// </summary>
    private bool OnSetupUI;
    /// <summary>
    /// Only its length is read, as the panel count in Update.
    /// </summary>
    private TextMeshProUGUI[] activeTextExploration;
    /// <summary>
    /// Set when Update's countdown hits zero and cleared on collect; while true, neither start
    /// method begins a new mission.
    /// </summary>
    public bool OnCompleteExploration;
    /// <summary>
    /// While true the Boost button requests an ad; while false it shows the cooldown warning and
    /// Update counts timeBoostTemp down.
    /// </summary>
    public bool OnCanBoostExploration;

    /// <summary>
    /// Lower bound of the rare chip roll; the upper bound is fixed at 20, exclusive.
    /// </summary>
    public double RareChipsReward;
    public double RareMultiplierReward;
    public int RareTimeWarpReward;
    public float RareTimeMultiplierReward;
    /// <summary>
    /// Indexed by common mission number 0 to 2, like the other Common arrays and CommontimeExplore.
    /// </summary>
    public double[] CommonChipsReward;
    public double[] CommonMultiplierReward;
    public int[] CommonTimeWarpReward;
    public float[] CommonTimeMultiplierReward;

    /// <summary>
    /// Rewards of the finished mission, filled by OnEndExploration from a fresh roll or from the
    /// stored RewardEploration array.
    /// </summary>
    public double chipsReward;
    public double MultiplierReward;
    public double TimeWarpReward;
    /// <summary>
    /// Multiplier duration in seconds, as OnEndExploration's hour text reads it; sent first in the
    /// OnStartMultiplierExploration array.
    /// </summary>
    public float TimeMultiplierReward;


    /// <summary>
    /// Rare mission length in seconds; CommontimeExplore holds the three common lengths.
    /// </summary>
    public float RareTimeExplore;
    public float[] CommontimeExplore;
    /// <summary>
    /// Remaining boost cooldown in seconds; zero when none runs.
    /// </summary>
    public float timeBoostTemp;
    /// <summary>
    /// True while the popup is open; Update writes the boost texts only then.
    /// </summary>
    public bool OnActiveScreen;
    public GameObject[] btnMultiplier;
    /// <summary>
    /// Boosts left before the cooldown; persisted under TotalNumberBoost and refilled to 2 when a
    /// cooldown starts or ends.
    /// </summary>
    public int TotalNumberBoost = 2;

    /// <summary>
    /// Indexed by popup step: 0 chips, 1 multiplier, 2 time warp.
    /// </summary>
    public Sprite[] IconReward;
    /// <summary>
    /// Current popup step from 0 to 3; step 3 closes the popups and pays the time warp.
    /// </summary>
    private int numReward;
    /// <summary>
    /// Footer texts for steps 0 to 2, built in OnEndExploration.
    /// </summary>
    private string[] RewardString;
    private DateTime currentDate;
    /// <summary>
    /// English weekday name, since DayOfWeek.ToString returns the enum name whatever the culture;
    /// it is read once per enable, so the rare-mission rule changes day only on the next enable.
    /// </summary>
    private string dayToday = string.Empty;
    /// <summary>
    /// Copy of the collected mission's name, kept after stringActiveExploration is cleared so the
    /// later popup steps know whether the time warp counts days or hours.
    /// </summary>
    private string TempRewardMission = string.Empty;
    /// <summary>
    /// Resets the UI, restores a saved mission and its remaining time, then wires every button. The
    /// ES2 keys read here are written by the start methods and by OnDisable, pause and quit.
    /// </summary>
    private void OnEnable()
    {
        dayToday = System.DateTime.Now.DayOfWeek.ToString();
        activeTextExploration = new TextMeshProUGUI[explorationPanel.Length];
        // Every panel starts on the start view; activeExploration below switches to the running
        // view if a mission was saved.
        OnSetupExploration(true);
        OnActiveScreen = false;
        if (ES2.Exists("ActiveExploration"))
        {
            // An empty string is saved on collect, so it means no mission is active.
            if(string.IsNullOrEmpty(ES2.Load<string>("ActiveExploration")))
            {

            }
            else
            {
                stringActiveExploration = ES2.Load<string>("ActiveExploration");
                if (stringActiveExploration == "Rare")
                {
                    // Rare shares index 0 with Common0; activeExploration picks the header from
                    // stringActiveExploration, not from this number.
                    activeExploration(0);
                }
                else if (stringActiveExploration == "Common0")
                {
                    activeExploration(0);
                }
                else if (stringActiveExploration == "Common1")
                {
                    activeExploration(1);
                }
                else if (stringActiveExploration == "Common2")
                {
                    activeExploration(2);
                }
                if (ES2.Exists("ExplorationSetTime"))
                {
                    // Recomputes the remaining time from what was saved minus the time since; this
                    // also sets OnStartTime again.
                    OnCalculateTime();
                }
            }
        }
        // On first run the default 2 is saved so that later loads find a value.
        if (ES2.Exists("TotalNumberBoost"))
        {
            TotalNumberBoost = ES2.Load<int>("TotalNumberBoost");
        }
        else
        {
            ES2.Save(TotalNumberBoost, "TotalNumberBoost");
        }
        // Hidden until an "OnShowExplorationBtn" message arrives.
        for (int x = 0; x < btnMultiplier.Length; x++)
        {
            btnMultiplier[x].SetActive(false);
        }


        for (int x = 0; x < explorationBoostWarning.Length; x++)
        {
            // Each button's listeners of an earlier enable are cleared before its own is added,
            // so a tap runs its handler once however often the component is enabled.
            explorationBoostWarning[x].transform.Find("NoBoost/OkBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            explorationBoostWarning[x].transform.Find("NoBoost/OkBtn").GetComponent<Button>().onClick.AddListener(delegate { OnCloseBoostWarning(); });
            explorationBoostWarning[x].SetActive(false);
        }

        for (int x = 0; x < RewardPpopup.Length; x++)
        {
            RewardPpopup[x].transform.Find("bg").GetComponent<Button>().onClick.RemoveAllListeners();
            // A tap anywhere on the popup advances to the next reward step.
            RewardPpopup[x].transform.Find("bg").GetComponent<Button>().onClick.AddListener(delegate { OnStartCollectRewards(string.Empty); });
            RewardPpopup[x].SetActive(false);
        }

            for (int x = 0; x < explorationPanel.Length; x++)
        {
            explorationPanel[x].SetActive(false);
            explorationPanel[x].transform.GetChild(2).transform.Find("StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            // The start view's button opens the mission list.
            explorationPanel[x].transform.GetChild(2).transform.Find("StartBtn").GetComponent<Button>().onClick.AddListener(delegate { OnSelectExploration(); });
            GameObject BoostModePanel = explorationPanel[x].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer").gameObject;
            for (int y = 0; y < BoostModePanel.transform.childCount; y++)
            {
                BoostModePanel.transform.GetChild(y).Find("Body/Bottom/StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                if (y == 0)
                {
                   // List entry 0 is the rare mission.
                   BoostModePanel.transform.GetChild(y).Find("Body/Bottom/StartBtn").GetComponent<Button>().onClick.AddListener(delegate { OnStartRareExploration(); });
                }
                else
                {
                    // Copied into a local on each pass because the for loop's y is a single
                    // variable shared by every closure; capturing y directly would give each
                    // button the final count. Entry 1 starts Common0 and entry 3 starts Common2.
                    int numCommon = y - 1;
                    BoostModePanel.transform.GetChild(y).Find("Body/Bottom/StartBtn").GetComponent<Button>().onClick.AddListener(delegate { OnStartCommonExploration(numCommon); });
                }
            }
            explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            // The running view's button serves as both Boost and Collect; OnCollectExploration
            // chooses by OnStartTime.
            explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponent<Button>().onClick.AddListener(delegate { OnCollectExploration(); });
            explorationPanel[x].transform.Find("ExitBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            explorationPanel[x].transform.Find("ExitBtn").GetComponent<Button>().onClick.AddListener(delegate { OnCloseExplorationPopup(); });
        }
        // Added here and removed in OnDisable, so the handlers only react while the component is
        // enabled.
        MessageDispatcher.AddListener("OnDoneWatchingBoost", OnDoneWatchingBoost, true);
        MessageDispatcher.AddListener("OnShowExplorationBtn", OnShowExplorationBtn, true);
    }
    private void OnDisable()
    {
        // Unhooks the two messages added in OnEnable.
        MessageDispatcher.RemoveListener("OnDoneWatchingBoost", OnDoneWatchingBoost, true);
        MessageDispatcher.RemoveListener("OnShowExplorationBtn", OnShowExplorationBtn, true);
        for (int x = 0; x < explorationPanel.Length; x++)
        {

        }
        // Disabling also stamps the time, with a running mission's remaining times, so the
        // offline span on the next enable starts from the moment this component stopped updating.
        ES2.Save(System.DateTime.Now.ToBinary().ToString(), "ExplorationTimeLeftOffline");
        // Only a running mission's times are written; otherwise the values stored earlier stay in
        // place.
        if (OnStartTime)
        {
            ES2.Save(timeShowup, "ExplorationSetTime");
            ES2.Save(timeBoostTemp, "ExplorationSetTimeBoost");
        }
    }
    /// <summary>
    /// Shows the multiplier buttons, advances the tutorial to step 0, and hides the rare list entry
    /// on days other than Wednesday and Sunday.
    /// </summary>
    private void OnShowExplorationBtn(IMessage rMessage)
    {
        for (int x = 0; x < btnMultiplier.Length; x++)
        {
            btnMultiplier[x].SetActive(true);
        }
        MessageDispatcher.SendMessage(this, "ExplorationTutorial", 0, 0f);
        Debug.Log("Day Today " + dayToday);
        // Rare missions are offered only on Wednesday and Sunday; OnSetupExploration and
        // OnCollectExploration apply the same rule.
        if (dayToday != "Wednesday" && dayToday != "Sunday")
        {
            for (int x = 0; x < explorationPanel.Length; x++)
            {
                //Boost Mode Panel
                GameObject BoostModePanel = explorationPanel[x].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer").gameObject;
                for (int y = 0; y < BoostModePanel.transform.childCount; y++)
                {
                    if (y == 0)
                    {
                        BoostModePanel.transform.GetChild(y).gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
        }
    }
    /// <summary>
    /// Applies one boost: thirty minutes off the remaining time and one boost fewer.
    /// </summary>
    private void OnDoneWatchingBoost(IMessage rMessage)
    {
        TotalNumberBoost--;
        // Clamped at zero: 1000 s left becomes 0, while 5000 s becomes 3200. A time of zero ends
        // the mission on the next Update, when deltaTime pushes it below zero.
        if(timeShowup  - 1800<0)
        {
            timeShowup = 0;
        }
        else
        {
            timeShowup = timeShowup - 1800;
        }
        
        // After the last boost, the one-hour cooldown starts, boosting locks, and the count is
        // refilled to 2 so that it is ready when the cooldown ends.
        if (TotalNumberBoost <= 0)
        {
            timeBoostTemp = timeBoost;
            OnCanBoostExploration = false;
            TotalNumberBoost = 2;
            ES2.Save(TotalNumberBoost, "TotalNumberBoost");
        }
        else
        {
            ES2.Save(TotalNumberBoost, "TotalNumberBoost");
        }
        // Writes the new count; during a cooldown Update replaces the text with the countdown on
        // the next frame while the popup is open.
        OnStartBoost();
    }
    /// <summary>
    /// Fills the mission list with titles, durations and reward placeholders; with ifStart true it
    /// also puts each panel back on the start view.
    /// </summary>
    private void OnSetupExploration(bool ifStart)
    {
        for (int x = 0; x < explorationPanel.Length; x++)
        {
            //Set up UI
            if (ifStart)
            {
                explorationPanel[x].transform.GetChild(2).gameObject.SetActive(true);
                explorationPanel[x].transform.GetChild(3).gameObject.SetActive(false);
                explorationPanel[x].transform.GetChild(4).gameObject.SetActive(false);

            }

            //Boost Mode Panel
            GameObject BoostModePanel = explorationPanel[x].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer").gameObject;
            TimeSpan time = TimeSpan.FromSeconds(RareTimeExplore);
            for (int y = 0; y < BoostModePanel.transform.childCount; y++)
            {
                // Every entry is shown first, then the rare entry 0 is hidden again except on
                // Wednesday and Sunday.
                BoostModePanel.transform.GetChild(y).gameObject.SetActive(true);
                if (y == 0)
                {
                    if (dayToday != "Wednesday" && dayToday != "Sunday")
                    {
                        BoostModePanel.transform.GetChild(y).gameObject.SetActive(false);
                    }
                }

                BoostModePanel.transform.GetChild(y).Find("Body/Bottom/StartBtn").GetComponentInChildren<TextMeshProUGUI>().text = "Start";
                GameObject InnerBody = BoostModePanel.transform.GetChild(y).Find("Body").gameObject;
                // z starts at 1, leaving Body's child 0 untouched; slot 1 is the chips slot, and
                // the later slots show "?".
                for (int z = 1; z < InnerBody.transform.childCount; z++)
                {
                    if (z == 1)
                    {
                        InnerBody.transform.GetChild(z).Find("Icon").gameObject.SetActive(true);
                        InnerBody.transform.GetChild(z).Find("Text").GetComponent<TextMeshProUGUI>().text = string.Empty;
                        InnerBody.transform.GetChild(z).Find("AmountReward").GetComponent<TextMeshProUGUI>().text = "Up to 20 chips";
                    }
                    else
                    {
                        InnerBody.transform.GetChild(z).Find("Icon").gameObject.SetActive(false);
                        InnerBody.transform.GetChild(z).Find("Text").GetComponent<TextMeshProUGUI>().text = "?";
                        InnerBody.transform.GetChild(z).Find("AmountReward").GetComponent<TextMeshProUGUI>().text = string.Empty;
                    }
                   
                }
                if (y == 0)
                {

                    BoostModePanel.transform.GetChild(y).Find("Header/Title").GetComponent<TextMeshProUGUI>().text = "Rare Mission";
                    // Hours come from (int)TotalHours, so they run past 24: 7200 s shows
                    // "02:00:00" and 90000 s shows "25:00:00".
                    BoostModePanel.transform.GetChild(y).Find("Header/BgTime/Text01").GetComponent<TextMeshProUGUI>().text = ((int)time.TotalHours).ToString("d2") + ":" + time.Minutes.ToString("d2") + ":" + time.Seconds.ToString("d2");

                }
                else
                {
                    int y2 = y - 1;
                    // List entry y maps to common mission y-1.
                    TimeSpan time2 = TimeSpan.FromSeconds(CommontimeExplore[y2]);
                    BoostModePanel.transform.GetChild(y).Find("Header/Title").GetComponent<TextMeshProUGUI>().text = "Common Mission";
                    BoostModePanel.transform.GetChild(y).Find("Header/BgTime/Text01").GetComponent<TextMeshProUGUI>().text = ((int)time2.TotalHours).ToString("d2") + ":" + time2.Minutes.ToString("d2") + ":" + time2.Seconds.ToString("d2");
                }
                
            }

            //Boost Mode Panel
            TimeSpan time3 = TimeSpan.FromSeconds(timeShowup);
            // The running view's clock is set from timeShowup with the same format.
            explorationPanel[x].transform.GetChild(3).transform.Find("Header/BgTime/Text01").GetComponent<TextMeshProUGUI>().text = ((int)time3.TotalHours).ToString("d2") + ":" + time3.Minutes.ToString("d2") + ":" + time3.Seconds.ToString("d2");
        }
    }
    /// <summary>
    /// Switches every panel to the running view, copies the chosen mission's header look, resets
    /// the reward slots, and marks the UI ready so that Update starts counting.
    /// </summary>
    private void activeExploration(int numExploration)
    {
        for (int x = 0; x < explorationPanel.Length; x++)
        {
            //Set up UI
            explorationPanel[x].transform.GetChild(2).gameObject.SetActive(false);
            explorationPanel[x].transform.GetChild(4).gameObject.SetActive(false);
            explorationPanel[x].transform.GetChild(3).gameObject.SetActive(true);
            explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponentInChildren<TextMeshProUGUI>().text = "Boost";

            //Boost Mode Panel
            GameObject InnerBody = explorationPanel[x].transform.GetChild(3).transform.Find("Body").gameObject;
            GameObject BoostModePanel = explorationPanel[x].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer").gameObject;
            // The break makes the body run at most once; with an empty list the header is not
            // copied.
            for (int y = 0; y < BoostModePanel.transform.childCount; y++)
            {
                // Rare copies header colour and title from list entry 0; every common mission
                // copies entry 1, so all three commons share one header.
                if (stringActiveExploration == "Rare")
                {
                    explorationPanel[x].transform.GetChild(3).transform.Find("Header").gameObject.GetComponent< Image>().color = BoostModePanel.transform.GetChild(0).transform.Find("Header").gameObject.GetComponent<Image>().color;
                    explorationPanel[x].transform.GetChild(3).transform.Find("Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text = BoostModePanel.transform.GetChild(0).transform.Find("Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text;


                }
                else
                {
                    explorationPanel[x].transform.GetChild(3).transform.Find("Header").gameObject.GetComponent<Image>().color = BoostModePanel.transform.GetChild(1).transform.Find("Header").gameObject.GetComponent<Image>().color;
                    explorationPanel[x].transform.GetChild(3).transform.Find("Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text = BoostModePanel.transform.GetChild(1).transform.Find("Header/Title").gameObject.GetComponent<TextMeshProUGUI>().text;

                }
                break;
            }
            for (int z = 1; z < InnerBody.transform.childCount; z++)
            {

                if (z == 1)
                {
                    InnerBody.transform.GetChild(z).Find("Icon").gameObject.SetActive(true);
                    InnerBody.transform.GetChild(z).Find("Text").GetComponent<TextMeshProUGUI>().text = string.Empty;
                    InnerBody.transform.GetChild(z).Find("AmountReward").GetComponent<TextMeshProUGUI>().text = "Up to 20 chips";
                }
                else
                {
                    InnerBody.transform.GetChild(z).Find("Icon").gameObject.SetActive(false);
                    InnerBody.transform.GetChild(z).Find("Text").GetComponent<TextMeshProUGUI>().text = "?";
                    InnerBody.transform.GetChild(z).Find("AmountReward").GetComponent<TextMeshProUGUI>().text = string.Empty;
                }
              
            }

        }
        OnSetupUI = true;
        OnSetupBoostTime();
    }
    private void OnSetupBoostTime()
    {
        // Writes the remaining cooldown onto each panel's BoostTime text; with timeBoostTemp at 0
        // it reads "00:00:00".
        TimeSpan time = TimeSpan.FromSeconds(timeBoostTemp);
        string timeString = ((int)time.TotalHours).ToString("d2") + ":" + time.Minutes.ToString("d2") + ":" + time.Seconds.ToString("d2");
        for (int x = 0; x < explorationPanel.Length; x++)
        {

            explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = "Time to Boost\n" + timeString;

        }
    }
    /// <summary>
    /// Start button handler: shows the list and moves the tutorial from step 1 to step 2.
    /// </summary>
    private void OnSelectExploration()
    {
        for (int x = 0; x < explorationPanel.Length; x++)
        {
            explorationPanel[x].transform.GetChild(2).gameObject.SetActive(false);
            explorationPanel[x].transform.GetChild(4).gameObject.SetActive(true);

        }
        MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 1, 0f);
        MessageDispatcher.SendMessage(this, "ExplorationTutorial", 2,0f);
    }
    /// <summary>
    /// Runs once a mission's time is up, called from Update or from OnCalculateTime: turns the
    /// button into Collect, clears the cooldown, and fills the reward fields and popup texts.
    /// </summary>
    private void OnEndExploration()
    {
        MessageDispatcher.SendMessage(this, "OnStopAnimation", 0, 0f);
        MessageDispatcher.SendMessage(this, "OnGA_Report", "FINDINGSATOSHI:End:" + stringActiveExploration + " Exploration", 0f);
        for (int x = 0; x < explorationPanel.Length; x++)
        {
            explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/StartBtn").GetComponentInChildren<TextMeshProUGUI>().text = "Collect";
            //Boost Mode
            timeBoostTemp = 0;
            ES2.Save(0f, "ExplorationSetTimeBoost"); 
            TimeSpan time2 = TimeSpan.FromSeconds(timeBoostTemp);
            string timeString2 = string.Empty;
            explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = timeString2;
            explorationPanel[x].transform.GetChild(3).transform.Find("Header/BgTime/Text01").GetComponent<TextMeshProUGUI>().text = ((int)time2.TotalHours).ToString("d2") + ":" + time2.Minutes.ToString("d2") + ":" + time2.Seconds.ToString("d2");
            // Rewards are rolled inside the panel loop, but the first pass saves them under
            // RewardEploration and later passes load that array, so every panel, and every later
            // call until collect, gets the same values.
            RewardString = new string[3];
            double[] RewardArray = new double[3];
            if (stringActiveExploration == "Rare")
            {
                // Integer Random.Range excludes its upper bound: chips run from RareChipsReward to
                // 19, the multiplier is the base or base+1, and the time warp runs from the base
                // to base+2 days; the duration is fixed.
                RewardArray = new double[] { UnityEngine.Random.Range((int)RareChipsReward, 20), UnityEngine.Random.Range((int)RareMultiplierReward, (int)RareMultiplierReward + 2), UnityEngine.Random.Range(RareTimeWarpReward, RareTimeWarpReward + 3), RareTimeMultiplierReward };
                // A stored roll wins over the fresh one, so ending the mission again after a
                // restart does not reroll.
                if (ES2.Exists("RewardEploration"))
                {
                    RewardArray = ES2.LoadArray<double>("RewardEploration");
                }
                else
                {
                    ES2.Save(RewardArray,"RewardEploration");
                }
                chipsReward = RewardArray[0];
                MultiplierReward = RewardArray[1];
                TimeWarpReward = RewardArray[2];
                // Reads index 3 of the array; both branches save four values.
                TimeMultiplierReward = (float)RewardArray[3];

                string TimeWarpRewardString = TimeWarpReward + " Day Time-Warp";
                if(TimeWarpReward >1)
                {
                    TimeWarpRewardString = TimeWarpReward + " Days Time-Warp";
                }
                // Whole hours, wrapped at 24: 7200 s gives "2hrs", 3600 s gives "1hr", and 86400 s
                // gives "0hr".
                int numTime = (int)(TimeMultiplierReward / 3600) % 24;
                string numTimeHr = "hr";
                if(numTime >1)
                {
                    numTimeHr = "hrs";
                }
                RewardString = new string[] { chipsReward + " Chips", "x" + MultiplierReward + " in " + numTime + numTimeHr, TimeWarpRewardString };
            }
            else
            {
                // Any name other than Common0 to Common2 keeps index 0 with zero chips.
                int x2 = 0;
                double Chips = 0;
                if (stringActiveExploration == "Common0")
                {
                    x2 = 0;
                    // Common0 and Common1 roll chips up to 9 and Common2 up to 10; the other three
                    // values come straight from the arrays.
                    Chips = UnityEngine.Random.Range((int)CommonChipsReward[x2], 10);
                }
                else if (stringActiveExploration == "Common1")
                {
                    x2 = 1;
                    Chips = UnityEngine.Random.Range((int)CommonChipsReward[x2], 10);
                }
                else if (stringActiveExploration == "Common2")
                {
                    x2 = 2;
                    Chips = UnityEngine.Random.Range((int)CommonChipsReward[x2], 11);
                }
                RewardArray = new double[] { Chips, (int)CommonMultiplierReward[x2], CommonTimeWarpReward[x2], CommonTimeMultiplierReward[x2] };
                if (ES2.Exists("RewardEploration"))
                {
                    RewardArray = ES2.LoadArray<double>("RewardEploration");
                }
                else
                {
                    ES2.Save(RewardArray, "RewardEploration");
                }
                chipsReward = RewardArray[0];
                MultiplierReward = RewardArray[1];
                TimeWarpReward = RewardArray[2];
                TimeMultiplierReward = (float)RewardArray[3];

                // Common time warps count hours and rare ones count days; OnStartCollectRewards
                // pays each with the matching method.
                string TimeWarpRewardString = TimeWarpReward + " hr Time-Warp";
                if (TimeWarpReward > 1)
                {
                    TimeWarpRewardString = TimeWarpReward + " hrs Time-Warp";
                }
                int numTime = (int)(TimeMultiplierReward / 3600) % 24;
                string numTimeHr = "hr";
                if (numTime > 1)
                {
                    numTimeHr = "hrs";
                }
                RewardString = new string[] { chipsReward + " Chips", "x" + MultiplierReward + " in " + numTime + numTimeHr, TimeWarpRewardString };
            }

        }
    }

    /// <summary>
    /// Each frame counts the mission down by deltaTime and, while boosting is locked, the cooldown
    /// as well; the texts go to every panel.
    /// </summary>
    void Update()
    {

        if (OnStartTime)
        {
            if (OnSetupUI)
            {
                float time = Time.deltaTime;
                timeShowup = timeShowup - time;
                TimeSpan ts = TimeSpan.FromSeconds(timeShowup);
                // The check is below zero rather than at zero, so a time clamped to 0 by a boost
                // ends on the following frame.
                if (timeShowup < 0)
                {
                    timeShowup = 0;
                    OnStartTime = false;
                    ES2.Save(0f, "ExplorationSetTime");
                    OnCompleteExploration = true;
                    OnEndExploration();
                }
                // This loop uses the length of activeTextExploration, which is sized from
                // explorationPanel in OnEnable, so it walks the same panels.
                for (int x = 0; x < activeTextExploration.Length; x++)
                {
                    explorationPanel[x].transform.GetChild(3).transform.Find("Header/BgTime/Text01").GetComponent<TextMeshProUGUI>().text = ((int)ts.TotalHours).ToString("d2") + ":" + ts.Minutes.ToString("d2") + ":" + ts.Seconds.ToString("d2");
                }
               
                // The cooldown runs only while boosting is locked; the inner OnStartTime check
                // skips it on the frame the mission has just ended.
                if (!OnCanBoostExploration)
                {
                    if(OnStartTime)
                    {
                       
                        timeBoostTemp = timeBoostTemp - time;
                        TimeSpan ts2 = TimeSpan.FromSeconds(timeBoostTemp);
                        string timeString2 = "Time to Boost\n" + ((int)ts2.TotalHours).ToString("d2") + ":" + ts2.Minutes.ToString("d2") + ":" + ts2.Seconds.ToString("d2");
                        string timeString3 = "Boost will be available in \n" + ((int)ts2.TotalHours).ToString("d2") + ":" + ts2.Minutes.ToString("d2") + ":" + ts2.Seconds.ToString("d2");
                        // When the cooldown finishes, boosting unlocks and the count is refilled
                        // to 2 and saved.
                        if (timeBoostTemp < 0)
                        {
                            timeBoostTemp = 0;
                            ES2.Save(0f, "ExplorationSetTimeBoost");
                            OnCanBoostExploration = true;
                            timeString2 = "Get your boost and finish faster!!\n You have " + TotalNumberBoost + " boost available";
                            TotalNumberBoost = 2;
                            ES2.Save(TotalNumberBoost, "TotalNumberBoost");
                            OnStartBoost();
                        }
                        else
                        {
                            timeString2 = "Time to Boost\n" + ((int)ts2.TotalHours).ToString("d2") + ":" + ts2.Minutes.ToString("d2") + ":" + ts2.Seconds.ToString("d2");
                        }
                        // The panel and warning texts are written only while the popup is open.
                        if (OnActiveScreen)
                        {
                            for (int x = 0; x < explorationPanel.Length; x++)
                            {
                                explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = timeString2;
                            }
                            for (int x = 0; x < explorationBoostWarning.Length; x++)
                            {
                                explorationBoostWarning[x].transform.Find("NoBoost/Title").GetComponent<TextMeshProUGUI>().text = "Satoshi Exploration";
                                explorationBoostWarning[x].transform.Find("NoBoost/OkBtn").GetComponentInChildren<TextMeshProUGUI>().text = "OKAY";
                                explorationBoostWarning[x].transform.Find("NoBoost/Message").GetComponent<TextMeshProUGUI>().text = timeString3;
                            }
                        }
                        
                   
                    }
                   
                }
            }

        }
       
    }
    /// <summary>
    /// Handler of the running view's button, which reads Boost while running and Collect after
    /// OnEndExploration.
    /// </summary>
    private void OnCollectExploration()
    {
        //Collect Reward
        if (OnStartTime == false)
        {
            MessageDispatcher.SendMessage(this, "OnIncrementGold", chipsReward, 0f);
            ES2.Delete("RewardEploration");

            
            MessageDispatcher.SendMessage(this, "OnGA_Report", "FINDINGSATOSHI:Collect:" + stringActiveExploration + " Exploration", 0f);
            OnCompleteExploration = false;
            OnSetupExploration(true);
            ES2.Save(string.Empty, "ActiveExploration");
            //Daily explore
           
                if (dayToday != "Sunday" && dayToday != "Wednesday")
                {
                    for (int x = 0; x < explorationPanel.Length; x++)
                    {
                        //Boost Mode Panel
                        GameObject BoostModePanel = explorationPanel[x].transform.GetChild(4).transform.Find("Expedition/Scroll/ItemContainer").gameObject;
                        for (int y = 0; y < BoostModePanel.transform.childCount; y++)
                        {
                            if (y == 0)
                            {
                                BoostModePanel.transform.GetChild(y).gameObject.SetActive(false);
                            }
                        }
                    }
                }
            
            // Starts the popup at step 0; TempRewardMission is set after this call, since step 0
            // does not read it and the tap that reaches step 2 comes later.
            numReward = 0;

            OnStartCollectRewards(stringActiveExploration);
            TempRewardMission = stringActiveExploration;
            stringActiveExploration = string.Empty;
            
        }
        else 
        {
            // While the mission still runs, either ask AdManagerScript for an ad or show how long
            // until the next boost.
            if(OnCanBoostExploration)
            {
                GameObject.Find("Managers/AdManager").GetComponent<AdManagerScript>().OnWatchAd("BoostExploration");

            }
            else
            {
                TimeSpan ts2 = TimeSpan.FromSeconds(timeBoostTemp);
                string timeString3 = "Boost will be available in \n" + ((int)ts2.TotalHours).ToString("d2") + ":" + ts2.Minutes.ToString("d2") + ":" + ts2.Seconds.ToString("d2");

                for (int x = 0; x < explorationBoostWarning.Length; x++)
                {
                    explorationBoostWarning[x].SetActive(true);
                    explorationBoostWarning[x].transform.Find("NoBoost/Title").GetComponent<TextMeshProUGUI>().text = "Satoshi Exploration";
                    explorationBoostWarning[x].transform.Find("NoBoost/OkBtn").GetComponentInChildren<TextMeshProUGUI>().text = "OKAY";
                    explorationBoostWarning[x].transform.Find("NoBoost/Message").GetComponent<TextMeshProUGUI>().text = timeString3;
                }
            }
           
        }


    }
    /// <summary>
    /// Advances the reward popup one step per call; the first call comes from OnCollectExploration
    /// and the rest from taps on the popup's bg.
    /// </summary>
    private void OnStartCollectRewards(string TypeMission)
    {
        if(gameObject.GetComponent<AudioSource>().isPlaying)
        {
            gameObject.GetComponent<AudioSource>().Stop();
        }
        // Step 3, after the time-warp popup was tapped: closes the popups, pays the time warp and
        // starts the multiplier with duration and factor, in that order.
        if(numReward>=3)
        {
            Debug.Log("Has Time Wap");
            numReward = 0;
            for (int x = 0; x < RewardPpopup.Length; x++)
            {
                RewardPpopup[x].SetActive(false);
            }
            if (TempRewardMission == "Rare")
            {
                OnTimeWarp((int)TimeWarpReward);
            }
            else
            {
                OnTimeWarpHours((int)TimeWarpReward);
            }


            TempRewardMission = string.Empty;
            double[] MultiplierRewardArray = new double[] { TimeMultiplierReward,  MultiplierReward };
            MessageDispatcher.SendMessage(this, "OnStartMultiplierExploration", MultiplierRewardArray, 0f);
        }
        else
        {
            // Steps 0 to 2 show the icon and footer text of that reward; step 1 adds the
            // "MULTIPLIER" label.
            for (int x = 0; x < RewardPpopup.Length; x++)
            {
                RewardPpopup[x].SetActive(true);
                RewardPpopup[x].transform.Find("bg/Icon/Icon/Text").GetComponent<TextMeshProUGUI>().text = string.Empty;
                RewardPpopup[x].transform.Find("bg/Icon/Icon").GetComponent<Image>().sprite = IconReward[numReward];
                if (numReward == 1)
                {
                    RewardPpopup[x].transform.Find("bg/Icon/Icon/Text").GetComponent<TextMeshProUGUI>().text = "MULTIPLIER";
                }
                RewardPpopup[x].transform.Find("bg/Footer/Text").GetComponent<TextMeshProUGUI>().text = RewardString[numReward];
            }

            // At step 2 the warp amount is computed in advance; if it is zero, for example with no
            // managed active generator, the popups close at once and only the multiplier is sent.
            // numReward then ends at 1, and OnCollectExploration resets it before the next
            // sequence.
            if (numReward == 2)
            {
                double TimeTowarpReward =0;
                if (TempRewardMission == "Rare")
                {
                    TimeTowarpReward = CalculateDaysRewardTime((int)TimeWarpReward);
                }
                else
                {
                    TimeTowarpReward = CalculateHoursRewardTime((int)TimeWarpReward);
                }
                if (TimeTowarpReward == 0)
                {
                    TempRewardMission = string.Empty;
                    numReward = 0;
                    for (int x = 0; x < RewardPpopup.Length; x++)
                    {
                        RewardPpopup[x].SetActive(false);
                    }
                    double[] MultiplierRewardArray = new double[] { TimeMultiplierReward, MultiplierReward };
                    MessageDispatcher.SendMessage(this, "OnStartMultiplierExploration", MultiplierRewardArray, 0f);
                }

            }
            else
            {
                // Sound plays on steps 0 and 1 only; each step first stops any sound still
                // playing.
                gameObject.GetComponent<AudioSource>().Play();
            }

            numReward = numReward + 1;
        }
        
    }

    /// <summary>
    /// Pays a time warp counted in days: the amount goes out as "OnIncrementMoney" and is shown
    /// through MoneyManager's formatting in the warning popup.
    /// </summary>
    private void OnTimeWarp(int numDaysExploration)
    {
        double TimeTowarpReward = CalculateDaysRewardTime(numDaysExploration);
        MessageDispatcher.SendMessage(this, "OnIncrementMoney", TimeTowarpReward, 0);
        MoneyManager mMg = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>();
        string messageString = "You Just got (" + mMg.GetNumberNoDecimal(TimeTowarpReward) + ") From " + numDaysExploration + " Days Time-Warp";
        OnSetPopupTimeWarp(messageString);
    }
    /// <summary>
    /// Sums, over generators that have a manager and are active, earnings per cycle divided by
    /// tempTime, times 3600 for an hour and 24 per day. For example, earnings of 10 with tempTime 5
    /// give 2, then 7200 per hour, then 345600 for two days. Returns 0 when no generator qualifies.
    /// </summary>
    private double CalculateDaysRewardTime(int numDaysExploration)
    {
        double TimeTowarp = 0.0;
        for (int i = 0; i < generatorsObj.Length; i++)
        {
            if (generatorsObj[i].hasManagerGen == true && generatorsObj[i].isActiveGen == true)
            {

                double EarningPerCycle = generatorsObj[i].earningsPerCycle;
                float EarningPerCycleTime = generatorsObj[i].tempTime;
                double earningsMinPerCycle = (EarningPerCycle / EarningPerCycleTime) * 60;
                double earningHourPerCycle = earningsMinPerCycle * 60;
                TimeTowarp = TimeTowarp +(earningHourPerCycle * (24 * numDaysExploration));
            }

        }
        return TimeTowarp;
    }
    /// <summary>
    /// Same as OnTimeWarp, for a count of hours.
    /// </summary>
    private void OnTimeWarpHours(int numHoursExploration)
    {
        double TimeTowarpReward = CalculateHoursRewardTime(numHoursExploration);
        MessageDispatcher.SendMessage(this, "OnIncrementMoney", TimeTowarpReward, 0);
        MoneyManager mMg = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>();
        string messageString = "You Just got (" + mMg.GetNumberNoDecimal(TimeTowarpReward) + ") From " + numHoursExploration + " Hours Time-Warp";
        OnSetPopupTimeWarp(messageString);
    }
    /// <summary>
    /// Same hourly rate as CalculateDaysRewardTime without the factor of 24: 7200 per hour over 3
    /// hours gives 21600.
    /// </summary>
    private double CalculateHoursRewardTime(int numHoursExploration)
    {
        double TimeTowarp = 0.0;
        for (int i = 0; i < generatorsObj.Length; i++)
        {
            if (generatorsObj[i].hasManagerGen == true && generatorsObj[i].isActiveGen == true)
            {

                double EarningPerCycle = generatorsObj[i].earningsPerCycle;
                float EarningPerCycleTime = generatorsObj[i].tempTime;
                double earningsMinPerCycle = (EarningPerCycle / EarningPerCycleTime) * 60;
                double earningHourPerCycle = earningsMinPerCycle * 60;
                TimeTowarp = TimeTowarp + (earningHourPerCycle * numHoursExploration);
            }

        }
        return TimeTowarp;
    }
    /// <summary>
    /// Reuses the boost warning popup with a "GREAT!" button; its OkBtn closes it through
    /// OnCloseBoostWarning.
    /// </summary>
    private void OnSetPopupTimeWarp(string messageString)
    {

        for (int x = 0; x < explorationBoostWarning.Length; x++)
        {
            explorationBoostWarning[x].SetActive(true);
            explorationBoostWarning[x].transform.Find("NoBoost/Title").GetComponent<TextMeshProUGUI>().text = "Satoshi Exploration";
            explorationBoostWarning[x].transform.Find("NoBoost/OkBtn").GetComponentInChildren<TextMeshProUGUI>().text = "GREAT!";
            explorationBoostWarning[x].transform.Find("NoBoost/Message").GetComponent<TextMeshProUGUI>().text = messageString;
        }
    }
    private void OnCloseBoostWarning()
    {
        MessageDispatcher.SendMessage(this, "PopButton",1, 0f);
        for (int x = 0; x < explorationBoostWarning.Length; x++)
        {
            explorationBoostWarning[x].SetActive(false);
        }
    }
    /// <summary>
    /// Shows how many boosts are left on each panel.
    /// </summary>
    private void OnStartBoost()
    {
        string timeString2 = "Get your boost and finish faster!!\n You have " + TotalNumberBoost + " boost available";
        for (int x = 0; x < explorationPanel.Length; x++)
        {
            explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = timeString2;
        }
    }
    /// <summary>
    /// Starts common mission numCommon (0 to 2) from list entry numCommon+1; does nothing while a
    /// mission runs or a finished one is still uncollected.
    /// </summary>
    private void OnStartCommonExploration(int numCommon)
    {
        if (OnStartTime == false)
        {
            if (OnCompleteExploration == false)
            {
                MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
                stringActiveExploration = "Common" + numCommon;
                ES2.Save(stringActiveExploration, "ActiveExploration");
                timeShowup = CommontimeExplore[numCommon];
                // Kept so that OnCalculateTime can restore the full length if the mission ends
                // while away.
                timeShowupTemp = timeShowup;
                activeExploration(numCommon);
                OnStartTime = true;
                // A new mission can be boosted at once; TotalNumberBoost is not reset here, so it
                // carries over from earlier missions.
                OnCanBoostExploration = true;
                OnStartBoost();
                MessageDispatcher.SendMessage(this, "OnStartAnimWalk", 0, 0f);
                MessageDispatcher.SendMessage(this, "OnGA_Report", "FINDINGSATOSHI:Start:" + stringActiveExploration + " Exploration", 0f);
                MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 2, 0f);
                MessageDispatcher.SendMessage(this, "ExplorationTutorial", 3, 0f);
            }
        }
        else
        {
        }



    }
    /// <summary>
    /// Rare counterpart of OnStartCommonExploration, using list entry 0 and RareTimeExplore.
    /// </summary>
    private void OnStartRareExploration()
    {
        if (OnStartTime == false)
        {
            if (OnCompleteExploration == false)
            {
                MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
                stringActiveExploration = "Rare";
                ES2.Save(stringActiveExploration, "ActiveExploration");
                timeShowup = RareTimeExplore;
                timeShowupTemp = timeShowup;
                activeExploration(0);
                OnStartTime = true;
                OnCanBoostExploration = true;
                OnStartBoost();
                MessageDispatcher.SendMessage(this, "OnStartAnimWalk", 0, 0f);
                MessageDispatcher.SendMessage(this, "OnGA_Report", "FINDINGSATOSHI:Start:" + stringActiveExploration + " Exploration", 0f);
                MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 2, 0f);
                MessageDispatcher.SendMessage(this, "ExplorationTutorial", 3, 0f);
            }
        }
        else
        {
        }


    }
    /// <summary>
    /// Closes the popup; clearing OnActiveScreen stops Update's text writes, and a completed
    /// tutorial step 3 sends "OnStartSpinBtn" after 0.5 s.
    /// </summary>
    private void OnCloseExplorationPopup()
    {
        MessageDispatcher.SendMessage(this, "PopButton",1, 0f);
        OnActiveScreen = false;
        if(OnStartTime)
        {
            MessageDispatcher.SendMessage(this, "OnStopAnimation", 0, 0f);
        }
        for (int x = 0; x < explorationPanel.Length; x++)
        {
            explorationPanel[x].SetActive(false);
        }
        if (ES2.Exists("ExplorationTutorial"))
        {
            List<bool> explorationTutorial = ES2.LoadList<bool>("ExplorationTutorial");
            // Reads index 3, so the stored list needs at least four entries.
            if (explorationTutorial[3])
            {
                MessageDispatcher.SendMessage(this, "OnStartSpinBtn", 0, 0.5f);
            }
        }
    }
    /// <summary>
    /// Opens the popup: advances the tutorial from step 0 to step 1, and restarts the walk
    /// animation if a mission is running.
    /// </summary>
    public void OnShowExplorationPopup()
    {
        MessageDispatcher.SendMessage(this, "PopButton",1, 0f);
        MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 0, 0f);
        MessageDispatcher.SendMessage(this, "ExplorationTutorial", 1, 0f);
        OnActiveScreen = true;
        for (int x = 0; x < explorationPanel.Length; x++)
        {
            explorationPanel[x].SetActive(true);
        }
        if (OnStartTime)
        {
            MessageDispatcher.SendMessage(this, "OnStartAnimWalk", 0, 0f);
        }
    }
    /// <summary>
    /// Catches up for time spent disabled or paused: elapsed time is now minus the stamp saved
    /// under ExplorationTimeLeftOffline, and it is subtracted from the saved remaining mission and
    /// cooldown times.
    /// </summary>
    private void OnCalculateTime()
    {
        if (ES2.Exists("ExplorationSetTime"))
        {
            currentDate = System.DateTime.Now;
            long lastTimeSignOffline = 0;
            if (ES2.Exists("ExplorationTimeLeftOffline"))
            {
                // The stamp is DateTime.ToBinary text; without it the value 0 gives the earliest
                // DateTime, so elapsed time is huge and the mission counts as finished.
                lastTimeSignOffline = Convert.ToInt64(ES2.Load<string>("ExplorationTimeLeftOffline"));
            }
            DateTime oldDate = DateTime.FromBinary(lastTimeSignOffline);
            TimeSpan difference = currentDate.Subtract(oldDate);

            float ExplorationTime = ES2.Load<float>("ExplorationSetTime");
            // For example, 3000 s saved and 1200 s away leaves 1800 s running, while 3000 s saved
            // and 4000 s away ends the mission now.
            if (ExplorationTime < difference.TotalSeconds)
            {
                timeShowup = timeShowupTemp;
                OnStartTime = false;
                ES2.Save(0f, "ExplorationSetTime");
                OnEndExploration();

            }
            else
            {
                OnCompleteExploration = false;
                timeShowup = ExplorationTime - (float)difference.TotalSeconds;
                OnStartTime = true;
            }

            // The cooldown catches up only while boosting is locked and the mission still runs;
            // both branches below replace the "Boost Now!" text.
            if (!OnCanBoostExploration)
            {
                if (OnStartTime)
                {
                    string timeString2 = "Boost Now!";
                    float ExplorationBoostTime = ES2.Load<float>("ExplorationSetTimeBoost");
                    if (ExplorationBoostTime < difference.TotalSeconds)
                    {

                        timeBoostTemp = 0;
                        ES2.Save(0f, "ExplorationSetTimeBoost");
                        OnCanBoostExploration = true;
                        timeString2 = "Get your boost and finish faster!!\n You have " + TotalNumberBoost + " boost available";
                        TotalNumberBoost = 2;
                        ES2.Save(TotalNumberBoost, "TotalNumberBoost");
                        OnStartBoost();
                    }
                    else
                    {
                        timeBoostTemp = ExplorationBoostTime - (float)difference.TotalSeconds;
                        TimeSpan ts2 = TimeSpan.FromSeconds(timeBoostTemp);
                        timeString2 = "Time to Boost\n" + ((int)ts2.TotalHours).ToString("d2") + ":" + ts2.Minutes.ToString("d2") + ":" + ts2.Seconds.ToString("d2");
                    }
                    for (int x = 0; x < explorationPanel.Length; x++)
                    {
                        explorationPanel[x].transform.GetChild(3).transform.Find("Body/Bottom/BoostTime").GetComponentInChildren<TextMeshProUGUI>().text = timeString2;
                    }
                }
                else
                {
                   
                }
                
            }
            else
            {
                   
            }
            // Stamps the current time, so that a later call measures only from here.
            ES2.Save(System.DateTime.Now.ToBinary().ToString(), "ExplorationTimeLeftOffline");
        }
        else
        {
          
        }
    }
   
    /// <summary>
    /// Saves the same values as OnDisable when the application exits.
    /// </summary>
    private void OnApplicationQuit()
    {
        ES2.Save(System.DateTime.Now.ToBinary().ToString(), "ExplorationTimeLeftOffline");
        if (OnStartTime)
        {
            ES2.Save(timeShowup, "ExplorationSetTime");
            ES2.Save(timeBoostTemp, "ExplorationSetTimeBoost");
        }
    }
    /// <summary>
    /// On pause, saves the stamp and the running times; on resume, a running mission is recomputed
    /// from the pause length through OnCalculateTime, which sets OnStartTime again.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ES2.Save(System.DateTime.Now.ToBinary().ToString(), "ExplorationTimeLeftOffline");
            if (OnStartTime)
            {
                ES2.Save(timeShowup, "ExplorationSetTime");
                ES2.Save(timeBoostTemp, "ExplorationSetTimeBoost");
            }
        }
        else if (!pauseStatus)
        {
            if (OnStartTime)
            {
              
                OnStartTime = false;
                OnCalculateTime();
            }
        }
    }
}
