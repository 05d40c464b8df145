/*
 * Relays pointer down and up on the object it sits on to two delegate fields set elsewhere. Get
 * returns the single shared component per object, so setting a field with = replaces any earlier
 * handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI事件回调，Util的事件工具也用它
/// </summary>
public delegate void VoidDelegate(GameObject go, PointerEventData eventData);

/// <summary>
/// UI事件监听，挂在要监听的物体上
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    //回调不随物体复制
    [System.NonSerialized]
    public VoidDelegate onPointerDown;
    [System.NonSerialized]
    public VoidDelegate onPointerUp;

    /// <summary>
    /// 获取物体上的监听，没有则添加
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        // Reusing an existing component keeps handlers that other callers set on the same object.
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
            onPointerDown(gameObject, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onPointerUp != null)
            onPointerUp(gameObject, eventData);
    }
}
