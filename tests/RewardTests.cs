using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rewards and timed offers: bonus coins, daily chips, launch-time ads, the timed free reward, the
/// prize wheel with its tutorial, the starter pack.
/// </summary>
public class RewardTests : GameTest
{
	/// <summary>
	/// Set by Wheel so tests can read the tutorial steps it built.
	/// </summary>
	SpinnerTutorial tutorial;
	/// <summary>
	/// Set by Deal each time Wheel or Pack runs; the last one built is the one checked.
	/// </summary>
	GameObject deal;

	static bool Weekend => DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday;

	/// <summary>
	/// Businesses B0.. with fixed prices 100, 200, .., each level earning 10 a second.
	/// </summary>
	static MainScene Economy(int count)
	{
		// Prices are 100 times the index plus one, so B4 costs 500 and B5 600, the sums the coin
		// payouts are measured against.
		MainScene scene = MainScene.Build(1e6, Enumerable.Range(0, count)
			.Select(i => new MainScene.Business("B" + i, "Shop " + i, 100 * (i + 1), 0, 10, 1f, 100)).ToArray());
		EngineHost.Step();
		return scene;
	}

	/// <summary>
	/// Builds the message name from the index, so index 3 sends OnAdvisorUpgradeB3 with the level
	/// count as a double.
	/// </summary>
	static void Buy(MainScene scene, int index, double levels) => MessageDispatcher.SendMessage(scene, "OnAdvisorUpgrade" + "B" + index, levels, 0);

	/// <summary>
	/// Only B0 gets a manager, so hours of time warp pay its 10 a second.
	/// </summary>
	static void Hire(MainScene scene) => MessageDispatcher.SendMessage(scene, "OnB0", "HireManager", 0);

	static Func<int> Count(string type, object data)
	{
		int n = 0;
		// object.Equals on boxed values also compares types, so Count("PopButton", 5) counts int 5
		// only and the launch test passes 10800f to match a float.
		MessageDispatcher.AddListener(type, m => n += data.Equals(m.Data) ? 1 : 0, true);
		return () => n;
	}

	/// <summary>
	/// Reads the first TextMeshProUGUI under the object, such as MessageText under a launch popup.
	/// </summary>
	static string Text(GameObject o) => o.GetComponentInChildren<TextMeshProUGUI>().text;

	/// <summary>
	/// A day stamp saved as the game saves it, the given hours ago.
	/// </summary>
	static void Back(string key, double hours) => ES2.Save(Convert.ToString(DateTime.Now.AddHours(-hours), CultureInfo.InvariantCulture), key);

	/// <summary>
	/// The quit or pause stamps moved back, as the clock would have moved on while away.
	/// </summary>
	static void Away(double seconds)
	{
		// Both saved stamps move by the same seconds, so whichever one a script reads gives the
		// same time away.
		Away("sysString", seconds);
		Away("sysString_", seconds);
	}

	static void Shop(MainScene scene)
	{
		// Every text field shares one node and every popup another, and the empty button arrays
		// give the shop nothing to loop over; the time-warp tests build it before paying hours.
		ShopManager shop = Script<ShopManager>("Shop");
		shop.generatorsObj = scene.generators;
		shop.mainGen = scene.mainGen;
		shop.MoneyManagerObj = scene.money;
		shop.goldNumberText = shop.goldNumberTextPort = shop.numberEarnText = shop.numberEarnTextLand = shop.TestTextPreMinute = MainScene.Text("Text", shop.gameObject);
		shop.onConfimationPopup = shop.OnDonthaveGold = shop.onConfimationPopupLand = shop.OnDonthaveGoldLand = MainScene.Node("Popup", shop.gameObject);
		shop.iapBtns = shop.iapBtnsPort = shop.specialBtn = new GameObject[0];
		shop.gameObject.SetActive(true);
	}

	void Deal()
	{
		// Starts active only on weekdays, the opposite of what the tests later expect, so a
		// passing check shows the handler changed it.
		deal = MainScene.Node("Deal", null, !Weekend);
		// The handler gets the deal as its only button, on an object of its own.
		MainScene.Node("WeekendDealsHandler").AddComponent<WeekendDealsHandler>().dealBtns = new[] { deal };
	}

