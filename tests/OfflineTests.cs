using System;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The offline earnings: the relaunch popup, collected once or, after the ad, twice; and the
/// TimerSingleton: seconds away, time left of a cycle and the scene change.
/// </summary>
public class OfflineTests : GameTest
{
	/// <summary>
	/// Five levels of Lemon run by a manager, then a relaunch two hours later; gives the scene once
	/// the popup came, and the earnings TimerSingleton sent it.
	/// </summary>
	static MainScene Away(out double earned)
	{
		MainScene scene = MainScene.Build(1000, Lemon);
		EngineHost.Step();
		for (int i = 0; i < 5; i++)
		{
			scene.gameManager.OnUpgradeProfit("Lemon");
		}
		scene.gameManager.OnBuyManager("Lemon");
		Relaunch();
		Away("sysString", 7200);
		Away("sysString_", 7200);
		double sent = 0;
		scene = MainScene.Build(1000, Lemon);
		MessageDispatcher.AddListener("OnCheckReward", m => sent = ((double[])m.Data)[0], true);
		EngineHost.Run(1.1f);
		earned = sent;
		return scene;
	}

	[Fact]
	public void ARelaunchShowsWhatTheManagedBusinessEarnedWhileAway()
	{
		MainScene scene = Away(out _);
		Transform popup = scene.gameManager.GameScreens[2].transform.Find("OfflineEarningSmallBg");
		Assert.True(scene.gameManager.GameScreens[2].activeSelf);
		Assert.Equal("You were offline for 02:00:00", popup.Find("TimeText").GetComponent<TextMeshProUGUI>().text);
		// 7200 cycles of 1 s, each paying 5 levels of 10, and the part of a cycle the test took.
		Assert.StartsWith("$360,00", popup.Find("MoneyEarn").GetComponent<TextMeshProUGUI>().text);
	}

	[Fact]
	public void CollectingPaysTheOfflineEarningsOnce()
	{
		MainScene scene = Away(out double earned);
		Assert.InRange(earned, 360000, 360100);
		double before = scene.money.totalMoney;
		scene.gameManager.OnCollectOffline();
		Assert.Equal(before + earned, scene.money.totalMoney);
	}

	[Fact]
	public void AfterTheAdThePopupShowsAndTheClaimPaysTwiceTheOfflineEarnings()
	{
		MainScene scene = Away(out double earned);
		GameManager gm = scene.gameManager;
		MessageDispatcher.SendMessage(this, "OnDoubleScreen", 0, 0);
		Assert.False(gm.GameScreens[2].activeSelf || gm.GameScreensPort[2].activeSelf);
		Assert.True(gm.popupDoubleErning.activeSelf && gm.popupDoubleErningPort.activeSelf);
		Assert.Equal("$" + scene.money.GetStringForValue(earned * 2), gm.popupDoubleErningPort.transform.Find("OfflineEarningSmallBg/MoneyEarn").GetComponent<TextMeshProUGUI>().text);

		double before = scene.money.totalMoney;
		gm.OnClaimDoubleEarningOffline();
		Assert.Equal(before + earned * 2, scene.money.totalMoney);
		Assert.False(gm.popupDoubleErning.activeSelf || gm.popupDoubleErningPort.activeSelf);
	}

	[Fact]
	public void ChangingSceneStampsTheSceneLeftAndLoadsTheLoader()
	{
		MainScene scene = MainScene.Build(0, Lemon);
		EngineHost.Step();
		scene.timer.gameObject.SetActive(false);
		scene.timer.gameObject.SetActive(true);
		MessageDispatcher.SendMessage(this, "OnStartChangeScene", "Resort", 0);
		// Enabled twice, the timer still changes scene once.
		Assert.False(ES2.Exists("sysString_Resort"));
		DateTime stamp = DateTime.FromBinary(Convert.ToInt64(ES2.Load<string>("sysString_")));
		Assert.InRange((DateTime.Now - stamp).TotalSeconds, 0, 2);
		Assert.Equal("Resort", scene.timer.ActiveScene);
		Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
		Assert.True(scene.gameManager == null);
		Assert.Same(scene.timer, TimerSingleton.instance);

		MessageDispatcher.SendMessage(this, "OnStartChangeScene", "MainScene", 0);
		Assert.True(ES2.Exists("sysString_Resort"));
		Assert.Equal("MainScene", scene.timer.ActiveScene);
	}

	[Fact]
	public void ACopyArrivingWithAReloadedSceneIsRemoved()
	{
		MainScene scene = MainScene.Build(0);
		GameObject copy = new GameObject("GameTimer");
		copy.AddComponent<TimerSingleton>();
		Assert.True(copy == null);
		Assert.Same(scene.timer, TimerSingleton.instance);
	}

	[Fact]
	public void SecondsAwayCountFromTheLastPauseOrQuit()
	{
		TimerSingleton timer = MainScene.Build(0).timer;
		Assert.Equal(0, timer.getTimeOfflineSeconds());
		Away("sysString", 180);
		Assert.Equal(180, timer.getTimeOfflineSeconds(), 1.0);
		EngineHost.Pause(true);
		Assert.Equal(0, timer.getTimeOfflineSeconds(), 1.0);
	}

	[Fact]
	public void TheTimeAwayShortensACycleOrPaysTheCyclesItOutlasted()
	{
		MainScene scene = MainScene.Build(1000, News);
		EngineHost.Step();
		scene.gameManager.OnUpgradeProfit("News");
		scene.gameManager.OnUpgradeProfit("News");
		MessageDispatcher.SendMessage(this, "OnBoostWithGold", 2d, 0);
		EngineHost.Step();
		TimerSingleton timer = scene.timer;
		Assert.Equal(0, timer.getTimeLeft("News"));

		Away("sysString_", 1);
		Assert.Equal(2, timer.getTimeLeft("News"), 0.1);
		Assert.Equal(2, timer.getTimeManager("News"), 0.1);
		Assert.Equal(0, timer.numOfflineErn);

		Away("sysString_", 91);
		Assert.Equal(0, timer.getTimeLeft("News"));
		// The cycle running now started 1 s ago.
		Assert.Equal(2, timer.getTimeManager("News"), 0.1);
		// 30 1/3 cycles of 3 s at the earnings the business itself makes with the ad multiplier on.
		Assert.Equal(240, scene.generators[0].earningsPerCycle);
		Assert.Equal(240 * 91 / 3.0, timer.numOfflineErn, 5.0);
	}
}
