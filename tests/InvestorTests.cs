using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Programmers (prestige) claimable from lifetime earnings, claimed with a reset or with
/// chips, their bonus, the test buttons and the full reset.
/// </summary>
public class InvestorTests : GameTest
{
	MainScene scene;
	InvestorManager investors;

	/// <summary>
	/// The economy with Lemon at level 1, chips, and the programmers' labels and popups.
	/// </summary>
	void Build(double chips)
	{
		// 104 less Lemon's first level leaves 100, the figure the chips test adds its earnings to;
		// a reset with claim is expected to bring money back to 104.
		scene = MainScene.Build(104, Lemon, News);
		investors = Script<InvestorManager>("Investors");
		GameObject root = investors.gameObject;
		investors.MoneyManagerObj = scene.money;
		investors.TotalAngelText = MainScene.Text("Total", root);
		investors.TotalAngelTextPort = MainScene.Text("TotalPort", root);
		investors.TotalAngelToClaimText = MainScene.Text("ToClaim", root);
		investors.TotalAngelToClaimTextPort = MainScene.Text("ToClaimPort", root);
		investors.TotalAngelbonusPercent = MainScene.Text("Bonus", root);
		investors.TotalAngelbonusPercentPort = MainScene.Text("BonusPort", root);
		investors.popNoInvestor = MainScene.Node("NoInvestor", root);
		investors.popNoInvestorPort = MainScene.Node("NoInvestorPort", root);
		// The claim message is written into the EnjoyText path, so each claim popup needs it, and
		// the popups start hidden so that activeSelf shows what the manager did.
		investors.ClaimChipsPopup = MainScene.Nodes("Claim", root, 2);
		foreach (GameObject popup in investors.ClaimChipsPopup)
		{
			MainScene.Text("Info/InfoWhite/Gray/EnjoyText", popup);
			popup.SetActive(false);
		}
		investors.ClaimWithChipsPopup = MainScene.Nodes("ClaimWithChips", root, 2);
		investors.OnShowNotEnoughGold = MainScene.Nodes("NotEnoughChips", root, 2);
		root.SetActive(true);
		// Start, then its listeners count from the next frame.
		EngineHost.Step();
		EngineHost.Step();
		// Sent only after both frames, so the manager's listener is there to receive the chips.
		MessageDispatcher.SendMessage(this, "OnIncrementGold", chips, 0);
		scene.gameManager.OnUpgradeProfit("Lemon");
	}

	void Earn(double money) => MessageDispatcher.SendMessage(this, "OnIncrementMoney", money, 0);

	[Fact]
	public void EarningsMakeProgrammersClaimableAndAClaimWithResetRaisesTheBusinessesBonus()
	{
		Build(0);
		// The assertion after the reset expects 70, plain 7 times Lemon's 10, so the reset must
		// drop this multiplier.
		MessageDispatcher.SendMessage(this, "OnUpgradeMultiplierLemon", 3, 0);
		Earn(4e15);
		Assert.Equal("300", investors.TotalAngelToClaimText.text);

		investors.OnClaimInvestors();
		Assert.True(investors.ClaimChipsPopup[1].activeSelf);
		Assert.StartsWith("You have 300 Programmers", investors.ClaimChipsPopup[1].transform.Find("Info/InfoWhite/Gray/EnjoyText").GetComponent<TextMeshProUGUI>().text);
		investors.OnClaimInvestorsConfirmation("yes");
		Assert.False(investors.ClaimChipsPopup[1].activeSelf);
		Assert.Equal("0", investors.TotalAngelToClaimTextPort.text);
		Assert.Equal(300, ES2.Load<double>("TotalAngel_World1"));
		Assert.Equal(0, scene.generators[0].levelItem);
		Assert.Equal(104, scene.money.totalMoney);

		// 300 programmers at 2% each: the business earns 1 + 6 times its profit, upgrades gone.
		scene.gameManager.OnUpgradeProfit("Lemon");
		Assert.Equal(70, scene.generators[0].earningsPerCycle, 4);
		// The total label is read only after 0.6 s of frames, so it may be refreshed later than
		// the claim.
		EngineHost.Run(0.6f);
		Assert.Equal("300", investors.TotalAngelText.text);
	}

