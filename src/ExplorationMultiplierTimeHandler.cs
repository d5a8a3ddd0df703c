/*
 * Runs a timed exploration multiplier whose countdown keeps going across pauses and restarts by
 * measuring wall-clock time. An "OnStartMultiplierExploration" message supplies the duration and
 * the multiplier. Update then counts down each frame, writes the timer onto each button's first
 * child and clears the boost when time runs out. On disable, pause and quit, the remaining seconds
 * are saved under "ExplorerMultiplierSetTime" and a binary DateTime stamp under
 * "ExplorerMultiplierTimeLeftOffline". OnCalculateTime subtracts the gap between those two saves
 * on enable and on resume. The multiplier value reaches other code only through the
 * "OnSetExplorationMultiplier" message.
 */
using System;
using TMPro;
using UnityEngine;
using com.ootii.Messages;

public class ExplorationMultiplierTimeHandler : MonoBehaviour
{
    public bool OnStartTime;
    public float timeShowup;
    /// <summary>
    /// Holds the inspector duration captured on enable, and countdowns are reset to it after they
    /// expire.
    /// </summary>
    float timeShowupTemp;
    public double numExplorationMultiplier;
   
    public GameObject[] btnMultiplier;
    DateTime currentDate;
   
    // Use this for initialization
    void OnEnable()
    {
        // This capture must come before the saved remainder is loaded into timeShowup, or the
        // reset value would be a leftover remainder.
        timeShowupTemp = timeShowup;
        
        for(int i = 0; i < btnMultiplier.Length; i++)
        {
            btnMultiplier[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        // The listener is added on enable and removed on disable, so messages are handled only
        // while this object is enabled.
        MessageDispatcher.AddListener("OnStartMultiplierExploration", OnStartMultiplierExploration, true);
        if(ES2.Exists("ExplorerMultiplierSetTime"))
        {
            timeShowup = ES2.Load<float>("ExplorerMultiplierSetTime");
        }
        else
        {

        }

        if(ES2.Exists("ExplorerMultiplier"))
        {
            numExplorationMultiplier = ES2.Load<double>("ExplorerMultiplier");
        }
        OnCalculateTime();
        
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnStartMultiplierExploration", OnStartMultiplierExploration, true);
        // Stamps the time, and a running countdown's remaining time, on disable so the next
        // OnCalculateTime measures the offline gap from here.
        ES2.Save<string>(DateTime.Now.ToBinary().ToString(), "ExplorerMultiplierTimeLeftOffline");
        if (OnStartTime)
        {
            ES2.Save<float>(timeShowup, "ExplorerMultiplierSetTime");
        }
        
    }

    void OnStartMultiplierExploration(IMessage rMessage)
    {
        // Data must be a double array: index 0 is the duration in seconds and index 1 is the
        // multiplier. Any other type makes the cast throw.
        double[] myData = (double[])rMessage.Data;
        timeShowup = (float)myData[0];
        ES2.Save<double>(myData[1], "ExplorerMultiplier");
        numExplorationMultiplier = myData[1];
        OnStartTime = true;
        OnAddMultiplier();
    }

    void OnAddMultiplier()
    {
        // The message is sent after a 0.3 second delay even when the multiplier is 0, which is how
        // expiry clears it downstream.
        MessageDispatcher.SendMessage(this, "OnSetExplorationMultiplier", numExplorationMultiplier, 0.3f);
        string multiplier = string.Empty;
        // A multiplier of zero leaves the indicators and labels untouched.
        if(numExplorationMultiplier != 0)
        {
            multiplier = "x" + numExplorationMultiplier.ToString();
            for(int i = 0; i < btnMultiplier.Length; i++)
            {
                btnMultiplier[i].transform.GetChild(0).gameObject.SetActive(true);
                btnMultiplier[i].transform.GetChild(0).Find("MultiplierText").GetComponent<TextMeshProUGUI>().text = multiplier;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (OnStartTime)
        {
            timeShowup -= Time.deltaTime;
            // On expiry the saved time and multiplier are zeroed so a restart does not resume the
            // boost, and the indicators are hidden.
            if (timeShowup < 0)
            {
                timeShowup = timeShowupTemp;
                OnStartTime = false;
                ES2.Save<float>(0, "ExplorerMultiplierSetTime");
                numExplorationMultiplier = 0;

                ES2.Save<double>(numExplorationMultiplier, "ExplorerMultiplier");

                OnAddMultiplier();
                for (int j = 0; j < btnMultiplier.Length; j++)
                {
                    btnMultiplier[j].transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            TimeSpan ts = TimeSpan.FromSeconds(timeShowup);

            // Hours come from TotalHours, so durations over a day do not wrap. For example, 3725
            // seconds shows as 01:02:05.
            string tts = ((int)ts.TotalHours).ToString("d2") + ":" + ts.Minutes.ToString("d2") + ":" + ts.Seconds.ToString("d2");
            for (int i = 0; i < btnMultiplier.Length; i++)
            {
                btnMultiplier[i].transform.GetChild(0).Find("Timer").GetComponent<TextMeshProUGUI>().text = tts;
            }
        }
    }

    void OnCalculateTime()
    {
        if (ES2.Exists("ExplorerMultiplierSetTime"))
        {
            currentDate = System.DateTime.Now;
            // With no stamp saved, temp stays 0 and FromBinary gives year 1. The gap then always
            // exceeds the saved time, so the countdown is treated as expired.
            long temp = 0;
            if (ES2.Exists("ExplorerMultiplierTimeLeftOffline"))
            {
                temp = Convert.ToInt64(ES2.Load<string>("ExplorerMultiplierTimeLeftOffline"));
            }

            DateTime oldDate = DateTime.FromBinary(temp);
            TimeSpan difference = currentDate.Subtract(oldDate);
            float timeOffline = ES2.Load<float>("ExplorerMultiplierSetTime");

            // For example, with 600 saved seconds, a 250 second gap resumes at 350 and a 700
            // second gap expires. This branch zeroes only the saved time, not the saved
            // multiplier.
            if (timeOffline < difference.TotalSeconds)
            {
                timeShowup = timeShowupTemp;
                OnStartTime = false;
                ES2.Save<float>(0, "ExplorerMultiplierSetTime");
                for (int j = 0; j < btnMultiplier.Length; j++)
                {
                    btnMultiplier[j].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            else
            {
                timeShowup = timeOffline - (float)difference.TotalSeconds;
                OnStartTime = true;
                OnAddMultiplier();
            }
            // Restamps now, so a later calculation without a fresh pause stamp measures from this
            // point.
            ES2.Save<string>(DateTime.Now.ToBinary().ToString(), "ExplorerMultiplierTimeLeftOffline");
        }
    }

    private void OnApplicationQuit()
    {
        ES2.Save<string>(System.DateTime.Now.ToBinary().ToString(), "ExplorerMultiplierTimeLeftOffline");
        if (OnStartTime)
        {
            ES2.Save<float>(timeShowup, "ExplorerMultiplierSetTime");
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // The saved remainder is only overwritten while a countdown runs, so an expired
            // countdown's saved 0 stays as it is.
            ES2.Save<string>(System.DateTime.Now.ToBinary().ToString(), "ExplorerMultiplierTimeLeftOffline");
            if (OnStartTime)
            {
                ES2.Save<float>(timeShowup, "ExplorerMultiplierSetTime");
            }
        }
        else if (!pauseStatus)
        {
            if(OnStartTime)
            {
                // The flag is cleared first, and OnCalculateTime sets it again only if time
                // remains after the pause gap.
                OnStartTime = false;
                OnCalculateTime();
            }
        }
    }
}
