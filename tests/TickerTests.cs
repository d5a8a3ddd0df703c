/*
 * Checks the scrolling earnings ticker, whose text lists each business's earnings in two copies
 * per layout that slide along x. Ticker builds a scene with Lemon upgraded twice. It then wires a
 * Scroll to the scene's generators and money and gives it four text copies. The tests run frames,
 * then compare every copy's text with Text and check each pair's positions.
 */
using System;
using System.Globalization;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The earnings ticker: every business's earnings in two scrolling copies, in both layouts.
/// </summary>
public class TickerTests : GameTest
{
	MainScene scene;
	Scroll ticker;
	/// <summary>
	/// Copies 0 and 1 form the landscape pair, and copies 2 and 3 the portrait pair.
	/// </summary>
	TextMeshProUGUI[] copies;

	/// <summary>
	/// The economy with two lemonade levels, and the ticker enabled over it.
	/// </summary>
	void Ticker(int speed)
	{
		scene = MainScene.Build(1000, Lemon, News);
		EngineHost.Step();
		scene.gameManager.OnUpgradeProfit("Lemon");
		scene.gameManager.OnUpgradeProfit("Lemon");
		ticker = Script<Scroll>("Ticker");
		ticker.mainGen = scene.mainGen;
		ticker.getMoneyUnit = scene.money;
		ticker.generators = scene.generators;
		ticker.speed = speed;
		copies = new TextMeshProUGUI[4];
		for (int i = 0; i < 4; i++)
		{
			copies[i] = MainScene.Text("Copy" + i, ticker.gameObject);
		}
		ticker.tinkerText1 = copies[0].gameObject;
		ticker.tinkerText2 = copies[1].gameObject;
		ticker.tinkerText1port = copies[2].gameObject;
		ticker.tinkerText2port = copies[3].gameObject;
		ticker.gameObject.SetActive(true);
	}

	static string Text(double lemon, double news)
	{
		// Amounts have two decimals with invariant separators, and each entry ends with the sprite
		// tag.
		return "Lemonade Stand $" + lemon.ToString("N2", CultureInfo.InvariantCulture) + " <sprite name=PriceUp> Newspaper Route $" + news.ToString("N2", CultureInfo.InvariantCulture) + " <sprite name=PriceUp> ";
	}

	void AssertText(string text)
	{
		foreach (TextMeshProUGUI copy in copies)
		{
			Assert.Equal(text, copy.text);
		}
	}

	[Fact]
	public void TheTickerShowsEveryBusinesssEarningsAndBothCopiesScrollInBothLayouts()
	{
		Ticker(100);
		EngineHost.Run(1.5f);
		// Two Lemon levels earn 20, and News shows 0.
		AssertText(Text(20, 0));
		float width = copies[0].preferredWidth;
		// Steps by 2 to check each pair: one copy sits at −150 and the other a text width plus 10
		// away from it.
		for (int i = 0; i < 4; i += 2)
		{
			float lead = copies[i].transform.localPosition.x, trail = copies[i + 1].transform.localPosition.x;
			Assert.Equal(-150f, Math.Min(lead, trail), 1);
			Assert.Equal(width + 10f, Math.Abs(lead - trail), 1);
		}
	}

	[Fact]
	public void TheTickerFollowsNewLevelsAndTheAdBoost()
	{
		Ticker(100);
		EngineHost.Run(1.1f);
		AssertText(Text(20, 0));
		scene.gameManager.OnUpgradeProfit("Lemon");
		EngineHost.Run(1f);
		// A third Lemon level raises the shown earnings to 30.
		AssertText(Text(30, 0));

		MessageDispatcher.SendMessage(this, "OnBoostWithGold", 2d, 0);
		EngineHost.Run(1.1f);
		Assert.Equal(2, ticker.adMultipliers);
		// The ad boost doubles 30 to 60.
		AssertText(Text(60, 0));
	}

	[Fact]
	public void TheCopiesTakeTurnsLeadingSoTheTickerNeverRunsOut()
	{
		Ticker(500);
		EngineHost.Run(1.1f);
		float width = copies[0].preferredWidth;
		// Over 1,200 frames at speed 500, every copy must stay between −width − 410 and width +
		// 10.
		for (int frame = 0; frame < 1200; frame++)
		{
			EngineHost.Step();
			foreach (TextMeshProUGUI copy in copies)
			{
				Assert.InRange(copy.transform.localPosition.x, -width - 410f, width + 10f);
			}
		}
	}
}