	[Fact]
	public void WithoutProgrammersToClaimThePopupSaysSoAndNoClosesIt()
	{
		Build(0);
		// 0.95 of a programmer.
		Earn(4e10);
		investors.OnClaimInvestors();
		Assert.True(investors.popNoInvestor.activeSelf && investors.popNoInvestorPort.activeSelf);
		Assert.False(investors.ClaimChipsPopup[0].activeSelf);
		// Answering no closes both no-programmer popups and leaves Lemon at level 1.
		investors.OnClaimInvestorsConfirmation("no");
		Assert.False(investors.popNoInvestor.activeSelf || investors.popNoInvestorPort.activeSelf);
		Assert.Equal(1, scene.generators[0].levelItem);
	}

	[Fact]
	public void AClaimWithChipsKeepsTheProgressAndCharges20Chips()
	{
		Build(25);
		Earn(4e15);
		investors.OnClaimPopupNoReset_Chips();
		Assert.True(investors.ClaimWithChipsPopup[0].activeSelf);
		investors.OnClaimInvestorsConfirmation("yes");
		Assert.False(investors.ClaimWithChipsPopup[0].activeSelf);
		// 25 chips less the 20 charged leaves 5, too few for a second claim, which shows the
		// not-enough popup instead.
		Assert.Equal(5, scene.money.TotalGold);
		Assert.Equal(300, investors.TotalAngel);
		Assert.Equal(1, scene.generators[0].levelItem);
		Assert.Equal(4e15 + 100, scene.money.totalMoney);

		investors.OnClaimPopupNoReset_Chips();
		Assert.True(investors.OnShowNotEnoughGold[1].activeSelf);
		Assert.False(investors.ClaimWithChipsPopup[0].activeSelf);
	}

	[Fact]
	public void OwnedProgrammersAndTheBonusPerProgrammerRaiseTheNextResetsBonusAndTheResetReturnsItTo2()
	{
		Build(0);
		// tempAngel grants 100 programmers, since 100 plus the 50 below makes the 150 saved.
		investors.tempAngel();
		MessageDispatcher.SendMessage(this, "OnIncrementAngel", 50d, 0);
		// The base 2 percent plus 3 per programmer gives the 5 percent label.
		MessageDispatcher.SendMessage(this, "OnUpgradePerBonus", 3d, 0);
		Assert.Equal("5%", investors.TotalAngelbonusPercent.text);
		Assert.Equal(150, ES2.Load<double>("TotalAngelClaim_World1"));

		// 225 earned less the 150 already claimed, then 450 less 150.
		Earn(2.25e15);
		Assert.Equal("75", investors.TotalAngelToClaimText.text);
		Earn(6.75e15);
		Assert.Equal("300", investors.TotalAngelToClaimText.text);
		investors.OnClaimInvestors();
		investors.OnClaimInvestorsConfirmation("yes");
		// (300 claimed + 150 owned) at 5% each.
		Assert.Equal(23.5, ES2.Load<double>("btnName_Lemon?tag=angelMultiplier"));
		Assert.Equal("2%", investors.TotalAngelbonusPercentPort.text);
		Assert.Equal(450, investors.TotalAngel);

		investors.tempAngel2();
		Assert.Equal(4950, investors.TotalAngel);
	}

	[Fact]
	public void TheFullResetWipesTheWorldsProgrammersAndTheirSacrifice()
	{
		Build(0);
		investors.tempAngel();
		// 100 from tempAngel less 40 leaves 60 saved.
		MessageDispatcher.SendMessage(this, "OnDicrementAngel", 40d, 0);
		Assert.Equal(60, ES2.Load<double>("TotalAngelClaim_World1"));
		investors.TempResetAll();
		Assert.Equal(0, investors.TotalAngel);
		Assert.Equal(0, scene.generators[0].levelItem);
		Assert.Equal(104, scene.money.totalMoney);

		// After the full reset, an earning still leaves the sacrifice count at 0.
		Earn(1);
		Assert.Equal(0, investors.TotalAngelSacrifice);
	}
}
