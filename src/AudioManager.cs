using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// Plays the button sound from code that has no message of its own.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static void playPopButton()
	{
		MessageDispatcher.SendMessage(null, "PopButton", 1, 0);
	}
}
