/*
 * Tests how the advisor picks a tip and applies it. Each test builds Lemon and News with a given
 * amount of money, a chips balance and the next milestone for each business, then calls OnShowTip
 * and reads either the single panel's message or the five multi-mode rows. OnShowTip shows the tip
 * popup, or the no-tip panel when nothing is affordable. The OnShowAdvisor message then opens the
 * single or the multi layout. OnUpgrade, or a row's HireBtn, applies a tip and closes the panels.
 * Chips arrive through the OnIncrementGold message, and chips upgrades come from a
 * GoldUpGradeScript wired into the advisor.
 */
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The advisor's five tips (milestone upgrade, unlock, hire, offline boost, chips upgrade) in
/// single-tip and multi-tip mode, and applying them to the game.
/// </summary>
public class AdvisorTests : GameTest
{
	MainScene scene;
	AdvisorScript advisor;

	/// <summary>
	/// Lemon and News with their milestones, the chips upgrades (a time warp for 40 and profit x3
	/// for 15 chips) and the advisor's panels; tip rows 0-4 in both layouts.
	/// </summary>
	void Build(double money, double chips, bool multi, int lemonMilestone, int newsMilestone)
	{
		scene = MainScene.Build(money, Lemon, News);
		EngineHost.Step();
		// Chips reach the money manager through a message rather than a field.
		MessageDispatcher.SendMessage(this, "OnIncrementGold", chips, 0);
		GoldUpGradeScript gold = Script<GoldUpGradeScript>("GoldUpgrade");
		// Two chips upgrades, paired by index: TimeWarp at 40 chips and a x3 multiplier at 15.
		gold.nameString = new[] { "TimeWarp", "multiplier" };
		gold.upgradeCost = new double[] { 40, 15 };
		gold.upgradeNum = new double[] { 1, 3 };
		gold.nameUpgradeString = new[] { "Time Warp", "Profit x3" };
		gold.nameUpgradeStringDiscript = new[] { "a day of earnings", "on every business" };
		gold.MoneyManagerObj = scene.money;
		gold.gameObject.SetActive(true);

		advisor = Script<AdvisorScript>("Advisor");
		GameObject root = advisor.gameObject;
		advisor.mainGen = scene.mainGen;
		advisor.MoneyManager = scene.money;
		advisor.GoldUpgrade = gold;
		// True selects the five-row layout when more than one tip exists; a lone tip still opens
		// the single panel, as the last test shows.
		advisor.ActiveMultiplerAdvise = multi;
		// One milestone source per business, in generator order: Lemon's, then News's.
		advisor.genUnlocks_Levels = new[] { Milestones(lemonMilestone), Milestones(newsMilestone) };
		advisor.tipPop = new[] { MainScene.Node("TipPop", root, false) };
		advisor.NoAdVisorAvailble = MainScene.Nodes("NoTip", root, 1);
		advisor.landScapeAdvisor = MainScene.Nodes("Single", root, 2);
		advisor.multiplierAdvise = MainScene.Nodes("Multi", root, 2);
		// One message text per single panel; panel 1 also holds the okay button whose label Single
		// reads.
		advisor.textMessage = advisor.landScapeAdvisor.Select(p => MainScene.Text("Message", p)).ToArray();
		foreach (GameObject panel in advisor.landScapeAdvisor)
		{
			MainScene.Text("Advisor/okaybtn/Label", panel);
		}
		// Five rows per layout, one per tip kind in fixed order: upgrade, unlock, hire, offline
		// boost, chips upgrade.
		advisor.adviseOkaybtn = MainScene.Nodes("Row", root, 5);
		advisor.adviseOkaybtn_Port = MainScene.Nodes("RowPort", root, 5);
		foreach (GameObject row in advisor.adviseOkaybtn.Concat(advisor.adviseOkaybtn_Port))
		{
			// Each row's HireBtn gets the Button that applies that row's tip.
			MainScene.Text("HireBtn/Text01", row).transform.parent.gameObject.AddComponent<Button>();
			MainScene.Text("Black/Text01", row);
			MainScene.Text("Black/Text02", row);
			MainScene.Text("Black/Text03", row);
		}
		root.SetActive(true);
	}

