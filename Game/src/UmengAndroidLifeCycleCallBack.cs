/*
 * Keeps its object alive across scene loads and passes application pause, resume and quit to the
 * analytics library's matching session calls.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause) {
        if (isPause) {
            Umeng.Analytics.onPause();
        } else {
            Umeng.Analytics.onResume();
        }
    }

    void OnApplicationQuit() {
        Umeng.Analytics.onKillProcess();
    }

}