	static BonusController Bonus(MainScene scene, float wait = 1f)
	{
		BonusController bonus = Script<BonusController>("Bonus");
		bonus.generators = scene.generators;
		bonus.BottomBunos = MainScene.Nodes("Bottom", bonus.gameObject, 2);
		bonus.coinObj = MainScene.Nodes("Coin", bonus.gameObject, 2);
		bonus.coinRef = MainScene.Nodes("Ref", bonus.gameObject, 2);
		// Kept inactive; the tests read its text for the last payout, such as $510.
		bonus.tmproPrefab = MainScene.Node("Cash", null, false);
		bonus.tmproPrefab.AddComponent<TextMeshPro>();
		bonus.coinPrefab = MainScene.Node("CoinFx", null, false);
		// With a wait of 0.5 the delays are 0.5 and 1.2 s, the figures behind the 13 to 20 rolls
		// expected in 30 s.
		bonus.delayTimeCoin = new[] { wait, wait + 0.7f };
		bonus.timeCoin = new[] { wait };
		bonus.timeMoveCoin = wait;
		bonus.gameObject.SetActive(true);
		return bonus;
	}

	/// <summary>
	/// The daily chips of six slots paying 1..6, and the free reward of 5 chips every 10 s.
	/// </summary>
	static (DailyRewardScript, RewardManager) Rewards()
	{
		DailyRewardScript daily = Script<DailyRewardScript>("DailyRewardManager");
		GameObject d = daily.gameObject;
		daily.dailyRewardbtn = MainScene.Node("Btn", d);
		daily.dailyRewardbtnPort = MainScene.Node("BtnPort", d);
		daily.rewardText = MainScene.Nodes("Text", d, 6).Select(o => o.AddComponent<TextMeshProUGUI>()).ToArray();
		daily.rewardTextPort = MainScene.Nodes("TextPort", d, 6).Select(o => o.AddComponent<TextMeshProUGUI>()).ToArray();
		daily.coverReward = MainScene.Nodes("Cover", d, 6);
		daily.coverRewardPort = MainScene.Nodes("CoverPort", d, 6);
		// Slot i pays i plus one chips, so two daily claims give 1 + 2.
		daily.rewardNum = new[] { 1, 2, 3, 4, 5, 6 };
		d.SetActive(true);
		RewardManager free = Script<RewardManager>("RewardManager");
		// Ten plain nodes handed out by index to the reward's buttons and popups.
		GameObject[] o = MainScene.Nodes("Part", free.gameObject, 10);
		free.shoprewardLand = o[0];
		free.shoprewardPort = o[1];
		free.shoprewardLandDis = o[2];
		free.shoprewardPortDis = o[3];
		free.rewardPopup = o[4];
		free.rewardPopupClaim = o[5];
		free.rewardPopupPort = o[6];
		free.rewardPopupClaimPort = o[7];
		free.rewardbtn = o[8];
		free.rewardbtnPort = o[9];
		// All four texts are one node, so a check sees whichever text the reward wrote last.
		free.rewardText = free.rewardTextClaim = free.rewardTextPort = free.rewardTextClaimPort = MainScene.Text("Text", free.gameObject);
		free.rewardName = new[] { "Chips" };
		free.rewardNum = new[] { 5 };
		free.rewardTime = 10;
		free.gameObject.SetActive(true);
		return (daily, free);
	}

	static LaunchTimeManager Launch()
	{
		LaunchTimeManager launch = Script<LaunchTimeManager>("LaunchTimeManager");
		launch.launchPopup = new[] { MainScene.Node("Popup", launch.gameObject) };
		// The popup writes its ads-left message at this path.
		MainScene.Text("LookingToLunch/MessageText", launch.launchPopup[0]);
		launch.launchbtnMain = MainScene.Nodes("LaunchBtn", launch.gameObject, 2);
		launch.gameObject.SetActive(true);
		// One frame so the manager's start-up check sets the buttons before the test reads them.
		EngineHost.Step();
		return launch;
	}

	static GameObject[] Steps(string name, GameObject parent)
	{
		// Each step gets two Part children before Message, so GetChild(2) is the message.
		GameObject[] steps = MainScene.Nodes(name, parent, 2);
		foreach (GameObject step in steps)
		{
			MainScene.Nodes("Part", step, 2);
			MainScene.Text("Message", step);
		}
		return steps;
	}

