using UnityEngine;

/// <summary>
/// Marks that the advisor has a tip waiting; AdvisorScript clears it when the tips are shown.
/// </summary>
public class AdviserChecker : MonoBehaviour
{
	public bool hasAdvise;
}
