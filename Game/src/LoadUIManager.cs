/*
 * Scene switching behind a loading bar, where both entry points hide every screen and show LoadUI
 * first. The real path loads the scene asynchronously with activation held back, reports its
 * progress, and releases activation near the end. The virtual path starts the load, loads data,
 * initializes the game manager and fetches screens, setting the bar at fixed steps. Each path runs
 * the optional callback when it finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadUIManager : MonoSingleton<LoadUIManager>
{
    LoadUI loadUI_;

    /// <summary>
    /// 跳转场景逻辑
    /// </summary>
    public void OnLoadSceneTruely(string sceneName, System.Action callBack = null)
    {
        GetLoadUI();

        StartCoroutine(LoadLevelTruely(sceneName, callBack));
    }

    public void OnLoadSceneVirtual(string sceneName, System.Action callBack = null)
    {
        GetLoadUI();
        StartCoroutine(LoadLevelVirtual(sceneName, callBack));
    }

    void GetLoadUI()
    {
        Singleton<UIManager>.Instance.HideAllUI();
        loadUI_ = Singleton<UIManager>.Instance.ShowUI<LoadUI>(null);
    }

    IEnumerator LoadLevelTruely(string sceneName, System.Action callBack = null)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        //防止加载场景完毕，立马执行场景的逻辑
        operation.allowSceneActivation = false;

        //1:加载场景内容
        loadUI_.SetValue(0);
        // While activation is held back, Unity stops progress at 0.9 and isDone stays false, so
        // this loop ends only through the 0.9 branch below.
        while (!operation.isDone)
        {
            yield return new WaitForSeconds(0.2f);
            // A lerp from 0 to 1 returns the progress unchanged, so 0.45 shows 45%.
            loadUI_.SetValue(Mathf.Lerp(0, 1, operation.progress));
            //2:加载prefab
            if (operation.progress >= 0.9f)
            {
                yield return new WaitForSeconds(0.2f);
                //直接显示100%
                loadUI_.SetValue(1);
                yield return new WaitForSeconds(0.1f);

                //自动跳转场景
                operation.allowSceneActivation = true;

                // The callback runs in the same frame that activation is allowed, so the new scene
                // may not be active yet when it runs.
                callBack?.Invoke();
                yield break;
            }
        }
    }

    IEnumerator LoadLevelVirtual(string sceneName, System.Action callBack)
    {
        // Every step before the first yield runs within one frame, so the 0.3 and 0.7 values are
        // overwritten before a frame is drawn and only 100% appears.
        loadUI_.SetValue(0);
        // The load is started without waiting for it, and the data and game setup below run while
        // it is still pending.
        SceneManager.LoadSceneAsync(sceneName);
        loadUI_.SetValue(0.3f);
        Singleton<DataManager>.Instance.LoadAll();
        CGameManager.Instance.Init();
        loadUI_.SetValue(0.7f);
        //预加载
        PreLoadUI();
        loadUI_.SetValue(1f);
        yield return new WaitForSeconds(0.2f);
        callBack?.Invoke();
    }

    void PreLoadUI()
    {
        // Asks the manager for each screen by name ahead of its use.
        Singleton<UIManager>.Instance.GetUI("MainUI");
        Singleton<UIManager>.Instance.GetUI("BattleResultUI");
        Singleton<UIManager>.Instance.GetUI("BattleUI");
        Singleton<UIManager>.Instance.GetUI("CheckBox");
        Singleton<UIManager>.Instance.GetUI("PlayOperaUI");
        Singleton<UIManager>.Instance.GetUI("MainUI");
        Singleton<UIManager>.Instance.GetUI("SelectMapUI");
        Singleton<UIManager>.Instance.GetUI("SelectRoleUI");
    }
}
