/*
 * Manages a list of one-time cash upgrades, each bought at most once per world and saved with ES2
 * under a key built from its name, index and worldName. OnEnable and OnResetAllData run
 * OnStartSetup to fill in icons, texts and click handlers on two parallel panel sets, then send
 * "OnRestUpgradesCash", which reaches OnRestUpgrades through the listener registered just before.
 * That refresh shows up to ten unbought upgrades and restarts the OnCheckBuy coroutine, which
 * recolours buttons on a timer and reports the quick-buy and Ez states as messages. Every
 * purchase, whether from a button, the quick-buy loop or the Ez target, goes through OnUpProfit,
 * which announces the effect as a message naming the target.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using com.ootii.Messages;
using System.Collections.Generic;


/// <summary>
/// Every per-upgrade array is read by the same index as CashUpgradeObject, so each must be at least
/// as long as CashUpgradeObject. The index is also part of the save key, so reordering entries
/// changes which saved purchase belongs to which upgrade.
/// </summary>
public class UpGradeScript : MonoBehaviour
{

    public MoneyManager MoneyManagerObj;
    public MainGeneratorScript mainGen;

    /// <summary>
    /// Each entry is one of mainGen.genNames_Code, which picks the icon and the
    /// "OnUpgradeMultiplier" message suffix, or else "All" or "Investor", which OnUpProfit handles
    /// separately.
    /// </summary>
    public string[] nameString;
    public string[] nameUpgrade_1;
    public string[] nameUpgradeString_2;
    /// <summary>
    /// Compared against MoneyManagerObj.totalMoney to decide whether an upgrade is affordable, and
    /// sent as the amount to deduct on purchase.
    /// </summary>
    public double[] upgradeCost;
    /// <summary>
    /// Payload of the purchase message. It is cast to int for multiplier messages, so 2.5 arrives
    /// as 2, and sent as a double for "Investor".
    /// </summary>
    public float[] numProfit_1;
    /// <summary>
    /// numLastCount caps how many unbought upgrades are shown and checked at once. Only
    /// numLastCount is set to 10 here; the other two start at 0.
    /// </summary>
    private int numStartCount, numUpgrade, numLastCount = 10;
    public Sprite[] btnIcon;

    public GameObject[] CashUpgradeObject; // panel object
    /// <summary>
    /// Second panel set, kept in step with CashUpgradeObject by index; both sets are shown, hidden
    /// and recoloured together.
    /// </summary>
    public GameObject[] CashUpgradeObjectPort;
    public Color availToBuyBoarder;
    public Color availToBuy;
    public Color notAvailToBuy;
    public Color notAvailToBuyBoarder;

    /// <summary>
    /// Keeps the OnCheckBuy loop running; clearing it lets the loop end after its current pass.
    /// </summary>
    private bool OnStartChecking;
    /// <summary>
    /// True only inside OnBuyNumberToUpgrade, where it keeps OnUpProfit from refreshing the list
    /// after each purchase.
    /// </summary>
    private bool OnQuickUpgrade;
    /// <summary>
    /// True while the Ez target held in EzNumGetNumber is affordable; while set, OnCheckBuy does
    /// not pick a new target.
    /// </summary>
    private bool OnEzUpgradeTool;
    /// <summary>
    /// Upgrade indices currently shown, in display order, rebuilt by each OnRestUpgrades.
    /// </summary>
    private int[] ArrayTocheck;
    /// <summary>
    /// Number of shown upgrades found affordable in the latest check pass.
    /// </summary>
    private int tempNumToQuickBuy;
    private int EzNumGetNumber;
    private Sprite EzSpriteGet;
    public bool hasAvailableToBuy = false;

    void OnEnable()
    {
        MessageDispatcher.AddListener("OnRestUpgradesCash", OnRestUpgrades, true);
        MessageDispatcher.AddListener("OnResetAllData", OnResetAllData, true);

        OnStartSetup();

        MessageDispatcher.SendMessage(this, "OnRestUpgradesCash", 0, 0);

    }




    void OnDisable()
    {
        // Clearing the flag ends the OnCheckBuy loop at its next test.
        OnStartChecking = false;
        MessageDispatcher.RemoveListener("OnRestUpgradesCash", OnRestUpgrades, true);
        MessageDispatcher.RemoveListener("OnResetAllData", OnResetAllData, true);

    }


    /// <summary>
    /// Wipes this world's purchases: the total is reset to 0, each upgrade's saved key is deleted,
    /// and setup and refresh run again, so every upgrade is unbought and shown again in array
    /// order.
    /// </summary>
    void OnResetAllData(IMessage rMessage)
    {
        numUpgrade = 0;

        OnStartChecking = false;

        // The total is overwritten only if its key exists; otherwise OnStartSetup creates it with
        // 0.
        if (ES2.Exists("TotalUpgrades_" + MoneyManagerObj.worldName)) { ES2.Save(numUpgrade, "TotalUpgrades_" + MoneyManagerObj.worldName); }

        for (int i = 0; i < CashUpgradeObject.Length; i++) //setup stuff in button
        {

            if (ES2.Exists("CashUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName)) { ES2.Delete("CashUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName); }

            CashUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            CashUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();

        }

        OnStartSetup();

        MessageDispatcher.SendMessage(this, "OnRestUpgradesCash", 0, 0);
    }


    /// <summary>
    /// Loads the bought-upgrade total, creating it as 0 on first run, then prepares both panels of
    /// every upgrade: icon, click handler, texts and the unaffordable colours. Which panels are
    /// visible is left to OnRestUpgrades.
    /// </summary>
    void OnStartSetup()
    {

        if (ES2.Exists("TotalUpgrades_" + MoneyManagerObj.worldName))
        {
            numUpgrade = ES2.Load<int>("TotalUpgrades_" + MoneyManagerObj.worldName);

        }
        else
        {
            numUpgrade = 0;
            ES2.Save(numUpgrade, "TotalUpgrades_" + MoneyManagerObj.worldName);
        }

        for (int i = 0; i < CashUpgradeObject.Length; i++)
        {
            CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().preserveAspect = true;

            // The icon is picked by matching nameString against genNames_Code in order, so a match
            // at index k uses btnIcon[k]. Reaching the Investor/All test reads indices 0 to 9, so
            // genNames_Code needs at least ten entries. A name matching none of them keeps the
            // panel's current sprite.
            if (nameString[i] == mainGen.genNames_Code[0])

            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[0];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[0];

            }

            else if (nameString[i] == mainGen.genNames_Code[1])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[1];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[1];
            }

            else if (nameString[i] == mainGen.genNames_Code[2])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[2];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[2];
            }

            else if (nameString[i] == mainGen.genNames_Code[3])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[3];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[3];
            }

            else if (nameString[i] == mainGen.genNames_Code[4])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[4];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[4];
            }

            else if (nameString[i] == mainGen.genNames_Code[5])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[5];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[5];
            }

            else if (nameString[i] == mainGen.genNames_Code[6])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[6];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[6];
            }

            else if (nameString[i] == mainGen.genNames_Code[7])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[7];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[7];
            }

            else if (nameString[i] == mainGen.genNames_Code[8])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[8];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[8];
            }

            else if (nameString[i] == mainGen.genNames_Code[9])
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[9];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[9];
            }

            else if (nameString[i] == "Investor" || nameString[i] == "All") //setup image for ALL and Investor 
            {
                CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[10];
                CashUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[10];
            }


            {

                // A for loop's variable is shared by all iterations, so each lambda captures its
                // own copy. Capturing i directly would make every button call OnUpProfit with
                // CashUpgradeObject.Length.
                int tempInt = i;
                // The handlers of an earlier enable are cleared first, so a click buys once.
                CashUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                CashUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                CashUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => { OnUpProfit(tempInt); });
                CashUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => { OnUpProfit(tempInt); });
            }

            // Counts upgrades already bought in this world; a purchase is known only by its save
            // key existing.
            if (ES2.Exists("CashUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName))
            {
                numStartCount++;

            }

            CashUpgradeObject[i].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameUpgrade_1[i];
            CashUpgradeObject[i].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = nameUpgradeString_2[i] + " $" + MoneyManagerObj.GetStringForValue(upgradeCost[i]);
            CashUpgradeObjectPort[i].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameUpgrade_1[i];
            CashUpgradeObjectPort[i].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = nameUpgradeString_2[i] + " $" + MoneyManagerObj.GetStringForValue(upgradeCost[i]);

            //setup base and boarder and text
            CashUpgradeObject[i].transform.Find("BuyBtn").transform.Find("Base").GetComponent<Image>().color = notAvailToBuy;
            CashUpgradeObjectPort[i].transform.Find("BuyBtn").transform.Find("Base").GetComponent<Image>().color = notAvailToBuy;

            // Starting every base at notAvailToBuy matters to OnCheckBuy. It treats a base still
            // in that colour as a button that has just become affordable and then sends the menu
            // notification.
            CashUpgradeObject[i].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = notAvailToBuyBoarder;
            CashUpgradeObject[i].transform.Find("BuyBtn").transform.Find("Text01").GetComponent<TextMeshProUGUI>().color = Color.gray;

            CashUpgradeObjectPort[i].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = notAvailToBuyBoarder;
            CashUpgradeObjectPort[i].transform.Find("BuyBtn").transform.Find("Text01").GetComponent<TextMeshProUGUI>().color = Color.gray;
        }
    }


    /// <summary>
    /// Shows, in array order, at most numLastCount upgrades that are not yet bought, and hides all
    /// others. ArrayTocheck records the shown indices for OnCheckBuy and the quick-buy paths.
    /// </summary>
    void OnRestUpgrades(IMessage rMessage)
    {
        // Reset count and loop through upgrades to find all that need to be displayed

        int count = 0;

        ArrayTocheck = new int[numLastCount];


        for (int i = 0; i < CashUpgradeObject.Length; i++)
        {
            // A bought upgrade is hidden whatever the cap, and it takes no slot in ArrayTocheck.
            if (ES2.Exists("CashUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName))
            {
                CashUpgradeObject[i].SetActive(false);
                CashUpgradeObjectPort[i].SetActive(false);
            }
            else
            {
                if (count < numLastCount)
                {
                    ArrayTocheck[count] = i;
                    count++;
                    CashUpgradeObject[i].SetActive(true);
                    CashUpgradeObjectPort[i].SetActive(true);
                }
                else
                {
                    CashUpgradeObject[i].SetActive(false);
                    CashUpgradeObjectPort[i].SetActive(false);
                }
            }

        }
        System.Array.Resize(ref ArrayTocheck, count);

        OnStartChecking = true; //start checking
        // The check of an earlier refresh is stopped, so one check runs at a time.
        StopAllCoroutines();
        StartCoroutine(OnCheckBuy());
        return;
    }



    /// <summary>
    /// Runs every 0.8 s until OnStartChecking is cleared. Each pass recolours the shown buttons,
    /// picks the one-tap target, totals the affordable costs and reports them.
    /// </summary>
    IEnumerator OnCheckBuy()  //coroutine to check for buy and change the UI
    {
        while (OnStartChecking)
        {
            // The wait comes first, so the first pass runs 0.8 s after a refresh.
            yield return new WaitForSeconds(.8f);

            bool checker = false;
            // Sums the cost of every shown upgrade that totalMoney covers on its own, not what can
            // be bought together. With 100 cash and costs of 60 and 70, both count, giving 130 and
            // a tempNumToQuickBuy of 2.
            double numCounterAvailBuy = 0;
            tempNumToQuickBuy = 0;

            for (int i = 0; i < ArrayTocheck.Length; i++)
            {
                int numTest = ArrayTocheck[i];

                // While no affordable target is held, slot 0, then the first affordable slot,
                // becomes the one-tap target. An affordable target stays chosen until it becomes
                // unaffordable or is bought.
                if ((i == 0 || MoneyManagerObj.totalMoney >= upgradeCost[numTest]) && !OnEzUpgradeTool)
                {
                    EzNumGetNumber = numTest;
                    EzSpriteGet = CashUpgradeObject[numTest].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite;
                }

                if (MoneyManagerObj.totalMoney >= upgradeCost[numTest])
                {
                    numCounterAvailBuy = numCounterAvailBuy + upgradeCost[numTest];
                    tempNumToQuickBuy++;
                    checker = true;

                    OnEzUpgradeTool = true;

                    // Sent on every pass, once for each affordable slot.
                    MessageDispatcher.SendMessage(this, "OnShowTutorial", 12, 0);


                    // The colour is tested before the recolouring below, so the notification goes
                    // out only on the pass where an active button changes from unaffordable to
                    // affordable.
                    if (CashUpgradeObject[numTest].transform.Find("BuyBtn").transform.Find("Base").GetComponent<Image>().color == notAvailToBuy && CashUpgradeObject[numTest].activeSelf)
                    {
                        MessageDispatcher.SendMessage(this, "OnTriggerMenuNotifyOn", 11, 0);
                    }
                    // this is to show the tutorial on when this button is available to buy
                    if (Application.loadedLevelName == "MainScene" && GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats.Length > 12 && !hasAvailableToBuy && !GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats[12])
                    {
                        hasAvailableToBuy = true;
                    }
                    CashUpgradeObject[numTest].transform.Find("BuyBtn").transform.Find("Base").GetComponent<Image>().color = availToBuy;
                    CashUpgradeObjectPort[numTest].transform.Find("BuyBtn").transform.Find("Base").GetComponent<Image>().color = availToBuy;

                    CashUpgradeObject[numTest].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = availToBuyBoarder;
                    CashUpgradeObject[numTest].transform.Find("BuyBtn").transform.Find("Text01").GetComponent<TextMeshProUGUI>().color = Color.white;

                    CashUpgradeObjectPort[numTest].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = availToBuyBoarder;
                    CashUpgradeObjectPort[numTest].transform.Find("BuyBtn").transform.Find("Text01").GetComponent<TextMeshProUGUI>().color = Color.white;
                }

                else
                {
                    // When the held target becomes unaffordable, the Ez slot is freed, so the next
                    // pass picks again starting from slot 0.
                    if (EzNumGetNumber == numTest)
                    {
                        OnEzUpgradeTool = false;
                    }

                    CashUpgradeObject[numTest].transform.Find("BuyBtn").transform.Find("Base").GetComponent<Image>().color = notAvailToBuy;
                    CashUpgradeObjectPort[numTest].transform.Find("BuyBtn").transform.Find("Base").GetComponent<Image>().color = notAvailToBuy;

                    CashUpgradeObject[numTest].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = notAvailToBuyBoarder;
                    CashUpgradeObject[numTest].transform.Find("BuyBtn").transform.Find("Text01").GetComponent<TextMeshProUGUI>().color = Color.gray;


                    CashUpgradeObjectPort[numTest].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = notAvailToBuyBoarder;
                    CashUpgradeObjectPort[numTest].transform.Find("BuyBtn").transform.Find("Text01").GetComponent<TextMeshProUGUI>().color = Color.gray;
                }



            }

            if (ES2.Exists("OnShowEzBuyUpgrades_" + MoneyManagerObj.worldName))
            {
                // The first element is overwritten just below with 1 or 0 from OnEzUpgradeTool;
                // the second is numProfit_1 of the current Ez target. Both messages go out only
                // when this world's Ez key exists.
                double[] tempArrayEzImprovements = new double[]{
                    1,
                    numProfit_1[EzNumGetNumber]
                };

                if (OnEzUpgradeTool)
                {
                    tempArrayEzImprovements[0] = 1;
                }
                else
                {
                    tempArrayEzImprovements[0] = 0;
                }

                MessageDispatcher.SendMessage(this, "OnChangeIconEzBuy", EzSpriteGet, 0);
                MessageDispatcher.SendMessage(this, "OnChangeStatusEzBuy", tempArrayEzImprovements, 0);
            }

            // Reports 1 if any shown upgrade is affordable, else 0, together with the summed cost.
            // This happens only when this world's quick-buy key exists.
            if (ES2.Exists("OnShowQuickBuyUpgrades_" + MoneyManagerObj.worldName))
            {
                if (tempNumToQuickBuy >= 1)
                {
                    double[] tempArrayImprovements = new double[]{
                        1,
                        numCounterAvailBuy
                    };
                    MessageDispatcher.SendMessage(this, "OnChangeStatusBuy", tempArrayImprovements, 0);
                }
                else
                {
                    double[] tempArrayImprovements = new double[]{
                        0,
                        numCounterAvailBuy
                    };

                    MessageDispatcher.SendMessage(this, "OnChangeStatusBuy", tempArrayImprovements, 0);
                }
            }

            // Turns the menu notification off on any pass that found no affordable shown upgrade.
            if (!checker)
            {
                MessageDispatcher.SendMessage(this, "OnTriggerMenuNotifyOff", 11, 0);
            }

            // Yielding a bool, which is not a yield instruction, resumes on the next frame, so
            // each cycle takes 0.8 s plus one frame.
            yield return OnStartChecking;
        }


    }


    /// <summary>
    /// Buys upgrade numbtn if totalMoney covers its cost. It hides both panels, saves the upgrade's
    /// key, updates the total, asks for the cost to be deducted through "OnDicrementMoney" and
    /// announces the effect. Otherwise it only sends PopButton with 2 instead of 1.
    /// </summary>
    public void OnUpProfit(int numbtn)
    {
        if (MoneyManagerObj.totalMoney >= upgradeCost[numbtn])
        {
            CashUpgradeObject[numbtn].SetActive(false);
            CashUpgradeObjectPort[numbtn].SetActive(false);

            // Only the existence of this key is read by setup, refresh and reset; the stored value
            // 1 is not.
            ES2.Save(1, "CashUpgrades_" + nameString[numbtn] + "-upNum:" + numbtn + "_" + MoneyManagerObj.worldName);

            MessageDispatcher.SendMessage(this, "OnCloseTutorial", 13, 0);


            numUpgrade++;
            numStartCount++;


            // A single purchase refreshes the list at once. During a quick buy,
            // OnBuyNumberToUpgrade refreshes once after its loop, so ArrayTocheck is not rebuilt
            // mid-loop.
            if (!OnQuickUpgrade)
            {
                MessageDispatcher.SendMessage(this, "PopButton", 1, 0); //calling pop noise
                MessageDispatcher.SendMessage(this, "OnRestUpgradesCash", 0, 0);
            }


            // Clearing the flag lets the next check pass choose a new Ez target from the remaining
            // upgrades.
            if (OnEzUpgradeTool)
            {
                OnEzUpgradeTool = false;
            }

            ES2.Save(numUpgrade, "TotalUpgrades_" + MoneyManagerObj.worldName);
            MessageDispatcher.SendMessage(this, "OnDicrementMoney", upgradeCost[numbtn], 0);

            // "All" sends one multiplier message per generator code, so every generator gets the
            // same truncated numProfit_1. "Investor" goes to "OnUpgradePerBonus" as a double. Any
            // other name is used directly as the suffix of the multiplier message.
            if (nameString[numbtn] == "All")
            {
                for (int i = 0; i < mainGen.genNames_Code.Length; i++)
                {
                    MessageDispatcher.SendMessage(this, "OnUpgradeMultiplier" + mainGen.genNames_Code[i], (int)numProfit_1[numbtn], 0);
                }
            }
            else if (nameString[numbtn] == "Investor")
            {
                MessageDispatcher.SendMessage(this, "OnUpgradePerBonus", (double)numProfit_1[numbtn], 0);
            }

            else
            {
                MessageDispatcher.SendMessage(this, "OnUpgradeMultiplier" + nameString[numbtn], (int)numProfit_1[numbtn], 0);
            }

        }
        else
        {
            MessageDispatcher.SendMessage(this, "PopButton", 2, 0);
        }


    }


    /// <summary>
    /// Walks the shown slots and buys each one that the remaining cash covers, then ends the quick
    /// buy and refreshes the list once.
    /// </summary>
    public void OnBuyNumberToUpgrade()
    {
        OnQuickUpgrade = true;
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);  //call pop noise

        // ArrayTocheck is not rebuilt during this loop, because OnQuickUpgrade holds back the
        // refresh, so its indices stay valid. Each slot is checked against totalMoney as it stands
        // when that slot is reached.
        for (int i = 0; i < ArrayTocheck.Length; i++)
        {
            int numTest = ArrayTocheck[i];
            if (MoneyManagerObj.totalMoney >= upgradeCost[numTest])
                OnUpProfit(numTest); //start upgrading from here
        }
        OnQuickUpgrade = false;
        MessageDispatcher.SendMessage(this, "OnRestUpgradesCash", 0, 0);

    }


    /// <summary>
    /// Buys the held Ez target only while it is marked affordable; OnUpProfit checks the cash again
    /// itself.
    /// </summary>
    public void OnEzBuyNumberToUpgrade() //click ez stuff
    {

        if (OnEzUpgradeTool)
        {
            OnUpProfit(EzNumGetNumber);
        }

    }



}
