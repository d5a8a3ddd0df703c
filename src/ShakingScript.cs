/*
 * Alternates this object's DOTweenAnimation between about timerFloat seconds of play, tilted to
 * -10 degrees on z, and 20 seconds of rest at 0 degrees.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ShakingScript : MonoBehaviour {
	/// <summary>
	/// Counts down during play, and tempTime keeps the starting value used to refill it.
	/// </summary>
	public float timerFloat = 20f;
	private float tempTime;
	private bool StartAnim;

	void Awake () {
		tempTime = timerFloat;
	}

	void OnEnable () {
		StartAnim = true;
		this.transform.DOLocalRotate (new Vector3(0f, 0f, -10f), 0, RotateMode.Fast);
	}

	void Update () {
		if(StartAnim){
			timerFloat -= Time.deltaTime;
			if (timerFloat < 0) {
				StartAnim = false;
				timerFloat = tempTime;
				gameObject.GetComponent<DOTweenAnimation> ().DOPause ();
				this.transform.DOLocalRotate (new Vector3(0f, 0f, 0), 0, RotateMode.Fast);
				StartCoroutine (OnStartAnimation ());
			}
		}
	}
	IEnumerator OnStartAnimation(){
		// The rest is a fixed 20 seconds, regardless of timerFloat.
		yield return new WaitForSeconds (20);
		this.transform.DOLocalRotate (new Vector3(0f, 0f, -10f), 0, RotateMode.Fast);
		gameObject.GetComponent<DOTweenAnimation> ().DORestart (false);
		StartAnim = true;
	}
}
