/*
 * Runs the chip shop: time warps, a permanent profit multiplier and an ad boost, plus in-app
 * purchase price labels. Each buy method checks MoneyManagerObj.TotalGold, shows a confirmation or
 * a "not enough" popup in both layouts, and stores the cost and the kind of purchase.
 * OnConfirmBuyWarp then sends the reward and the chip deduction as messages. Coroutines keep the
 * chip count and store prices on screen, and Update shows the managed per-minute income. Other
 * objects can start purchases through messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

public class ShopManager : MonoBehaviour
{
    public GeneratorScript[] generatorsObj;
    public MainGeneratorScript mainGen;

    public MoneyManager MoneyManagerObj;
    string[] nameString;

    public TMPro.TextMeshProUGUI goldNumberText;
    public TMPro.TextMeshProUGUI goldNumberTextPort;
    /// <summary>
    /// Holds the saved "TotalGold" value and is used only for display. Purchases check
    /// MoneyManagerObj.TotalGold instead.
    /// </summary>
    double goldNumTotal;
    int numWarp;
    /// <summary>
    /// Chip cost of each time warp, paired by index with timeWarpNumDays: 10 chips buy 1 day, 25
    /// buy 7 and 40 buy 14.
    /// </summary>
    public double[] timeWarpGold = { 10,25,40};
    double[] timeWarpNumDays = { 1, 7, 14 };

    double timewarpEarned;
    /// <summary>
    /// goldtoSpent and buyname carry the pending purchase from a buy method to OnConfirmBuyWarp,
    /// and timewarpEarned carries a pending time warp's reward.
    /// </summary>
    double goldtoSpent;
    public int[] numDays = { 1, 7, 24 };
    public TMPro.TextMeshProUGUI numberEarnText;
    public TMPro.TextMeshProUGUI numberEarnTextLand;
    public GameObject onConfimationPopup;
    public GameObject OnDonthaveGold;
    public GameObject onConfimationPopupLand;
    public GameObject OnDonthaveGoldLand;
    string buyname = string.Empty;

    public TMPro.TextMeshProUGUI TestTextPreMinute;

    public GameObject[] iapBtns;
    public GameObject[] iapBtnsPort;
    public GameObject[] specialBtn;
    /// <summary>
    /// The factor the permanent-multiplier purchase sends on confirm. Outside an offer it is 2.
    /// </summary>
    double multiplier_Num = 2;
    void OnEnable()
    {
        nameString = mainGen.genNames_Code;
        goldtoSpent = 0;
        MessageDispatcher.AddListener("OnTimeWarpGoldUpgrade", OnTimeWarpGoldUpgrade, true);
        MessageDispatcher.AddListener("OnAddPermanentMultiplierShop", OnAddPermanentMultiplierShop, true);
        MessageDispatcher.AddListener("OnDealsTimeWarp", OnDealsTimeWarp, true);
        // Both deal messages go to the same handler, which tells them apart by message type.
        MessageDispatcher.AddListener("OnDealsTimeWarpInHour", OnDealsTimeWarp, true);
        // Every popup starts hidden so that none is left over from a previous enable.
        onConfimationPopup.SetActive(false);
        OnDonthaveGold.SetActive(false);
        onConfimationPopupLand.SetActive(false);
        OnDonthaveGoldLand.SetActive(false);
        StartCoroutine(OnCheckCurrencyShop());
        StartCoroutine(OnTotalGoldUpdater());
        print(GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnAddPermanentMultiplierShop", OnAddPermanentMultiplierShop, true);
        MessageDispatcher.RemoveListener("OnTimeWarpGoldUpgrade", OnTimeWarpGoldUpgrade, true);
        MessageDispatcher.RemoveListener("OnDealsTimeWarp", OnDealsTimeWarp, true);
        MessageDispatcher.RemoveListener("OnDealsTimeWarpInHour", OnDealsTimeWarp, true);
    }

    IEnumerator OnCheckCurrencyShop()
    {
        bool OnCheckCurrency = true;
        while(OnCheckCurrency)
        {
            // The count is read before the wait, so each check sees the value from two seconds
            // earlier.
            int numIapCurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length;
            yield return new WaitForSeconds(2);

            // Price labels are filled only once eight currency strings exist, and the polling
            // stops after that one fill.
            if(numIapCurrency == 8)
            {
                OnCheckCurrency = false;
                OnUpdateCurrency();
            }
        }
    }

    void OnUpdateCurrency()
    {
        for (int i = 0; i < iapBtns.Length; i++)
        {
            // Each button takes the price at its own index, so iapBtns must not be longer than the
            // currency array, and iapBtnsPort must be at least as long as iapBtns.
            iapBtns[i].GetComponent<TMPro.TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[i];
            iapBtnsPort[i].GetComponent<TMPro.TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[i];

        }

        for (int g = 0; g < specialBtn.Length; g++)
        {
            // Every special button shows the price at index 6.
            specialBtn[g].GetComponent<TMPro.TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[6] ;
        }
    }

    IEnumerator OnTotalGoldUpdater()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            // Reloads the saved chip total every 0.3 seconds. The loop never ends on its own.
            goldNumTotal = ES2.Load<double>("TotalGold");
            goldNumberText.text = goldNumTotal.ToString();
            goldNumberTextPort.text = goldNumTotal.ToString();
            // Yielding true adds one frame's wait after the timed wait.
            yield return true;
        }
       
    }

    /// <summary>
    /// warpIndex is an index into timeWarpGold and timeWarpNumDays, not a chip amount, so it must
    /// be 0 to 2.
    /// </summary>
    public void buytimeWarp(int warpIndex)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        // The reward is reset before it is summed, so a warp shown earlier does not add into this
        // one.
        timewarpEarned = 0;
        numWarp = warpIndex;
        print(numWarp);
        goldtoSpent = timeWarpGold[numWarp];
        buyname = string.Empty;
        // When chips are short, only the "not enough" popups open and buyname stays empty, so a
        // later confirm sends nothing.
        if (MoneyManagerObj.TotalGold >= goldtoSpent)
        {
            onConfimationPopup.SetActive(true);
            onConfimationPopupLand.SetActive(true);
            buyname = "TimeWarp";
            for (int i = 0; i < generatorsObj.Length; i++)
            {
                if (generatorsObj[i].hasManagerGen == true)
                {
                    double tMoney = generatorsObj[i].earningsPerCycle;
                    float tTime = generatorsObj[i].tempTime;
                    double tPerMin = tMoney / tTime * 60;
                    double tPerHour = tPerMin * 60;
                    // Example: 10 per cycle with a 2-second cycle gives 300 a minute and 18000 an
                    // hour. Warp index 1 multiplies that by 24 × 7, giving 3,024,000. Only
                    // generators with a manager count.
                    timewarpEarned += tPerHour * (24 * timeWarpNumDays[warpIndex]);
                }
            }
            numberEarnText.text = "Are you ready to spend " + goldtoSpent.ToString() + " Chips and gain $" + MoneyManagerObj.GetStringForValue(timewarpEarned) + "?";
            numberEarnTextLand.text = "Are you ready to spend " + goldtoSpent.ToString() + " Chips and gain $" + MoneyManagerObj.GetStringForValue(timewarpEarned) + "?";
        }
        else
        {
            OnDonthaveGoldLand.SetActive(true);
            OnDonthaveGold.SetActive(true);
        }
    }

    void Update()
    {
        double tempPerMinute = 0;
        for (int i = 0; i < generatorsObj.Length; i++)
        {
           
            if(generatorsObj[i].hasManagerGen == true)
            {
                float tTime = generatorsObj[i].tempTime;
                // Like the time warp, this counts only managed generators: earnings per cycle over
                // cycle time in seconds, times 60.
                double tEarn = generatorsObj[i].earningsPerCycle / tTime;
                tempPerMinute += tEarn * 60;
            }
        }
        TestTextPreMinute.text = "$" + MoneyManagerObj.GetStringForValue(tempPerMinute) + " Per Minute";
    }

    public void OnBuyGold(int numPack)
    {
        // Passes the pack number on unchanged, since chip purchases are handled wherever
        // "OnBuyChips" is received.
        MessageDispatcher.SendMessage(this, "OnBuyChips", numPack , 0);
    }

    public void OnBuyAdd_AdMultiplier(int numberGold)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        // The cost is stored before the check so that OnConfirmBuyWarp deducts the same amount the
        // popup showed.
        goldtoSpent = numberGold;
        buyname = string.Empty;
        if (MoneyManagerObj.TotalGold >= goldtoSpent)
        {
            buyname = "add_adMultiplier";
            onConfimationPopup.SetActive(true);
            onConfimationPopupLand.SetActive(true);
            // multiplier_Num is 2 unless a shop offer set it just before this runs.
            numberEarnText.text = "Are you ready to spend " + goldtoSpent.ToString() + " Chips and to add x" + multiplier_Num + " to all profit?";
            numberEarnTextLand.text = "Are you ready to spend " + goldtoSpent.ToString() + " Chips and to add x" + multiplier_Num + " to all profit?";
        }
        else
        {
            OnDonthaveGoldLand.SetActive(true);
            OnDonthaveGold.SetActive(true);
        }
    }

    public void OnBoostGold(int numberGold)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        goldtoSpent = numberGold;
        buyname = string.Empty;
        if (MoneyManagerObj.TotalGold >= goldtoSpent)
        {
            // Confirming this sends a fixed boost factor of 2, whatever multiplier_Num holds.
            buyname = "Ad_Boost";
            onConfimationPopup.SetActive(true);
            onConfimationPopupLand.SetActive(true);
            numberEarnText.text = "Are you ready to spend " + goldtoSpent.ToString() + " Chips to add x2 to your ad Boost to all Business?";
            numberEarnTextLand.text = "Are you ready to spend " + goldtoSpent.ToString() + " Chips to add x2 to your ad Boost to all Business?";
        }
        else
        {
            OnDonthaveGoldLand.SetActive(true);
            OnDonthaveGold.SetActive(true);
        }
    }


    public void OnConfirmBuyWarp(int num)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        onConfimationPopup.SetActive(false);
        OnDonthaveGold.SetActive(false);
        onConfimationPopupLand.SetActive(false);
        OnDonthaveGoldLand.SetActive(false);
         // num 0 means the player confirmed. Any other value only closes the popups.
         if (num == 0)
        {
            
            if(!string.IsNullOrEmpty(buyname))
            {
                if(buyname == "TimeWarp")
                {
                    MessageDispatcher.SendMessage(this, "OnIncrementMoney", timewarpEarned, 0);
                }

                else if(buyname == "add_adMultiplier")
                {
                    MessageDispatcher.SendMessage(this, "OnPermanentMultiplier", multiplier_Num, 0);
                }

                else if(buyname == "Ad_Boost")
                {
                    MessageDispatcher.SendMessage(this, "OnBoostWithGold", 2d , 0);
                }
                // Chips are deducted after the reward message, and only when a purchase kind was
                // recorded.
                MessageDispatcher.SendMessage(this, "OnDicrementGold", goldtoSpent, 0);
            }
        }
        // An offer's multiplier holds for its own popup only; the shop's own purchase adds x2.
        multiplier_Num = 2;
    }

    void OnAddPermanentMultiplierShop(IMessage rMessage)
    {
        // The data must be a double[] with the multiplier at index 0 and the chip cost at index 1.
        // The cost is truncated to an int.
        double[] tempD = (double[])rMessage.Data;
        multiplier_Num = tempD[0];
        OnBuyAdd_AdMultiplier((int)tempD[1]);
    }

    void OnTimeWarpGoldUpgrade(IMessage rMessage)
    {
        // The data must be a boxed double. It is truncated to an int warp index, so 1.9 selects
        // index 1.
        double temp = (double)rMessage.Data;
        buytimeWarp((int)temp);
    }

    /// <summary>
    /// Gives days ("OnDealsTimeWarp") or hours ("OnDealsTimeWarpInHour") of managed earnings right
    /// away with no chip cost or confirmation; the data must be an int.
    /// </summary>
    void OnDealsTimeWarp(IMessage rMessage)
    {
        int numOffers = (int)rMessage.Data;
        if (rMessage.Type == "OnDealsTimeWarp")
        {
            // Days are turned into hours here, so 2 days becomes 48. The "InHour" message keeps
            // its count as hours.
            numOffers = 24 * numOffers;
        }
        // timewarpEarned is shared with buytimeWarp, so this replaces any amount a still-open
        // confirmation popup would pay.
        timewarpEarned = 0;
        for (int i = 0; i < generatorsObj.Length; i++)
        {
            if (generatorsObj[i].hasManagerGen == true)
            {
                double tMoney = generatorsObj[i].earningsPerCycle;
                float tTime = generatorsObj[i].tempTime;
                double tPerMin = tMoney / tTime * 60;
                double tPerHour = tPerMin * 60;
                timewarpEarned += tPerHour * numOffers;
            }
        }

        MessageDispatcher.SendMessage(this, "OnIncrementMoney", timewarpEarned , 0);
    }
}
