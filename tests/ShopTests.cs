/*
 * Drives the shop through a built economy and checks what its buttons and messages do to money,
 * chips and the shop's labels. Build must run first: it wires a ShopManager to a scene where Lemon
 * is level 1 and managed, so earnings run at 10 per second. The tests then call shop methods or
 * send dispatcher messages, and read totalMoney, TotalGold and the label texts. A purchase first
 * opens the confirm popups of both layouts, and OnConfirmBuyWarp(0) then charges while
 * OnConfirmBuyWarp(1) cancels. ChipsUpgrades adds a two-entry advisor upgrade list over the same
 * scene.
 */
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop: chips spent on time warps, ad boost and multipliers after confirming, the deals' time
/// warps, the per-minute label and the store's prices; the chips upgrades that the advisor applies.
/// </summary>
public class ShopTests : GameTest
{
	MainScene scene;
	ShopManager shop;

	/// <summary>
	/// The economy with Lemon at level 1 and managed (10 every second, all money spent), chips and
	/// the shop's labels, popups and price buttons.
	/// </summary>
	void Build(double chips)
	{
		scene = MainScene.Build(504, Lemon, News);
		EngineHost.Step();
		// Chips are granted through the dispatcher, and the Lemon upgrade and manager then leave
		// totalMoney at 0, which the cancel test relies on.
		MessageDispatcher.SendMessage(this, "OnIncrementGold", chips, 0);
		scene.gameManager.OnUpgradeProfit("Lemon");
		scene.gameManager.OnBuyManager("Lemon");
		shop = Script<ShopManager>("Shop");
		GameObject root = shop.gameObject;
		shop.generatorsObj = scene.generators;
		shop.mainGen = scene.mainGen;
		shop.MoneyManagerObj = scene.money;
		shop.goldNumberText = MainScene.Text("Chips", root);
		shop.goldNumberTextPort = MainScene.Text("ChipsPort", root);
		shop.numberEarnText = MainScene.Text("Earn", root);
		shop.numberEarnTextLand = MainScene.Text("EarnLand", root);
		shop.TestTextPreMinute = MainScene.Text("PerMinute", root);
		shop.onConfimationPopup = MainScene.Node("Confirm", root);
		shop.onConfimationPopupLand = MainScene.Node("ConfirmLand", root);
		shop.OnDonthaveGold = MainScene.Node("NoChips", root);
		shop.OnDonthaveGoldLand = MainScene.Node("NoChipsLand", root);
		shop.iapBtns = MainScene.Nodes("Iap", root, 2);
		shop.iapBtnsPort = MainScene.Nodes("IapPort", root, 2);
		shop.specialBtn = MainScene.Nodes("Special", root, 1);
		// Each price button gets a text component so that a store price can be written to it.
		foreach (GameObject button in shop.iapBtns.Concat(shop.iapBtnsPort).Concat(shop.specialBtn))
		{
			button.AddComponent<TextMeshProUGUI>();
		}
		// The shop is activated last, once every reference above is set.
		root.SetActive(true);
	}

	/// <summary>
	/// True only when the confirm popups of both layouts are showing.
	/// </summary>
	bool Confirming => shop.onConfimationPopup.activeSelf && shop.onConfimationPopupLand.activeSelf;

	[Fact]
	public void AConfirmedTimeWarpChargesItsChipsAndPaysADayOfManagedEarnings()
	{
		Build(10);
		shop.buytimeWarp(0);
		Assert.True(Confirming);
		// A day of managed earnings is 86,400 seconds × 10 per second = 864,000.
		Assert.Equal("Are you ready to spend 10 Chips and gain $864,000.00?", shop.numberEarnTextLand.text);
		Assert.Equal(10, scene.money.TotalGold);

		shop.OnConfirmBuyWarp(0);
		Assert.False(Confirming);
		Assert.Equal(864000, scene.money.totalMoney, 4);
		Assert.Equal(0, scene.money.TotalGold);
		// The portrait chips label is read after 0.35 s of frames, not right after the confirm.
		EngineHost.Run(0.35f);
		Assert.Equal("0", shop.goldNumberTextPort.text);
	}

	[Fact]
	public void NothingIsChargedWithoutEnoughChipsOrWithoutConfirming()
	{
		Build(10);
		MessageDispatcher.SendMessage(this, "OnTimeWarpGoldUpgrade", 1d, 0);
		// With 10 chips, this time warp shows the no-chips popups in both layouts instead of the
		// confirm.
		Assert.True(shop.OnDonthaveGold.activeSelf && shop.OnDonthaveGoldLand.activeSelf);
		Assert.False(Confirming);
		// Confirming now only closes the no-chips popup.
		shop.OnConfirmBuyWarp(0);
		Assert.False(shop.OnDonthaveGold.activeSelf);

		shop.buytimeWarp(0);
		// Confirming with 1 closes the popup without charging chips or paying money.
		shop.OnConfirmBuyWarp(1);
		Assert.False(Confirming);
		Assert.Equal(0, scene.money.totalMoney, 4);
		Assert.Equal(10, scene.money.TotalGold);
	}

