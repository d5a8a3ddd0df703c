using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// The upgrades bought with chips: a permanent profit multiplier ("multiplier") or days of time
/// warp ("TimeWarp"). All arrays are indexed alike.
/// </summary>
public class GoldUpGradeScript : MonoBehaviour
{
	public string[] nameString;
	public double[] upgradeCost;
	public string[] nameUpgradeString;
	public string[] nameUpgradeStringDiscript;
	public double[] upgradeNum;
	public MoneyManager MoneyManagerObj;

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnUpgradeAdviser", OnUpgradeAdviser, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnUpgradeAdviser", OnUpgradeAdviser, true);
	}

	/// <summary>
	/// Data is the upgrade's index as an int. Nothing happens unless the chips cover its cost.
	/// </summary>
	void OnUpgradeAdviser(IMessage rMessage)
	{
		int index = (int)rMessage.Data;
		if (MoneyManagerObj.TotalGold >= upgradeCost[index])
		{
			MessageDispatcher.SendMessage(this, "OnDicrementGold", upgradeCost[index], 0);
			if (nameString[index] == "multiplier")
			{
				MessageDispatcher.SendMessage(this, "OnPermanentMultiplier", upgradeNum[index], 0);
			}
			else if (nameString[index] == "TimeWarp")
			{
				MessageDispatcher.SendMessage(this, "OnDealsTimeWarp", (int)upgradeNum[index], 0);
			}
		}
	}
}
