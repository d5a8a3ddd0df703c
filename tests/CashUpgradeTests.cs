/*
 * Tests the cash-upgrade shop. Each test builds a ten-business scene and an UpGradeScript whose
 * names, costs and x3 rewards are set per test, with one panel per upgrade in each layout. The
 * shop shows unbought upgrades in order, ten out of twelve at first, and recolours panels only
 * after a timed check about 0.85 s in. Purchases come through a panel's button, OnUpProfit by
 * index, the quick buy and the one-tap buy. Each is read back through money, earnings and the
 * saved per-business multiplier, while Relaunch and OnResetAllData show which purchases persist.
 */
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Cash upgrades. The list of unbought ones, their colours, a buy, the quick buy, the one-tap
/// buy and the reset, over ten businesses (the shop matches an upgrade's name against all ten).
/// </summary>
public class CashUpgradeTests : GameTest
{
	MainScene scene;

	UpGradeScript Shop(string[] names, params double[] costs)
	{
		// Eight extra businesses, Biz2 to Biz9, join Lemon and News, so an All upgrade has ten
		// businesses to reach.
		scene = MainScene.Build(1000, new[] { Lemon, News }.Concat(Enumerable.Range(2, 8)
			.Select(i => new MainScene.Business("Biz" + i, "Biz", 1, 0.1, 1, 1f, 1))).ToArray());
		UpGradeScript shop = Script<UpGradeScript>("Upgrades");
		shop.MoneyManagerObj = scene.money;
		shop.mainGen = scene.mainGen;
		// Upgrade i targets the business named by names[i]; All and Investor are also valid
		// targets.
		shop.nameString = shop.nameUpgrade_1 = names;
		shop.nameUpgradeString_2 = names.Select(n => n + " profit x3").ToArray();
		shop.upgradeCost = costs;
		// Every upgrade multiplies its target's profit by 3.
		shop.numProfit_1 = names.Select(n => 3f).ToArray();
		shop.btnIcon = Enumerable.Range(0, 11).Select(i => new Sprite()).ToArray();
		shop.CashUpgradeObject = Panels("Panel", names.Length, shop.gameObject);
		shop.CashUpgradeObjectPort = Panels("PanelPort", names.Length, shop.gameObject);
		shop.availToBuy = Color.green;
		shop.availToBuyBoarder = Color.white;
		shop.notAvailToBuy = Color.gray;
		shop.notAvailToBuyBoarder = Color.black;
		shop.gameObject.SetActive(true);
		// One step lets the shop lay out its panels before the test reads them.
		EngineHost.Step();
		return shop;
	}

	static GameObject[] Panels(string name, int count, GameObject parent)
	{
		GameObject[] panels = MainScene.Nodes(name, parent, count);
		foreach (GameObject panel in panels)
		{
			MainScene.Node("Icon/Icon", panel).AddComponent<Image>();
			MainScene.Node("BuyBtn", panel).AddComponent<Button>();
			MainScene.Node("BuyBtn/Base", panel).AddComponent<Image>();
			MainScene.Node("BuyBtn/Border", panel).AddComponent<Image>();
			MainScene.Text("BuyBtn/Text01", panel);
			MainScene.Text("Black/Text01", panel);
			MainScene.Text("Black/Text02", panel);
		}
		return panels;
	}

	static Color Base(GameObject panel) => panel.transform.Find("BuyBtn/Base").GetComponent<Image>().color;

	static void Click(GameObject panel) => panel.transform.Find("BuyBtn").GetComponent<Button>().onClick.Invoke();

	static double Multiplier(string code) => ES2.Load<double>("btnName_" + code + "?tag=UpgradeprofitMultiplier");

	/// <summary>
	/// All sits at index 2 and Investor at 3; the last two upgrades start off beyond the ten panels
	/// shown.
	/// </summary>
	static readonly string[] Twelve = { "Lemon", "News", "All", "Investor", "Lemon", "News", "Lemon", "News", "Lemon", "News", "Lemon", "News" };

	[Fact]
	public void TheShopShowsTenUnboughtColouredByTheMoneyAndABuyMultipliesTheProfit()
	{
		UpGradeScript shop = Shop(Twelve, 10, 5000, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120);
		// Lemon's first level costs 4, leaving 996.
		scene.gameManager.OnUpgradeProfit("Lemon");
		Assert.Equal(10, shop.CashUpgradeObject.Count(p => p.activeSelf));
		Assert.False(shop.CashUpgradeObjectPort[10].activeSelf);
		Assert.Equal("News profit x3 $5,000.00", shop.CashUpgradeObject[1].transform.Find("Black/Text02").GetComponent<TextMeshProUGUI>().text);

		// Colours change only after the timed check: 996 covers the 10 upgrade (green base, white
		// border) but not the 5,000 one (gray base and text).
		EngineHost.Run(0.85f);
		Assert.Equal(Color.green, Base(shop.CashUpgradeObjectPort[0]));
		Assert.Equal(Color.white, shop.CashUpgradeObject[0].transform.Find("BuyBtn/Border").GetComponent<Image>().color);
		Assert.Equal(Color.gray, Base(shop.CashUpgradeObject[1]));
		Assert.Equal(Color.gray, shop.CashUpgradeObject[1].transform.Find("BuyBtn/Text01").GetComponent<TextMeshProUGUI>().color);

		Click(shop.CashUpgradeObject[0]);
		// 1000 - 4 - 10 = 986, and level 1 now earns 10 × 3 = 30.
		Assert.Equal(1000 - 4 - 10, scene.money.totalMoney, 4);
		Assert.Equal(10 * 3, scene.generators[0].earningsPerCycle);
		Assert.False(shop.CashUpgradeObject[0].activeSelf);
		// The bought panel hides and the next unbought one comes into view; the bought count is
		// saved and tutorial step 13 is set.
		Assert.True(shop.CashUpgradeObject[10].activeSelf);
		Assert.Equal(1, ES2.Load<int>("TotalUpgrades_World1"));
		Assert.True(scene.tutorial.tutorialStats[13]);
	}

