using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using com.ootii.Messages;

/// <summary>
/// One business: its levels, manager, multipliers and earnings cycle. Its values are saved in the
/// ES2 file "btnName_" plus its code, one tag each, which the other scripts read directly.
/// </summary>
public class GeneratorScript : MonoBehaviour
{
	public MainGeneratorScript mainGen;
	public int num_generator;
	public MoneyManager moneymanager;
	public Button buyBtn, buyBtnPort;

	public int levelItem;
	public bool isActiveGen;
	public bool hasManagerGen;
	/// <summary>
	/// Price of the first level; every later level costs percentIncrease more than the one before.
	/// </summary>
	public double upgradeAmount;
	public double percentIncrease;
	/// <summary>
	/// Earnings of one level in one cycle of tempTime seconds.
	/// </summary>
	public double amount;
	public float tempTime;
	public double earningsPerCycle;

	string nameString;
	string saveName;
	float sceneTime;
	float timeLeft;
	double UnlockedprofitMultiplier;
	double UpgradeprofitMultiplier;
	double angelMultiplier = 1;
	double permanentMultiplier = 1;
	double spinnerMultiplier;
	double explorationMultiplier;
	double buyMultiplier = 1;
	int levelsToBuy = 1;
	double priceToBuy;
	TimeManager timeManager;

	void Awake()
	{
		sceneTime = tempTime;
	}

