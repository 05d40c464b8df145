/*
 * Creates, caches and shows UI panels under the first child of UICanvas, keyed by each panel's
 * class name. Panels load from Resources on first request and stay cached until Remove or Clear.
 * stackUI records panel names in the order Push adds them and TryPop removes them. GetCurUI,
 * GetPreUI, ShowPrevUI and HidePrevUI read that stack from the top down.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : Singleton<UIManager> {
    private Camera uiCamera_;
    public Camera UICamera
    {
        get
        {
            return uiCamera_;
        }
    }

    private Transform uiRoot_;
    private const string panelPath = "Prefabs/UI/";

    /// <summary>
    ///     存储所有UI
    /// </summary>
    private readonly Dictionary<string, BaseUI> dicAllUI = new Dictionary<string, BaseUI>();

    /// <summary>
    ///     存储打开的UI
    /// </summary>
    private readonly List<string> stackUI = new List<string>();

    /// <summary>
    /// Runs on first Instance access and needs the UICanvas and UICamera objects in the scene; both
    /// are kept across scene loads. LoadUI is taken from the existing canvas instead of being
    /// loaded from Resources.
    /// </summary>
    public UIManager()
    {
        GameObject uiroot = GameObject.Find("UICanvas");
        Object.DontDestroyOnLoad(uiroot);
        uiRoot_ = uiroot.transform.GetChild(0);
        uiCamera_ = GameObject.Find("UICamera").GetComponent<Camera>();
        Object.DontDestroyOnLoad(uiCamera_.gameObject);

        if (!dicAllUI.ContainsKey("LoadUI"))
        {
            dicAllUI.Add("LoadUI", uiRoot_.Find("LoadUI").GetComponent<LoadUI>());
        }
    }

    public void ShowTips(string content)
    {
        ShowUI<CheckBox>().Init(content);
    }

    /// <summary>
    ///     显示指定面板
    /// </summary>
    public T ShowUI<T>(object obj=null) where T : BaseUI
    {
        // Uses the class name as the key, so each panel type has at most one cached instance.
        string panelName = typeof(T).Name;
        return ShowUI(panelName) as T;
    }

    /// <summary>
    /// Returns null without error when the panel cannot be loaded.
    /// </summary>
    public BaseUI ShowUI(string panelName)
    {
        BaseUI panel = GetUI(panelName);
        if (panel != null)
            panel.Show();
        return panel;
    }

    /// <summary>
    ///     根据面板名获取面板
    /// </summary>
    public BaseUI GetUI(string panelName)
    {
        if (dicAllUI.ContainsKey(panelName))
            return dicAllUI[panelName];
        // A failed load is not stored, so it gives null and the next call tries again.
        BaseUI panel = CreateUI(panelName, uiRoot_);
        if (panel != null)
            dicAllUI.Add(panelName, panel);
        return panel;
    }
    /// <summary>
    /// 获取当前的UI
    /// </summary>
    public BaseUI GetCurUI()
    {
        // The top of the stack is the most recently added name; a name that is no longer cached
        // gives null.
        if (stackUI.Count > 0)
        {
            string panelName = stackUI[stackUI.Count - 1];
            if (dicAllUI.ContainsKey(panelName))
                return dicAllUI[panelName];
        }

        return null;
    }
    /// <summary>
    /// 获取上一个UI
    /// </summary>
    public BaseUI GetPreUI()
    {
        if (stackUI.Count > 1)
        {
            string panelName = stackUI[stackUI.Count - 2];
            if (dicAllUI.ContainsKey(panelName))
                return dicAllUI[panelName];
        }

        return null;
    }

    /// <summary>
    ///     创建指定面板，物体名称必须与脚本名称相同且大写
    /// </summary>
    private BaseUI CreateUI(string panelName, Transform parent)
    {
        // Folder and file are both named after the panel, so for example CheckBox loads from
        // Prefabs/UI/CheckBox/CheckBox.
        var prefab = Resources.Load(panelPath + panelName + "/" + panelName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("加载" + panelName + "失败");
            return null;
        }

        GameObject panelObj = Tools.CreateGameObject(prefab, parent);
        // A sizeDelta of zero makes the panel match its parent's size when its anchors stretch;
        // the panel starts inactive until Show is called.
        panelObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        BaseUI panel = panelObj.GetComponent<BaseUI>();
        panelObj.SetActive(false);
        return panel;
    }

    /// <summary>
    ///     移除对象
    /// </summary>
    public void Remove(BaseUI panel)
    {
        // Forgets the panel without destroying its GameObject, so a later GetUI loads a new copy.
        // Only the first matching name is removed from the stack.
        string panelName = panel.GetType().Name;

        if (dicAllUI.ContainsKey(panelName))
        {
            dicAllUI.Remove(panelName);
        }

        //界面堆栈中去掉
        if (stackUI.Contains(panelName))
        {
            stackUI.Remove(panelName);
        }
    }

    /// <summary>
    ///     将panel的名称放入界面堆栈的最顶层
    /// </summary>
    /// <param name="panel"></param>
    public void Push(BaseUI panel)
    {
        string panelName = panel.GetType().Name;
        // Duplicate names are allowed, so the same panel can appear more than once in the stack.
        stackUI.Add(panelName);
    }

    /// <summary>
    ///     若panel位于界面堆栈的最顶层，则将其弹出
    /// </summary>
    public void TryPop(BaseUI panel)
    {
        if (stackUI.Count > 0)
        {
            string panelName = panel.GetType().Name;

            // Pops only when this panel is on top, so closing a lower panel leaves the stack
            // unchanged.
            if (stackUI[stackUI.Count - 1] == panelName)
            {
                stackUI.RemoveAt(stackUI.Count - 1);
            }
        }
    }

    /// <summary>
    /// 显示上一个UI
    /// </summary>
    public void ShowPrevUI(BaseUI baseUI)
    {
        // Shows the topmost stacked panel that GetUI can provide, loading it if it is not cached;
        // the stack itself is not changed.
        for (int i = stackUI.Count - 1; i >= 0; i--)
        {
            string uiName = stackUI[i];
            BaseUI ui = GetUI(uiName);
            if (ui != null)
            {
                ui.Show();
                break;
            }
        }
    }
    /// <summary>
    /// 隐藏上一个UI
    /// </summary>
    public void HidePrevUI(BaseUI baseUI)
    {
        // Hides stacked panels from the top down and stops at the first one that is already
        // inactive.
        for (int i = stackUI.Count - 1; i >= 0; i--)
        {
            string uiName = stackUI[i];
            BaseUI ui = GetUI(uiName);
            if (ui != null)
            {
                if (ui.IsActive)
                    ui.Hide();
                else
                    break;
            }
        }

        // Passing MainUI empties the stack, so the earlier panels are no longer reachable through
        // ShowPrevUI.
        if(baseUI.GetType() == typeof(MainUI))
        {
            stackUI.Clear();
        }
    }

    /// <summary>
    ///     隐藏所有已显示的界面
    /// </summary>
    public void HideAllUI()
    {
        // The panels stay cached and can be shown again; only the stack of opened panels is lost.
        foreach (var panel in dicAllUI.Values)
        {
            if (panel.gameObject.activeSelf)
                panel.Hide();
        }

        stackUI.Clear();
    }

    public void Clear()
    {
        foreach (var panel in dicAllUI.Values)
        {
            // Destroys every cached panel, including the LoadUI registered in the constructor, so
            // any later request reloads it from Resources.
            panel.Hide();
            Object.Destroy(panel.gameObject);
        }

        dicAllUI.Clear();
        stackUI.Clear();
    }
}