	/// <summary>
	/// The wheel with its tutorial: slice 0 a x2 multiplier for 60 s, 1 ten chips, 2 three hours
	/// of time warp.
	/// </summary>
	SpinHandler Wheel()
	{
		tutorial = Script<SpinnerTutorial>("SpinnerTutorial");
		tutorial.TutorialPanels = new[] { MainScene.Node("Panel", tutorial.gameObject) };
		tutorial.TutorialObj = Steps("Step", tutorial.gameObject);
		tutorial.TutorialObjPort = Steps("StepPort", tutorial.gameObject);
		tutorial.tutorialMessage = new[] { "Spin!", "Tap to spin" };
		tutorial.tutorialActive = new List<bool> { false, false };
		tutorial.gameObject.SetActive(true);
		SpinHandler spin = Script<SpinHandler>("SpinHandler");
		// Child order matters: ExitBtn, DefaultPanel, three Parts, Spin, then Result as the
		// seventh child, which the chips test reaches with GetChild(6).
		GameObject panel = MainScene.Node("Wheel", spin.gameObject);
		MainScene.Node("ExitBtn", panel).AddComponent<Button>();
		MainScene.Text("DefaultPanel/Time-x/Time", panel);
		MainScene.Text("DefaultPanel/Time-x/Multiplier", panel);
		MainScene.Nodes("Part", panel, 3);
		MainScene.Node("Spin", panel);
		GameObject result = MainScene.Node("Result", panel);
		MainScene.Node("okaybtn", result).AddComponent<Button>();
		MainScene.Node("RewardIcon", result).AddComponent<Image>();
		MainScene.Text("RewardText", result);
		spin.SpinWheelPanel = new[] { panel };
		spin.wheelObj = new GameObject[0];
		spin.freespinBtn = new[] { MainScene.Text("SpinBtn", spin.gameObject).gameObject };
		// These arrays are read by the slice index sent in OnSpinnerGiveReward.
		spin.Rewards = new[] { "Multiplier", "Chips", "TimeWarp" };
		spin.giveRewards = new double[] { 2, 10, 3 };
		spin.givetimeEvent = new float[] { 60, 0, 0 };
		spin.rewardIcons = new[] { new Sprite(), new Sprite(), new Sprite() };
		Deal();
		spin.gameObject.SetActive(true);
		return spin;
	}

	StartPackScript Pack(MainScene scene)
	{
		StartPackScript pack = Script<StartPackScript>("StarterPack");
		pack.mainMoney = scene.money;
		pack.PackPopup = MainScene.Nodes("Popup", pack.gameObject, 2);
		pack.starterPackBtns = MainScene.Nodes("PackBtn", pack.gameObject, 2);
		pack.MoneyStrings = new[] { MainScene.Text("Price", pack.gameObject).gameObject };
		pack.TimerString = new[] { MainScene.Text("Timer", pack.gameObject).gameObject };
		pack.TimerStringBtn = new[] { MainScene.Text("BtnTimer", pack.gameObject).gameObject };
		// 100 s of countdown: 9.5 s in, the button shows 00:01:30, and past 100 s the pack
		// retires.
		pack.timeEvent = 100;
		Deal();
		pack.gameObject.SetActive(true);
		return pack;
	}

	[Fact]
	public void CoinsRollOnceFiveLeadingBusinessesReach25AndOneTapPaysHalfTwoTaps85Percent()
	{
		// B6 stays at level 0, so the run of bought businesses ends at B5.
		MainScene scene = Economy(7);
		for (int i = 0; i < 6; i++)
		{
			Buy(scene, i, 25);
		}
		BonusController bonus = Bonus(scene);
		EngineHost.Run(3.3f);
		Assert.True(bonus.BottomBunos[0].activeSelf);

		// The price of B5, the last business bought, is 600.
		double money = scene.money.totalMoney;
		bonus.OnBonusCoins(bonus.BottomBunos[0]);
		EngineHost.Run(0.4f);
		// One tap pays half of 600.
		Assert.Equal(money + 300, scene.money.totalMoney);
		// Further taps in one run pay 510 in all, 85 percent of 600, and the floating text shows
		// that sum.
		bonus.OnBonusCoins(bonus.BottomBunos[0]);
		bonus.OnBonusCoins(bonus.BottomBunos[0]);
		bonus.OnBonusCoins(bonus.BottomBunos[0]);
		EngineHost.Run(0.4f);
		Assert.Equal(money + 300 + 510, scene.money.totalMoney);
		Assert.Equal("$510", bonus.tmproPrefab.GetComponent<TextMeshPro>().text);
	}

