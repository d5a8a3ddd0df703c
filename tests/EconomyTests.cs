/*
 * Tests level buys and manager hires made directly through the game manager on the shared Economy
 * scene, reading back money, level, earnings and saved values. Lemon's first level costs 4, each
 * later level costs 7% more, and each level adds 10 to a cycle's earnings.
 */
using com.ootii.Messages;
using UnityEngine;
using Xunit;

/// <summary>
/// Buying business levels, hiring a manager and earning.
/// </summary>
public class EconomyTests : GameTest
{
	[Fact]
	public void BuyingALevelChargesItsPriceRaisesLevelAndEarningsAndChecksMilestones()
	{
		MainScene scene = Economy(100);
		int checkedLevel = -1;
		// The message carries the level just reached: 2 after two buys.
		MessageDispatcher.AddListener("OnLemonCheckLevel", m => checkedLevel = (int)m.Data, true);

		scene.gameManager.OnUpgradeProfit("Lemon");
		scene.gameManager.OnUpgradeProfit("Lemon");

		// 4 + 4 × 1.07 = 8.28 spent.
		Assert.Equal(100 - 4 - 4 * 1.07, scene.money.totalMoney, 4);
		Assert.Equal(2, scene.generators[0].levelItem);
		Assert.Equal(20, scene.generators[0].earningsPerCycle);
		Assert.Equal(2, ES2.Load<int>("btnName_Lemon?tag=Level"));
		Assert.Equal(2, checkedLevel);
	}

	[Fact]
	public void NothingIsBoughtWhenTheMoneyDoesNotCoverThePrice()
	{
		MainScene scene = Economy(50);
		scene.gameManager.OnUpgradeProfit("News");
		Assert.Equal(50, scene.money.totalMoney);
		Assert.Equal(0, scene.generators[1].levelItem);
	}

	[Fact]
	public void AHiredManagerIsChargedOnceAndEarnsEveryCycle()
	{
		MainScene scene = Economy(1000);
		for (int i = 0; i < 5; i++)
		{
			scene.gameManager.OnUpgradeProfit("Lemon");
		}
		double afterLevels = scene.money.totalMoney;
		scene.gameManager.OnBuyManager("Lemon");
		scene.gameManager.OnBuyManager("Lemon");
		// The second hire charges nothing; only one 500 is taken.
		Assert.Equal(afterLevels - 500, scene.money.totalMoney, 4);
		Assert.True(ES2.Load<bool>("btnName_Lemon?tag=HasManager"));

		// At level 5 Lemon earns 50 per one-second cycle; 3.05 s completes three cycles, 150, all
		// counted as lifetime earnings.
		EngineHost.Run(3.05f);
		Assert.Equal(afterLevels - 500 + 3 * 50, scene.money.totalMoney, 4);
		Assert.Equal(150, scene.money.lifeTimeEarnings, 4);
	}

	[Fact]
	public void NoManagerIsHiredWhenTheMoneyDoesNotCoverIt()
	{
		MainScene scene = Economy(400);
		scene.gameManager.OnUpgradeProfit("Lemon");
		scene.gameManager.OnBuyManager("Lemon");
		Assert.False(scene.generators[0].hasManagerGen);
		// 400 - 4 = 396, and it stays there: without a manager no cycle is collected.
		Assert.Equal(396, scene.money.totalMoney, 4);
		EngineHost.Run(2f);
		Assert.Equal(396, scene.money.totalMoney, 4);
	}
}
