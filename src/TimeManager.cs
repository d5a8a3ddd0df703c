using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// Holds the ad multiplier. A boost bought with chips turns it on for good and is saved.
/// </summary>
public class TimeManager : MonoBehaviour
{
	public int adMultiplierLimit;
	public bool adMultiplierStatus;

	void OnEnable()
	{
		if (ES2.Exists("AdMultiplierStatus"))
		{
			adMultiplierStatus = ES2.Load<bool>("AdMultiplierStatus");
		}
		MessageDispatcher.AddListener("OnBoostWithGold", OnBoostWithGold, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnBoostWithGold", OnBoostWithGold, true);
	}

	/// <summary>
	/// Data is the boost as a double; the chips were already charged by the sender.
	/// </summary>
	void OnBoostWithGold(IMessage rMessage)
	{
		adMultiplierStatus = true;
		ES2.Save(adMultiplierStatus, "AdMultiplierStatus");
		MessageDispatcher.SendMessage(this, "OnSetAdMultiplier", (double)rMessage.Data, 0);
	}
}
