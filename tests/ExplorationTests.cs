/*
 * Tests three timed systems on a scene where Lemon sits at level 5, usually with a manager earning
 * 50 a second. The first is the exploration multiplier, started by the
 * OnStartMultiplierExploration message and shown on one button's Label. The others are
 * ExplorationScriptNew's missions and ExplorationScript's older missions. Both mission scripts
 * drive the popups built by Popups: a card's StartBtn starts a mission, and the Active card's
 * StartBtn boosts it, then collects once time is up. Time away is simulated with Away on a saved
 * key before a resume, an enable or a Relaunch, after which Economy and the mission builder must
 * run again.
 */
using System;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The exploration multiplier timer, the exploration missions (ExplorationScriptNew) and the
/// older missions (ExplorationScript).
/// </summary>
public class ExplorationTests : GameTest
{
	MainScene scene;
	GameObject label, panel, warning, reward;

	/// <summary>
	/// The main scene with Lemon at level 5 (and its manager: 50 a second), the ad network and
	/// the exploration multiplier's label on one button.
	/// </summary>
	void Economy(bool manager = true)
	{
		scene = MainScene.Build(1000, Lemon);
		EngineHost.Step();
		// Starts from the current level, so a rebuilt scene that already holds saved levels buys
		// only what is still needed to reach 5.
		for (int i = scene.generators[0].levelItem; i < 5; i++)
		{
			scene.gameManager.OnUpgradeProfit("Lemon");
		}
		if (manager)
		{
			scene.gameManager.OnBuyManager("Lemon");
		}
		// The ad manager is added under the Managers object the scene provides.
		MainScene.Node("AdManager", GameObject.Find("Managers")).AddComponent<AdManagerScript>();
		ExplorationMultiplierTimeHandler timer = Script<ExplorationMultiplierTimeHandler>("ExplorationMultiplier");
		GameObject button = MainScene.Node("MultiplierBtn");
		// label is the Label node the timer shows and hides; its MultiplierText and Timer children
		// carry the values.
		label = MainScene.Text("Label/MultiplierText", button).transform.parent.gameObject;
		MainScene.Text("Label/Timer", button);
		timer.btnMultiplier = new[] { button };
		timer.gameObject.SetActive(true);
	}

	static TextMeshProUGUI Text(GameObject o, string path) => o.transform.Find(path).GetComponent<TextMeshProUGUI>();

	static void Tap(GameObject o, string path) => o.transform.Find(path).GetComponent<Button>().onClick.Invoke();

	/// <summary>
	/// Builds one mission card: a header with an image, a title set to the card's name and a time
	/// text, and a body with a start button and a boost text.
	/// </summary>
	static void Card(GameObject parent, string path)
	{
		GameObject card = MainScene.Node(path, parent);
		MainScene.Node("Header", card).AddComponent<Image>();
		MainScene.Text("Header/Title", card).text = card.name;
		MainScene.Text("Header/BgTime/Text01", card);
		MainScene.Text("Body/Bottom/StartBtn", card).gameObject.AddComponent<Button>();
		MainScene.Text("Body/Bottom/BoostTime", card);
	}

	/// <summary>
	/// The popups both mission scripts drive: the panel (children by position: 2 start, 3 the
	/// running mission, 4 the cards) and the boost warning.
	/// </summary>
	void Popups(params string[] cards)
	{
		// The order of these calls sets the child positions, so a child added before List would
		// shift the positions the scripts read.
		panel = MainScene.Node("Exploration");
		MainScene.Node("ExitBtn", panel).AddComponent<Button>();
		MainScene.Node("Bg", panel);
		MainScene.Node("Start/StartBtn", panel).AddComponent<Button>();
		Card(panel, "Active");
		foreach (string card in cards)
		{
			Card(panel, "List/Expedition/Scroll/ItemContainer/" + card);
		}
		warning = MainScene.Node("Warning");
		MainScene.Text("NoBoost/OkBtn", warning).gameObject.AddComponent<Button>();
		MainScene.Text("NoBoost/Title", warning);
		MainScene.Text("NoBoost/Message", warning);
	}


