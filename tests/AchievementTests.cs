/*
 * Tests Lemon's milestone rewards and the achievement board. Each test builds a Lemon and News
 * scene, wires one UnlockSript and one UnlockManager by hand, then buys Lemon levels through the
 * game manager and reads back the saved values, popups and counters. Build must run at the start
 * of each test and again after every Relaunch, because it creates and enables both scripts; the
 * board sees Lemon's milestones only through allUnlock. Buy steps the engine once after its
 * purchases, so checks made straight after it see that frame's updates. Popup timing is read with
 * EngineHost.Run, and chips popups are driven by the OnShowGoldPopupReward message.
 */
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Achievements. Lemon's milestones at levels 2 (speed), 3 (its profit x3) and 15 (News's
/// profit x2), granted as the levels are bought; the count "n/N" over them and two chips ones; the
/// popups and their fade; the gallery.
/// </summary>
public class AchievementTests : GameTest
{
	/// <summary>
	/// Rebuilt by Build for each test and after each Relaunch; tests read generators, money and the
	/// game manager through it.
	/// </summary>
	MainScene scene;
	UnlockSript lemon;
	UnlockManager board;

	void Build()
	{
		scene = MainScene.Build(1000, Lemon, News);
		lemon = Script<UnlockSript>("Lemon Unlocks");
		lemon.moneymanager = scene.money;
		lemon.mainGen = scene.mainGen;
		// Milestone levels in order; the tests pair index 0 with level 2 and "Quick", index 1 with
		// 3 and "Rich", index 2 with 15 and "Mogul", and the same index picks the gallery block.
		lemon.numLevels = new[] { 2, 3, 15 };
		lemon.numLevelDoubleSpeed = new[] { 2 };
		// Paired by index with the next two arrays: level 3 multiplies Lemon's profit by 3, level
		// 15 multiplies News's by 2.
		lemon.LevelProfitMultiplier = new[] { 3, 15 };
		lemon.numProfitMultiplierAdd = new[] { 3d, 2d };
		lemon.nameProfitToGive = new[] { "Lemon", "News" };
		lemon.unlockName = new[] { "Quick", "Rich", "Mogul" };
		lemon.unlockMessage = new[] { "Speed x2", "Profit x3", "News x2" };
		// One block per milestone in each layout, each with the Active, Deactivate and SmallCircle
		// children that CheckGalleryUnlock switches and colours.
		lemon.nameblocks = MainScene.Nodes("Block", lemon.gameObject, 3);
		lemon.nameblocksPorts = MainScene.Nodes("BlockPort", lemon.gameObject, 3);
		foreach (GameObject block in lemon.nameblocks.Concat(lemon.nameblocksPorts))
		{
			block.AddComponent<TextMeshProUGUI>();
			MainScene.Node("Active/BigCircle", block).AddComponent<Image>();
			MainScene.Node("Deactivate/BigCircle", block).AddComponent<Image>();
			MainScene.Node("SmallCircle/Icon", block).AddComponent<Image>();
			block.transform.Find("SmallCircle").gameObject.AddComponent<Image>();
		}
		lemon.labelMain = MainScene.Text("Label", lemon.gameObject);
		lemon.labelMainPort = MainScene.Text("LabelPort", lemon.gameObject);
		lemon.textNumMultiplier = MainScene.Text("Reward", lemon.gameObject);
		lemon.textNumMultiplierPort = MainScene.Text("RewardPort", lemon.gameObject);
		// White marks a reached milestone's small circle, gray one not yet reached.
		lemon.IconColor_Active = Color.white;
		lemon.IconColor_Deactive = Color.gray;
		lemon.mainUnlockBtn = MainScene.Node("UnlockBtn");
		lemon.mainUnlockBtn_Port = MainScene.Node("UnlockBtnPort");

		board = Script<UnlockManager>("UnlockManager");
		GameObject b = board.gameObject;
		board.mainGen = scene.mainGen;
		board.moneymanager = scene.money;
		board.allUnlock = new[] { lemon };
		board.goldunlock = b.AddComponent<UnlockGoldScript>();
		// Two chips milestone blocks; with Lemon's three milestones they give the 5 in every "n/5"
		// count.
		board.goldunlock.nameblocks = MainScene.Nodes("Gold", b, 2);
		board.textTotalUnlocked = MainScene.Text("Count", b);
		board.textTotalUnlockedPort = MainScene.Text("CountPort", b);
		board.textTotalUnlockedGallery = MainScene.Text("GalleryCount", b);
		board.textTotalUnlockedGalleryPort = MainScene.Text("GalleryCountPort", b);
		board.textGallerySub = MainScene.Text("Sub", b);
		board.textGallerySubPort = MainScene.Text("SubPort", b);
		board.objPopup = Popup("Popup");
		board.objPopupPort = Popup("PopupPort");
		board.objGoldPopup = Popup("GoldPopup");
		board.objGoldPopupPort = Popup("GoldPopupPort");
		// An empty array, so the board has no main-button icons to update.
		board.mainbtnIcon = new Image[0];
		// Both layouts share one slide target at y = 100, the height the timing test expects the
		// popup to reach.
		board.refLand = board.refPort = MainScene.Node("Top");
		board.refLand.transform.position = new Vector3(0, 100, 0);
		board.refLandBot = board.refPortBot = MainScene.Node("Bottom");
		// Both objects are enabled only after every field is set, then stepped once so their
		// start-up code runs before a test reads anything.
		lemon.gameObject.SetActive(true);
		b.SetActive(true);
		EngineHost.Step();
	}

