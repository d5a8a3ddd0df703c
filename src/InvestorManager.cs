/*
 * Tracks a per-world count of investors, named angels in the code: how many can be claimed now,
 * how many are owned, and how many have been sacrificed. All of these are saved through ES2 under
 * keys that end with the world name. The claimable count comes from lifetime earnings less what
 * was already claimed. The count changes through MessageDispatcher messages that other objects
 * send, and through UI button methods. A confirmed claim either resets the world's progress and
 * passes a bonus to the generators, or keeps progress and charges gold when the chips route was
 * chosen first. A coroutine redraws the owned total every half second, and MoneyManagerObj must be
 * assigned before Start reads from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;

public class InvestorManager : MonoBehaviour
{
	public MoneyManager MoneyManagerObj;

	public TextMeshProUGUI TotalAngelText;
	public TextMeshProUGUI TotalAngelTextPort;
	public TextMeshProUGUI TotalAngelToClaimText;
	public TextMeshProUGUI TotalAngelToClaimTextPort;
	public TextMeshProUGUI TotalAngelbonusPercent;
	public TextMeshProUGUI TotalAngelbonusPercentPort;

	public GameObject popNoInvestor;
	public GameObject popNoInvestorPort;

	public GameObject[] ClaimChipsPopup;
	public GameObject[] ClaimWithChipsPopup;
	public GameObject[] OnShowNotEnoughGold;
	/// <summary>
	/// Pending claimable count. Once computed it is a whole number and never negative, because the
	/// formula result is floored and clamped to zero.
	/// </summary>
	public double numAngelInvestor = 0;
	/// <summary>
	/// Owned total, saved under "TotalAngel_" plus the world name. Both increments and decrements
	/// change it.
	/// </summary>
	public double TotalAngel;
	/// <summary>
	/// Running sum of amounts removed by OnDicrementAngel. The reset bonus subtracts it from the
	/// investor total.
	/// </summary>
	public double TotalAngelSacrifice;
	public int TotalReset;
	/// <summary>
	/// Bonus percent for each investor. It defaults to 2, grows through OnUpgradePerBonus, and
	/// returns to 2 on a full reset.
	/// </summary>
	public double numAngelInvestorEffectiveness = 2;

	private string nameWorld=string.Empty;
	private double seasonEarnings;
	public double lifeTimeEarnings;

	/// <summary>
	/// Cumulative count already claimed. The claim formula subtracts it so the same earnings are
	/// not counted twice.
	/// </summary>
	public double totalclaimAngle;
	/// <summary>
	/// Last owned total shown by the coroutine. Setting it to anything other than TotalAngel forces
	/// a redraw on the next tick.
	/// </summary>
	public double tempInvestorNum;

	/// <summary>
	/// Set only by OnClaimWithNoReset. The confirmation reads it to choose the chips route over a
	/// full reset.
	/// </summary>
	public bool noresetClaim;
	/// <summary>
	/// Gold charge taken from the no-reset message and sent as OnDicrementGold when the claim is
	/// confirmed.
	/// </summary>
	private double noresetGoldAmount;
	

	void Start ()
	{
		// Used as the key suffix. Keys built from MoneyManagerObj.worldName get the same value.
		nameWorld = MoneyManagerObj.worldName;
		popNoInvestor.SetActive (false);
		popNoInvestorPort.SetActive (false);
		for (int i = 0; i < ClaimWithChipsPopup.Length; i++) {		
			ClaimWithChipsPopup [i].SetActive (false);
		}
		for (int i = 0; i < ClaimWithChipsPopup.Length; i++) {		
			ClaimWithChipsPopup [i].SetActive (false);
		}
		for (int i = 0; i < OnShowNotEnoughGold.Length; i++) {		
			OnShowNotEnoughGold [i].SetActive (false);
		}
		seasonEarnings = MoneyManagerObj.seasonEarnings;
		// A missing claim key is treated as 0 but not written, unlike the keys below, which save
		// their defaults.
		if (ES2.Exists ("TotalAngelClaim_" + nameWorld)) {
			totalclaimAngle = ES2.Load<double> ("TotalAngelClaim_" + nameWorld);
		} else {
			totalclaimAngle = 0;
		}

		if (ES2.Exists ("TotalAngel_" + MoneyManagerObj.worldName)) {
			TotalAngel = ES2.Load<double> ("TotalAngel_" + MoneyManagerObj.worldName);
		} else {
			TotalAngel = 0;
			ES2.Save<double> (TotalAngel, "TotalAngel_" + MoneyManagerObj.worldName);
		} 

		if (ES2.Exists ("TotalAngelSacrifice_" + MoneyManagerObj.worldName)) {
			TotalAngelSacrifice = ES2.Load<double> ("TotalAngelSacrifice_" + MoneyManagerObj.worldName);
		} else {
			TotalAngelSacrifice = 0;
			ES2.Save<double> (TotalAngelSacrifice, "TotalAngelSacrifice_" + MoneyManagerObj.worldName);
		} 
		if (ES2.Exists ("TotalReset" + nameWorld)) {
			TotalReset = ES2.Load<int> ("TotalReset" + nameWorld);
		} else {
			TotalReset = 0;
			ES2.Save<int> (TotalReset, "TotalReset" + nameWorld);
		}
		if (ES2.Exists ("BonusPerAngel" + nameWorld)) {
			numAngelInvestorEffectiveness = ES2.Load<double> ("BonusPerAngel" + nameWorld);
		} else {
			numAngelInvestorEffectiveness = 2;
			ES2.Save<double> (numAngelInvestorEffectiveness, "BonusPerAngel" + nameWorld);
		}
		lifeTimeEarnings	= MoneyManagerObj.lifeTimeEarnings;
		// Claimable count is 150 times the square root of lifetime earnings in units of 10^15,
		// less the amount already claimed. For example, earnings of 4e15 give sqrt(4) = 2, so 300;
		// with 100 claimed, 200 remain.
		double tempAngel = 150 * System.Math.Sqrt (lifeTimeEarnings / System.Math.Pow (10,15)) - totalclaimAngle;
		// Goes negative once claims exceed what the earnings support, and is clamped to 0.
		if (tempAngel <= 0) {
			numAngelInvestor = 0;
		} else {
			numAngelInvestor = System.Math.Floor (tempAngel); 	
		}
		TotalAngelToClaimText.text = MoneyManagerObj.GetStringForValueTemp (numAngelInvestor);
		TotalAngelToClaimTextPort.text = MoneyManagerObj.GetStringForValueTemp (numAngelInvestor);
		// Messages sent before Start runs are not received.
		MessageDispatcher.AddListener ("OnCheckInvestors", OnCheckInvestors);
		MessageDispatcher.AddListener ("OnDicrementAngel", OnDicrementAngel);
		MessageDispatcher.AddListener ("OnIncrementAngel", OnIncrementAngel);
		MessageDispatcher.AddListener ("OnUpgradePerBonus", OnUpgradePerBonus);
		MessageDispatcher.AddListener ("OnClaimWithNoReset", OnClaimWithNoReset);
		StartCoroutine (OnTotalAngelUpdater ());
		TotalAngelbonusPercent.text = numAngelInvestorEffectiveness.ToString () + "%";
		TotalAngelbonusPercentPort.text = numAngelInvestorEffectiveness.ToString () + "%";
	}

	void OnDisable ()
	{
		MessageDispatcher.RemoveListener ("OnCheckInvestors", OnCheckInvestors);
		MessageDispatcher.RemoveListener ("OnDicrementAngel", OnDicrementAngel);
		MessageDispatcher.RemoveListener ("OnIncrementAngel", OnIncrementAngel);
		MessageDispatcher.RemoveListener ("OnUpgradePerBonus", OnUpgradePerBonus);
		MessageDispatcher.RemoveListener ("OnClaimWithNoReset", OnClaimWithNoReset);
	}

	public void OnCloseClaimPopup ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		for (int i = 0; i < ClaimChipsPopup.Length; i++) {		
			ClaimChipsPopup [i].SetActive (false);
		}
	}

	public void OnCloseClaimWithChipsPopup ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		noresetClaim = false;
		for (int i = 0; i < ClaimWithChipsPopup.Length; i++) {		
			ClaimWithChipsPopup [i].SetActive (false);
		}
	}

	public void OnOpenClaimWithChipsPopup ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		for (int i = 0; i < ClaimWithChipsPopup.Length; i++) {		
			ClaimWithChipsPopup [i].SetActive (true);
		}
	}

	public void OnOpenClaimPopup ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		String message = "You have " + MoneyManagerObj.GetStringForValueTemp (numAngelInvestor) + " Programmers waiting to join and boost your profits!To hire them you will need to reset your progress or use your chips. Choose wisely!";
		for (int i = 0; i < ClaimChipsPopup.Length; i++) {		
			ClaimChipsPopup [i].SetActive (true);
			ClaimChipsPopup [i].transform.Find ("Info/InfoWhite/Gray/EnjoyText").GetComponent<TextMeshProUGUI> ().text = message;		
		}
	}

	void OnUpgradePerBonus (IMessage rMessage)
	{
		// The payload must be a boxed double. A boxed int would throw InvalidCastException on this
		// unboxing.
		double data = (double)rMessage.Data;
		numAngelInvestorEffectiveness = numAngelInvestorEffectiveness + data;
		ES2.Save<double> (numAngelInvestorEffectiveness, "BonusPerAngel" + nameWorld);
		TotalAngelbonusPercent.text = numAngelInvestorEffectiveness.ToString () + "%";
		TotalAngelbonusPercentPort.text = numAngelInvestorEffectiveness.ToString () + "%";
	}

	void OnIncrementAngel (IMessage rMessage)
	{
		double data = (double)rMessage.Data;
		// Adds the amount to both the claimed total and the owned total. The claimed base is
		// reloaded from storage, not from the field.
		if (ES2.Exists ("TotalAngelClaim_" +nameWorld)) {
			totalclaimAngle = ES2.Load<double> ("TotalAngelClaim_" + nameWorld) + data;
		} else {
			totalclaimAngle = data;
		}
		ES2.Save<double> (totalclaimAngle, "TotalAngelClaim_" + nameWorld);
		TotalAngel = TotalAngel + data;
		ES2.Save<double> (TotalAngel, "TotalAngel_" + MoneyManagerObj.worldName);
	}

	/// <summary>
	/// Payload must be a boxed double. The claimed total becomes the owned total less the amount,
	/// and the amount is also added to the sacrifice total, which the reset claim subtracts when
	/// computing the bonus.
	/// </summary>
	void OnDicrementAngel (IMessage rMessage)
	{
		double data = (double)rMessage.Data;
		TotalAngel = TotalAngel - data;
		ES2.Save<double> (TotalAngel, "TotalAngel_" + MoneyManagerObj.worldName);
		totalclaimAngle = TotalAngel;
		ES2.Save<double> (totalclaimAngle, "TotalAngelClaim_" + nameWorld);
		TotalAngelSacrifice = data + TotalAngelSacrifice;
		ES2.Save<double> (TotalAngelSacrifice, "TotalAngelSacrifice_" + MoneyManagerObj.worldName);
	}

	/// <summary>
	/// Polls every half second and writes the text only when the owned total has changed since the
	/// last draw.
	/// </summary>
	IEnumerator OnTotalAngelUpdater ()
	{
		while (true) {
			yield return new WaitForSeconds (0.5f);
			if (tempInvestorNum != TotalAngel) {
				TotalAngelText.text = MoneyManagerObj.GetStringForValueNumbers (TotalAngel);
				TotalAngelTextPort.text = MoneyManagerObj.GetStringForValueNumbers (TotalAngel);
				tempInvestorNum = TotalAngel;
			}
			// Yielding a plain object waits one more frame, so each cycle runs slightly longer
			// than half a second.
			yield return true;
		}
	}

	void OnCheckInvestors (IMessage rMessage)
	{
		// The payload must still be a boxed double, or this cast throws.
		double data = (double)rMessage.Data;
		seasonEarnings = MoneyManagerObj.seasonEarnings;
		lifeTimeEarnings	= MoneyManagerObj.lifeTimeEarnings;
		TotalAngelSacrifice= ES2.Load<double> ("TotalAngelSacrifice_" +MoneyManagerObj.worldName);
		double tempAngel = 150 * System.Math.Sqrt (lifeTimeEarnings / System.Math.Pow (10,15)) - totalclaimAngle;
		if (System.Math.Floor(tempAngel) <= 0) {
			numAngelInvestor = 0; 
		} else {
			// The pending count only rises here, and a rise triggers the menu notification. A
			// smaller positive result leaves the current value in place.
			if (System.Math.Floor(tempAngel) > numAngelInvestor) {
				numAngelInvestor = System.Math.Floor (tempAngel);
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOn", 2, 0);
			}
		}
		TotalAngelToClaimText.text = MoneyManagerObj.GetStringForValueTemp (numAngelInvestor);
		TotalAngelToClaimTextPort.text = MoneyManagerObj.GetStringForValueTemp (numAngelInvestor);
	}

	/// <summary>
	/// Grants 100 through the increment message, so both totals grow as in a normal claim.
	/// </summary>
	public void tempAngel ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		MessageDispatcher.SendMessage (this, "OnIncrementAngel", 100d, 0);
	}

	public void tempAngel2 ()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		// An owned total of 0 becomes 1 in memory, so the grant is 10 rather than 0. For example,
		// 0 becomes 1, then 10 is sent, and OnIncrementAngel saves 11.
		if (TotalAngel == 0) {
			TotalAngel = 1;
		}
		double data = TotalAngel * 10; 
		MessageDispatcher.SendMessage (this, "OnIncrementAngel", data, 0);
	}

	public void OnClaimInvestors ()
	{
		// The direct claim button always takes the full-reset route.
		noresetClaim = false;
		OnCheckIfcanbuy ();
	}

	public void OnClaimInvestorsConfirmation (string name)
	{
		if (name == "yes") {
			// Copied first because the popup closes below clear noresetClaim.
			bool claimWithChips = noresetClaim;
			MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
			// Reads the reset counter from storage, not from the field, before adding one.
			TotalReset = ES2.Load<int> ("TotalReset" + nameWorld) + 1;
			ES2.Save<int> (TotalReset, "TotalReset" + nameWorld);
			OnCloseClaimPopup ();
			// This closes the chips popup and clears noresetClaim; the branch below tests the value
			// kept above.
			OnCloseClaimWithChipsPopup ();
			// Computed before the increment below, so TotalAngel does not yet include the pending
			// count, which is added explicitly. For example, 200 pending, 300 owned and 50
			// sacrificed give floor(450) * 2/100 = 9.
			double totalInvestors = numAngelInvestor + TotalAngel - TotalAngelSacrifice;
			double bonusAmount = System.Math.Floor (totalInvestors) * (numAngelInvestorEffectiveness / 100);
			ES2.Save<int> (0, "TotalUpgrades" + nameWorld);
			ES2.Save<int> (0, "TotalAngelUnlock" + nameWorld);
			// Sent before numAngelInvestor is zeroed so the message carries the claimed count.
			MessageDispatcher.SendMessage (this, "OnIncrementAngel", numAngelInvestor, 0);
			numAngelInvestor = 0;
			tempInvestorNum = 0;
			noresetClaim = false;
			TotalAngelToClaimText.text = MoneyManagerObj.GetStringForValueTemp (numAngelInvestor);
			TotalAngelToClaimTextPort.text = MoneyManagerObj.GetStringForValueTemp (numAngelInvestor);
			// Full reset: generators get the bonus, money, data, menus and gold unlocks are
			// cleared, and the bonus percent returns to 2.
			if (!claimWithChips) {
				MessageDispatcher.SendMessage (this, "OnResetAllGenerator", bonusAmount, 0);
				MessageDispatcher.SendMessage (this, "OnResetAllDataAngle", 0, 0);
				MessageDispatcher.SendMessage (this, "OnResetAllData", 0, 0);
				MessageDispatcher.SendMessage (this, "OnRestMenuTriggers", 0, 0);
				MessageDispatcher.SendMessage (this, "OnResetTotalMoney", 0, 0);
				ES2.Save<int> (0, "GoldUnlock_" + nameWorld);
				ES2.Save<int> (0, "GoldUnlock_DoubleSpeed_" + nameWorld);
				ES2.Save<int> (0, "GoldUnlock_Multiplier_" + nameWorld);
				MessageDispatcher.SendMessage (this, "OnGoldUnlockReset", 0, 0);
				numAngelInvestorEffectiveness = 2;
				ES2.Save<double> (numAngelInvestorEffectiveness, "BonusPerAngel" + nameWorld);
				TotalAngelbonusPercent.text = numAngelInvestorEffectiveness.ToString () + "%";
				TotalAngelbonusPercentPort.text = numAngelInvestorEffectiveness.ToString () + "%";
			} else {
				// Chips route keeps all progress and only charges the stored gold amount.
				MessageDispatcher.SendMessage (this, "OnDicrementGold", noresetGoldAmount, 0);
			}
		} else if (name == "no") {	
			MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
			OnCloseClaimPopup ();
			OnCloseClaimWithChipsPopup ();
			popNoInvestor.SetActive (false);
			popNoInvestorPort.SetActive (false);
		}
	}

	public void OnClaimPopupNoReset_Chips ()
	{
		// Passed as the double 20d because the handler unboxes a double.
		MessageDispatcher.SendMessage (this, "OnClaimWithNoReset", 20d, 0);
	}

	void OnClaimWithNoReset (IMessage rMessage)
	{
		// Affordability is tested against 20, and the payload is stored as the charge applied on
		// confirmation.
		if (MoneyManagerObj.TotalGold >= 20) {
			double data = (double)rMessage.Data;
			noresetGoldAmount = data;
			noresetClaim = true;
			OnOpenClaimWithChipsPopup ();
			MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		} else {
			MessageDispatcher.SendMessage (this, "PopButton", 2, 0);
			for (int i = 0; i < OnShowNotEnoughGold.Length; i++) {		
				OnShowNotEnoughGold [i].SetActive (true);
			}
			// Also clears noresetClaim, so a later confirmation takes the full-reset route.
			OnCloseClaimWithChipsPopup ();
		}
	}

	private void OnCheckIfcanbuy ()
	{
		// The claim popup opens only with at least one claimable investor. Otherwise the
		// no-investor popup is shown.
		if (System.Math.Floor(numAngelInvestor) > 0) {
			OnOpenClaimPopup ();
			MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		} else {
			MessageDispatcher.SendMessage (this, "PopButton", 2, 0);
			popNoInvestor.SetActive (true);
			popNoInvestorPort.SetActive (true);
		}
	}

	/// <summary>
	/// Zeroes the world's saved progress keys, including lifetime earnings and the sacrifice total.
	/// The final zero increment re-saves the claimed total unchanged and the owned total as 0.
	/// </summary>
	public void TempResetAll ()
	{
		MessageDispatcher.SendMessage (this, "OnResetAllGenerator", 0d, 0);
		MessageDispatcher.SendMessage (this, "OnResetTotalMoney", 0d, 0);
		ES2.Save<int> (0, "TotalReset" + nameWorld);
		TotalAngel = 0;
		ES2.Save<double> (TotalAngel, "TotalAngel_" + MoneyManagerObj.worldName);
		ES2.Save<double> (0, "TotalLifeTimeEarning" + nameWorld);
		ES2.Save<double> (0, "TotalAngelSacrifice_" + nameWorld);
		ES2.Save<int> (0, "TotalUpgrades" + nameWorld);
		ES2.Save<int> (0, "TotalAngelUnlock" + nameWorld);
		ES2.Save<int> (0, "GoldUnlock_" + nameWorld);
		ES2.Save<int> (0, "GoldUnlock_DoubleSpeed_" + nameWorld);
		ES2.Save<int> (0, "GoldUnlock_Multiplier_" + nameWorld);
		MessageDispatcher.SendMessage (this, "OnGoldUnlockReset", 0, 0);
		MessageDispatcher.SendMessage (this, "OnRestUpgradesAngel", 0, 0);
		MessageDispatcher.SendMessage (this, "OnRestUpgradesCash", 0, 0);
		MessageDispatcher.SendMessage (this, "OnIncrementAngel", 0d, 0);
		
	}

}