	/// <summary>
	/// The data is seconds, then multiplier.
	/// </summary>
	static void StartMultiplier(double seconds, double multiplier) =>
		MessageDispatcher.SendMessage(null, "OnStartMultiplierExploration", new[] { seconds, multiplier }, 0);

	// The exploration multiplier timer

	[Fact]
	public void AStartedMultiplierShowsItsCountdownAndMultipliesEarningsUntilItEnds()
	{
		Economy();
		Assert.False(label.activeSelf);
		StartMultiplier(60, 3);
		Assert.True(label.activeSelf);
		Assert.Equal("x3", Text(label, "MultiplierText").text);

		EngineHost.Run(0.5f);
		// After 0.5 s, 59 whole seconds remain; earnings are 50 × 3 = 150, paid again one second
		// later.
		Assert.Equal("00:00:59", Text(label, "Timer").text);
		Assert.Equal(150, scene.generators[0].earningsPerCycle);
		double money = scene.money.totalMoney;
		EngineHost.Run(1f);
		Assert.Equal(money + 150, scene.money.totalMoney, 4);

		EngineHost.Run(60f);
		Assert.Equal(50, scene.generators[0].earningsPerCycle);
		// When the timer ends, earnings fall back to 50, the saved multiplier is cleared to 0 and
		// the label hides.
		Assert.Equal(0, ES2.Load<double>("ExplorerMultiplier"));
		Assert.False(label.activeSelf);
	}

	[Fact]
	public void ARelaunchSubtractsTheTimeAwayAndEndsAMultiplierThatRanOut()
	{
		Economy();
		StartMultiplier(600, 2);
		EngineHost.Run(0.5f);
		Relaunch();
		// 600 s less 0.5 s run, 200 s away and 0.4 s more leaves 399 whole seconds, 06:39; x2
		// gives 100.
		Away("ExplorerMultiplierTimeLeftOffline", 200);
		Economy();
		EngineHost.Run(0.4f);
		Assert.Equal("00:06:39", Text(label, "Timer").text);
		Assert.Equal(100, scene.generators[0].earningsPerCycle);

		Relaunch();
		// 700 s away outlasts what was left, so the rebuilt timer is over and earnings are 50.
		Away("ExplorerMultiplierTimeLeftOffline", 700);
		Economy();
		EngineHost.Run(0.5f);
		Assert.False(label.activeSelf);
		Assert.Equal(50, scene.generators[0].earningsPerCycle);
	}

	[Fact]
	public void AResumeAfterAPauseOrADisableSubtractsTheTimeAway()
	{
		Economy();
		StartMultiplier(600, 2);
		EngineHost.Pause(true);
		// A pause with 100 s away leaves 499 whole seconds, 08:19; another 100 s across a disable
		// and enable leaves 399, 06:39.
		Away("ExplorerMultiplierTimeLeftOffline", 100);
		EngineHost.Pause(false);
		EngineHost.Step();
		Assert.Equal("00:08:19", Text(label, "Timer").text);

		GameObject timer = GameObject.Find("ExplorationMultiplier");
		timer.SetActive(false);
		Away("ExplorerMultiplierTimeLeftOffline", 100);
		timer.SetActive(true);
		EngineHost.Step();
		Assert.Equal("00:06:39", Text(label, "Timer").text);
	}

	// The exploration missions

	static bool RareDay => DateTime.Now.DayOfWeek == DayOfWeek.Wednesday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday;

	/// <summary>
	/// The cards container; its first child is the rare card.
	/// </summary>
	GameObject Cards => panel.transform.Find("List/Expedition/Scroll/ItemContainer").gameObject;

