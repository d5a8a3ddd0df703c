using System;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using Xunit;

/// <summary>
/// The buy multiplier x1, x10, x100 and MAX, and the rules of buying levels and hiring that
/// EconomyTests leaves: MAX buys what the money covers, and a manager is charged once however it
/// is hired.
/// </summary>
public class BuyMultiplierTests : GameTest
{
	/// <summary>
	/// The levels from..from + count - 1, each the first level's price times (1 + rate)^level.
	/// </summary>
	static double Price(MainScene.Business b, int from, int count)
	{
		return Enumerable.Range(from, count).Sum(l => b.price * Math.Pow(1 + b.rate, l));
	}

	static void AssertSavedPrice(double expected, MainScene.Business b)
	{
		Assert.Equal(expected, ES2.Load<double>("btnName_" + b.code + "?tag=profit_x3"), expected * 1e-5);
	}

	[Fact]
	public void TheMultiplierCyclesItsLabelAndEveryBusinessPricesThatManyLevels()
	{
		MainScene scene = Economy(1000);
		// 1000 covers 43 lemonade levels and 8 newspaper levels.
		foreach ((string label, int lemons, int papers) in new[] { ("x10", 10, 10), ("x100", 100, 100), ("MAX", 43, 8), ("x1", 1, 1) })
		{
			scene.gameManager.OnChangeMultiplier();
			EngineHost.Step();
			Assert.Equal(label, scene.gameManager.multiplierText.text);
			Assert.Equal(label, scene.gameManager.multiplierTextPort.text);
			AssertSavedPrice(Price(Lemon, 0, lemons), Lemon);
			AssertSavedPrice(Price(News, 0, papers), News);
		}
	}

	[Fact]
	public void MaxBuysTheLevelsTheMoneyCoversAndPricesOneLevelWhenItCoversNone()
	{
		MainScene scene = Economy(1000);
		for (int i = 0; i < 3; i++)
		{
			scene.gameManager.OnChangeMultiplier();
		}
		scene.gameManager.OnUpgradeProfit("Lemon");
		Assert.Equal(43, scene.generators[0].levelItem);
		double left = 1000 - Price(Lemon, 0, 43);
		Assert.Equal(left, scene.money.totalMoney, 2);
		AssertSavedPrice(Price(Lemon, 43, 1), Lemon);

		EngineHost.Step();
		AssertSavedPrice(Price(News, 0, 1), News);
		scene.gameManager.OnUpgradeProfit("News");
		Assert.Equal(0, scene.generators[1].levelItem);
		Assert.Equal(left, scene.money.totalMoney, 2);
	}

	[Fact]
	public void AManagerHiredThroughTheAdvisorIsChargedOnceHoweverItIsAskedAgain()
	{
		MainScene scene = Economy(2000);
		scene.gameManager.OnUpgradeProfit("Lemon");
		MessageDispatcher.SendMessage(this, "OnHiremanagerFromAdvisor", 0, 0);
		MessageDispatcher.SendMessage(this, "OnHiremanagerFromAdvisor", 0, 0);
		scene.gameManager.OnBuyManager("Lemon");
		Assert.True(scene.generators[0].hasManagerGen);
		Assert.True(ES2.Load<bool>("btnName_Lemon?tag=HasManager"));
		Assert.Equal(2000 - 4 - 500, scene.money.totalMoney, 4);
	}
}
