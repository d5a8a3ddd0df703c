using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The upgrade price calculator: the price of x1, x10, x100 and MAX steps, and its button
/// enabled only when the money covers it.
/// </summary>
public class UpgradeCalculatorTests : GameTest
{
	/// <summary>
	/// A calculator whose steps cost 100 * 1.1^n: 110, 121, 133.10, …
	/// </summary>
	static UpgradeCalutulator Calculator(double money, bool onStart = true)
	{
		UpgradeCalutulator calc = Script<UpgradeCalutulator>("Calculator");
		calc.moneyHandler = calc.gameObject.AddComponent<MoneyUnitHandler>();
		calc.temptotalMoney = money;
		calc.upgradeAmount = 100;
		calc.percentUpgrade = 0.1;
		calc.upBtn = MainScene.Node("Buy", calc.gameObject).AddComponent<Button>();
		calc.upText = MainScene.Text("Price", calc.gameObject);
		calc.OnStart = onStart;
		calc.gameObject.SetActive(true);
		return calc;
	}

	[Fact]
	public void EachMultiplierShowsItsStepsPriceAndEnablesTheButtonOnlyWhenCovered()
	{
		UpgradeCalutulator calc = Calculator(300);
		// Several steps cost their sum; 300 covers two together: 110 + 121.
		foreach ((int multiplier, string price, bool covered) in new[] { (1, "$110.00", true), (10, "$1,753.12", false), (100, "$15.158 Million", false), (0, "$231.00", true) })
		{
			calc.multiplier = multiplier;
			EngineHost.Step();
			Assert.Equal(price, calc.upText.text);
			Assert.Equal(covered, calc.upBtn.interactable);
		}

		// A purchase takes its price from the money, and the next price goes on from its last step.
		calc.OnReduce();
		EngineHost.Step();
		Assert.Equal("$133.10", calc.upText.text);
		Assert.False(calc.upBtn.interactable);

		// A price that rounds up to a thousand millions is written in billions.
		calc = Calculator(0);
		calc.upgradeAmount = 999999999;
		calc.percentUpgrade = 0;
		EngineHost.Step();
		Assert.Equal("$1.000 Billion", calc.upText.text);
	}

	[Fact]
	public void MaxShowsOneStepWhenNoneIsCoveredAndNothingIsWorkedOutBeforeOnStart()
	{
		UpgradeCalutulator calc = Calculator(100);
		EngineHost.Step();
		Assert.Equal("$110.00", calc.upText.text);
		Assert.False(calc.upBtn.interactable);

		calc = Calculator(1000, false);
		calc.multiplier = 1;
		EngineHost.Step();
		Assert.Equal("", calc.upText.text);
		Assert.False(calc.upBtn.interactable);
	}
}