	/// <summary>
	/// The missions, with their reward popup: rare of 5 s, commons of 1, 2 and 3 hours; chips
	/// rolled from 19 and 9 up.
	/// </summary>
	ExplorationScriptNew Missions()
	{
		ExplorationScriptNew missions = Script<ExplorationScriptNew>("ExplorationNew");
		missions.gameObject.AddComponent<AudioSource>();
		Popups("Rare", "Common0", "Common1", "Common2");
		reward = MainScene.Node("Reward");
		MainScene.Node("bg", reward).AddComponent<Button>();
		MainScene.Node("bg/Icon/Icon", reward).AddComponent<Image>();
		MainScene.Text("bg/Icon/Icon/Text", reward);
		MainScene.Text("bg/Footer/Text", reward);
		missions.generatorsObj = scene.generators;
		missions.explorationPanel = new[] { panel };
		missions.explorationBoostWarning = new[] { warning };
		missions.RewardPpopup = new[] { reward };
		missions.btnMultiplier = new[] { MainScene.Node("ExplorationBtn") };
		missions.IconReward = new[] { new Sprite(), new Sprite(), new Sprite() };
		// The rare mission runs 5 s; the commons run 1, 2 and 3 hours.
		missions.RareTimeExplore = 5;
		missions.RareChipsReward = 19;
		missions.RareMultiplierReward = 2;
		missions.RareTimeWarpReward = 1;
		// Multiplier durations in seconds: 7200 is shown as 2hrs and 3600 as 1hr.
		missions.RareTimeMultiplierReward = 7200;
		missions.CommontimeExplore = new float[] { 3600, 7200, 10800 };
		missions.CommonChipsReward = new double[] { 9, 9, 9 };
		missions.CommonMultiplierReward = new double[] { 2, 2, 2 };
		// Common time warp in hours: 2 hours pays 2 × 3600 × 50.
		missions.CommonTimeWarpReward = new[] { 2, 2, 2 };
		missions.CommonTimeMultiplierReward = new float[] { 3600, 3600, 3600 };
		missions.gameObject.SetActive(true);
		return missions;
	}

	/// <summary>
	/// The Active card's button boosts a running mission and collects a finished one.
	/// </summary>
	void Boost() => Tap(panel, "Active/Body/Bottom/StartBtn");

	[Fact]
	public void ABoostedCommonMissionPaysChipsThenShowsTheRewardsAndPaysHoursOfTimeWarpAndTheMultiplier()
	{
		Economy();
		ExplorationScriptNew missions = Missions();
		missions.OnShowExplorationPopup();
		// Start opens the card list, and Common0 starts the one-hour mission.
		Tap(panel, "Start/StartBtn");
		Tap(Cards, "Common0/Body/Bottom/StartBtn");
		EngineHost.Step();
		Assert.Equal("Common Mission", Text(panel, "Active/Header/Title").text);
		Assert.Equal("00:59:59", Text(panel, "Active/Header/BgTime/Text01").text);

		// A boost cuts 30 minutes, from 00:59:59 to 00:29:59, leaving one of two boosts.
		Boost();
		EngineHost.Step();
		Assert.Equal("00:29:59", Text(panel, "Active/Header/BgTime/Text01").text);
		Assert.Equal("Get your boost and finish faster!!\n You have 1 boost available", Text(panel, "Active/Body/Bottom/BoostTime").text);
		// The second boost ends the one-hour mission, so the button reads Collect.
		Boost();
		EngineHost.Step();
		Assert.Equal("Collect", Text(panel, "Active/Body/Bottom/StartBtn").text);

		// Collecting pays 9 chips and opens the reward popup; each tap on bg moves on, first to
		// the multiplier, then to the time warp.
		Boost();
		Assert.Equal(9, scene.money.TotalGold);
		Assert.True(reward.activeSelf);
		Assert.Equal("9 Chips", Text(reward, "bg/Footer/Text").text);
		Tap(reward, "bg");
		Assert.Equal("x2 in 1hr", Text(reward, "bg/Footer/Text").text);
		Tap(reward, "bg");
		Assert.Equal("2 hrs Time-Warp", Text(reward, "bg/Footer/Text").text);
		double money = scene.money.totalMoney;
		// The last tap closes the popup and pays 2 hours at 50 a second, 360,000, reported in the
		// warning.
		Tap(reward, "bg");
		Assert.False(reward.activeSelf);
		Assert.Equal(money + 2 * 3600 * 50, scene.money.totalMoney, 4);
		Assert.Equal("You Just got (360,000) From 2 Hours Time-Warp", Text(warning, "NoBoost/Message").text);
		// The x2 multiplier is then running: 50 × 2 = 100.
		EngineHost.Run(0.4f);
		Assert.Equal(100, scene.generators[0].earningsPerCycle);
		Assert.True(panel.transform.Find("Start").gameObject.activeSelf);

		// Enabled again while a new mission runs: it goes on, and a boost cuts it once.
		Tap(Cards, "Common1/Body/Bottom/StartBtn");
		missions.gameObject.SetActive(false);
		missions.gameObject.SetActive(true);
		Boost();
		EngineHost.Step();
		// Common1 runs two hours, and one boost leaves 7200 - 1800 = 5400 s, 01:29:59.
		Assert.Equal("01:29:59", Text(panel, "Active/Header/BgTime/Text01").text);
	}