	/// <summary>
	/// Builds a popup with the parts the board fills: a CanvasGroup whose alpha fades, the icon,
	/// Title, Text and five lines under CongratsBigBg that chips popups show or hide by position.
	/// </summary>
	static GameObject Popup(string name)
	{
		GameObject popup = MainScene.Node(name);
		popup.AddComponent<CanvasGroup>();
		MainScene.Node("CircleIcon/Icon", popup).AddComponent<Image>();
		MainScene.Text("Title", popup);
		MainScene.Text("Text", popup);
		for (int i = 0; i < 5; i++)
		{
			MainScene.Text("CongratsBigBg/Line" + i, popup);
		}
		return popup;
	}

	/// <summary>
	/// Each call is one OnUpgradeProfit at the current buy multiplier, so with x10 selected Buy(1)
	/// buys ten levels.
	/// </summary>
	void Buy(int times)
	{
		for (int i = 0; i < times; i++)
		{
			scene.gameManager.OnUpgradeProfit("Lemon");
		}
		EngineHost.Step();
	}

	string Title(GameObject popup) => popup.transform.Find("Title").GetComponent<TextMeshProUGUI>().text;

	/// <summary>
	/// Lines are read by child index, in Popup's order Line0 to Line4.
	/// </summary>
	GameObject Line(GameObject popup, int i) => popup.transform.Find("CongratsBigBg").GetChild(i).gameObject;

