using UnityEngine;

/// <summary>
/// The scene's list of businesses: code, display name and icon, all indexed alike.
/// </summary>
public class MainGeneratorScript : MonoBehaviour
{
	public string[] genNames_Code;
	public string[] genNamesString;
	public Sprite[] genIcons;
}
