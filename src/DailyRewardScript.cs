/*
 * Shows a daily chips reward that can be claimed once the saved play date is one whole day old,
 * and sends the streak back to its first day when more than a day has passed. Awake fills the
 * reward labels, hides the claim buttons and runs OnCheckReward, which reads the saved date and
 * day index through ES2 and sets the covers and buttons. OnCollectReward grants the chips through
 * message dispatch, advances the day index and saves the current time as the new play date.
 * Resuming after a pause runs the check again. Each landscape object has a portrait twin that is
 * always switched with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using System.Timers;
using DG.Tweening;
using com.ootii.Messages;

public class DailyRewardScript : MonoBehaviour
{
    [Header("Daily Reward Hud")]
    public GameObject dailyRewardbtn, dailyRewardbtnPort;
    public TextMeshProUGUI[] rewardText, rewardTextPort;
    public GameObject[] coverReward, coverRewardPort;
    public int[] rewardNum;
    bool onloadDay;
    int numReward;
    public bool hasDailyReward;
    private void Awake()
    {
        dailyRewardbtn.SetActive(false);
        dailyRewardbtnPort.SetActive(false);
        onloadDay = true;
        hasDailyReward = false;
        // The bound comes from rewardText, so rewardTextPort and rewardNum need at least as many
        // entries.
        for(int i = 0; i < rewardText.Length; i++)
        { 
            rewardText[i].text = rewardNum[i].ToString() + " Chips";
            rewardTextPort[i].text = rewardNum[i].ToString() + " Chips";
        }
        OnCheckReward();
    }
    void OnCheckReward()
    {
        if(ES2.Exists("PlayDate"))
        {
            string playDate = ES2.Load<string>("PlayDate");
            // The date is parsed with the invariant culture, matching how it was saved with
            // Convert.ToString, so a change of the device's language or region does not break it.
            DateTime playTime = Convert.ToDateTime(playDate, System.Globalization.CultureInfo.InvariantCulture);
            DateTime currentTime = System.DateTime.Now;
            numReward = ES2.Load<int>("numReward");
            // Days after the current index stay covered. For example, numReward 2 hides the covers
            // at 0 to 2 and shows those from 3 on.
            for(int i = 0; i < coverReward.Length; i++)
            {
                
                if(numReward < i)
                {
                    coverReward[i].SetActive(true);
                    coverRewardPort[i].SetActive(true);
                }
                else
                {
                    coverReward[i].SetActive(false);
                    coverRewardPort[i].SetActive(false);
                }
            }

            // TimeSpan.Days counts whole days only. A gap of 1 day 23 hours gives 1 and offers the
            // reward, while 23 hours gives 0 and falls to the last branch.
            TimeSpan timeDiff = currentTime.Subtract(playTime);

            if(timeDiff.Days == 1)
            {
                coverReward[numReward].SetActive(false);
                coverRewardPort[numReward].SetActive(false);
                dailyRewardbtn.SetActive(true);
                dailyRewardbtnPort.SetActive(true);
                hasDailyReward = true;
            }
            else if(timeDiff.Days > 1)
            {
                // The streak restarts: every cover is shown, then only day 0 is uncovered and its
                // reward is offered.
                numReward = 0;
                ES2.Save<int>(numReward, "numReward");
                numReward = ES2.Load<int>("numReward");
                for(int i = 0; i < coverReward.Length; i++)
                {
                    coverReward[i].SetActive(true);
                    coverRewardPort[i].SetActive(true);
                }
                coverReward[numReward].SetActive(false);
                coverRewardPort[numReward].SetActive(false);
                dailyRewardbtn.SetActive(true);
                dailyRewardbtnPort.SetActive(true);
                hasDailyReward = true;
                // Only on a streak reset are the RewardManager buttons hidden, after the delay in
                // OnCheckFreeReward.
                StartCoroutine(OnCheckFreeReward());
            }
            else
            {
                hasDailyReward = false;
                dailyRewardbtn.SetActive(false);
                dailyRewardbtnPort.SetActive(false);
            }
        }
        else
        {
            // On first run numReward is still 0 and the current time becomes the play date. No
            // button is shown, so the first claim comes a day later.
            ES2.Save<int>(numReward, "numReward");
            ES2.Save<string>(Convert.ToString(System.DateTime.Now, System.Globalization.CultureInfo.InvariantCulture), "PlayDate");

            for(int i = 0; i < coverReward.Length; i++)
            {
                coverReward[i].SetActive(true);
                coverRewardPort[i].SetActive(true);
            }
        }
    }
    IEnumerator OnCheckFreeReward()
    {
        // Waits one second before looking up the object named "RewardManager".
        yield return new WaitForSeconds(1);
        if(GameObject.Find("RewardManager") != null)
        {
            if(GameObject.Find("RewardManager").GetComponent<RewardManager>().hasReward)
            {
                GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtn.SetActive(false);
                GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtnPort.SetActive(false);
            }
        }
    }

    private void OnApplicationQuit() {
    }

    public void OnCollectReward()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        hasDailyReward = false;
        // The chips come from the index before it is incremented, so the analytics label is
        // one-based. For example, index 0 grants rewardNum[0] and reports Day_1.
        MessageDispatcher.SendMessage(this, "OnIncrementGold", (double)rewardNum[numReward], 0);
        numReward++;
        MessageDispatcher.SendMessage(this, "OnGA_Report", "CollectDailyReward:Day_" + numReward.ToString(), 0);
        DateTime time = System.DateTime.Now;

        // Brings back the RewardManager buttons that a streak reset hid.
        if(GameObject.Find("RewardManager").GetComponent<RewardManager>().hasReward)
        {
            GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtn.SetActive(true);
            GameObject.Find("RewardManager").GetComponent<RewardManager>().rewardbtnPort.SetActive(true);
        }

        // The streak wraps after the sixth claim: index 5 becomes 6 and is then saved as 0.
        if(numReward == 6)
        {
            numReward = 0;
        }
        ES2.Save<int>(numReward, "numReward");
        // Convert the date to a string in the invariant culture.
        string strDateFromDate = Convert.ToString(time, System.Globalization.CultureInfo.InvariantCulture);
        // Save it in our saved data file with the tag PlayDate.
        ES2.Save<string>(strDateFromDate, "PlayDate");
        dailyRewardbtn.SetActive(false);
        dailyRewardbtnPort.SetActive(false);

    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
             // Awake already ran the check, so only a resume that follows a pause runs it again.
             onloadDay = false;
        }
        else if (!pauseStatus)
        {
            if(!onloadDay)
            {
                OnCheckReward();
            }
        }
    }
}