	[Fact]
	public void ABusinessBelow25InTheLeadingRunKeepsTheCoinsAway()
	{
		MainScene scene = Economy(6);
		for (int i = 0; i < 6; i++)
		{
			// B1 one level short of 25 breaks the run, so no roll comes in 10 s.
			Buy(scene, i, i == 1 ? 24 : 25);
		}
		Func<int> rolls = Count("PopButton", 5);
		Bonus(scene);
		EngineHost.Run(10f);
		Assert.Equal(0, rolls());
	}

	[Fact]
	public void EachRollWaitsOnceSoTheRollsDoNotMultiply()
	{
		MainScene scene = Economy(5);
		for (int i = 0; i < 5; i++)
		{
			Buy(scene, i, 25);
		}
		Func<int> rolls = Count("PopButton", 5);
		BonusController bonus = Bonus(scene, 0.5f);
		EngineHost.Run(30f);
		// A roll is a wait of 0.5 or 1.2 s, a countdown and the coins' run of 0.5 s each.
		Assert.InRange(rolls(), 13, 20);

		// With every business active the last one, B4 at 500, sets the payout.
		double money = scene.money.totalMoney;
		bonus.OnBonusCoins(bonus.BottomBunos[0]);
		EngineHost.Run(0.4f);
		Assert.Equal(money + 250, scene.money.totalMoney);
	}

	[Fact]
	public void TheDailyChipsComeADayAfterTheLastClaimAndArePaidBySlot()
	{
		// Stamps are saved with the invariant culture, so the en-US and de-DE runs read the same
		// claim.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		MainScene scene = Economy(1);
		(DailyRewardScript daily, _) = Rewards();
		Assert.False(daily.dailyRewardbtn.activeSelf);
		Assert.Equal("2 Chips", daily.rewardTextPort[1].text);
		for (int day = 0; day < 2; day++)
		{
			Relaunch();
			// Each pass moves the last claim 25 hours back; slot day is uncovered, the next one
			// still covered, and collecting pays slot day: 1 chip, then 2.
			Back("PlayDate", 25);
			scene = Economy(1);
			(daily, _) = Rewards();
			Assert.True(daily.dailyRewardbtn.activeSelf);
			Assert.False(daily.coverReward[day].activeSelf);
			Assert.True(daily.coverReward[day + 1].activeSelf);
			daily.OnCollectReward();
			Assert.False(daily.dailyRewardbtnPort.activeSelf);
		}
		Assert.Equal(1 + 2, scene.money.TotalGold);

		// The claim reads the same after the device's language changed.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Relaunch();
		Economy(1);
		Assert.False(Rewards().Item1.dailyRewardbtn.activeSelf);
	}

	[Fact]
	public void TheStreakStartsAgainAfterAMissedDayOrTheSixthClaim()
	{
		ES2.Save(3, "numReward");
		// 50 hours back misses a day, so the streak restarts at slot 0 despite numReward 3 and
		// pays 1.
		Back("PlayDate", 50);
		MainScene scene = Economy(1);
		(DailyRewardScript daily, _) = Rewards();
		Assert.False(daily.coverReward[0].activeSelf);
		Assert.True(daily.coverReward[3].activeSelf);
		daily.OnCollectReward();
		Assert.Equal(1, scene.money.TotalGold);

		Relaunch();
		// The sixth slot claimed a day later pays 6, and numReward goes back to 0.
		ES2.Save(5, "numReward");
		Back("PlayDate", 25);
		scene = Economy(1);
		Rewards().Item1.OnCollectReward();
		Assert.Equal(1 + 6, scene.money.TotalGold);
		Assert.Equal(0, ES2.Load<int>("numReward"));
	}