	[Fact]
	public void BuyingToAMilestoneGrantsItsRewardPopupAndCount()
	{
		Build();
		Buy(2);
		// Level 2 halves Lemon's one-second cycle to 0.5, and the same value is saved as
		// progressTime.
		Assert.Equal(0.5f, scene.generators[0].tempTime);
		Assert.Equal(0.5f, ES2.Load<float>("btnName_Lemon?tag=progressTime"));
		Assert.True(board.objPopup.activeSelf);
		Assert.Equal("Quick", Title(board.objPopup));
		Assert.Equal("Speed x2", board.objPopup.transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
		Assert.Same(scene.mainGen.genIcons[0], board.objPopup.transform.Find("CircleIcon/Icon").GetComponent<Image>().sprite);
		Assert.Equal("1/5", board.textTotalUnlocked.text);

		Buy(1);
		// Level 3 grants Rich: 3 levels × 10 per level × the x3 reward = 90.
		Assert.Equal(10 * 3 * 3, scene.generators[0].earningsPerCycle);
		Assert.Equal("Rich", Title(board.objPopupPort));
		Assert.Equal("2/5", board.textTotalUnlockedGallery.text);
		// The unlock button stays shown while the level 15 milestone remains.
		Assert.True(lemon.mainUnlockBtn.activeSelf);
	}

	[Fact]
	public void OneBuyPastSeveralMilestonesGrantsAndCountsEachOfThem()
	{
		Build();
		// Switches the buy multiplier from x1 to x10, so the next buy goes from level 0 to 10 and
		// passes milestones 2 and 3 at once.
		scene.gameManager.OnChangeMultiplier();
		Buy(1);
		Assert.Equal(10, scene.generators[0].levelItem);
		Assert.Equal(0.5f, scene.generators[0].tempTime);
		// 10 levels × 10 × 3 = 300, with the cycle already halved: both rewards come from one buy.
		Assert.Equal(10 * 10 * 3, scene.generators[0].earningsPerCycle);
		Assert.Equal("2/5", board.textTotalUnlocked.text);
		Assert.True(lemon.mainUnlockBtn.activeSelf);

		// Levels 10 to 20 pass 15 and grant Mogul, which saves News's x2.
		Buy(1);
		Assert.Equal(2, ES2.Load<double>("btnName_News?tag=UnlockedprofitMultiplier"));
		Assert.Equal("Mogul", Title(board.objPopup));
		Assert.Equal("3/5", board.textTotalUnlocked.text);
		Assert.True(lemon.OnDoneUnlock);
		Assert.False(lemon.mainUnlockBtn.activeSelf || lemon.mainUnlockBtn_Port.activeSelf);
	}

	[Fact]
	public void ReachingTheLastMilestoneExactlyEndsTheUnlocksForGood()
	{
		Build();
		// Fifteen single buys land exactly on the last milestone; the saved Unlocked value counts
		// the three granted.
		Buy(15);
		Assert.Equal(3, ES2.Load<int>("btnName_Lemon?tag=Unlocked"));
		Assert.True(lemon.OnDoneUnlock);
		Assert.False(lemon.mainUnlockBtn.activeSelf);
		lemon.CheckGalleryUnlock();
		Assert.All(lemon.nameblocks, block => Assert.True(block.transform.Find("Active").gameObject.activeSelf));

		// After Relaunch, Build restores the finished flag, the hidden port button and the 3/5
		// count from saved state alone.
		Relaunch();
		Build();
		Assert.True(lemon.OnDoneUnlock);
		Assert.False(lemon.mainUnlockBtn_Port.activeSelf);
		Assert.Equal("3/5", board.textTotalUnlockedPort.text);
	}

	[Fact]
	public void AResetClearsTheCountAndTheMilestonesAreGrantedAgain()
	{
		Build();
		Buy(15);
		// Both reset messages and one step together bring the count to 0/5, clear the finished
		// flag and show the unlock button again.
		MessageDispatcher.SendMessage(this, "OnResetAllGenerator", 0d, 0);
		MessageDispatcher.SendMessage(this, "OnResetTotalMoney", 0d, 0);
		EngineHost.Step();
		Assert.Equal("0/5", board.textTotalUnlocked.text);
		Assert.False(lemon.OnDoneUnlock);
		Assert.True(lemon.mainUnlockBtn.activeSelf);

		Buy(2);
		Assert.Equal(0.5f, scene.generators[0].tempTime);
		Assert.Equal("1/5", board.textTotalUnlocked.text);
	}

	[Fact]
	public void TheGalleryShowsReachedMilestonesAndTheNextRewardAndTellsOfATappedOne()
	{
		Build();
		// Before any buy, the gallery's labels describe the first milestone: level 2 and its x2
		// reward.
		lemon.CheckGalleryUnlock();
		Assert.Equal("2", lemon.labelMain.text);
		Assert.Equal("x2", lemon.textNumMultiplier.text);

		Buy(2);
		lemon.CheckGalleryUnlock();
		// Block 0 is the reached milestone and port block 1 the next one; one call refreshes both
		// layouts.
		Transform reached = lemon.nameblocks[0].transform, next = lemon.nameblocksPorts[1].transform;
		Assert.True(reached.Find("Active").gameObject.activeSelf);
		Assert.False(reached.Find("Deactivate").gameObject.activeSelf);
		Assert.Equal(Color.white, reached.Find("SmallCircle").GetComponent<Image>().color);
		Assert.Same(reached.Find("Active/BigCircle").GetComponent<Image>(), reached.GetComponent<Button>().targetGraphic);
		Assert.True(next.Find("Deactivate").gameObject.activeSelf);
		Assert.Equal(Color.gray, next.Find("SmallCircle").GetComponent<Image>().color);
		Assert.Same(scene.mainGen.genIcons[0], next.Find("SmallCircle/Icon").GetComponent<Image>().sprite);
		// The next block and the labels now name milestone 3 and its x3 reward.
		Assert.Equal("3", next.GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("3", lemon.labelMainPort.text);
		Assert.Equal("x3", lemon.textNumMultiplierPort.text);

		// Tapping the third block writes its level, name and message to the gallery subtitle.
		lemon.nameblocks[2].GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Level 15 - Mogul News x2", board.textGallerySub.text);
	}

	[Fact]
	public void TheMilestonePopupSlidesInStaysASecondThenFadesOut()
	{
		Build();
		Buy(2);
		// At 0.6 s the popup has slid to the Top node's y = 100; at 1.4 s it is fully opaque; at
		// 2.5 s it is partway faded.
		EngineHost.Run(0.6f);
		Assert.Equal(100, board.objPopup.transform.position.y);
		EngineHost.Run(0.8f);
		Assert.Equal(1f, board.objPopup.GetComponent<CanvasGroup>().alpha);
		EngineHost.Run(1.1f);
		Assert.InRange(board.objPopup.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);

		// A new milestone while the first popup fades restores full alpha.
		Buy(1);
		Assert.Equal(1f, board.objPopup.GetComponent<CanvasGroup>().alpha);
		// The popup is still shown 4.8 s after that buy and hidden in both layouts by 5.8 s, with
		// alpha reset to 1 for the next popup.
		EngineHost.Run(4.8f);
		Assert.True(board.objPopup.activeSelf);
		EngineHost.Run(1f);
		Assert.False(board.objPopup.activeSelf || board.objPopupPort.activeSelf);
		Assert.Equal(1f, board.objPopup.GetComponent<CanvasGroup>().alpha);
	}

	[Fact]
	public void AChipsRewardPopupWaitsForItsCloseButtonAndABoostOneClosesItself()
	{
		Build();
		MessageDispatcher.SendMessage(this, "OnShowGoldPopupReward", new[] { "Daily reward", "5", "Gold" }, 0);
		Assert.Equal("Daily reward", Line(board.objGoldPopup, 1).GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("5", Line(board.objGoldPopupPort, 2).GetComponent<TextMeshProUGUI>().text);
		Assert.True(Line(board.objGoldPopup, 0).activeSelf && Line(board.objGoldPopup, 3).activeSelf);
		Assert.False(Line(board.objGoldPopup, 4).activeSelf);
		// A Gold popup is still up after 3 s; only OnCloseGoldRewardScreen hides it, in both
		// layouts.
		EngineHost.Run(3f);
		Assert.True(board.objGoldPopup.activeSelf);
		board.OnCloseGoldRewardScreen();
		Assert.False(board.objGoldPopup.activeSelf || board.objGoldPopupPort.activeSelf);

		MessageDispatcher.SendMessage(this, "OnShowGoldPopupReward", new[] { "Speed", "x2", "DoubleSpeed" }, 0);
		Assert.Equal("x2", Line(board.objGoldPopup, 4).GetComponent<TextMeshProUGUI>().text);
		Assert.False(Line(board.objGoldPopup, 2).activeSelf);
		EngineHost.Run(1.9f);
		Assert.True(board.objGoldPopup.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(board.objGoldPopup.activeSelf);
	}
}
