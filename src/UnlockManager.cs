/*
 * Keeps the unlock counter, the unlock popup and the reward popup in step, driving each in a
 * landscape copy and a portrait copy. OnEnable fills the main buttons from the generator data,
 * counts every unlock slot, hides the popups and subscribes to dispatcher messages; OnDisable
 * unsubscribes. The message handlers show the popups. Update re-reads the saved count every frame
 * and runs the unlock popup's fade once its slide-in and a one-second wait have set startFade.
 * audioFlag and popupFlag are shared by both popup paths and limit the sound and the automatic
 * closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using com.ootii.Messages;

public class UnlockManager : MonoBehaviour
{
    public MainGeneratorScript mainGen;
    public MoneyManager moneymanager;
    public UnlockSript[] allUnlock;
    public UnlockGoldScript goldunlock;
    public TextMeshProUGUI textTotalUnlocked;
    public TextMeshProUGUI textTotalUnlockedPort;
    public TextMeshProUGUI textTotalUnlockedGallery;
    public TextMeshProUGUI textTotalUnlockedGalleryPort;
    public TextMeshProUGUI textGallerySub;
    public TextMeshProUGUI textGallerySubPort;
    /// <summary>
    /// Overwritten in OnEnable with the total number of unlock slots, so a value set in the
    /// Inspector does not last.
    /// </summary>
    public int numAllUnlocks;

    /// <summary>
    /// The last count read from or written to the per-world save key, TotalUnlocks_ followed by the
    /// world name.
    /// </summary>
    int totalUnlocks;

    public GameObject objPopup;
    public GameObject objPopupPort;
    public GameObject objGoldPopup;
    public GameObject objGoldPopupPort;

    public Image[] mainbtnIcon;
    public TextMeshProUGUI[] mainbtnName;
    public Image[] mainbtnIcon_Portrait;
    public TextMeshProUGUI[] mainbtnName_Portrait;

    public GameObject refLand;
    public GameObject refPort;

    public GameObject refLandBot;
    public GameObject refPortBot;



    /// <summary>
    /// Fade progress, raised by half of each frame's delta time; see Update.
    /// </summary>
    float timeFade;
    bool startFade;

    
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable; Update does nothing while it is false.
    /// </summary>
    bool OnStartGame;
    /// <summary>
    /// Set once a popup has sent its PopButton message, so later popups stay silent until a close,
    /// a finished fade or OnEnable clears it.
    /// </summary>
    bool audioFlag;

    /// <summary>
    /// True while a Gold reward popup waits to be closed by hand; it keeps the delayed close from
    /// hiding that popup.
    /// </summary>
    bool popupFlag;

    private void OnEnable()
    {
        OnStartGame = true;

        audioFlag = false;

        // Fills both button sets by index, so genIcons, genNamesString and the three other button
        // arrays must each be at least as long as mainbtnIcon.
        for (int i = 0; i < mainbtnIcon.Length; i++)
        {
            mainbtnIcon[i].sprite = mainGen.genIcons[i];
            mainbtnName[i].text = mainGen.genNamesString[i];

            mainbtnIcon_Portrait[i].sprite = mainGen.genIcons[i];
            mainbtnName_Portrait[i].text = mainGen.genNamesString[i];
        }

        // Counts every unlock slot. For example, two unlock scripts with 5 and 3 name blocks plus
        // 4 gold blocks give 12.
        int totLeng = 0;
        for (int i = 0; i < allUnlock.Length; i++)
        {
            totLeng += allUnlock[i].nameblocks.Length;
        }
        totLeng += goldunlock.nameblocks.Length;

        numAllUnlocks = totLeng;
        objPopup.SetActive(false);
        objPopupPort.SetActive(false);
        objGoldPopup.SetActive(false);
        objGoldPopupPort.SetActive(false);

        startFade = false;


        // In that example the counter reads 0/12 when nothing is saved yet, and 7/12 when 7 is
        // saved.
        if (ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
        {
            totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
            textTotalUnlocked.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
            textTotalUnlockedGallery.text = textTotalUnlocked.text;

            textTotalUnlockedPort.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
            textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
        }
        else
        {
            textTotalUnlocked.text = "0/" + numAllUnlocks.ToString();
            textTotalUnlockedGallery.text = textTotalUnlocked.text;

            textTotalUnlockedPort.text = "0/" + numAllUnlocks.ToString();
            textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
        }

        textGallerySub.text = "Unlock these achievements for bonuses & surprises!";
        textGallerySubPort.text = "Unlock these achievements for bonuses & surprises!";

        // Each listener added here is removed in OnDisable with the same name and handler, which
        // keeps subscriptions balanced across enable cycles.
        MessageDispatcher.AddListener("OnShowGoldPopupReward", OnShowGoldPopupReward, true);

        MessageDispatcher.AddListener("OnResetTotalMoney", OnResetMoney, true);

        MessageDispatcher.AddListener("OnShowPopupUnlocked", OnShowPopupUnlocked, true);
        MessageDispatcher.AddListener("OnShowPopupSetIcon", OnShowPopupSetIcon, true);

        MessageDispatcher.AddListener("OnUpdateGallerySub", OnUpdateGallerySub, true);
    }
    void OnDisable()
    {
        OnStartGame = false;

        MessageDispatcher.RemoveListener("OnShowGoldPopupReward", OnShowGoldPopupReward, true);

        MessageDispatcher.RemoveListener("OnResetTotalMoney", OnResetMoney, true);

        MessageDispatcher.RemoveListener("OnShowPopupUnlocked", OnShowPopupUnlocked, true);
        MessageDispatcher.RemoveListener("OnShowPopupSetIcon", OnShowPopupSetIcon, true);

        MessageDispatcher.RemoveListener("OnUpdateGallerySub", OnUpdateGallerySub, true);
    }


    /// <summary>
    /// Automatic close for speed and profit rewards: after two seconds it hides the gold popup,
    /// unless a Gold reward has set popupFlag in the meantime.
    /// </summary>
    IEnumerator OnCloseRewardScreenDelay()
    {
        yield return new WaitForSeconds(2f);
        if (!popupFlag)
        {
            OnCloseReward_();
        }
        
    }

    /// <summary>
    /// Closes the gold popup by hand; clearing popupFlag here lets later delayed closes work again.
    /// </summary>
    public void OnCloseGoldRewardScreen()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
        popupFlag = false;
        OnCloseReward_();
    }

    /// <summary>
    /// Shared close path: hides both gold popups, re-arms the sound and sends OnDoneAnimationReward
    /// to other listeners.
    /// </summary>
    void OnCloseReward_()
    {
        audioFlag = false;
        objGoldPopup.SetActive(false);
        objGoldPopupPort.SetActive(false);

        MessageDispatcher.SendMessage(this, "OnDoneAnimationReward", 0, 0f);
    }

    /// <summary>
    /// Expects at least three strings: [0] goes into child 1 of CongratsBigBg, [1] goes into the
    /// child that the type selects, and [2] is the type. Every child except 1 is hidden first, then
    /// the type decides which ones to show. Any other type leaves only child 1 visible and
    /// schedules no close.
    /// </summary>
    void OnShowGoldPopupReward(IMessage rMessage)
    {
        string[] rewardText = (string[])rMessage.Data;

        if (!audioFlag)
        {
            audioFlag = true;
            MessageDispatcher.SendMessage(this, "PopButton", 4, 0f);
        }

        objGoldPopup.SetActive(true);
        objGoldPopupPort.SetActive(true);


        objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(0).gameObject.SetActive(false);
        objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(1).gameObject.SetActive(true);
        objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(2).gameObject.SetActive(false);
        objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(3).gameObject.SetActive(false);
        objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(4).gameObject.SetActive(false);


        objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(0).gameObject.SetActive(false);
        objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(1).gameObject.SetActive(true);
        objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(2).gameObject.SetActive(false);
        objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(3).gameObject.SetActive(false);
        objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(4).gameObject.SetActive(false);

        objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = rewardText[0];
        objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = rewardText[0];

        // Gold shows children 0, 2 and 3 and stops any pending automatic close, so the popup stays
        // up until OnCloseGoldRewardScreen runs.
        if (rewardText[2] == "Gold")
        {
            objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(0).gameObject.SetActive(true);
            objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(2).gameObject.SetActive(true);
            objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(3).gameObject.SetActive(true);

            objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(0).gameObject.SetActive(true);
            objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(2).gameObject.SetActive(true);
            objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(3).gameObject.SetActive(true);


            objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>().text = rewardText[1];
            objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>().text = rewardText[1];

            popupFlag = true;
            StopCoroutine("OnCloseRewardScreenDelay");
        }
        else if(rewardText[2] == "DoubleSpeed" || rewardText[2] == "ProfitDouble")
        {
            // DoubleSpeed and ProfitDouble show child 4 and restart the two-second automatic
            // close, so a second reward that arrives soon after still gets its full two seconds.
            objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(4).gameObject.SetActive(true);

            objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(4).gameObject.SetActive(true);

            objGoldPopup.transform.Find("CongratsBigBg").transform.GetChild(4).gameObject.GetComponent<TextMeshProUGUI>().text = rewardText[1];
            objGoldPopupPort.transform.Find("CongratsBigBg").transform.GetChild(4).gameObject.GetComponent<TextMeshProUGUI>().text = rewardText[1];

            StopCoroutine("OnCloseRewardScreenDelay");
            StartCoroutine("OnCloseRewardScreenDelay");
        }
       
    }


    /// <summary>
    /// Replaces the gallery subtitle with Level followed by the given name; the default text comes
    /// back only when OnEnable runs again.
    /// </summary>
    private void OnUpdateGallerySub(IMessage rMessage)
    {
        string levelname = (string)rMessage.Data;

        textGallerySub.text = "Level " + levelname;
        textGallerySubPort.text = "Level " + levelname;
    }

    /// <summary>
    /// Sets only the unlock popup's icon and leaves its visibility alone.
    /// </summary>
    void OnShowPopupSetIcon(IMessage rMessage)
    {
        Sprite iconSprite = (Sprite)rMessage.Data;

        objPopup.transform.Find("CircleIcon").transform.Find("Icon").GetComponent<Image>().sprite = iconSprite;
        objPopupPort.transform.Find("CircleIcon").transform.Find("Icon").GetComponent<Image>().sprite = iconSprite;
    }

    /// <summary>
    /// Expects [0] as the title and [1] as the body. Resetting the fade state and the alpha brings
    /// a popup that was fading back to full opacity.
    /// </summary>
    void OnShowPopupUnlocked(IMessage rMessage)
    {
        string[] textPopUp = (string[])rMessage.Data;

        startFade = false;
        timeFade = 0f;
        // A fade still pending from an earlier popup must not cut this one's visible second.
        StopCoroutine("OnDisablePopup");

        objPopup.SetActive(true);
        objPopupPort.SetActive(true);
        
        objPopup.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = textPopUp[0];
        objPopup.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = textPopUp[1];

        objPopupPort.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = textPopUp[0];
        objPopupPort.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = textPopUp[1];

        objPopup.GetComponent<CanvasGroup>().alpha = 1f;
        objPopupPort.GetComponent<CanvasGroup>().alpha = 1f;

        // Pausing the transforms' running tweens keeps an earlier slide from fighting the new one.
        objPopup.transform.DOPause();
        objPopupPort.transform.DOPause();

        // A zero-length move snaps the popup to the bottom reference point. It then slides to its
        // resting point in 0.5 seconds, and only after that is the fade scheduled.
        objPopup.transform.DOMove(refLandBot.transform.position, 0f).OnComplete(delegate () {
            objPopup.transform.DOMove(refLand.transform.position, 0.5f).OnComplete(OnStartFading);
        });
        objPopupPort.transform.DOMove(refPortBot.transform.position, 0f).OnComplete(delegate () {
            objPopupPort.transform.DOMove(refPort.transform.position, 0.5f).OnComplete(OnStartFading);
        });

        if (!audioFlag)
        {
            audioFlag = true;
            MessageDispatcher.SendMessage(this, "PopButton", 3, 0f);
        }
    }

    /// <summary>
    /// Both the landscape slide and the portrait slide call this. Stopping first leaves a single
    /// one-second wait running, and stopping by name works because this coroutine is only ever
    /// started by name.
    /// </summary>
    void OnStartFading()
    {
        StopCoroutine("OnDisablePopup");
        StartCoroutine("OnDisablePopup");
    }

    IEnumerator OnDisablePopup()
    {
        yield return new WaitForSeconds(1f);

        startFade = true;
    }

    /// <summary>
    /// Only the stored count is zeroed; Update shows the new value on its next frame.
    /// </summary>
    void OnResetMoney(IMessage rMessage)
    {
        totalUnlocks = 0;
        ES2.Save(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);
    }
    
    void Update()
    {
        // The saved count is read again every frame, so a count saved elsewhere appears without
        // any message.
        if (OnStartGame)
        {
            if (ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
            {
                totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
                textTotalUnlocked.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
                textTotalUnlockedGallery.text = textTotalUnlocked.text;

                textTotalUnlockedPort.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
                textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
            }
            else
            {
                textTotalUnlocked.text = "0/" + numAllUnlocks.ToString();
                textTotalUnlockedGallery.text = textTotalUnlocked.text;

                textTotalUnlockedPort.text = "0/" + numAllUnlocks.ToString();
                textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
            }

            if (startFade)
            {
                // Mathf.Lerp clamps its factor to 0..1. At 0.5 per second the alpha is 0.5 after
                // one second and 0 after two, and stays hidden after that. Once timeFade passes 2,
                // after about four seconds, the popups are deactivated and the sound is re-armed.
                // The alpha is reset to 1 for the next show.
                timeFade += 0.5f * Time.deltaTime;

                if(timeFade > 2f)
                {
                    startFade = false;
                    audioFlag = false;

                    objPopup.GetComponent<CanvasGroup>().alpha = 1f;
                    objPopupPort.GetComponent<CanvasGroup>().alpha = 1f;
                    objPopup.SetActive(false);
                    objPopupPort.SetActive(false);
                    timeFade = 0f;
                }
                else
                {                   
                    objPopup.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, timeFade);
                    objPopupPort.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, timeFade);
                }
            }
        }
       

    }
}
