using UnityEngine;

/// <summary>
/// The button sounds, picked by number through the "PopButton" message.
/// </summary>
public class AudioFiles : MonoBehaviour
{
	public AudioClip[] audioFiles;
}
