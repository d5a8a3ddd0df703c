using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Works out the cost of the next upgrade step, or of several steps at once, and enables the buy
/// button only when the held money covers it.
/// </summary>
public class UpgradeCalutulator : MonoBehaviour
{
    public MoneyUnitHandler moneyHandler;
    public double temptotalMoney;
    public double upgradeAmount;
    public double percentUpgrade;
    public double moneyNeed;
    public Button upBtn;
    public TextMeshProUGUI upText;
    public int multiplier;
    public int level;
    public bool OnStart;
    double temptotalMoneyHolder;
    double upgradeAmountHolder;
    double percentUpgradeHolder;
    int tempMultiplier;
    void Start()
    {
        // The inspector values are kept so every frame can start again from the same base instead
        // of compounding on last frame's result.
        temptotalMoneyHolder = temptotalMoney;
        upgradeAmountHolder = upgradeAmount;
        percentUpgradeHolder = percentUpgrade;
        upBtn.interactable = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is computed until OnStart is set, so the button stays disabled from Start until
        // then.
        if (OnStart)
        {
            temptotalMoney = temptotalMoneyHolder;
            upgradeAmount = upgradeAmountHolder;
            percentUpgrade = percentUpgradeHolder;

            tempMultiplier = 0;
            if (multiplier == 1)
            {
                print("multiplier for x1 ");
                upgradeAmount = upgradeAmount + (upgradeAmount * percentUpgrade);
                tempMultiplier = 1;
                moneyNeed = upgradeAmount;
            }
            else
            {
                bool tempOk = true;
                // Counts how many compounding steps the held money covers together. Example: base
                // 100, percent 0.1 gives a first step of 110, then 121, and so on until their sum
                // passes the money.
                double tempHolderUpgrade = upgradeAmountHolder + (upgradeAmountHolder * percentUpgrade);
                moneyNeed = 0;
                do
                {
                    if (temptotalMoney >= moneyNeed + tempHolderUpgrade)
                    {
                        moneyNeed += tempHolderUpgrade;
                        double tempNewUpgrade = tempHolderUpgrade * percentUpgrade;
                        print("New 1 " + tempNewUpgrade);
                        tempHolderUpgrade += tempNewUpgrade;
                        print("New 2 " + tempHolderUpgrade);
                        tempMultiplier += 1;
                    }
                    else
                    {
                        tempOk = false;
                    }
                } while (tempOk);

                // Multiplier 0 with nothing affordable still shows the cost of a single step.
                if (tempMultiplier == 0 && multiplier == 0)
                {
                    upgradeAmount = upgradeAmount + (upgradeAmount * percentUpgrade);
                    moneyNeed = upgradeAmount;
                }
                else
                {
                    // For x10 and x100 the affordable count is replaced by the fixed count; the
                    // first step is priced before the loop below, which starts at 1.
                    if(multiplier == 10 || multiplier == 100)
                    {
                        tempMultiplier = multiplier;
                    }
                    upgradeAmount = upgradeAmount + (upgradeAmount * percentUpgrade);
                    moneyNeed = upgradeAmount;
                    // Each pass compounds upgradeAmount by percentUpgrade, so upgradeAmount ends as
                    // the last step's price and moneyNeed as the sum of all steps.
                    for (int i = 1; i < tempMultiplier; i++)
                    {
                        upgradeAmount = upgradeAmount + (upgradeAmount * percentUpgrade);
                        moneyNeed += upgradeAmount;
                    }
                }
            }

            if (temptotalMoney >= moneyNeed)
            {
                print("can buy");
                upBtn.interactable = true;
            }
            else
            {
                print("cant buy");
                upBtn.interactable = false;
            }
            upText.text = "$" + moneyHandler.GetStringForValue(moneyNeed);
        }
    }
    /// <summary>
    /// Takes the price of the purchase from the held money, keeps the money and the last step's
    /// price as the base of the next frames, then grows the cost by percentUpgrade for the next
    /// purchase.
    /// </summary>
    public void OnReduce()
    {
        temptotalMoney = temptotalMoney - moneyNeed;
        temptotalMoneyHolder = temptotalMoney;
        upgradeAmountHolder = upgradeAmount;
        upgradeAmount = upgradeAmount + (upgradeAmount * percentUpgrade);
    }
}
