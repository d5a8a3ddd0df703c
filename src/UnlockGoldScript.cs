using UnityEngine;

/// <summary>
/// The gallery blocks of the chips achievements; UnlockManager counts them.
/// </summary>
public class UnlockGoldScript : MonoBehaviour
{
	public GameObject[] nameblocks;
}