	[Fact]
	public void AResumeChecksTheDayAgain()
	{
		Economy(1);
		(DailyRewardScript daily, _) = Rewards();
		EngineHost.Pause(true);
		// 23 hours is under a day, so the resume leaves the button hidden; 25 hours shows it.
		Back("PlayDate", 23);
		EngineHost.Pause(false);
		Assert.False(daily.dailyRewardbtn.activeSelf);
		EngineHost.Pause(true);
		Back("PlayDate", 25);
		EngineHost.Pause(false);
		Assert.True(daily.dailyRewardbtn.activeSelf);
	}

	[Fact]
	public void FiveLaunchAdsADayEachCutTheLaunchTime()
	{
		ES2.Save(3600f, "OpenResort");
		LaunchTimeManager launch = Launch();
		// Each ad is expected to send OnReduceTimeLaunch with 10800f.
		Func<int> cuts = Count("OnReduceTimeLaunch", 10800f);
		Assert.True(launch.launchbtnMain[0].activeSelf);
		MessageDispatcher.SendMessage(this, "OnLaunchAds", 0, 0);
		// After one ad the popup counts 4 left of the day's 5.
		launch.OnShowLaunchPopup();
		Assert.Equal("You have 4 more ads you can watch today!", Text(launch.launchPopup[0]));
		for (int i = 0; i < 4; i++)
		{
			MessageDispatcher.SendMessage(this, "OnLaunchAds", 0, 0);
		}
		Assert.Equal(5, cuts());
		// Five ads use up the day, so the button hides and stays hidden after a relaunch.
		Assert.False(launch.launchbtnMain[1].activeSelf);
		Relaunch();
		Assert.False(Launch().launchbtnMain[0].activeSelf);
	}

	[Theory]
	[InlineData(60f, null, true)]
	[InlineData(0f, 60f, true)]
	[InlineData(0f, null, false)]
	[InlineData(null, 60f, true)]
	[InlineData(null, 0f, false)]
	[InlineData(null, null, false)]
	public void TheAdButtonShowsOnlyWhileALaunchTimerRuns(float? resort, float? oldSchool, bool shown)
	{
		// Only the given timers are saved; the button shows when either OpenResort or
		// OpenOldSchool is above 0.
		if (resort.HasValue)
		{
			ES2.Save(resort.Value, "OpenResort");
		}
		if (oldSchool.HasValue)
		{
			ES2.Save(oldSchool.Value, "OpenOldSchool");
		}
		Assert.Equal(shown, Launch().launchbtnMain[0].activeSelf);
	}

	[Fact]
	public void TheAdsComeBackADayLaterOrOnRequestAndStaySaved()
	{
		ES2.Save(3600f, "OpenResort");
		ES2.Save(0, "LaunchTimeAds");
		// A stamp 25 hours old brings the day's ads back even with 0 left, and the refill is
		// saved, so a relaunch still shows the button.
		Back("Launchbutton", 25);
		Assert.True(Launch().launchbtnMain[0].activeSelf);
		Relaunch();
		Assert.True(Launch().launchbtnMain[0].activeSelf);

		ES2.Save(0, "LaunchTimeAds");
		Relaunch();
		LaunchTimeManager launch = Launch();
		Assert.False(launch.launchbtnMain[0].activeSelf);
		// With a fresh stamp and 0 ads the button hides until OnCheckCount refills the count to 5.
		MessageDispatcher.SendMessage(this, "OnCheckCount", 0, 0);
		Assert.True(launch.launchbtnMain[0].activeSelf);
		Assert.Equal(5, ES2.Load<int>("LaunchTimeAds"));

		// A pause late yesterday, less than a day ago, still brings today's ads on the resume.
		ES2.Save(0, "LaunchTimeAds");
		Relaunch();
		launch = Launch();
		EngineHost.Pause(true);
		// Hours since midnight plus 0.01 puts the stamp just before midnight, yesterday but under
		// a day ago.
		Back("Launchbutton", DateTime.Now.TimeOfDay.TotalHours + 0.01);
		EngineHost.Pause(false);
		Assert.True(launch.launchbtnMain[0].activeSelf);
	}