	[Fact]
	public void TheRareCardShowsOnWednesdayAndSundayOnlyAndItsMissionPaysDaysOfTimeWarp()
	{
		Economy();
		ExplorationScriptNew missions = Missions();
		GameObject rare = Cards.transform.GetChild(0).gameObject;
		// The rare card is shown only on the rare weekdays, both before and after
		// OnShowExplorationBtn.
		Assert.Equal(RareDay, rare.activeSelf);
		MessageDispatcher.SendMessage(null, "OnShowExplorationBtn", 0, 0);
		Assert.True(missions.btnMultiplier[0].activeSelf);
		Assert.Equal(RareDay, rare.activeSelf);
		Assert.True(Cards.transform.GetChild(1).gameObject.activeSelf);

		Tap(Cards, "Rare/Body/Bottom/StartBtn");
		Assert.Equal("Rare Mission", Text(panel, "Active/Header/Title").text);
		// After 5.1 s the 5 s rare mission is done; tapping another card starts nothing while it
		// waits to be collected.
		EngineHost.Run(5.1f);
		Tap(Cards, "Common0/Body/Bottom/StartBtn");
		Assert.Equal("Collect", Text(panel, "Active/Body/Bottom/StartBtn").text);
		Boost();
		Assert.Equal(19, scene.money.TotalGold);
		Tap(reward, "bg");
		// The rare multiplier shows as x2 or x3 for its two hours.
		Assert.Matches("^x[23] in 2hrs$", Text(reward, "bg/Footer/Text").text);
		Tap(reward, "bg");
		// The time warp is 1 to 3 whole days, read from the script and checked against the text
		// and the payout of days × 24 × 3600 × 50.
		int days = (int)missions.TimeWarpReward;
		Assert.InRange(days, 1, 3);
		Assert.Equal(days + (days > 1 ? " Days" : " Day") + " Time-Warp", Text(reward, "bg/Footer/Text").text);
		double money = scene.money.totalMoney;
		Tap(reward, "bg");
		Assert.Equal(money + days * 24 * 3600 * 50, scene.money.totalMoney, 4);
		Assert.Equal(RareDay, rare.activeSelf);
	}