	/// <summary>
	/// A business's milestones, as AdvisorScript reads them: the next one at the level given.
	/// </summary>
	static UnlockSript Milestones(int level)
	{
		UnlockSript unlocks = Script<UnlockSript>("Unlocks");
		// A business below the first of these levels gets a tip naming it, as with Lemon at 3 and
		// News at 30 in the tests.
		unlocks.numLevels = new[] { level, level * 2 };
		unlocks.unlockMessage = new[] { "profit x2", "profit x3" };
		return unlocks;
	}

	static string Text(GameObject node, string path) => node.transform.Find(path).GetComponentInChildren<TextMeshProUGUI>().text;

	/// <summary>
	/// Summarises a row as its active flag, then its three texts and button label joined by "|",
	/// the form the multi test compares.
	/// </summary>
	static string Row(GameObject row) => row.activeSelf + " " + string.Join("|", new[] { "Black/Text01", "Black/Text02", "Black/Text03", "HireBtn/Text01" }.Select(p => Text(row, p)));

	string Single() => advisor.textMessage[0].text + "|" + Text(advisor.landScapeAdvisor[1], "Advisor/okaybtn");

	[Fact]
	public void TheAdvisorShowsATipAndApplyingItUnlocksTheBusiness()
	{
		// No business has been bought yet, so the only money tip is unlocking Lemon for 4, leaving
		// 100 - 4 = 96.
		Build(100, 0, false, 25, 25);
		advisor.OnShowTip();
		Assert.True(advisor.tipPop[0].activeSelf);
		advisor.OnCloseTipPopup();
		Assert.False(advisor.tipPop[0].activeSelf);

		MessageDispatcher.SendMessage(this, "OnShowAdvisor", 0, 0);
		Assert.True(advisor.landScapeAdvisor[0].activeSelf && advisor.landScapeAdvisor[1].activeSelf);
		Assert.Equal("Unlock Lemonade Stand and earn more|UPGRADE", Single());
		Assert.Equal("Unlock Lemonade Stand and earn more", advisor.textMessage[1].text);

		advisor.OnUpgrade();
		Assert.Equal(1, scene.generators[0].levelItem);
		Assert.Equal(96, scene.money.totalMoney, 4);
		Assert.False(advisor.landScapeAdvisor[0].activeSelf || advisor.landScapeAdvisor[1].activeSelf);
	}

	[Fact]
	public void OneTipOffersTheDearestMoneyTipWithTheMilestoneItReaches()
	{
		// News at level 1: its milestone at 30 costs about 26,000, its manager 15,000, Lemon 4.
		Build(30060, 0, false, 25, 30);
		// Spends 60 on News's first level, leaving 30,000.
		scene.gameManager.OnUpgradeProfit("News");
		advisor.OnShowTip();
		Assert.Equal("Upgrade your Newspaper Route to Level 30 and you get profit x2|UPGRADE", Single());

		advisor.OnUpgrade();
		Assert.Equal(30, scene.generators[1].levelItem);
		// 30,000 less levels 1 to 29 at 60 * 1.15^level, with the power in floats as the game
		// reckons it: 26,024.70.
		Assert.Equal(3975.30, scene.money.totalMoney, 2);
	}

	[Fact]
	public void OneTipHiresTheManagerThroughTheManagersButton()
	{
		Build(504, 0, false, 25, 25);
		// Lemon's first level costs 4, leaving exactly the manager's 500, so the hire ends at 0.
		scene.gameManager.OnUpgradeProfit("Lemon");
		advisor.OnShowTip();
		Assert.Equal("Hire Lemonade Stand Manager to manage Lemonade Stand|HIRE", Single());

		advisor.OnUpgrade();
		Assert.True(scene.generators[0].hasManagerGen);
		Assert.Equal(0, scene.money.totalMoney, 4);
	}

	[Fact]
	public void WithNoMoneyTipTheCheaperChipsTipIsOfferedAndApplied()
	{
		// With no money and 30 chips, the offline x5 boost at 10 chips is offered ahead of the 15
		// and 40 upgrades; buying it leaves 20.
		Build(0, 30, false, 25, 25);
		advisor.OnShowTip();
		Assert.Equal("Would you like to increase your offline multiplier to x5 for 10 Chips?|10 Chips", Single());
		advisor.OnUpgrade();
		Assert.True(scene.timeManager.adMultiplierStatus);
		Assert.Equal(20, scene.money.TotalGold);

		// At 8 chips the x3 upgrade becomes the offered chips tip; buying it leaves 20 - 8 = 12
		// and saves a permanent multiplier of 3 for Lemon.
		advisor.GoldUpgrade.upgradeCost[1] = 8;
		advisor.OnShowTip();
		Assert.Equal("Upgrade Profit x3, on every business|8 Chips", Single());
		advisor.OnUpgrade();
		Assert.Equal(12, scene.money.TotalGold);
		Assert.Equal(3, ES2.Load<double>("btnName_Lemon?tag=permanentMultiplier"));
	}