	[Fact]
	public void AnAllUpgradeReachesEveryBusinessAndAnInvestorOneTheProgrammersAndNoneIsBoughtUncovered()
	{
		UpGradeScript shop = Shop(Twelve, 10, 5000, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120);
		double bonus = 0;
		MessageDispatcher.AddListener("OnUpgradePerBonus", m => bonus = (double)m.Data, true);
		// All (cost 30) sets every business's multiplier to 3; Investor (cost 40) sends its 3 as
		// OnUpgradePerBonus instead.
		shop.OnUpProfit(2);
		shop.OnUpProfit(3);
		Assert.Equal(3, Multiplier("Lemon"));
		Assert.Equal(3, Multiplier("Biz9"));
		Assert.Equal(3, bonus);

		// 930 doesn't cover News's 5,000, so nothing is charged, its panel stays, and News's 3
		// comes from All.
		shop.OnUpProfit(1);
		Assert.Equal(1000 - 30 - 40, scene.money.totalMoney);
		Assert.True(shop.CashUpgradeObject[1].activeSelf);
		Assert.Equal(3, Multiplier("News"));
	}

	[Fact]
	public void AQuickBuyBuysTheShownUpgradesTheMoneyCoveredAndNoneTwice()
	{
		// Quick buy is switched on through its saved flag before the shop starts.
		ES2.Save(true, "OnShowQuickBuyUpgrades_World1");
		double[] status = null;
		int checks = 0;
		MessageDispatcher.AddListener("OnChangeStatusBuy", m => { status = (double[])m.Data; checks++; }, true);
		UpGradeScript shop = Shop(new[] { "Lemon", "News", "Lemon" }, 10, 20, 1e6);
		EngineHost.Run(0.85f);
		// 30 is 10 + 20, the two covered prices; the 1e6 upgrade is left out.
		Assert.Equal(new double[] { 1, 30 }, status);

		// Buys Lemon and News for 30 in one call and leaves the uncovered third panel shown.
		shop.OnBuyNumberToUpgrade();
		Assert.Equal(1000 - 30, scene.money.totalMoney);
		Assert.Equal(3, Multiplier("Lemon"));
		Assert.Equal(3, Multiplier("News"));
		Assert.True(shop.CashUpgradeObject[2].activeSelf);
		// Counts only checks made after the buy; with nothing covered, the status reads zeros.
		checks = 0;
		EngineHost.Run(0.85f);
		Assert.Equal(new double[] { 0, 0 }, status);
		// Each refresh replaces the check before it, so one check runs.
		Assert.Equal(1, checks);
		// A second quick buy with nothing covered charges nothing.
		shop.OnBuyNumberToUpgrade();
		Assert.Equal(1000 - 30, scene.money.totalMoney);

		// A quick buy that bought nothing has ended: a single buy afterwards goes through.
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", 1e6, 0);
		shop.OnUpProfit(2);
		Assert.False(shop.CashUpgradeObject[2].activeSelf);
	}

	[Fact]
	public void TheOneTapBuyTakesTheFirstShownUpgradeOnlyWhenTheLastCheckFoundItCovered()
	{
		UpGradeScript shop = Shop(new[] { "Lemon", "News" }, 10, 2000);
		// Before any check has run, the one-tap buy does nothing.
		shop.OnEzBuyNumberToUpgrade();
		Assert.Equal(1000, scene.money.totalMoney);

		EngineHost.Run(0.85f);
		shop.OnEzBuyNumberToUpgrade();
		// Two taps after a single check buy only the first upgrade, for 10.
		shop.OnEzBuyNumberToUpgrade();
		Assert.Equal(1000 - 10, scene.money.totalMoney);
		Assert.Equal(3, Multiplier("Lemon"));

		EngineHost.Run(0.85f);
		// The next check finds 2,000 not covered by 990, so the tap buys nothing.
		shop.OnEzBuyNumberToUpgrade();
		Assert.Equal(1000 - 10, scene.money.totalMoney);
	}

	[Fact]
	public void BoughtUpgradesStayBoughtAfterARelaunchUntilAResetAndThenEachButtonBuysOnce()
	{
		UpGradeScript shop = Shop(new[] { "Lemon", "News" }, 10, 20);
		Click(shop.CashUpgradeObject[0]);
		Relaunch();
		shop = Shop(new[] { "Lemon", "News" }, 10, 20);
		Assert.False(shop.CashUpgradeObject[0].activeSelf);

		// The reset shows the panel again and zeroes the saved count; buying it again charges 10 a
		// second time.
		MessageDispatcher.SendMessage(this, "OnResetAllData", 0, 0);
		Assert.True(shop.CashUpgradeObjectPort[0].activeSelf);
		Assert.Equal(0, ES2.Load<int>("TotalUpgrades_World1"));
		Click(shop.CashUpgradeObject[0]);
		Assert.Equal(1000 - 10 - 10, scene.money.totalMoney);

		// After a disable and enable, one click on News's panel charges its 20 once: 1000 - 10 -
		// 10 - 20 = 960.
		shop.gameObject.SetActive(false);
		shop.gameObject.SetActive(true);
		Click(shop.CashUpgradeObject[1]);
		Assert.Equal(1000 - 10 - 10 - 20, scene.money.totalMoney);
	}
}
