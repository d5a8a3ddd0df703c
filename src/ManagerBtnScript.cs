using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// The managers' prices and names, indexed as the businesses. A hire from the advisor goes to the
/// business itself, which charges it, as a hire from its own button does.
/// </summary>
public class ManagerBtnScript : MonoBehaviour
{
	public double[] AmountManager;
	public string[] nameManagerString;
	public MainGeneratorScript mainGen;

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnHiremanagerFromAdvisor", OnHiremanagerFromAdvisor, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnHiremanagerFromAdvisor", OnHiremanagerFromAdvisor, true);
	}

	/// <summary>
	/// Data is the business's index as an int.
	/// </summary>
	void OnHiremanagerFromAdvisor(IMessage rMessage)
	{
		int index = (int)rMessage.Data;
		MessageDispatcher.SendMessage(this, "On" + mainGen.genNames_Code[index], "HireManager", 0);
	}
}