	[Fact]
	public void AFreeRewardIsReadyAfterItsTimeAndPaysItsChips()
	{
		Economy(1);
		(_, RewardManager free) = Rewards();
		// On the first launch the reward is not ready after 1.6 s and the disabled shop part
		// shows.
		EngineHost.Run(1.6f);
		Assert.False(free.rewardbtn.activeSelf);
		Assert.True(free.shoprewardLandDis.activeSelf);

		Relaunch();
		MainScene scene = Economy(1);
		(_, free) = Rewards();
		EngineHost.Run(1.6f);
		Assert.True(free.rewardbtnPort.activeSelf);
		Assert.True(free.shoprewardLand.activeSelf);
		// Starting shows 5 Chips; OnShowReward then opens the claim popup, and closing that popup
		// pays.
		free.OnStartRewardTime();
		Assert.True(free.rewardPopup.activeSelf);
		Assert.Equal("5 Chips", free.rewardText.text);
		free.OncloseRewardPopup();
		MessageDispatcher.SendMessage(this, "OnShowReward", 0, 0);
		Assert.True(free.rewardPopupClaim.activeSelf);
		free.OnCloseClaimReward();
		Assert.Equal(5, scene.money.TotalGold);
		Assert.False(free.rewardbtn.activeSelf);
		// The next reward comes 10 s after the claim: hidden at 9.9 s, ready at 10.1 s.
		EngineHost.Run(9.9f);
		Assert.False(free.rewardbtn.activeSelf);
		EngineHost.Run(0.2f);
		Assert.True(free.rewardbtn.activeSelf);
		Assert.True(free.hasReward && free.shoprewardPort.activeSelf);
	}

	[Fact]
	public void TimeAwayCountsTowardTheFreeReward()
	{
		Economy(1);
		(_, RewardManager free) = Rewards();
		// 100 s, so 60 s away is not enough but a further 50 is.
		free.rewardTime = 100;
		EngineHost.Run(1.6f);
		free.OncloseRewardPopup();
		Relaunch();
		Away(60);
		Economy(1);
		(_, free) = Rewards();
		EngineHost.Run(1.6f);
		Assert.False(free.rewardbtn.activeSelf);
		// About 40 s were left at the quit.
		Relaunch();
		Away(50);
		Economy(1);
		(_, free) = Rewards();
		EngineHost.Run(1.6f);
		Assert.True(free.rewardbtn.activeSelf);
	}

	[Fact]
	public void ATimeWarpRewardPaysHoursOfManagedEarnings()
	{
		MainScene scene = Economy(1);
		Shop(scene);
		Buy(scene, 0, 1);
		Hire(scene);
		(_, RewardManager free) = Rewards();
		free.rewardName = new[] { "TimeWarp" };
		free.rewardNum = new[] { 2 };
		// Hours of time warp pay B0's managed 10 a second: 2 times 3600 times 10.
		free.OnStartRewardTime();
		Assert.Equal("2 TimeWarp", free.rewardTextClaim.text);
		double money = scene.money.totalMoney;
		free.OnCloseClaimReward();
		Assert.Equal(money + 2 * 3600 * 10, scene.money.totalMoney, 4);
	}

	[Fact]
	public void TheDailyAndTheFreeRewardButtonsTakeTurns()
	{
		ES2.Save(true, "hasReward");
		ES2.Save(0f, "rewardtimeleft");
		ES2.Save(0, "numReward");
		Back("PlayDate", 25);
		Economy(1);
		(DailyRewardScript daily, RewardManager free) = Rewards();
		EngineHost.Run(1.6f);
		Assert.True(free.hasReward);
		// With both ready, the free button waits until the daily reward is collected.
		Assert.False(free.rewardbtn.activeSelf);
		daily.OnCollectReward();
		Assert.True(free.rewardbtn.activeSelf);
	}