	[Fact]
	public void TheAdBoostAndThePermanentMultiplierReachEveryBusiness()
	{
		Build(20);
		shop.OnBoostGold(5);
		Assert.Equal("Are you ready to spend 5 Chips to add x2 to your ad Boost to all Business?", shop.numberEarnText.text);
		shop.OnConfirmBuyWarp(0);
		Assert.True(scene.timeManager.adMultiplierStatus);
		EngineHost.Step();
		// The x2 ad boost shows on the next frame, raising Lemon from 10 to 20 per cycle.
		Assert.Equal(20, scene.generators[0].earningsPerCycle);

		// The array holds the multiplier first, then its price in chips.
		MessageDispatcher.SendMessage(this, "OnAddPermanentMultiplierShop", new double[] { 3, 8 }, 0);
		Assert.Equal("Are you ready to spend 8 Chips and to add x3 to all profit?", shop.numberEarnText.text);
		shop.OnConfirmBuyWarp(0);
		// x3 on top of the boosted 20 gives 60, and the chips drop to 20 − 5 − 8 = 7.
		Assert.Equal(60, scene.generators[0].earningsPerCycle);
		Assert.Equal(7, scene.money.TotalGold);
	}

	[Fact]
	public void DealsPayHoursOrDaysOfTheManagedBusinessesAsDoesThePerMinuteLabel()
	{
		Build(0);
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", 60d, 0);
		scene.gameManager.OnUpgradeProfit("News");
		EngineHost.Step();
		// Only the managed Lemon earns here: 10 per second × 60 = 600.
		Assert.Equal("$600.00 Per Minute", shop.TestTextPreMinute.text);

		MessageDispatcher.SendMessage(this, "OnDealsTimeWarpInHour", 2, 0);
		// Two hours pay 7,200 s × 10 = 72,000.
		Assert.Equal(72000, scene.money.totalMoney, 4);
		MessageDispatcher.SendMessage(this, "OnDealsTimeWarp", 1, 0);
		// A day then adds 864,000, for 936,000.
		Assert.Equal(936000, scene.money.totalMoney, 4);
	}

	[Fact]
	public void StorePricesFillTheButtonsOnceTheyArriveAndAChipsPurchaseIsAnsweredUnpaid()
	{
		Build(0);
		IAP_Script store = GameObject.Find("GameTimer").GetComponent<IAP_Script>();
		// The first 2.1 s pass before any price is set, and the buttons are read only after a
		// further 4.1 s.
		EngineHost.Run(2.1f);
		store.StringtempCurrency = new[] { "$0.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99", "$2.99", "$1.99" };
		EngineHost.Run(4.1f);
		// Prices reach the buttons by index: both button sets from the start of the array, the
		// special button from its seventh entry.
		Assert.Equal("$4.99", shop.iapBtnsPort[1].GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("$0.99", shop.iapBtns[0].GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("$2.99", shop.specialBtn[0].GetComponent<TextMeshProUGUI>().text);

		shop.OnBuyGold(3);
		// Buying chips from the store adds none here.
		Assert.Equal(0, scene.money.TotalGold);
	}

	/// <summary>
	/// The chips upgrades: profit x2 for 5 chips and a day's time warp for 10.
	/// </summary>
	GoldUpGradeScript ChipsUpgrades()
	{
		// Entry 0 is a x2 profit multiplier for 5 chips and entry 1 a one-day time warp for 10;
		// the three arrays line up by index.
		GoldUpGradeScript upgrades = Script<GoldUpGradeScript>("GoldUpgrade");
		upgrades.nameString = new[] { "multiplier", "TimeWarp" };
		upgrades.upgradeCost = new double[] { 5, 10 };
		upgrades.upgradeNum = new double[] { 2, 1 };
		upgrades.MoneyManagerObj = scene.money;
		upgrades.gameObject.SetActive(true);
		return upgrades;
	}

	[Fact]
	public void AnAdvisorChipsUpgradeChargesItsChipsAndDoublesTheProfit()
	{
		Build(5);
		ChipsUpgrades();
		// The message's value picks the entry, so 0 is the multiplier.
		MessageDispatcher.SendMessage(this, "OnUpgradeAdviser", 0, 0);
		Assert.Equal(0, scene.money.TotalGold);
		Assert.Equal(20, scene.generators[0].earningsPerCycle);
	}

	[Fact]
	public void AnAdvisorTimeWarpPaysADayAndAnUpgradeNotCoveredGivesNothing()
	{
		Build(12);
		ChipsUpgrades();
		MessageDispatcher.SendMessage(this, "OnUpgradeAdviser", 1, 0);
		// 12 − 10 leaves 2 chips, and the one-day warp pays 864,000.
		Assert.Equal(2, scene.money.TotalGold);
		Assert.Equal(864000, scene.money.totalMoney, 4);

		// Two chips don't cover the 5-chip multiplier, so the chips and the earnings stay as they
		// were.
		MessageDispatcher.SendMessage(this, "OnUpgradeAdviser", 0, 0);
		Assert.Equal(2, scene.money.TotalGold);
		Assert.Equal(10, scene.generators[0].earningsPerCycle);
	}
}