	/// <summary>
	/// The first enable saves the scene's values as the business's tags; later enables load them.
	/// </summary>
	void OnEnable()
	{
		nameString = mainGen.genNames_Code[num_generator];
		saveName = "btnName_" + nameString + "?tag=";
		if (!ES2.Exists("btnName_" + nameString))
		{
			timeLeft = tempTime;
			ES2.Save(levelItem, saveName + "Level");
			ES2.Save(true, saveName + "Status");
			ES2.Save(upgradeAmount, saveName + "AmountUpgrade");
			ES2.Save(percentIncrease, saveName + "percentIncrease");
			ES2.Save(amount, saveName + "Amount");
			ES2.Save(0, saveName + "Unlocked");
			SaveState();
		}
		else
		{
			levelItem = ES2.Load<int>(saveName + "Level");
			hasManagerGen = ES2.Load<bool>(saveName + "HasManager");
			upgradeAmount = ES2.Load<double>(saveName + "AmountUpgrade");
			percentIncrease = ES2.Load<double>(saveName + "percentIncrease");
			amount = ES2.Load<double>(saveName + "Amount");
			tempTime = ES2.Load<float>(saveName + "progressTime");
			timeLeft = ES2.Load<float>(saveName + "time_GenLeft");
			UnlockedprofitMultiplier = ES2.Load<double>(saveName + "UnlockedprofitMultiplier");
			UpgradeprofitMultiplier = ES2.Load<double>(saveName + "UpgradeprofitMultiplier");
			angelMultiplier = ES2.Load<double>(saveName + "angelMultiplier");
			permanentMultiplier = ES2.Load<double>(saveName + "permanentMultiplier");
		}
		isActiveGen = levelItem > 0;
		OnReadSpinner();
		OnUpdatePrice();

		MessageDispatcher.AddListener("On" + nameString, OnGeneratorAction, true);
		MessageDispatcher.AddListener("OnAdvisorUpgrade" + nameString, OnAdvisorLevels, true);
		MessageDispatcher.AddListener("OnAdvisorUnlock" + nameString, OnAdvisorLevels, true);
		MessageDispatcher.AddListener("OnUpgradeMultiplier" + nameString, OnUpgradeMultiplier, true);
		MessageDispatcher.AddListener("On_UnlockedMultiplier_" + nameString, OnUnlockedMultiplier, true);
		MessageDispatcher.AddListener("On_UpdateSpeed" + nameString, OnUpdateSpeed, true);
		MessageDispatcher.AddListener("OnResetAllGenerator", OnResetAllGenerator, true);
		MessageDispatcher.AddListener("OnUpdateMultiplier", OnUpdateMultiplier, true);
		MessageDispatcher.AddListener("OnPermanentMultiplier", OnPermanentMultiplier, true);
		MessageDispatcher.AddListener("OnSetExplorationMultiplier", OnSetExplorationMultiplier, true);
		MessageDispatcher.AddListener("OnSpinnerUpdate_", OnSpinnerUpdate, true);
		MessageDispatcher.AddListener("OnRefreshGeneratorMoney", OnSpinnerUpdate, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("On" + nameString, OnGeneratorAction, true);
		MessageDispatcher.RemoveListener("OnAdvisorUpgrade" + nameString, OnAdvisorLevels, true);
		MessageDispatcher.RemoveListener("OnAdvisorUnlock" + nameString, OnAdvisorLevels, true);
		MessageDispatcher.RemoveListener("OnUpgradeMultiplier" + nameString, OnUpgradeMultiplier, true);
		MessageDispatcher.RemoveListener("On_UnlockedMultiplier_" + nameString, OnUnlockedMultiplier, true);
		MessageDispatcher.RemoveListener("On_UpdateSpeed" + nameString, OnUpdateSpeed, true);
		MessageDispatcher.RemoveListener("OnResetAllGenerator", OnResetAllGenerator, true);
		MessageDispatcher.RemoveListener("OnUpdateMultiplier", OnUpdateMultiplier, true);
		MessageDispatcher.RemoveListener("OnPermanentMultiplier", OnPermanentMultiplier, true);
		MessageDispatcher.RemoveListener("OnSetExplorationMultiplier", OnSetExplorationMultiplier, true);
		MessageDispatcher.RemoveListener("OnSpinnerUpdate_", OnSpinnerUpdate, true);
		MessageDispatcher.RemoveListener("OnRefreshGeneratorMoney", OnSpinnerUpdate, true);
	}

	/// <summary>
	/// Saves the values that change in play, then the earnings and the price they lead to.
	/// </summary>
	void SaveState()
	{
		ES2.Save(hasManagerGen, saveName + "HasManager");
		ES2.Save(tempTime, saveName + "progressTime");
		ES2.Save(timeLeft, saveName + "time_GenLeft");
		ES2.Save(UnlockedprofitMultiplier, saveName + "UnlockedprofitMultiplier");
		ES2.Save(UpgradeprofitMultiplier, saveName + "UpgradeprofitMultiplier");
		ES2.Save(angelMultiplier, saveName + "angelMultiplier");
		ES2.Save(permanentMultiplier, saveName + "permanentMultiplier");
		OnUpdateEarnings();
	}

	/// <summary>
	/// The bracket of profit multipliers is 1 when all are 0, as TimerSingleton reckons the offline
	/// earnings; the spinner and exploration multipliers count only while above 0.
	/// </summary>
	void OnUpdateEarnings()
	{
		if (!timeManager)
		{
			timeManager = GameObject.Find("TimeManager").GetComponent<TimeManager>();
		}
		double ads = 0;
		if (timeManager.adMultiplierStatus)
		{
			ads = 2;
		}
		double totProfit = UnlockedprofitMultiplier + UpgradeprofitMultiplier + ads;
		if (totProfit == 0)
		{
			totProfit = 1;
		}
		earningsPerCycle = amount * levelItem * totProfit * angelMultiplier * permanentMultiplier;
		if (spinnerMultiplier > 0)
		{
			earningsPerCycle *= spinnerMultiplier;
		}
		if (explorationMultiplier > 0)
		{
			earningsPerCycle *= explorationMultiplier;
		}
	}

	/// <summary>
	/// Price of the levels from level up to level + count - 1, each upgradeAmount * (1 + rate)^l,
	/// as AdvisorScript sums them.
	/// </summary>
	double PriceOfLevels(int level, int count)
	{
		double price = 0;
		for (int l = level; l < level + count; l++)
		{
			price += upgradeAmount * Mathf.Pow(1 + (float)percentIncrease, l);
		}
		return price;
	}

	/// <summary>
	/// Saves as profit_x3 the price of the next purchase: 1, 10 or 100 levels, or with the "MAX"
	/// multiplier 0 the most levels the money covers, at least one.
	/// </summary>
	void OnUpdatePrice()
	{
		int count = (int)buyMultiplier;
		double price = PriceOfLevels(levelItem, count);
		if (buyMultiplier == 0)
		{
			count = 1;
			price = PriceOfLevels(levelItem, 1);
			double next = PriceOfLevels(levelItem + 1, 1);
			while (price + next <= moneymanager.totalMoney)
			{
				price += next;
				count++;
				next = PriceOfLevels(levelItem + count, 1);
			}
		}
		if (count != levelsToBuy || price != priceToBuy || !ES2.Exists(saveName + "profit_x3"))
		{
			levelsToBuy = count;
			priceToBuy = price;
			ES2.Save(priceToBuy, saveName + "profit_x3");
		}
	}

	/// <summary>
	/// Adds levels, saves them, and lets the milestones check the new level.
	/// </summary>
	void OnAddLevels(int levels)
	{
		levelItem += levels;
		isActiveGen = levelItem > 0;
		ES2.Save(levelItem, saveName + "Level");
		OnUpdateEarnings();
		OnUpdatePrice();
		MessageDispatcher.SendMessage(this, "On" + nameString + "CheckLevel", levelItem, 0);
	}

	/// <summary>
	/// "OnBuy": GameManager has already charged profit_x3, so the levels it priced are added.
	/// "HireManager": the manager is hired and charged once, when the money covers its price.
	/// </summary>
	void OnGeneratorAction(IMessage rMessage)
	{
		string action = (string)rMessage.Data;
		if (action == "OnBuy")
		{
			OnAddLevels(levelsToBuy);
		}
		else if (action == "HireManager" && !hasManagerGen)
		{
			double cost = GameObject.Find("Managers/HireManager").GetComponent<ManagerBtnScript>().AmountManager[num_generator];
			if (moneymanager.totalMoney >= cost)
			{
				MessageDispatcher.SendMessage(this, "OnDicrementMoney", cost, 0);
				hasManagerGen = true;
				ES2.Save(hasManagerGen, saveName + "HasManager");
			}
		}
	}

	/// <summary>
	/// Data is a number of levels as a double, bought at their price when the money covers it.
	/// </summary>
	void OnAdvisorLevels(IMessage rMessage)
	{
		int levels = (int)(double)rMessage.Data;
		double cost = PriceOfLevels(levelItem, levels);
		if (moneymanager.totalMoney >= cost)
		{
			MessageDispatcher.SendMessage(this, "OnDicrementMoney", cost, 0);
			OnAddLevels(levels);
		}
	}

	void OnUpgradeMultiplier(IMessage rMessage)
	{
		UpgradeprofitMultiplier += (int)rMessage.Data;
		SaveState();
	}

	void OnUnlockedMultiplier(IMessage rMessage)
	{
		UnlockedprofitMultiplier += (double)rMessage.Data;
		SaveState();
	}

	void OnUpdateSpeed(IMessage rMessage)
	{
		tempTime = tempTime / 2;
		SaveState();
	}

	/// <summary>
	/// A prestige reset: back to the scene's business with no levels, manager, milestones or profit
	/// multipliers, and the programmers' bonus (data, a double) added to a multiplier of 1.
	/// </summary>
	void OnResetAllGenerator(IMessage rMessage)
	{
		levelItem = 0;
		hasManagerGen = false;
		UnlockedprofitMultiplier = 0;
		UpgradeprofitMultiplier = 0;
		tempTime = sceneTime;
		timeLeft = tempTime;
		angelMultiplier = 1 + (double)rMessage.Data;
		ES2.Save(0, saveName + "Unlocked");
		SaveState();
		OnAddLevels(0);
	}

	/// <summary>
	/// Data is the buy multiplier as a double: 1, 10, 100, or 0 for "MAX".
	/// </summary>
	void OnUpdateMultiplier(IMessage rMessage)
	{
		buyMultiplier = (double)rMessage.Data;
		OnUpdatePrice();
	}

	void OnPermanentMultiplier(IMessage rMessage)
	{
		permanentMultiplier *= (double)rMessage.Data;
		SaveState();
	}

	void OnSetExplorationMultiplier(IMessage rMessage)
	{
		explorationMultiplier = (double)rMessage.Data;
		OnUpdateEarnings();
	}

	void OnSpinnerUpdate(IMessage rMessage)
	{
		OnReadSpinner();
	}

	void OnReadSpinner()
	{
		string key = "SpinMultiplier" + SceneManager.GetActiveScene().name;
		spinnerMultiplier = 0;
		if (ES2.Exists(key))
		{
			spinnerMultiplier = ES2.Load<double>(key);
		}
		OnUpdateEarnings();
	}

	/// <summary>
	/// The earnings follow the ad multiplier every frame. With a manager the business runs its
	/// cycles by itself and pays each one.
	/// </summary>
	void Update()
	{
		OnUpdateEarnings();
		if (hasManagerGen && levelItem > 0)
		{
			timeLeft -= Time.deltaTime;
			while (timeLeft <= 0)
			{
				timeLeft += tempTime;
				MessageDispatcher.SendMessage(this, "OnIncrementMoney", earningsPerCycle, 0);
			}
		}
		if (buyMultiplier == 0)
		{
			OnUpdatePrice();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			ES2.Save(timeLeft, saveName + "time_GenLeft");
		}
	}

	void OnApplicationQuit()
	{
		ES2.Save(timeLeft, saveName + "time_GenLeft");
	}
}
