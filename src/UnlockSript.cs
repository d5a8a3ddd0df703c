/*
 * Tracks level milestones for one generator. When a message says its level may have changed, it
 * compares the saved level with the thresholds in numLevels. It then saves how many milestones are
 * reached, both for this generator and for the world, and for each new one sends speed or
 * profit-multiplier messages, a particle and an unlock popup. Landscape and portrait copies of
 * each widget are kept in step. OnEnable must run first, since it sets nameString, which builds
 * every message name and saved key, and wires the gallery blocks to UnlockBtns; CheckGalleryUnlock
 * redraws those blocks and the next-milestone labels from the saved level.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using com.ootii.Messages;

public class UnlockSript : MonoBehaviour
{
    public MoneyManager moneymanager;
    public MainGeneratorScript mainGen;

    /// <summary>
    /// Index into mainGen's name and icon arrays, and the child index of this generator under
    /// Generators/LandScape.
    /// </summary>
    public int num_generator;
    public Sprite iconSprite;
    public string nameString;
    public string[] unlockName, unlockMessage;

    public TextMeshProUGUI labelMain, labelMainPort;
    public GameObject[] nameblocks;
    public GameObject[] nameblocksPorts;
    /// <summary>
    /// numLevels holds one level threshold per milestone, in unlock order; numLevelDoubleSpeed and
    /// LevelProfitMultiplier list the thresholds that carry a speed-up or a profit bonus.
    /// </summary>
    public int[] numLevels, numLevelDoubleSpeed, LevelProfitMultiplier;
    /// <summary>
    /// numProfitMultiplierAdd and nameProfitToGive run parallel to LevelProfitMultiplier: entry j
    /// gives the bonus amount and the message name for threshold LevelProfitMultiplier[j].
    /// </summary>
    public double[] numProfitMultiplierAdd;
    public string[] nameProfitToGive;
    public TextMeshProUGUI textNumMultiplier, textNumMultiplierPort;
    /// <summary>
    /// Count of blocks whose threshold the saved level reaches, recomputed by CheckGalleryUnlock
    /// and used there as the index of the next milestone.
    /// </summary>
    int numLevelUnlocked;
    /// <summary>
    /// World-wide unlock count, mirrored in the TotalUnlocks_ key of the current world.
    /// </summary>
    int totalUnlocks;
    public Color IconColor_Active, IconColor_Deactive;

    public GameObject mainUnlockBtn;
    public GameObject mainUnlockBtn_Port;
    /// <summary>
    /// Milestones unlocked for this generator, as last loaded or saved.
    /// </summary>
    public int TotalUnlockInGenerator;
    /// <summary>
    /// Set once every milestone is reached; it hides the main unlock buttons and stops
    /// CheckGalleryUnlock from showing a next milestone.
    /// </summary>
    public bool OnDoneUnlock;
    // Use this for initialization
    void OnEnable()
    {
        // nameString must be set before the listeners are added, because it forms the message name
        // and every saved key; OnDisable removes the same names.
        nameString = mainGen.genNames_Code[num_generator];
        iconSprite = mainGen.genIcons[num_generator];
        MessageDispatcher.AddListener("On"+nameString+ "CheckLevel", OnCheckLevelUnlocked, true);
     
        MessageDispatcher.AddListener("OnResetTotalMoney", OnResetTotalMoney, true);

        // The world-wide total is saved as 0 on first run, so OnCheckLevelUnlocked can load it
        // without checking that it exists.
        if (ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
        {
            totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
        }
        else
        {
            totalUnlocks = 0;
            ES2.Save(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);
        }

        int tempNum = 0;
        if (ES2.Exists("btnName_" +nameString + "?tag=Unlocked"))
        {
            tempNum = ES2.Load<int>("btnName_" +nameString + "?tag=Unlocked");
        }
        else
        {
            tempNum = 0;
        }

        TotalUnlockInGenerator = tempNum;
        // Every milestone already reached, for example 3 saved for 3 blocks, hides both unlock
        // buttons.
        if (tempNum == nameblocks.Length)
        {
            mainUnlockBtn.SetActive(false);
            mainUnlockBtn_Port.SetActive(false);
            OnDoneUnlock = true;
        }

        for (int i = 0; i < nameblocks.Length; i++)
        {
            // Copied on each pass because the lambdas below would otherwise share the loop
            // variable and all see its final value, nameblocks.Length.
            int temp = i;
            if(!nameblocks[i].GetComponent<Button>())
            {
                nameblocks[i].AddComponent<Button>();
            }
            // nameblocksPorts is indexed by the same i, so it must be at least as long as
            // nameblocks.
            if (!nameblocksPorts[i].GetComponent<Button>())
            {
                nameblocksPorts[i].AddComponent<Button>();
            }
            // The listeners of an earlier enable are cleared first, so a block that is enabled
            // again keeps one handler for each click.
            nameblocks[i].GetComponent<Button>().onClick.RemoveAllListeners();
            nameblocksPorts[i].GetComponent<Button>().onClick.RemoveAllListeners();
            nameblocks[i].GetComponent<Button>().onClick.AddListener(() => UnlockBtns(temp));
            nameblocksPorts[i].GetComponent<Button>().onClick.AddListener(() => UnlockBtns(temp));

            nameblocks[i].transform.Find("SmallCircle/Icon").gameObject.GetComponent<Image>().sprite = iconSprite;
            nameblocksPorts[i].transform.Find("SmallCircle/Icon").gameObject.GetComponent<Image>().sprite = iconSprite;
        }
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("On" + nameString + "CheckLevel", OnCheckLevelUnlocked, true);     
        MessageDispatcher.RemoveListener("OnResetTotalMoney", OnResetTotalMoney, true);

    }

    /// <summary>
    /// Only shows the buttons again and clears the done flag; the saved counts are left unchanged.
    /// </summary>
    void OnResetTotalMoney(IMessage rMessage)
    {
        mainUnlockBtn.SetActive(true);
        mainUnlockBtn_Port.SetActive(true);
        OnDoneUnlock = false;
    }

    void OnCheckLevelUnlocked(IMessage rMessage)
    {
        // Nothing happens until both the level and the unlocked count have been saved for this
        // generator.
        if (ES2.Exists("btnName_" +nameString + "?tag=Level") && ES2.Exists("btnName_" +nameString + "?tag=Unlocked"))
        {
            int tempUnlocked = ES2.Load<int>("btnName_" +nameString + "?tag=Unlocked");
            // Once the count equals the number of thresholds, there is no next milestone to test.
            if (tempUnlocked != numLevels.Length)
            {
                int tempLevel = ES2.Load<int>("btnName_" +nameString + "?tag=Level");

                int original = tempUnlocked;
                bool OnActive = false;
                int tempNumLevel = numLevels[tempUnlocked];
                // Level past the next threshold: the loop walks over every threshold the level
                // reaches. With numLevels {25, 50, 100}, 0 unlocked and level 60, it moves to 1
                // (threshold 50), then 2 (threshold 100), and stops, so milestones 0 and 1 are
                // granted and the total rises by 2.
                if (tempLevel > tempNumLevel)
                {
                    while (tempLevel >= tempNumLevel && !OnActive)
                    {
                        //On Unlock
                        tempUnlocked++;
                        // Running past the last threshold ends the loop and marks the generator
                        // done.
                        if(tempUnlocked>=numLevels.Length)
                        {
                            OnActive = true;
                            OnDoneUnlock = true;
                        }
                        else
                            tempNumLevel = numLevels[tempUnlocked];
                    }

                    // TotalUnlocks goes up by one per milestone granted in this pass.
                    totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName) + tempUnlocked - original;                    
                    ES2.Save(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);

                    ES2.Save(tempUnlocked, "btnName_" +nameString + "?tag=Unlocked");

                    // Messages and popups follow the save, one per new milestone, in order from
                    // the first new one.
                    for (int j = original; j < tempUnlocked; j++)
                    {
                        OnGrantMilestone(j);
                    }
                }  
                else if(tempLevel== tempNumLevel)
                {
                    // Exactly at the threshold, a single milestone is granted before the count and
                    // total are saved.
                    OnGrantMilestone(tempUnlocked);    
                    tempUnlocked++;
                    if (tempUnlocked >= numLevels.Length)
                        OnDoneUnlock = true;
                    ES2.Save(tempUnlocked, "btnName_" +nameString + "?tag=Unlocked");

                    totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName) + 1;
                    ES2.Save(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);

                }

                // If the level is still below the next threshold, neither branch runs and only
                // this count and the buttons are refreshed.
                TotalUnlockInGenerator = tempUnlocked;

                if (OnDoneUnlock)
                {
                    mainUnlockBtn.SetActive(false);
                    mainUnlockBtn_Port.SetActive(false);
                }
                else
                {
                    mainUnlockBtn.SetActive(true);
                    mainUnlockBtn_Port.SetActive(true);
                    OnDoneUnlock = false;
                }


            }
        }
    }
    /// <summary>
    /// Takes a milestone index, not a level; the checks against numLevels.Length guard only the
    /// bonus lookups.
    /// </summary>
    void OnGrantMilestone(int numLevelGen)
    {
        if (numLevelGen <= numLevels.Length - 1)
        {
            for (int i = 0; i < numLevelDoubleSpeed.Length; i++)
            {
                // Because of the break, only the first matching entry in each list sends a
                // message.
                if (numLevels[numLevelGen] == numLevelDoubleSpeed[i])
                {
                    MessageDispatcher.SendMessage(this, "On_UpdateSpeed" + nameString, 0, 0);
                    break;
                }
            }
        }
        if (numLevelGen <= numLevels.Length - 1)
        {
            for (int j = 0; j < LevelProfitMultiplier.Length; j++)
            {
                if (numLevels[numLevelGen] == LevelProfitMultiplier[j])
                {
                    // The amount numProfitMultiplierAdd[j] travels as the message data, to a
                    // message named after nameProfitToGive[j].
                    MessageDispatcher.SendMessage(this, "On_UnlockedMultiplier_" + nameProfitToGive[j], numProfitMultiplierAdd[j], 0);
                    break;
                }
            }
        }
        string tempPath = "Generators/LandScape";
        // The particle appears at this generator's landscape buy button if it is active in the
        // hierarchy, otherwise at the portrait one; if neither is active, no particle is sent.
        Vector3 tempBuyObjPos = GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtn.gameObject.transform.position;
        Vector3 tempBuyObjPosPorts = GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtnPort.gameObject.transform.position;
        if (GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtn.gameObject.activeInHierarchy)
        {
            MessageDispatcher.SendMessage(this, "OnParticle", tempBuyObjPos, 0);
        }
        else if (GameObject.Find(tempPath).transform.GetChild(num_generator).GetComponent<GeneratorScript>().buyBtnPort.gameObject.activeInHierarchy)
        {
            MessageDispatcher.SendMessage(this, "OnParticle", tempBuyObjPosPorts, 0);
        }
        // The icon is sent ahead of the popup text, which pairs the milestone's name with its
        // message.
        MessageDispatcher.SendMessage(this, "OnShowPopupSetIcon",iconSprite ,0);
        string[] tempStr = { unlockName[numLevelGen], unlockMessage[numLevelGen] };
        MessageDispatcher.SendMessage(this, "OnShowPopupUnlocked", tempStr, 0);
    }
    public void CheckGalleryUnlock()
    {
        // Loaded without an existence check, so the level key must have been saved before this
        // runs.
        int tempLevel = ES2.Load<int>("btnName_" +nameString + "?tag=Level");
        numLevelUnlocked = 0;
        for (int i = 0; i < nameblocks.Length; i++)
        {
            nameblocks[i].GetComponentInChildren<TextMeshProUGUI>().text = numLevels[i].ToString();
            nameblocksPorts[i].GetComponentInChildren<TextMeshProUGUI>().text = numLevels[i].ToString();

            // Both children of each block are hidden first; then child 0 is shown for a reached
            // threshold and child 1 for one not yet reached.
            nameblocks[i].transform.GetChild(0).gameObject.SetActive(false);
            nameblocks[i].transform.GetChild(1).gameObject.SetActive(false);
            nameblocksPorts[i].transform.GetChild(0).gameObject.SetActive(false);
            nameblocksPorts[i].transform.GetChild(1).gameObject.SetActive(false);
            if (tempLevel >= numLevels[i])
            {
                numLevelUnlocked++;

                // A reached block takes its click highlight from the Active circle and the active
                // icon colour; an unreached one uses Deactivate and the inactive colour.
                nameblocks[i].GetComponent<Button>().targetGraphic = nameblocks[i].transform.Find("Active/BigCircle").GetComponent<Image>();
                nameblocks[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Active;

                nameblocksPorts[i].GetComponent<Button>().targetGraphic = nameblocksPorts[i].transform.Find("Active/BigCircle").GetComponent<Image>();
                                nameblocksPorts[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Active;

                nameblocks[i].transform.GetChild(0).gameObject.SetActive(true);
                nameblocksPorts[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                nameblocks[i].GetComponent<Button>().targetGraphic = nameblocks[i].transform.Find("Deactivate/BigCircle").GetComponent<Image>();
                nameblocks[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Deactive;


                nameblocksPorts[i].GetComponent<Button>().targetGraphic = nameblocksPorts[i].transform.Find("Deactivate/BigCircle").GetComponent<Image>();
                nameblocksPorts[i].transform.Find("SmallCircle").gameObject.GetComponent<Image>().color = IconColor_Deactive;

                nameblocks[i].transform.GetChild(1).gameObject.SetActive(true);
                nameblocksPorts[i].transform.GetChild(1).gameObject.SetActive(true);
            }
        }

        // With the thresholds in order, the count of reached blocks is also the index of the next
        // one: with {25, 50, 100} and level 60, numLevelUnlocked is 2 and the labels show 100.
        if(!OnDoneUnlock)
        {
            for (int j = 0; j < numLevelDoubleSpeed.Length; j++)
            {
                if (numLevels[numLevelUnlocked] == numLevelDoubleSpeed[j])
                {
                    textNumMultiplier.text = "x2";
                    textNumMultiplierPort.text = "x2";
                    break;
                }
            }
            // This loop runs after the speed loop, so a threshold in both lists shows its profit
            // multiplier; if it is in neither, the text keeps what it showed before.
            for (int k = 0; k < LevelProfitMultiplier.Length; k++)
            {
                if (numLevels[numLevelUnlocked] == LevelProfitMultiplier[k])
                {
                    textNumMultiplier.text = "x" + numProfitMultiplierAdd[k].ToString();
                    textNumMultiplierPort.text = "x" + numProfitMultiplierAdd[k].ToString();
                    break;
                }
            }
            
            labelMain.text = numLevels[numLevelUnlocked].ToString();
            labelMainPort.text = numLevels[numLevelUnlocked].ToString();
        }
      
    }
    /// <summary>
    /// Called by each gallery block with its own index, set in OnEnable.
    /// </summary>
    public void UnlockBtns( int numBtn)
    {
        MessageDispatcher.SendMessage(this, "PopButton",1, 0);
        // With threshold 50, the subtitle reads "50 - " followed by the milestone's name, a space
        // and its message.
        string tempString = numLevels[numBtn].ToString() +" - "+
                            unlockName[numBtn] +" "
                            + unlockMessage[numBtn];
        MessageDispatcher.SendMessage(this, "OnUpdateGallerySub", tempString, 0);
    }
}
