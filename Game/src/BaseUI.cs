/*
 * Base behaviour for screens kept on the UIManager stack. Show pushes the screen unless it is
 * already current, and a primary screen first asks the manager to hide earlier screens. Close pops
 * it, asks the manager to bring back the previous screen, then hides it. Event hooks follow the
 * GameObject's enabled state, and Hide runs the subclass Clear before deactivating.
 */
using UnityEngine;

public class BaseUI : MonoBehaviour
{
    protected virtual EUIHierarchy Hierarchy
    {
        get
        {
            return EUIHierarchy.PRIMARY;
        }
    }

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    public virtual void Show()
    {
        BaseUI curUI = Singleton<UIManager>.Instance.GetCurUI();
        // Showing the current screen again skips the stack, so it is not pushed twice in a row.
        if (this != curUI)
        {
            if (this.Hierarchy == EUIHierarchy.PRIMARY)
            {
                Singleton<UIManager>.Instance.HidePrevUI(this);         //一级页面显示，隐藏之前的页面
            }
            //当前页面层级低于栈顶页面时，则次页面入栈
            Singleton<UIManager>.Instance.Push(this);
        }
        gameObject.SetActive(true);
    }

    public void OnEnable()
    {
        RegistEvent();
    }

    void OnDisable()
    {
        UnRegistEvent();
    }

    /// <summary>
    /// 注册消息时间
    /// </summary>
    public virtual void RegistEvent()
    {
    }

    /// <summary>
    /// 反注册消息事件
    /// </summary>
    public virtual void UnRegistEvent()
    {
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        Singleton<UIManager>.Instance.TryPop(this);             //二级页面关闭，则退栈
        //是一级界面，关闭后，需要显示之前的界面
        Singleton<UIManager>.Instance.ShowPrevUI(this);
        Hide();
    }

    public virtual void Clear()
    {
    }

    public void Hide()
    {
        // Clear runs while the object is still active, before OnDisable unregisters its events.
        Clear();
        gameObject.SetActive(false);
    }
}
