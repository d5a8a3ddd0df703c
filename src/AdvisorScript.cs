/*
 * Picks affordable purchases to suggest to the player and carries out the chosen one by sending
 * messages. Five cost_To_* methods each scan one source: saved generator data in ES2, manager
 * prices, a fixed offline boost or chip upgrades. Each keeps the best affordable candidate, fills
 * the tip texts and its row in the multi-tip view, and returns that candidate's cost, or 0 when
 * none fits. A call that finds a tip also leaves it in the shared fields genStringToUpgrade,
 * typeUpgrade and numberOfUpgrade, so OnUpgrade acts on whichever call found a tip last. OnShowTip
 * runs these methods and opens either the tip popups or the no-advisor panels. OnEnable wires the
 * row buttons and listens for OnShowAdvisor, which opens the single or multi-tip panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using com.ootii.Messages;
using LitJson;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class AdvisorScript : MonoBehaviour
{
    /// <summary>
    /// Supplies the two generator name arrays that OnEnable caches; their order sets the generator
    /// index used by genUnlocks_Levels and by the manager price arrays.
    /// </summary>
    public MainGeneratorScript mainGen;
    /// <summary>
    /// totalMoney is checked for cash purchases and TotalGold for chip purchases; GetStringForValue
    /// formats the cash prices shown in the rows.
    /// </summary>
    public MoneyManager MoneyManager;
    /// <summary>
    /// Its nameString, upgradeCost, nameUpgradeString and nameUpgradeStringDiscript arrays are all
    /// read at the same index.
    /// </summary>
    public GoldUpGradeScript GoldUpgrade;
    /// <summary>
    /// One entry per generator, in nameGen order. numLevels and unlockMessage are indexed by the
    /// saved milestone, and OnDoneUnlock marks a generator that has no milestone left.
    /// </summary>
    public UnlockSript[] genUnlocks_Levels;
    /// <summary>
    /// Opened by OnShowTip when at least one tip was found, and closed by OnCloseTipPopup.
    /// </summary>
    public GameObject[] tipPop;
    /// <summary>
    /// Two single-tip panels, each with an "Advisor/okaybtn" child whose label the cost methods
    /// set. They are used when the multi-tip view is off or holds just one tip.
    /// </summary>
    public GameObject[] landScapeAdvisor;
    /// <summary>
    /// Shown by OnShowTip when no tip is affordable.
    /// </summary>
    public GameObject[] NoAdVisorAvailble;
    /// <summary>
    /// Both entries always receive the same text.
    /// </summary>
    public TextMeshProUGUI[] textMessage;
    /// <summary>
    /// Two multi-tip panels, opened by OnShowAdvisor when two or more tips were counted.
    /// </summary>
    public GameObject[] multiplierAdvise;
    /// <summary>
    /// Rows by index: 0 Upgrade, 1 Unlock, 2 HireManager, 3 UpgradeOffline, 4 UpgradeChips.
    /// OnEnable indexes the _Port array with the same index, so it must be at least as long. Each
    /// row has a "Black" child holding Text01 to Text03 and a "HireBtn" with its own Text01.
    /// </summary>
    public GameObject[] adviseOkaybtn,adviseOkaybtn_Port;
    /// <summary>
    /// Code names, used both in the ES2 save keys and in the per-generator message names that
    /// OnUpgrade sends.
    /// </summary>
    private string[] nameGen;
    private string[]nameGenString;

    /// <summary>
    /// Written by whichever cost_To_* call last found a tip, and read by OnUpgrade.
    /// </summary>
    private string genStringToUpgrade, typeUpgrade;
    /// <summary>
    /// Holds the levels to buy for Upgrade, 1 for Unlock, the generator index for HireManager, and
    /// the GoldUpgrade index for UpgradeChips.
    /// </summary>
    private double numberOfUpgrade;
    /// <summary>
    /// Count of tips from the latest multi-tip OnShowTip. OnShowTip resets it to 0, and in single
    /// mode it stays 0, so OnShowAdvisor then opens the single panel.
    /// </summary>
    private int numAdvice;
    /// <summary>
    /// Switches between the multi-row view, where every tip gets a row, and the single-tip view,
    /// where one tip is picked.
    /// </summary>
    public bool ActiveMultiplerAdvise;

    // Use this for initialization
    private void OnEnable()
    {
        // The cost methods read these cached arrays, so they rely on OnEnable having run before
        // any tip is computed.
        nameGen = mainGen.genNames_Code;
        nameGenString = mainGen.genNamesString;
        landScapeAdvisor[0].SetActive(false);
        landScapeAdvisor[1].SetActive(false);
        for (int j = 0; j < NoAdVisorAvailble.Length; j++)
        {
            NoAdVisorAvailble[j].SetActive(false);
        }
        if (ActiveMultiplerAdvise) {
            multiplierAdvise[0].SetActive(false);
            multiplierAdvise[1].SetActive(false);
            // Each row index is paired with a fixed type name below, and both the landscape and
            // the portrait row get the same handler.
            for (int i = 0; i < adviseOkaybtn.Length; i++) {
                adviseOkaybtn[i].SetActive(false);
                adviseOkaybtn_Port[i].SetActive(false);
                // Declared inside the loop body, so each lambda captures its own variable rather
                // than a shared one. A row past index 4 keeps the empty string, which OnUpgrade
                // matches to no type and so only closes the panel.
                string tempString = string.Empty;
                if (i == 0) tempString = "Upgrade";
                else if (i == 1) tempString = "Unlock";
                else if (i == 2) tempString = "HireManager";
                else if (i == 3) tempString = "UpgradeOffline";
                else if (i == 4) tempString = "UpgradeChips";

                adviseOkaybtn[i].SetActive(false);
                // The listeners of an earlier enable are cleared first, so each button keeps one
                // handler however often the object is enabled.
                adviseOkaybtn[i].transform.Find("HireBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                adviseOkaybtn[i].transform.Find("HireBtn")
                                                .GetComponent<Button>().onClick.AddListener(() =>
                                                {
                                                    // OnUpgradeMultipler sets typeUpgrade to the
                                                    // row's type before OnUpgrade runs.
                                                    OnUpgradeMultipler(tempString);
                                                });

                adviseOkaybtn_Port[i].SetActive(false);
                // The portrait row gets the same cleanup, again so that it keeps a single handler.
                adviseOkaybtn_Port[i].transform.Find("HireBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                adviseOkaybtn_Port[i].transform.Find("HireBtn")
                                                .GetComponent<Button>().onClick.AddListener(() =>
                                                {
                                                    OnUpgradeMultipler(tempString);
                                                });
            }
        }

        landScapeAdvisor[0].SetActive(false);
        landScapeAdvisor[1].SetActive(false);
        if (ActiveMultiplerAdvise) {
            multiplierAdvise[0].SetActive(false);
            multiplierAdvise[1].SetActive(false);
        }
       
        // Paired with the RemoveListener in OnDisable, which uses the same arguments, so the
        // message opens the panel only while this component is enabled.
        MessageDispatcher.AddListener("OnShowAdvisor", OnShowAdvisor, true);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnShowAdvisor", OnShowAdvisor, true);

    }
    /// <summary>
    /// Uses numAdvice from the latest OnShowTip. Two or more tips in multi mode open the row lists.
    /// One tip, or single mode, opens the single panel, whose texts were filled by the last cost
    /// call that found a tip.
    /// </summary>
    private void OnShowAdvisor(IMessage rMessage)
    {
       if(ActiveMultiplerAdvise && numAdvice >1)
        {
            multiplierAdvise[0].SetActive(true);
            multiplierAdvise[1].SetActive(true);
        }
        else
        {
            landScapeAdvisor[0].SetActive(true);
            landScapeAdvisor[1].SetActive(true);
        }
       
    }
    #region get the cost things for the tips
    /// <summary>
    /// Suggests buying a generator up to its next milestone level. A generator is a candidate when
    /// it is saved, already bought (Level &gt; 0), still has a milestone, and the whole run of
    /// levels is affordable. Among candidates it keeps the one needing the fewest levels, not the
    /// cheapest. Example: A at level 5 with milestone 10 and B at level 23 with milestone 25, both
    /// affordable, give B with numberOfUpgrade 2. Returns the summed cost, or 0.
    /// </summary>
    private double cost_To_Advise()
    {
        double cost_ = 0;
        double lowest_cost = 0;
        int index_cost = 0;
        // Counts the candidates seen so far; the first candidate is taken without comparison.
        int index = 0;
        int completedGens = 0;
        bool hasTip = false;
        for (int i=0; i<nameGen.Length; i++)
        {
            int milestone = 0;
           
                // Generators with no save entry are skipped and never become candidates.
                if (ES2.Exists("btnName_" + nameGen[i]))
                {
                    completedGens++;
                    // Level is the bought level. milestone, read from the Unlocked tag, is the
                    // index into numLevels of the next milestone.
                    int Level = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Level");
                    double upgradeAmount = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=AmountUpgrade");
                    double percentIncrease = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=percentIncrease");
                    milestone = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Unlocked");
                    int endLevel = 0;
                    bool hasLevelAvailable = false;
                    // A generator whose milestones are all done gets no target level, and
                    // hasLevelAvailable false keeps it out of the candidates.
                    if (genUnlocks_Levels[i].OnDoneUnlock)
                    {
                        endLevel = 0;
                        hasLevelAvailable = false;
                    }
                    else
                    {
                        hasLevelAvailable = true;
                        endLevel = genUnlocks_Levels[i].numLevels[milestone];
                    }
                    // cost_total prices levels Level through endLevel - 1, so cost_ is the price
                    // of the whole run up to the milestone.
                    cost_ = cost_total(Level, upgradeAmount, percentIncrease, endLevel);
                    // Level > 0 leaves unbought generators to cost_To_UnlockGenerator.
                    if ((MoneyManager.totalMoney - cost_ >= 0) && (Level > 0) && hasLevelAvailable)
                    {
                        hasTip = true;
                        if (index == 0)
                        {
                            lowest_cost = cost_;
                            index_cost = i;
                            numberOfUpgrade = (endLevel - Level);
                        }
                        else
                    {
                        // The comparison is strict, so equal distances keep the earlier generator.
                        // lowest_cost only records the chosen generator's price; it takes no part
                        // in the choice.
                        if(numberOfUpgrade > (endLevel - Level))
                        {
                            lowest_cost = cost_;
                            index_cost = i;
                            numberOfUpgrade = (endLevel - Level);
                        }
                       
                    }
                       
                        
                        index++;
                    }


                }
            // The result is settled once, on the last pass, after the final generator has been
            // weighed. An empty nameGen skips the loop and returns 0.
            if (i == nameGen.Length - 1 && hasTip)
            {
                cost_ = lowest_cost;
                genStringToUpgrade = nameGen[index_cost];
                // The milestone index is reloaded for the chosen generator, because milestone
                // currently holds the value of the last loop pass.
                milestone = ES2.Load<int>("btnName_" + nameGen[index_cost] + "?tag=Unlocked");
                // The message is that of the same next milestone as the level shown.
                string message = genUnlocks_Levels[index_cost].unlockMessage[milestone];

                textMessage[0].text = "Upgrade your " + nameGenString[index_cost] + " to Level " + genUnlocks_Levels[index_cost].numLevels[milestone] + " and you get " + message;
                textMessage[1].text = "Upgrade your " + nameGenString[index_cost] + " to Level " + genUnlocks_Levels[index_cost].numLevels[milestone] + " and you get " + message;
                // typeUpgrade is set only when a tip is found, so a call without a tip leaves the
                // previous type in place.
                typeUpgrade = "Upgrade";
                if (ActiveMultiplerAdvise) {
                    // Row 0 shows the target level in Text01, the formatted price in Text02 and
                    // the milestone reward in Text03.
                    adviseOkaybtn[0].SetActive(true);
                    adviseOkaybtn[0].transform.Find("Black")
                                                .transform.Find("Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "Upgrade " + nameGenString[index_cost] + " to Level " + genUnlocks_Levels[index_cost].numLevels[milestone];
                    adviseOkaybtn[0].transform.Find("Black")
                                                .transform.Find("Text02")
                                                .GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost_);
                    adviseOkaybtn[0].transform.Find("Black")
                                                .transform.Find("Text03")
                                                .GetComponent<TextMeshProUGUI>().text = message;

                    adviseOkaybtn[0].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "UPGRADE";

                    adviseOkaybtn_Port[0].SetActive(true);
                    adviseOkaybtn_Port[0].transform.Find("Black")
                                                .transform.Find("Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "Upgrade " + nameGenString[index_cost] + " to Level " + genUnlocks_Levels[index_cost].numLevels[milestone];
                    adviseOkaybtn_Port[0].transform.Find("Black")
                                                .transform.Find("Text02")
                                                .GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost_);
                    adviseOkaybtn_Port[0].transform.Find("Black")
                                                .transform.Find("Text03")
                                                .GetComponent<TextMeshProUGUI>().text = message;

                    adviseOkaybtn_Port[0].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "UPGRADE";
                }

                // The single panel's button label is set whether or not the multi view is on.
                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";
            }
            else if (i == nameGen.Length - 1 && !hasTip)
            {
                if (ActiveMultiplerAdvise) {
                    // Hides row 0 so that a tip from an earlier call does not linger.
                    adviseOkaybtn[0].SetActive(false);
                    adviseOkaybtn_Port[0].SetActive(false);
                }
                cost_ = 0;
            }


        }
            
        return cost_;
    }
    /// <summary>
    /// Suggests unlocking the cheapest affordable generator that is saved but still at level 0. Its
    /// price is cost_total from level 0 to 1, which equals AmountUpgrade because (1 + rate)^0 is 1.
    /// For example, 500 at any rate costs 500. Returns that price, or 0 when no generator fits.
    /// </summary>
    private double cost_To_UnlockGenerator()
    {
       
        double cost_ = 0;
        double lowest_cost = 0;
        int index=0;
        bool hasTip = false;
        for (int i = 0; i < nameGen.Length; i++)
        {
            if (ES2.Exists("btnName_" + nameGen[i]))
            {
                int Level = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Level");

                double upgradeAmount = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=AmountUpgrade");
                double percentIncrease = ES2.Load<double>("btnName_" + nameGen[i] + "?tag=percentIncrease");
                if(Level == 0)
                {
                cost_ = cost_total(Level, upgradeAmount, percentIncrease, 1);
                    if ((MoneyManager.totalMoney - cost_ >= 0))
                    {
                        hasTip = true;
                        // A lowest_cost of 0 means no candidate yet, so a candidate priced at 0 is
                        // replaced by the next affordable one.
                        if(lowest_cost==0)
                        {
                            lowest_cost = cost_;
                            index = i;
                        }
                        else
                        {
                            // The comparison is strict, so equal prices keep the earlier
                            // generator.
                            if(lowest_cost >cost_)
                            {
                                lowest_cost = cost_;
                                index = i;
                            }
                        }
                        // One level is bought; OnUpgrade sends this value with OnAdvisorUnlock
                        // plus the generator code name.
                        numberOfUpgrade = 1;
                    }
                }
            }
            // Settled on the last pass, in the same way as in cost_To_Advise.
            if (i == nameGen.Length - 1 && hasTip)
            {
                cost_ =lowest_cost;
                genStringToUpgrade = nameGen[index];
                string message = "Unlock " + nameGenString[index] + " and earn more";
                textMessage[0].text = message;
                textMessage[1].text = message;
                typeUpgrade = "Unlock";
                // The single panel's button reads "UPGRADE" even for an unlock.
                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "UPGRADE";
                if (ActiveMultiplerAdvise) {
                    // Row 1 shows the unlock message and price, and its Text03 is cleared because
                    // an unlock has no reward line.
                    adviseOkaybtn[1].SetActive(true);
                    adviseOkaybtn[1].transform.Find("Black")
                                                .transform.Find("Text01")
                                                .GetComponent<TextMeshProUGUI>().text = message;
                    adviseOkaybtn[1].transform.Find("Black")
                                                .transform.Find("Text02")
                                                .GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost_);
                    adviseOkaybtn[1].transform.Find("Black")
                                                .transform.Find("Text03")
                                                .GetComponent<TextMeshProUGUI>().text =string.Empty;

                     adviseOkaybtn[1].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "UPGRADE";

                    adviseOkaybtn_Port[1].SetActive(true);
                    adviseOkaybtn_Port[1].transform.Find("Black")
                                                .transform.Find("Text01")
                                                .GetComponent<TextMeshProUGUI>().text = message;
                    adviseOkaybtn_Port[1].transform.Find("Black")
                                                .transform.Find("Text02")
                                                .GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost_);
                    adviseOkaybtn_Port[1].transform.Find("Black")
                                                .transform.Find("Text03")
                                                .GetComponent<TextMeshProUGUI>().text = string.Empty;

                    adviseOkaybtn_Port[1].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "UPGRADE";
                }
              
            }
            else if (i == nameGen.Length - 1 && !hasTip)
            {
                if (ActiveMultiplerAdvise) {
                    // Hides row 1 so that no earlier unlock tip stays visible.
                    adviseOkaybtn[1].SetActive(false);
                    adviseOkaybtn_Port[1].SetActive(false);
                }
                cost_ = 0;
            }
        }       
                   
       
        return cost_;
    }
    /// <summary>
    /// Suggests the cheapest affordable manager for a bought generator (Level &gt; 0) whose saved
    /// HasManager flag is false. The price is Managers.AmountManager at the generator's index, so
    /// that array, and nameManagerString, must follow nameGen's order. Returns the price, or 0 when
    /// none fits.
    /// </summary>
    private double cost_To_HireManagerGenerator()
    {

        double cost_ = 0;
        double lowest_cost = 0;
        int index_cost = 0;
        bool hasTip = false;

        // Looked up by path on every call. GameObject.Find skips inactive objects, so this object
        // must exist and be active when a tip is computed.
        ManagerBtnScript Managers = GameObject.Find("Managers/HireManager").GetComponent<ManagerBtnScript>();
        for (int i = 0; i < nameGen.Length; i++)
        {
            if (ES2.Exists("btnName_" + nameGen[i]))
            {
                int Level = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Level");
                if (Level > 0)
                {
                    bool hasManager = ES2.Load<bool>("btnName_" + nameGen[i] + "?tag=HasManager");
                    if(!hasManager)
                    {
                        cost_ = Managers.AmountManager[i];
                        if((MoneyManager.totalMoney - cost_ >= 0))
                        {
                            hasTip = true;
                            // Same sentinel as in the other methods: a price of 0 counts as no
                            // candidate yet.
                            if(lowest_cost ==0)
                            {
                                lowest_cost = cost_;
                                index_cost = i;
                                // This value is provisional and is not updated when a cheaper
                                // manager wins below; it is overwritten once the choice is final.
                                numberOfUpgrade = i;
                            }
                            else
                            {
                                if(lowest_cost > cost_)
                                {
                                    lowest_cost = cost_;
                                    index_cost = i;
                                }
                            }
                           
                        }

                    }
                   
                }
                
            }
            if(i == nameGen.Length-1 && hasTip)
            {
                cost_ = lowest_cost;
                genStringToUpgrade = nameGen[index_cost];
                string message = "Hire "+ Managers.nameManagerString[index_cost] + " to manage "+ nameGenString[index_cost];
                // The chosen generator index, which OnUpgrade sends as an int with
                // OnHiremanagerFromAdvisor.
                numberOfUpgrade = index_cost;
                textMessage[0].text = message;
                textMessage[1].text = message;
                typeUpgrade = "HireManager";
                if (ActiveMultiplerAdvise) {
                    // Row 2 shows the generator name in Text01 and the manager to hire in Text03.
                    adviseOkaybtn[2].SetActive(true);
                    adviseOkaybtn[2].transform.Find("Black")
                                                .transform.Find("Text01")
                                                .GetComponent<TextMeshProUGUI>().text =  nameGenString[index_cost];
                    adviseOkaybtn[2].transform.Find("Black")
                                                .transform.Find("Text02")
                                                .GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost_);
                    adviseOkaybtn[2].transform.Find("Black")
                                                .transform.Find("Text03")
                                                .GetComponent<TextMeshProUGUI>().text = "Hire "+ Managers.nameManagerString[index_cost];

                    adviseOkaybtn[2].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "HIRE";

                    adviseOkaybtn_Port[2].SetActive(true);
                    adviseOkaybtn_Port[2].transform.Find("Black")
                                                .transform.Find("Text01")
                                                .GetComponent<TextMeshProUGUI>().text = nameGenString[index_cost];
                    adviseOkaybtn_Port[2].transform.Find("Black")
                                                .transform.Find("Text02")
                                                .GetComponent<TextMeshProUGUI>().text = "$" + MoneyManager.GetStringForValue(cost_);
                    adviseOkaybtn_Port[2].transform.Find("Black")
                                                .transform.Find("Text03")
                                                .GetComponent<TextMeshProUGUI>().text = "Hire " + Managers.nameManagerString[index_cost];

                    adviseOkaybtn_Port[2].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = "HIRE";
                }
              
                // Manager tips relabel the single panel's button "HIRE".
                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "HIRE";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "HIRE";

            }
            else if (i == nameGen.Length - 1 && !hasTip)
            {
                if (ActiveMultiplerAdvise) {
                    adviseOkaybtn[2].SetActive(false);
                    adviseOkaybtn_Port[2].SetActive(false);
                }
                cost_ = 0;
            }
        }
        return cost_;
    }
    /// <summary>
    /// Offers the fixed offline boost for 10 chips when TotalGold covers it, and returns 10,
    /// otherwise 0. The price also appears as the literal "10 Chips" labels and as the 10.0 that
    /// OnUpgrade sends with OnDicrementGold, so these must change together.
    /// </summary>
    private double cost_To_UpgradeOffline()
    {
        double cost_ = 10;
        if(MoneyManager.TotalGold - cost_ >=0)
        {
            // cost_ is a whole double here, so it prints as "10".
            string message ="Would you like to increase your offline multiplier to x5 for "+cost_+" Chips?";
            textMessage[0].text = message;
            textMessage[1].text = message;
            // This method sets no genStringToUpgrade or numberOfUpgrade, because OnUpgrade's
            // UpgradeOffline branch does not read them.
            typeUpgrade = "UpgradeOffline";
            landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "10 Chips";
            landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = "10 Chips";
            if (ActiveMultiplerAdvise) {
                adviseOkaybtn[3].SetActive(true);
                adviseOkaybtn[3].transform.Find("Black")
                                            .transform.Find("Text01")
                                            .GetComponent<TextMeshProUGUI>().text = "Increase your offline multiplier to x5";
                adviseOkaybtn[3].transform.Find("Black")
                                            .transform.Find("Text02")
                                            .GetComponent<TextMeshProUGUI>().text = cost_ + " Chips";
                adviseOkaybtn[3].transform.Find("Black")
                                            .transform.Find("Text03")
                                            .GetComponent<TextMeshProUGUI>().text = string.Empty;

                adviseOkaybtn[3].transform.Find("HireBtn/Text01")
                                            .GetComponent<TextMeshProUGUI>().text = "10 Chips";

                adviseOkaybtn_Port[3].SetActive(true);
                adviseOkaybtn_Port[3].transform.Find("Black")
                                            .transform.Find("Text01")
                                            .GetComponent<TextMeshProUGUI>().text = "Increase your offline multiplier to x5";
                adviseOkaybtn_Port[3].transform.Find("Black")
                                            .transform.Find("Text02")
                                            .GetComponent<TextMeshProUGUI>().text = cost_ + " Chips";
                adviseOkaybtn_Port[3].transform.Find("Black")
                                            .transform.Find("Text03")
                                            .GetComponent<TextMeshProUGUI>().text = string.Empty;

                adviseOkaybtn_Port[3].transform.Find("HireBtn/Text01")
                                            .GetComponent<TextMeshProUGUI>().text = "10 Chips";
            }
        }
        else
        {
            if (ActiveMultiplerAdvise) {
                adviseOkaybtn[3].SetActive(false);
                adviseOkaybtn_Port[3].SetActive(false);
            }
            cost_ = 0;
        }
        return cost_;
    }
    /// <summary>
    /// Suggests the cheapest affordable chip upgrade, weighing only the GoldUpgrade entries named
    /// "multiplier" or "TimeWarp" at their upgradeCost. Returns that cost, or 0 when none fits or
    /// nameString is empty.
    /// </summary>
    private double cost_To_UpgradeChips()
    {
        double cost_ = 0;
        double lowest_cost = 0;
        int index=0;
        bool hastip = false;
        for (int i = 0; i < GoldUpgrade.nameString.Length; i++)
        {
            // Every other entry in nameString is ignored.
            if(GoldUpgrade.nameString[i] == "multiplier" || GoldUpgrade.nameString[i] == "TimeWarp")
            {
                cost_ = GoldUpgrade.upgradeCost[i];
                if (MoneyManager.TotalGold - cost_ >=0)
                {
                    hastip = true;
                    // A lowest_cost of 0 again marks that no candidate has been chosen yet.
                    if(lowest_cost ==0)
                    {
                        lowest_cost = cost_;
                        index = i;
                    }
                    else if(lowest_cost > cost_)
                    {
                        lowest_cost = cost_;
                        index = i;
                    }
                }
            }
            // Settled on the last entry of nameString, not of nameGen.
            if(i==GoldUpgrade.nameString.Length-1&&hastip)
            {
                cost_ = lowest_cost;
                genStringToUpgrade = nameGen[index];
                string message = "Upgrade "+GoldUpgrade.nameUpgradeString[index] + ", "+ GoldUpgrade.nameUpgradeStringDiscript[index];
                // The GoldUpgrade index, which OnUpgrade sends as an int with OnUpgradeAdviser.
                numberOfUpgrade =index;
                textMessage[0].text = message;
                textMessage[1].text = message;
                typeUpgrade = "UpgradeChips";


                // Chip prices are shown raw, followed by " Chips", without GetStringForValue
                // formatting.
                landScapeAdvisor[0].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = lowest_cost + " Chips";
                landScapeAdvisor[1].transform.Find("Advisor/okaybtn").GetComponentInChildren<TextMeshProUGUI>().text = lowest_cost + " Chips";

                if (ActiveMultiplerAdvise) {
                    adviseOkaybtn[4].SetActive(true);
                    adviseOkaybtn[4].transform.Find("Black")
                                                    .transform.Find("Text01")
                                                    .GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeString[index];
                    adviseOkaybtn[4].transform.Find("Black")
                                                    .transform.Find("Text02")
                                                    .GetComponent<TextMeshProUGUI>().text = lowest_cost + " Chips";
                    adviseOkaybtn[4].transform.Find("Black")
                                                    .transform.Find("Text03")
                                                    .GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeStringDiscript[index];

                    adviseOkaybtn[4].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = lowest_cost + " Chips";

                    adviseOkaybtn_Port[4].SetActive(true);
                    adviseOkaybtn_Port[4].transform.Find("Black")
                                                    .transform.Find("Text01")
                                                    .GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeString[index];
                    adviseOkaybtn_Port[4].transform.Find("Black")
                                                    .transform.Find("Text02")
                                                    .GetComponent<TextMeshProUGUI>().text = lowest_cost + " Chips";
                    adviseOkaybtn_Port[4].transform.Find("Black")
                                                    .transform.Find("Text03")
                                                    .GetComponent<TextMeshProUGUI>().text = GoldUpgrade.nameUpgradeStringDiscript[index];

                    adviseOkaybtn_Port[4].transform.Find("HireBtn/Text01")
                                                .GetComponent<TextMeshProUGUI>().text = lowest_cost + " Chips";
                }            
               
            }
            else if (i == GoldUpgrade.nameString.Length - 1 && !hastip)
            {
                // No chip tip: the method returns 0 and hides row 4.
                cost_ = 0;
                if (ActiveMultiplerAdvise) {
                    adviseOkaybtn[4].SetActive(false);
                    adviseOkaybtn_Port[4].SetActive(false);
                }
            }
        }
        return cost_;
    }
    
    #endregion
    /// <summary>
    /// Entry point for the per-row buttons in the multi-tip view. The upgrade, unlock and manager
    /// rows reckon their own tip again, since every cost_To_* call overwrites the shared fields;
    /// then the row's type replaces whichever type was computed last.
    /// </summary>
    public void OnUpgradeMultipler(string stringName)
    {
        // OnUpgrade ends in OnCloseAdviser, which sends its own PopButton, so a row click sends
        // this message twice.
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        if (stringName == "Upgrade")
            cost_To_Advise();
        else if (stringName == "Unlock")
            cost_To_UnlockGenerator();
        else if (stringName == "HireManager")
            cost_To_HireManagerGenerator();
        // UpgradeOffline uses no shared data. UpgradeChips is not recomputed, so it uses
        // numberOfUpgrade as the last cost_To_* call that wrote it left it.
        typeUpgrade = stringName;
        OnUpgrade();
    }
    #region Onbuttonevents
    /// <summary>
    /// Carries out the tip named by typeUpgrade by sending a message. Unlock and Upgrade message
    /// names end with the generator code name, so only that generator's listener reacts, and they
    /// carry numberOfUpgrade as a double. The manager and chip messages send it cast to int. A type
    /// matching none of the five sends nothing, and every path then closes the advisor.
    /// </summary>
    public void OnUpgrade()
    {
        if(typeUpgrade == "Unlock")
        MessageDispatcher.SendMessage(this, "OnAdvisorUnlock"+ genStringToUpgrade, numberOfUpgrade, 0);
        else if(typeUpgrade =="Upgrade")
        MessageDispatcher.SendMessage(this, "OnAdvisorUpgrade" + genStringToUpgrade, numberOfUpgrade, 0);
        else if (typeUpgrade == "HireManager")
            MessageDispatcher.SendMessage(this, "OnHiremanagerFromAdvisor", (int)numberOfUpgrade, 0);
        else if(typeUpgrade == "UpgradeOffline")
        {
            // The 5.0 matches the x5 promised in the offer text.
            MessageDispatcher.SendMessage(this, "OnBoostWithGold", 5.0d, 0);
            MessageDispatcher.SendMessage(this, "OnDicrementGold", 10.0d, 0);
            
        }
       else if (typeUpgrade == "UpgradeChips")
            MessageDispatcher.SendMessage(this, "OnUpgradeAdviser", (int)numberOfUpgrade, 0);

        OnCloseAdviser();
    }
    /// <summary>
    /// Hides every no-advisor panel.
    /// </summary>
    public void OnCloseNoAdviserAvailable()
    {

        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        for (int i = 0; i < NoAdVisorAvailble.Length; i++)
        {
            NoAdVisorAvailble[i].SetActive(false);
        }
    }
    /// <summary>
    /// Hides both single panels and, in multi mode, both row lists. The tip popups are left as they
    /// are; OnCloseTipPopup closes those.
    /// </summary>
    public void OnCloseAdviser()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        landScapeAdvisor[0].SetActive(false);
        landScapeAdvisor[1].SetActive(false);
        if (ActiveMultiplerAdvise) {
            multiplierAdvise[0].SetActive(false);
            multiplierAdvise[1].SetActive(false);
        }
    }
    /// <summary>
    /// Unlike the other close handlers, this one sends no PopButton message.
    /// </summary>
    public void OnCloseTipPopup()
    {
        for(int i=0; i<tipPop.Length; i++)
        {
            tipPop[i].SetActive(false);
        }
    }
    /// <summary>
    /// Computes the tips and opens the tip popups, or the no-advisor panels when none is
    /// affordable. Each cost_To_* call that finds a tip rewrites the shared fields and texts, so
    /// the order of the calls decides what OnUpgrade and the single panel act on.
    /// </summary>
    public void OnShowTip()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        // Clears the AdviserChecker flag when that component sits on the same object.
        if (gameObject.GetComponent<AdviserChecker>())
            gameObject.GetComponent<AdviserChecker>().hasAdvise =false;
        bool foundAnTip = false;
        numAdvice = 0;
        // Multi mode runs all five methods and counts each tip found. With exactly one tip the
        // shared fields belong to it, because calls that find nothing leave those fields
        // untouched.
        if(ActiveMultiplerAdvise) {
            if (cost_To_Advise() != 0) {
                foundAnTip = true;
                numAdvice++;
            }

            if (cost_To_UnlockGenerator() != 0) {
                foundAnTip = true;
                numAdvice++;
            }

            if (cost_To_HireManagerGenerator() != 0) {
                foundAnTip = true;
                numAdvice++;
            }

            if (cost_To_UpgradeOffline() != 0) {
                foundAnTip = true;
                numAdvice++;
            }


            if (cost_To_UpgradeChips() != 0) {
                foundAnTip = true;
                numAdvice++;
            }
        }
        else
        {
            // Single mode weighs the three cash tips by price, and the highest wins.
            double[] tips = new double[3];
            tips[0] = cost_To_Advise();
            tips[1] = cost_To_UnlockGenerator();
            tips[2] = cost_To_HireManagerGenerator();
            double highestTip = 0;
            int index=0;
           Debug.Log("1."+ tips[0] + "\n2." + tips[1] + "\n3."+tips[2]);
            // Keeps the highest nonzero price, with ties going to the lower index. Example: {0,
            // 500, 200} picks 1; {300, 300, 100} picks 0.
            for (int i=0; i<tips.Length; i++)
            {
                if (i == 0)
                {
                    if (tips[i] != 0)
                    {
                        highestTip = tips[i];
                        index = i;
                        foundAnTip = true;
                    }  
                }
                else
                {
                    if (tips[i] > highestTip)
                    {
                        highestTip = tips[i];
                        index = i;
                        foundAnTip = true;
                    }
                }
               
            }

            // Chip tips are tried only when no cash tip exists.
            if (!foundAnTip)
            {
                double tempOffline = cost_To_UpgradeOffline();
                double tempUpgradeChips = cost_To_UpgradeChips();
                // When both chip tips exist, the cheaper one is run again so that its texts and
                // fields are written last; equal prices pick the chip upgrade. For example,
                // offline 10 against chips 25 reruns offline. With only one chip tip no rerun is
                // needed, since the other call wrote no shared fields.
                if ((tempOffline != 0) && (tempUpgradeChips != 0))
                {
                    foundAnTip = true;
                    if (tempOffline < tempUpgradeChips)
                        cost_To_UpgradeOffline();
                    else
                        cost_To_UpgradeChips();
                }
                else if (tempUpgradeChips != 0)
                    foundAnTip = true;
                else if (tempOffline != 0)
                    foundAnTip = true;
            }
            else
            {
                // The winner is run again because cost_To_HireManagerGenerator ran last and may
                // have overwritten the texts and shared fields.
                if (index == 0)
                    cost_To_Advise();
                else if (index == 1)
                    cost_To_UnlockGenerator();
                else if (index == 2)
                    cost_To_HireManagerGenerator();
            }

            
        }
      // The tip popups open when any tip was found, otherwise the no-advisor panels open.
      if(foundAnTip)
        {


            for (int i = 0; i < tipPop.Length; i++)
            {
                tipPop[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < NoAdVisorAvailble.Length; i++)
            {
                NoAdVisorAvailble[i].SetActive(true);
            }
        }

    }
    /// <summary>
    /// Reports whether any of the five tips is affordable. All five calls always run, so besides
    /// returning the result they refresh every row, text and shared field, just as OnShowTip's
    /// multi pass does.
    /// </summary>
    public bool OnCheckCanAdvise()
    {
        bool foundAnTip = false;
        if (cost_To_Advise() != 0)
            foundAnTip = true;

        if (cost_To_UnlockGenerator() != 0)
            foundAnTip = true;

        if (cost_To_HireManagerGenerator() != 0)
            foundAnTip = true;

        if (cost_To_UpgradeOffline() != 0)
            foundAnTip = true;


        if (cost_To_UpgradeChips() != 0)
            foundAnTip = true;

        return foundAnTip;
    }

    #endregion
    #region functions for costs
    /// <summary>
    /// Returns principal * (1 + rate)^level. For example, 100 at 0.07 for level 3 gives about
    /// 122.5. Mathf.Pow works in float, so large levels or amounts lose precision before the result
    /// is widened back to double.
    /// </summary>
    private double compound_amount(double principal, double rate_percent, int level_)
    {
        return principal * Mathf.Pow((1 + (float)rate_percent), level_);
    }
    /// <summary>
    /// Sums the cost of every single level from current_level up to level_togo - 1. For example,
    /// going from 2 to 4 with 100 at 0.1 costs 100*1.1^2 + 100*1.1^3 = 121 + 133.1 = 254.1. It
    /// returns 0 when level_togo &lt;= current_level.
    /// </summary>
    private double cost_total(int current_level, double principal, double rate_percent, int level_togo)
    {
        double total_cost = 0;
        int small_level = current_level;
        for (int i = 0; i < (level_togo - current_level); i++)
        {
            // Each level is priced with its own exponent, so the first level bought costs
            // principal * (1 + rate)^current_level.
            total_cost += compound_amount(principal, rate_percent, small_level);
            small_level++;
        }
        return total_cost;
    }
    /// <summary>
    /// Counts how many levels from current_level can be bought in a row with current_cash. It adds
    /// per-level prices until the sum reaches the cash, then drops the level that crossed it.
    /// Example: 100 at rate 0 with 250 cash adds 100, 200 and 300, ends at level 3, and returns 3 -
    /// 0 - 1 = 2. When current_cash is 0 or less the loop never runs and the result is -1.
    /// </summary>
    private int highest_level(int current_level, double principal, double rate_percent, double current_cash)
    {
        double cost_ = 0;
        int level_ = current_level;
        while (cost_ < current_cash)
        {
            cost_ += compound_amount(principal, rate_percent, level_);
            level_++;
        }
        return (level_ - current_level - 1);
    }
    #endregion
}
