using UnityEngine;

/// <summary>
/// Holds per-event buttons, flags and times for events; no behaviour yet.
/// </summary>
public class EventHandler : MonoBehaviour
{
    public GameObject[] eventBtn;
    public bool[] actvieEvent;
    public float[] eventTime; 

    private void OnEnable() {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
