using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 虚拟摇杆，挂在摇杆的圆点上，圆点的父节点是摇杆中心
/// Horizontal and Vertical run from -1 to 1 with the pointer's offset from the centre, and go
/// back to 0 on release.
/// </summary>
public class EasyTouchMove : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    //圆点最远能离开中心的距离，拖到这个距离时轴值为1
    public float maxRadius = 100;

    private float horizontal_;
    private float vertical_;

    public float Horizontal
    {
        get
        {
            return horizontal_;
        }
    }

    public float Vertical
    {
        get
        {
            return vertical_;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        MoveTo(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        MoveTo(eventData.position);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Release();
    }

    /// <summary>
    /// A stick hidden while held would otherwise keep its last direction.
    /// </summary>
    void OnDisable()
    {
        Release();
    }

    /// <summary>
    /// The dot follows the pointer but stays within maxRadius of the centre, e.g. with maxRadius
    /// 100 a pointer 200 to the right puts the dot 100 to the right and gives Horizontal 1.
    /// </summary>
    private void MoveTo(Vector2 pointerPos)
    {
        Vector2 center = Center();
        Vector2 offset = pointerPos - center;
        if (offset.magnitude > maxRadius)
        {
            offset = offset.normalized * maxRadius;
        }
        transform.position = new Vector3(center.x + offset.x, center.y + offset.y, transform.position.z);
        horizontal_ = maxRadius > 0 ? Mathf.Clamp(offset.x / maxRadius, -1f, 1f) : 0;
        vertical_ = maxRadius > 0 ? Mathf.Clamp(offset.y / maxRadius, -1f, 1f) : 0;
    }

    private void Release()
    {
        horizontal_ = 0;
        vertical_ = 0;
        transform.localPosition = Vector3.zero;
    }

    private Vector2 Center()
    {
        return transform.parent != null ? (Vector2)transform.parent.position : Vector2.zero;
    }
}
