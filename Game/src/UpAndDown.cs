/*
 * Bobs the object forever: Start stores the local position, then MoveUp and MoveDown each tween Y
 * linearly for 0.7 seconds to origin plus or minus distance and start each other when they finish.
 */
using DG.Tweening;
using UnityEngine;

public class UpAndDown : MonoBehaviour
{
    public float distance;
    private Vector3 originPos_;

    private void Start()
    {
        originPos_ = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        MoveUp();
    }

    private void MoveUp()
    {
        transform.DOLocalMoveY(originPos_.y + distance, 0.7f).OnComplete(() =>
        {
            MoveDown();
        }).SetEase(Ease.Linear);
    }

    private void MoveDown()
    {
        transform.DOLocalMoveY(originPos_.y - distance, 0.7f).OnComplete(() =>
        {
            MoveUp();
        }).SetEase(Ease.Linear);
    }
}
