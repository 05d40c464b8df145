/*
 * Gives press feedback by tweening the scale to m_ZoomSize while a pointer is held down and back
 * to one on release, each tween taking a tenth of a second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float m_ZoomSize = 1.3f;

    public void OnPointerDown(PointerEventData eventData)
    {
        ZoomOut();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ZoomIn();
    }

    void ZoomIn()
    {
        transform.DOScale(Vector3.one, 0.1f);
    }

    void ZoomOut()
    {
        transform.DOScale(Vector3.one * m_ZoomSize, 0.1f);
    }

}
