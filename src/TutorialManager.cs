using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// One done flag per tutorial step, sized in the scene and saved under "TutorialStats".
/// </summary>
public class TutorialManager : MonoBehaviour
{
	public bool[] tutorialStats;

	void OnEnable()
	{
		if (ES2.Exists("TutorialStats"))
		{
			tutorialStats = ES2.LoadArray<bool>("TutorialStats");
		}
		MessageDispatcher.AddListener("OnCloseTutorial", OnCloseTutorial, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnCloseTutorial", OnCloseTutorial, true);
	}

	/// <summary>
	/// Data is the step as an int.
	/// </summary>
	void OnCloseTutorial(IMessage rMessage)
	{
		tutorialStats[(int)rMessage.Data] = true;
		ES2.Save(tutorialStats, "TutorialStats");
	}
}
