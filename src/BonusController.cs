/*
 * Runs a timed two-coin bonus that starts once enough generators reach level 25, and pays cash
 * when a bonus button is tapped. Start hides the bonus objects, records the coins' start positions
 * and polls the generators every half second. Once the first five in the array are at level 25 or
 * above, polling stops and OnSelectTime waits a random delay, then sets a random countdown that
 * Update runs down. When the countdown ends, the coins tween to their reference positions; on
 * completion they reset and a new delay begins. Taps are counted for 0.3 seconds, then TapCheck
 * pays a share of a generator's upgrade cost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;
using TMPro;

public class BonusController : MonoBehaviour
{
    public GameObject [] BottomBunos;
    public GeneratorScript[] generators;
    public GameObject [] coinRef;
    public GameObject[] coinObj;
    public GameObject tmproPrefab;
    public GameObject coinPrefab;
    private double[] randomCoin;
    public float[] timeCoin;
    public float[] delayTimeCoin;
    public float timeMoveCoin;
    public bool startTime;
    public bool checkIfcanServe;
    public float usedTime;
    /// <summary>
    /// Start positions captured in Start; the coins are put back here before each countdown and
    /// after each roll.
    /// </summary>
    Vector3[] posCoin;
    /// <summary>
    /// Taps in the current 0.3-second window, capped at 2 and reset to 0 by TapCheck.
    /// </summary>
    int tapCount;
    private double numCoinGive;
    GameObject btnObj;
    // Start is called before the first frame update
    void Start()
    {
        BottomBunos[0].SetActive(false);
        BottomBunos[1].SetActive(false);
        posCoin= new Vector3[2];
        posCoin[0]= coinObj[0].transform.localPosition;
        posCoin[1]= coinObj[1].transform.localPosition;

        startTime = false;
        checkIfcanServe = true;
       
        StartCoroutine(OnCheckingStatus5Gen());     
    }

    IEnumerator OnSelectTime() {
        // Random.Range with ints excludes the upper bound, so every index of delayTimeCoin can be
        // picked and none past the end.
        yield return new WaitForSeconds(delayTimeCoin[Random.Range(0, delayTimeCoin.Length)]);
        coinObj[0].transform.localPosition = posCoin[0];
        coinObj[1].transform.localPosition = posCoin[1];
        usedTime = timeCoin[Random.Range(0, timeCoin.Length)];
        startTime = true;

    }

    IEnumerator OnCheckingStatus5Gen() {
        while (checkIfcanServe) {
            yield return new WaitForSeconds(0.5f);
            int checkNum = 0;
            // The loop stops at the first generator below 25, so only the leading run counts:
            // levels 30, 30, 10, 30, 30, 30 give checkNum 2.
            for (int a = 0; a < generators.Length; a++) {
                if (generators[a].levelItem>=25) {
                    checkNum++;             
                }
                else {
                    break;
                }

            }
            // Five or more are required; with fewer than five generators in the array this never
            // fires and the check loops every half second.
            if (checkNum >= 5) {             
                checkIfcanServe = false;
                StartCoroutine(OnSelectTime());
            }
          
            yield return checkIfcanServe;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        if (startTime) {

            usedTime -= Time.deltaTime;
            if (usedTime < 0f) {
                usedTime = 0f;
                // Clearing startTime here makes each countdown trigger exactly one roll.
                startTime = false;

                OnStartRollingCoin();

            }
        }
    }

    void OnStartRollingCoin() {
        MessageDispatcher.SendMessage(this, "PopButton", 5, 0f);
        BottomBunos[0].SetActive(true);
        BottomBunos[1].SetActive(true);
        coinObj[0].transform.DOLocalMoveX(coinRef[0].transform.localPosition.x, timeMoveCoin).OnComplete(OnDoneRollingCoin);
        coinObj[1].transform.DOLocalMoveX(coinRef[1].transform.localPosition.x, timeMoveCoin);
    }

    /// <summary>
    /// Both coins finish after the same duration; only the first coin's tween calls this, so
    /// each roll starts one timer coroutine.
    /// </summary>
    void OnDoneRollingCoin() {
        coinObj[0].transform.localPosition = posCoin[0];
        coinObj[1].transform.localPosition = posCoin[1];
        BottomBunos[0].SetActive(false);
        BottomBunos[1].SetActive(false);
        StartCoroutine(OnSelectTime());

    }

    /// <summary>
    /// The first tap schedules TapCheck after 0.3 seconds; a second tap in that window raises the
    /// count to 2. Later taps are ignored until TapCheck resets the count. btnObj keeps the most
    /// recent button, which sets where the effects spawn.
    /// </summary>
    public void OnBonusCoins(GameObject btnObj_) {
        randomCoin = new double[] { 100000, 150000, 200000 };
        if (tapCount >= 2)
        {
            return;
        }
        if (tapCount <= 0) {
            Invoke("TapCheck", 0.3f);
        }
        tapCount++;
        btnObj = btnObj_;
        MessageDispatcher.SendMessage(this, "PopButton", 6, 0f);
    }

    double GetHighCashGenerator() {
        double cashAmount=0;
        if (GameObject.Find("Generators/LandScape"))
        {

            Debug.Log("Total Gen " + GameObject.Find("Generators/LandScape").transform.childCount);
            for (int a = 0; a < GameObject.Find("Generators/LandScape").transform.childCount; a++)
            {
                // Each active child's cost replaces the one before and the first inactive child ends
                // the scan, so the amount ends as the upgrade cost of the last active generator in
                // the leading active run, or 0 when the first child is inactive.
                if (!GameObject.Find("Generators/LandScape").transform.GetChild(a).transform.GetComponent<GeneratorScript>().isActiveGen)
                {
                    break;
                }
                else {
                    cashAmount = GameObject.Find("Generators/LandScape").transform.GetChild(a).transform.GetComponent < GeneratorScript>().upgradeAmount;
                    
                }
              
               
            }
          
        }
        return cashAmount;

    }

    void TapCheck() {
       
        double getGenNumCash = GetHighCashGenerator();
        switch (tapCount) {
            case 1:
                // With an upgrade cost of 200000, one tap pays 100000 and two taps pay 170000.
                numCoinGive = getGenNumCash * 0.5;                
                break;
            case 2:
                numCoinGive = getGenNumCash * 0.85;              
                break;
        }
        tapCount = 0;
        // The text is set on the prefab before it is instantiated, so the spawned copy shows the
        // paid amount.
        tmproPrefab.GetComponent<TextMeshPro>().text = "$" + numCoinGive;
        MessageDispatcher.SendMessage(this, "OnIncrementMoney", numCoinGive, 0f);       
        GameObjectUtil.Instantiate(coinPrefab, btnObj.transform.position);
        GameObject objFX = Instantiate(tmproPrefab);      
        objFX.transform.position = btnObj.transform.position;
    }
   
    
}