	[Fact]
	public void TwoBoostsCutHalfAnHourEachThenTheCooldownMustRunOutAndNoOtherMissionStartsMeanwhile()
	{
		Economy();
		ExplorationScriptNew missions = Missions();
		// A 10 s boost cooldown.
		missions.timeBoost = 10;
		missions.OnShowExplorationPopup();
		Tap(Cards, "Common2/Body/Bottom/StartBtn");
		// Common0 is ignored while the three-hour Common2 runs.
		Tap(Cards, "Common0/Body/Bottom/StartBtn");
		Boost();
		Boost();
		EngineHost.Step();
		// Two boosts take off an hour: 10800 - 3600 shows 01:59:59, and the saved boost count is
		// 2.
		Assert.Equal("01:59:59", Text(panel, "Active/Header/BgTime/Text01").text);
		Assert.Equal(2, ES2.Load<int>("TotalNumberBoost"));

		// A third boost inside the cooldown opens the warning with the time still left.
		Boost();
		Assert.True(warning.activeSelf);
		Assert.Equal("Boost will be available in \n00:00:09", Text(warning, "NoBoost/Message").text);
		Tap(warning, "NoBoost/OkBtn");
		Assert.False(warning.activeSelf);
		EngineHost.Step();
		Assert.Equal("Time to Boost\n00:00:09", Text(panel, "Active/Body/Bottom/BoostTime").text);
		// After the cooldown two boosts are available again, and one more takes 30 minutes off a
		// countdown already 10.5 s lower: 01:29:49.
		EngineHost.Run(10.5f);
		Assert.Equal("Get your boost and finish faster!!\n You have 2 boost available", Text(panel, "Active/Body/Bottom/BoostTime").text);
		Boost();
		EngineHost.Step();
		Assert.Equal("01:29:49", Text(panel, "Active/Header/BgTime/Text01").text);
	}

	[Fact]
	public void WithoutAManagedBusinessTheTimeWarpIsSkippedAndTheMultiplierStartsOnTheThirdPopup()
	{
		// With no manager, no business is managed.
		Economy(false);
		Missions();
		Tap(Cards, "Common0/Body/Bottom/StartBtn");
		Boost();
		Boost();
		EngineHost.Step();
		double money = scene.money.totalMoney;
		Boost();
		Tap(reward, "bg");
		Tap(reward, "bg");
		Assert.False(reward.activeSelf);
		Assert.False(warning.activeSelf);
		// The time warp pays nothing and its popup is skipped, so two taps close the rewards, and
		// the x2 multiplier is already on the label.
		Assert.Equal(money, scene.money.totalMoney);
		Assert.Equal("x2", Text(label, "MultiplierText").text);
	}

	[Fact]
	public void AMissionResumesAfterAPauseOrARelaunchLessTheTimeAwayAndEndsIfItRanOut()
	{
		Economy();
		Missions();
		Tap(Cards, "Common1/Body/Bottom/StartBtn");
		// 600 s away during a pause leaves 7200 - 600 s, 01:49:59.
		EngineHost.Pause(true);
		Away("ExplorationTimeLeftOffline", 600);
		EngineHost.Pause(false);
		EngineHost.Step();
		Assert.Equal("01:49:59", Text(panel, "Active/Header/BgTime/Text01").text);

		Relaunch();
		// Another hour away across a relaunch leaves about 50 minutes; the rebuilt mission is
		// shown and can still be boosted.
		Away("ExplorationTimeLeftOffline", 3600);
		Economy();
		Missions();
		EngineHost.Step();
		Assert.True(panel.transform.Find("Active").gameObject.activeSelf);
		Assert.Equal("Boost", Text(panel, "Active/Body/Bottom/StartBtn").text);
		Assert.Equal("00:49:59", Text(panel, "Active/Header/BgTime/Text01").text);

		// A further hour runs it out: the rebuilt card offers Collect, which pays 9 chips.
		Relaunch();
		Away("ExplorationTimeLeftOffline", 3600);
		Economy();
		Missions();
		Assert.Equal("Collect", Text(panel, "Active/Body/Bottom/StartBtn").text);
		Boost();
		Assert.Equal(9, scene.money.TotalGold);

		// A mission saved with no time stamp counts as ended.
		Tap(Cards, "Common1/Body/Bottom/StartBtn");
		Relaunch();
		ES2.Delete("ExplorationTimeLeftOffline");
		Economy();
		Missions();
		Assert.Equal("Collect", Text(panel, "Active/Body/Bottom/StartBtn").text);
	}