	[Fact]
	public void TheWheelOpensAfterFourBusinessesInTheResortAndItsMultiplierRunsOut()
	{
		// The wheel unlocks in Resort once four businesses are bought.
		EngineHost.Reset("Resort");
		MainScene scene = Economy(4);
		for (int i = 0; i < 4; i++)
		{
			Buy(scene, i, 1);
		}
		SpinHandler spin = Wheel();
		EngineHost.Run(0.6f);
		Assert.True(spin.freespinBtn[0].activeSelf);
		Assert.Equal("Spin!", Text(tutorial.TutorialObj[0].transform.GetChild(2).gameObject));
		spin.OnShowSpinner();
		Assert.True(spin.SpinWheelPanel[0].activeSelf);
		// Opening the wheel hides tutorial step 0 and shows port step 1.
		Assert.False(tutorial.TutorialObj[0].activeSelf);
		Assert.True(tutorial.TutorialObjPort[1].activeSelf);

		MessageDispatcher.SendMessage(this, "OnSpinnerGiveReward", 0, 0);
		// Slice 0 doubles B0's 10 to 20.
		Assert.Equal(20, scene.generators[0].earningsPerCycle);
		Assert.Equal("x2", Text(spin.SpinWheelPanel[0].transform.Find("DefaultPanel/Time-x/Multiplier").gameObject));
		spin.SpinWheelPanel[0].transform.Find("ExitBtn").GetComponent<Button>().onClick.Invoke();
		Assert.False(spin.SpinWheelPanel[0].activeSelf);
		EngineHost.Run(29.5f);
		// 29.5 s into 60 shows 30 s left; past 60 the deal is set, and 1.1 s later B0 earns 10
		// again.
		Assert.Equal("00:00:30", Text(spin.freespinBtn[0]));
		EngineHost.Run(31f);
		Assert.Equal(Weekend, deal.activeSelf);
		EngineHost.Run(1.1f);
		Assert.Equal(10, scene.generators[0].earningsPerCycle);
	}

	[Fact]
	public void TheWheelStaysLockedBelowFourBusinessesOrOutsideTheResortAndBanker()
	{
		// Banker with three businesses keeps it locked, and a fourth plus a recheck unlocks it;
		// Relaunch goes to MainScene, where it stays locked.
		EngineHost.Reset("Banker");
		MainScene scene = Economy(4);
		for (int i = 0; i < 3; i++)
		{
			Buy(scene, i, 1);
		}
		SpinHandler spin = Wheel();
		Assert.False(spin.freespinBtn[0].activeSelf);
		Buy(scene, 3, 1);
		spin.OnCheckingIfCanActive();
		Assert.True(spin.freespinBtn[0].activeSelf);

		Relaunch();
		Economy(4);
		Assert.False(Wheel().freespinBtn[0].activeSelf);
	}

	[Fact]
	public void ChipsAndTimeWarpFromTheWheelShowTheirResultAndArePaid()
	{
		MainScene scene = Economy(1);
		Shop(scene);
		Buy(scene, 0, 1);
		Hire(scene);
		SpinHandler spin = Wheel();
		Transform result = spin.SpinWheelPanel[0].transform.GetChild(6);
		// Slice 1 pays 10 chips; slice 2 pays three hours of B0's managed 10 a second, 108000.
		MessageDispatcher.SendMessage(this, "OnSpinnerGiveReward", 1, 0);
		Assert.Equal("10 Chips", Text(result.gameObject));
		Assert.Equal(10, scene.money.TotalGold);
		double money = scene.money.totalMoney;
		MessageDispatcher.SendMessage(this, "OnSpinnerGiveReward", 2, 0);
		Assert.Equal("3 Hours Time-Warp", Text(result.gameObject));
		Assert.Equal(money + 3 * 3600 * 10, scene.money.totalMoney, 4);
		Assert.True(result.gameObject.activeSelf);
		// The result panel stays open until okaybtn is pressed.
		result.Find("okaybtn").GetComponent<Button>().onClick.Invoke();
		Assert.False(result.gameObject.activeSelf);
	}

	[Fact]
	public void TheMultiplierCountdownGoesOnAfterARelaunchAndEndsWhileAway()
	{
		EngineHost.Reset("Resort");
		Buy(Economy(1), 0, 1);
		Wheel();
		MessageDispatcher.SendMessage(this, "OnSpinnerGiveReward", 0, 0);
		Relaunch("Resort");
		// 19.5 s away leaves 40.5 of the 60 s, shown as 00:00:40 with the multiplier still on.
		Away(19.5);
		MainScene scene = Economy(1);
		SpinHandler spin = Wheel();
		Assert.Equal("00:00:40", Text(spin.SpinWheelPanel[0].transform.Find("DefaultPanel/Time-x/Time").gameObject));
		Assert.Equal(20, scene.generators[0].earningsPerCycle);

		Relaunch("Resort");
		// 60 s away outlasts the rest, so B0 is back to 10 after the first frames.
		Away(60);
		scene = Economy(1);
		Wheel();
		EngineHost.Run(1.1f);
		Assert.Equal(10, scene.generators[0].earningsPerCycle);
	}

