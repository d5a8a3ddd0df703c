using UnityEngine;

/// <summary>
/// Has no behaviour of its own; only the component type is used.
/// </summary>
public class UpgradeSelection : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
