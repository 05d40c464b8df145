using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Plays a video through the UI camera. Reaching the video's end and pressing skip both go through
/// OnClickBtnSkip, which runs the callback given to Init and closes the UI. Clear sets
/// Time.timeScale back to 1 and hides the skip button again.
/// </summary>
public class VideoUI : BaseUI {

    public VideoPlayer video;
    public GameObject BtnSkipObj;
    float showSkipBtnTimer_;
    System.Action callBack_;


    public void Init(System.Action callBack) {
        callBack_ = callBack;
    }

    // Start is called before the first frame update
    void Start() {
        BtnSkipObj.SetActive(false);
        video.targetCamera = Singleton<UIManager>.Instance.UICamera;
        // loopPointReached fires when playback reaches the end, so a finished video behaves like a
        // skip.
        video.loopPointReached += Skip;
    }

    // Update is called once per frame
    void Update() {
        showSkipBtnTimer_ += Time.unscaledDeltaTime;
    }

    #region Event
    void OnShowSkipBtn() {
        BtnSkipObj.SetActive(true);
    }

    void Skip(VideoPlayer video) {
        OnClickBtnSkip();
    }
    #endregion

    public void OnClickBtnSkip() {
        // If Init was never called the callback is null, and the UI just closes.
        callBack_?.Invoke();
        Close();
    }

    public override void Clear() {
        Time.timeScale = 1;
        BtnSkipObj.SetActive(false);
        showSkipBtnTimer_ = 0.0f;
        base.Clear();
    }
}