	[Fact]
	public void TheSpinnerTutorialShowsStepZeroOnceTheExplorationTutorialIsDone()
	{
		// The last flag marks the exploration tutorial done, which lets step 0 of the spinner
		// tutorial show; closing it is saved, so after a relaunch step 0 stays hidden.
		ES2.Save(new List<bool> { false, false, false, true }, "ExplorationTutorial");
		Economy(1);
		Wheel();
		Assert.True(tutorial.TutorialObj[0].activeSelf);
		Assert.True(tutorial.TutorialPanels[0].activeSelf);
		MessageDispatcher.SendMessage(this, "SpinnerTutorialClose", 0, 0);
		Relaunch();
		Economy(1);
		Wheel();
		Assert.False(tutorial.TutorialObj[0].activeSelf);
	}

	[Fact]
	public void TheStarterPackShowsAfterStep13CountsDownAndRetiresForGood()
	{
		MainScene scene = Economy(1);
		StartPackScript pack = Pack(scene);
		// Before tutorial step 13 closes, the pack stays hidden.
		pack.OnShowStarterPackFromUpgrade();
		Assert.False(pack.starterPackBtns[0].activeSelf);
		MessageDispatcher.SendMessage(this, "OnCloseTutorial", 13, 0);
		pack.OnShowStarterPackFromUpgrade();
		Assert.True(pack.starterPackBtns[1].activeSelf);
		EngineHost.Run(9.5f);
		Assert.Equal("00:01:30", Text(pack.TimerStringBtn[0]));
		// 91 s more passes the 100 s, so the pack retires and stays retired after a relaunch.
		EngineHost.Run(91f);
		Assert.False(pack.starterPackBtns[0].activeSelf);
		Assert.Equal(Weekend, deal.activeSelf);

		Relaunch();
		pack = Pack(Economy(1));
		pack.OnShowStarterPackFromUpgrade();
		EngineHost.Step();
		Assert.False(pack.starterPackBtns[0].activeSelf);
		Assert.Equal(Weekend, deal.activeSelf);
	}

	[Fact]
	public void ABoughtStarterPackPaysABillionAndRetiresAndShowsTheStorePrice()
	{
		MainScene scene = Economy(1);
		MessageDispatcher.SendMessage(this, "OnCloseTutorial", 13, 0);
		StartPackScript pack = Pack(scene);
		pack.OnShowStarterPackFromUpgrade();
		double money = scene.money.totalMoney;
		// Buying pays 1e9 on the next frame and retires the pack.
		MessageDispatcher.SendMessage(this, "OnSuccessBuyStarterPack", 0, 0);
		EngineHost.Step();
		Assert.Equal(money + 1e9, scene.money.totalMoney);
		Assert.False(pack.starterPackBtns[0].activeSelf);

		// The store script sits on the GameTimer object; its price string at index 7 is the one
		// the pack is expected to show within 4.1 s once LoadMoneyCurrency is set.
		IAP_Script store = GameObject.Find("GameTimer").GetComponent<IAP_Script>();
		store.StringtempCurrency = new[] { "", "", "", "", "", "", "", "$4.99" };
		store.LoadMoneyCurrency = true;
		EngineHost.Run(4.1f);
		Assert.Equal("$4.99", Text(pack.MoneyStrings[0]));
	}

	[Fact]
	public void TimeSpentPausedCountsTowardTheStarterPack()
	{
		MainScene scene = Economy(1);
		MessageDispatcher.SendMessage(this, "OnCloseTutorial", 13, 0);
		StartPackScript pack = Pack(scene);
		pack.OnShowStarterPackFromUpgrade();
		EngineHost.Pause(true);
		// Time spent paused counts: 100 less 59.5 leaves 40.5, shown as 00:00:40, and 50 s more
		// ends the offer.
		Away(59.5);
		EngineHost.Pause(false);
		EngineHost.Step();
		Assert.Equal("00:00:40", Text(pack.TimerString[0]));
		EngineHost.Pause(true);
		Away(50);
		EngineHost.Pause(false);
		EngineHost.Step();
		Assert.False(pack.starterPackBtns[0].activeSelf);
	}
}