	[Fact]
	public void ManyTipsShowEachOnItsRowAndEachRowAppliesItsOwn()
	{
		// 1004 less Lemon's first level of 4 leaves 1000; together with Lemon's milestone at 3 and
		// 30 chips, all five tip kinds are available.
		Build(1004, 30, true, 3, 25);
		scene.gameManager.OnUpgradeProfit("Lemon");
		advisor.OnShowTip();
		MessageDispatcher.SendMessage(this, "OnShowAdvisor", 0, 0);
		Assert.True(advisor.multiplierAdvise[0].activeSelf && advisor.multiplierAdvise[1].activeSelf);
		Assert.False(advisor.landScapeAdvisor[0].activeSelf);
		// Upgrade row: levels 2 and 3 cost 4 × 1.07 + 4 × 1.07² = 8.8596, shown as $8.86.
		string[] rows =
		{
			"True Upgrade Lemonade Stand to Level 3|$8.86|profit x2|UPGRADE",
			"True Unlock Newspaper Route and earn more|$60.00||UPGRADE",
			"True Lemonade Stand|$500.00|Hire Lemonade Stand Manager|HIRE",
			"True Increase your offline multiplier to x5|10 Chips||10 Chips",
			"True Profit x3|15 Chips|on every business|15 Chips",
		};
		Assert.Equal(rows, advisor.adviseOkaybtn.Select(Row));
		Assert.Equal(rows, advisor.adviseOkaybtn_Port.Select(Row));

		// Enabled again, each row's button still applies its tip once.
		advisor.gameObject.SetActive(false);
		advisor.gameObject.SetActive(true);
		// Row 3 applies the offline boost and closes the multi panels.
		advisor.adviseOkaybtn[3].transform.Find("HireBtn").GetComponent<Button>().onClick.Invoke();
		Assert.True(scene.timeManager.adMultiplierStatus);
		Assert.False(advisor.multiplierAdvise[0].activeSelf);
		advisor.adviseOkaybtn_Port[4].transform.Find("HireBtn").GetComponent<Button>().onClick.Invoke();
		// 30 - 10 - 15 = 5 chips left after the boost and the x3 upgrade.
		Assert.Equal(5, scene.money.TotalGold);
		Assert.Equal(3, ES2.Load<double>("btnName_Lemon?tag=permanentMultiplier"));

		// The chips tip was reckoned last; the upgrade row still buys its own levels at its price.
		advisor.adviseOkaybtn[0].transform.Find("HireBtn").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(3, scene.generators[0].levelItem);
		Assert.Equal(0, scene.generators[1].levelItem);
		// 1000 less the exact prices of levels 2 and 3; News stays at level 0.
		Assert.Equal(1000 - 4 * 1.07 - 4 * 1.07 * 1.07, scene.money.totalMoney, 4);
	}

	[Fact]
	public void WithoutATipTheAdvisorSaysSoAndASingleTipUsesTheSinglePanel()
	{
		Build(0, 0, true, 25, 25);
		// Zero money and zero chips afford nothing, so there is no tip.
		Assert.False(advisor.OnCheckCanAdvise());
		advisor.OnShowTip();
		Assert.True(advisor.NoAdVisorAvailble[0].activeSelf);
		Assert.False(advisor.tipPop[0].activeSelf || advisor.adviseOkaybtn.Any(r => r.activeSelf));
		advisor.OnCloseNoAdviserAvailable();
		Assert.False(advisor.NoAdVisorAvailble[0].activeSelf);

		MessageDispatcher.SendMessage(this, "OnIncrementGold", 10d, 0);
		// 10 chips afford only the offline boost, so the single panel opens even though multi mode
		// is on.
		Assert.True(advisor.OnCheckCanAdvise());
		advisor.OnShowTip();
		MessageDispatcher.SendMessage(this, "OnShowAdvisor", 0, 0);
		Assert.True(advisor.landScapeAdvisor[0].activeSelf);
		Assert.False(advisor.multiplierAdvise[0].activeSelf);
		advisor.OnCloseAdviser();
		Assert.False(advisor.landScapeAdvisor[0].activeSelf);
	}
}
