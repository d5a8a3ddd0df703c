/*
 * Moves its object up by moveDis over timeMove seconds at a constant rate as soon as it wakes,
 * then destroys the object and sets isStopped.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class TmproAnimBonus : MonoBehaviour
{
    public float moveDis;
    public float timeMove;
    public bool isStopped;
    void Awake()
    {
        isStopped = false;
        gameObject.transform.DOLocalMoveY(gameObject.transform.localPosition.y + moveDis, timeMove).SetEase(Ease.Linear).OnComplete(OnCompleteAnim);
    }

    void OnCompleteAnim()
    {
        Destroy(gameObject);
        isStopped = true;
    }

}
