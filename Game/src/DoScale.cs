/*
 * Scales its transform linearly to `to` over `duration` each time the object is enabled; disabling
 * kills the transform's tweens and snaps the scale back to `from`.
 */
using DG.Tweening;
using UnityEngine;

public class DoScale : MonoBehaviour
{
    public float duration;

    public Vector3 from;

    public Vector3 to;
    // Use this for initialization
    void Start()
    {
        transform.localScale = from;
    }

    private void OnEnable()
    {
        transform.DOScale(to, duration).SetEase(Ease.Linear);
    }
    private void OnDisable()
    {
        transform.DOKill();
        transform.localScale = from;
    }
}