	// The older missions

	ExplorationScript Older()
	{
		ExplorationScript missions = Script<ExplorationScript>("Exploration");
		Popups("RareItem", "CommonItem");
		missions.generatorsObj = scene.generators;
		// Opening the popup turns orthographic off on this camera, and the exit button turns it
		// back on.
		missions.MainCamera = MainScene.Node("Camera").AddComponent<Camera>();
		missions.MainCamera.orthographic = true;
		missions.explorationPanel = new[] { panel };
		missions.explorationBoostWarning = new[] { warning };
		missions.btnMultiplier = new[] { MainScene.Node("ExplorationBtn") };
		// Index 0 is the rare set and 1 the common: the rare one runs 5 s and pays 20 chips, 2
		// days of time warp and x3 for 7200 s.
		missions.timeExplorSet1 = new float[] { 5, 0 };
		missions.timeMultiplierSet1 = new float[] { 7200, 3600 };
		missions.moneySet_1 = new double[] { 2, 1 };
		missions.chipSet_1 = new double[] { 20, 5 };
		missions.MultiplierSet1 = new double[] { 3, 2 };
		missions.gameObject.SetActive(true);
		return missions;
	}

	[Fact]
	public void AnOlderRareMissionEndsAndItsCollectPaysChipsDaysOfTimeWarpAndTheMultiplier()
	{
		Economy();
		ExplorationScript missions = Older();
		missions.OnShowExplorationPopup();
		Assert.False(missions.MainCamera.orthographic);
		Tap(panel, "Start/StartBtn");
		Tap(Cards, "RareItem/Body/Bottom/StartBtn");
		Assert.Equal("RareItem", Text(panel, "Active/Header/Title").text);
		EngineHost.Run(5.1f);
		Assert.Equal("Collect", Text(panel, "Active/Body/Bottom/StartBtn").text);

		double money = scene.money.totalMoney;
		Boost();
		Assert.Equal(20, scene.money.TotalGold);
		// 2 days × 24 × 3600 × 50 = 8,640,000, written as 8.640 Million; the x3 then gives 150 per
		// cycle.
		Assert.Equal(money + 2 * 24 * 3600 * 50, scene.money.totalMoney, 4);
		Assert.Equal("You Just got (8.640 Million) From 2 Days Time-Warp", Text(warning, "NoBoost/Message").text);
		EngineHost.Run(0.4f);
		Assert.Equal(150, scene.generators[0].earningsPerCycle);
		Tap(panel, "ExitBtn");
		Assert.True(missions.MainCamera.orthographic);
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void AnOlderCommonMissionLastsSixEightOrNineHoursAndABoostAfterTheCooldownCutsTwoHours()
	{
		Economy();
		Older().timeBoost = 10;
		string shown = Text(Cards, "CommonItem/Header/BgTime/Text01").text;
		// The common card's duration is 6, 8 or 9 hours.
		Assert.Contains(shown, new[] { "06:00:00", "08:00:00", "09:00:00" });
		Tap(Cards, "CommonItem/Body/Bottom/StartBtn");
		// The rare start is ignored while the common mission runs.
		Tap(Cards, "RareItem/Body/Bottom/StartBtn");
		Boost();
		Assert.True(warning.activeSelf);
		// Even the first boost waits out the 10 s cooldown.
		Assert.Equal("Boost will be available in \n00:00:10", Text(warning, "NoBoost/Message").text);

		EngineHost.Run(10.5f);
		Boost();
		EngineHost.Step();
		// 10.5 s of frames and two hours off; the float countdown drifts by under a second.
		Assert.StartsWith((int.Parse(shown.Substring(0, 2)) - 3).ToString("d2") + ":59:4", Text(panel, "Active/Header/BgTime/Text01").text);
		Boost();
		// That boost restarts the cooldown, now showing 9 s.
		Assert.Equal("Boost will be available in \n00:00:09", Text(warning, "NoBoost/Message").text);
	}
}
