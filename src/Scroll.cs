/*
 * Shows a scrolling ticker that lists each generator's display name and per-cycle earnings. The
 * same text is written to four TextMeshPro objects: every two seconds from a coroutine, and
 * whenever "OnUpdateTickerData" arrives, which "OnSetAdMultiplier" also triggers. Update scrolls
 * two pairs of copies, tinkerText1/2 and tinkerText1port/2port. In each pair one copy leads and
 * the other trails right behind it, and the two swap roles so the text appears to loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using com.ootii.Messages;

public class Scroll : MonoBehaviour
{
    public MainGeneratorScript mainGen;
    public MoneyManager getMoneyUnit;
    public GeneratorScript[] generators;
    string[] nameString;
    string[] nameDisplayString;
    public GameObject tinkerText1;
    public GameObject tinkerText2;
    public GameObject tinkerText1port;
    public GameObject tinkerText2port;
    
    /// <summary>
    /// Scroll speed in local units per second, since it is multiplied by Time.deltaTime.
    /// </summary>
    public int speed;
    float endPosX;
    /// <summary>
    /// Gates both the refresh coroutine's loop and the message handler, and is cleared in
    /// OnDisable.
    /// </summary>
    bool OnStart;
    int lastItem;
    /// <summary>
    /// Picks which copy of the first pair leads: false moves tinkerText1 and places tinkerText2
    /// behind it. OnSwitch2 does the same for the port pair.
    /// </summary>
    bool OnSwitch;
    bool OnSwitch2;
    public double adMultipliers;
    void OnEnable()
    {
        nameString = mainGen.genNames_Code;
        // Display names are matched to generators by index, so this array needs at least
        // generators.Length entries.
        nameDisplayString = mainGen.genNamesString;
        lastItem = 1;
        MessageDispatcher.AddListener("OnSetAdMultiplier", OnSetAdMultiplier, true);
        MessageDispatcher.AddListener("OnUpdateTickerData", OnUpdateTickerData, true);
        // This must be set before the coroutine starts, or its while loop would exit at once.
        OnStart = true;
        StartCoroutine(OnUpdateTextRunning());

        // Requests a fill right away so the ticker is not empty until the coroutine's first
        // two-second tick.
        MessageDispatcher.SendMessage(this, "OnUpdateTickerData", 0, 1);
    }

    void OnDisable()
    {
        OnStart = false;
        MessageDispatcher.RemoveListener("OnSetAdMultiplier", OnSetAdMultiplier, true);
        MessageDispatcher.RemoveListener("OnUpdateTickerData", OnUpdateTickerData, true);
    }
    void OnUpdateTickerData(IMessage rMessage)
    {
        string tempString = string.Empty;
        if(OnStart == true)
        {
            for (int i = 0; i < generators.Length; i++)
            {
                double tEarn = generators[i].earningsPerCycle;
                // Each entry is the name, " $", the formatted earnings and a PriceUp sprite tag.
                // For example, two generators produce two such entries joined end to end.
                tempString = tempString + nameDisplayString[i] + " $" + getMoneyUnit.GetStringForValue(tEarn) + " <sprite name=PriceUp> ";
            }

            tinkerText1.GetComponent<TMPro.TextMeshProUGUI>().text = tempString;
            tinkerText2.GetComponent<TMPro.TextMeshProUGUI>().text = tempString;
            tinkerText1port.GetComponent<TMPro.TextMeshProUGUI>().text = tempString;
            tinkerText2port.GetComponent<TMPro.TextMeshProUGUI>().text = tempString;
        }
    }
    void OnSetAdMultiplier(IMessage rMessage)
    {
        // The message data must be a boxed double, and the stored value then triggers a ticker
        // refresh.
        adMultipliers = (double)rMessage.Data;

        MessageDispatcher.SendMessage(this, "OnUpdateTickerData", 0, 1);
    }


    IEnumerator OnUpdateTextRunning()
    {
        while (OnStart)
        {
            // The wait comes first, so this loop's first write lands two seconds after enable.
            yield return new WaitForSeconds(2);

            string TempString = string.Empty;

            for (int i = 0; i < generators.Length; i++)
            {
                double tEarn = generators[i].earningsPerCycle;
                TempString = TempString + nameDisplayString[i] + " $" + getMoneyUnit.GetStringForValue(tEarn) + " <sprite name=PriceUp> ";
            }

            tinkerText1.GetComponent<TMPro.TextMeshProUGUI>().text = TempString;
            tinkerText2.GetComponent<TMPro.TextMeshProUGUI>().text = TempString;
            tinkerText1port.GetComponent<TMPro.TextMeshProUGUI>().text = TempString;
            tinkerText2port.GetComponent<TMPro.TextMeshProUGUI>().text = TempString;

            // Yielding a bool waits one more frame before the loop checks OnStart again.
            yield return OnStart;
        }
    }

    void Update()
    {
        if (tinkerText1.activeInHierarchy)
        {
            float tWidth = tinkerText1.GetComponent<TMPro.TextMeshProUGUI>().preferredWidth;
            if (tinkerText1.GetComponent<TMPro.TextMeshProUGUI>().havePropertiesChanged == true)
            {
                tWidth = tinkerText1.GetComponent<TMPro.TextMeshProUGUI>().preferredWidth;
            }

            // Example with width 1000: starting at 0 and moving left, tinkerText1 passes x =
            // -1400, where |x + 400| exceeds 1000. The lead then passes to tinkerText2, which sits
            // at about -390. In the following frames tinkerText1 sits 1010 to its right until
            // tinkerText2 itself passes -1400, and neither test fires in between, so the flag
            // holds.
            if (Mathf.Abs(tinkerText1.transform.localPosition.x + 400f) > tWidth)
            {
                OnSwitch = true;
            }
            else if (Mathf.Abs(tinkerText2.transform.localPosition.x + 400f) > tWidth)
            {
                OnSwitch = false;
            }
            if (OnSwitch == false)
            {
                float tmpPos = tinkerText1.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText1.transform.localPosition = new Vector3(tmpPos, tinkerText1.transform.localPosition.y, tinkerText1.transform.localPosition.z);


                // The follower goes one text width plus a 10-unit gap to the right of the leader,
                // so the two copies form one continuous strip.
                float tmpPos2 = tinkerText1.transform.localPosition.x + tWidth + 10f;
                tinkerText2.transform.localPosition = new Vector3(tmpPos2, tinkerText2.transform.localPosition.y, tinkerText2.transform.localPosition.z);
            }
            else
            {
                float tmpPos = tinkerText2.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText2.transform.localPosition = new Vector3(tmpPos, tinkerText2.transform.localPosition.y, tinkerText2.transform.localPosition.z);

                float tmpPos2 = tinkerText2.transform.localPosition.x + tWidth + 10f;
                tinkerText1.transform.localPosition = new Vector3(tmpPos2, tinkerText1.transform.localPosition.y, tinkerText1.transform.localPosition.z);
            }
        }

        // The port pair scrolls the same way, with its own width and its own OnSwitch2 flag.
        if (tinkerText1port.activeInHierarchy)
        {
            float tWidth2 = tinkerText1port.GetComponent<TMPro.TextMeshProUGUI>().preferredWidth;
            if (tinkerText1port.GetComponent<TMPro.TextMeshProUGUI>().havePropertiesChanged == true)
            {
                tWidth2 = tinkerText1port.GetComponent<TMPro.TextMeshProUGUI>().preferredWidth;
            }

            if (Mathf.Abs(tinkerText1port.transform.localPosition.x + 400f) > tWidth2)
            {
                OnSwitch2 = true;
            }
            else if (Mathf.Abs(tinkerText2port.transform.localPosition.x + 400f) > tWidth2)
            {
                OnSwitch2 = false;
            }
            if (OnSwitch2 == false)
            {
                float tmpPos = tinkerText1port.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText1port.transform.localPosition = new Vector3(tmpPos, tinkerText1port.transform.localPosition.y, tinkerText1port.transform.localPosition.z);


                float tmpPos2 = tinkerText1port.transform.localPosition.x + tWidth2 + 10f;
                tinkerText2port.transform.localPosition = new Vector3(tmpPos2, tinkerText2port.transform.localPosition.y, tinkerText2port.transform.localPosition.z);
            }
            else
            {
                float tmpPos = tinkerText2port.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText2port.transform.localPosition = new Vector3(tmpPos, tinkerText2port.transform.localPosition.y, tinkerText2port.transform.localPosition.z);

                float tmpPos2 = tinkerText2port.transform.localPosition.x + tWidth2 + 10f;
                tinkerText1port.transform.localPosition = new Vector3(tmpPos2, tinkerText1port.transform.localPosition.y, tinkerText1port.transform.localPosition.z);
            }

        }

    }
}
