/*
 * Listens for the dispatcher message named On_ followed by the name field while the object is
 * enabled, stops listening when it is disabled, and routes that message to OnturnOnbutton.
 */
using UnityEngine;
using TMPro;
using com.ootii.Messages;

public class MenuNotifyScript : MonoBehaviour
{
    public string name;
    public TextMeshProUGUI btnText;

    public Color disable;
    Color availColor;

    void OnEnable()
    {
        MessageDispatcher.AddListener("On_" + name, OnturnOnbutton, true);
    }
    void OnDisable()
    {
        MessageDispatcher.RemoveListener("On_" + name, OnturnOnbutton, true);
    }

    void OnturnOnbutton(IMessage rMessage)
    {        
    }

}
