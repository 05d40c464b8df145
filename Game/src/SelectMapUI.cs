/*
 * Turns four on-screen direction buttons into held inputs. Pointer down on a button sets its flag,
 * pointer up clears it, and Update sends the matching event on every frame while a flag is set, so
 * holding a button repeats the move. Start and return clicks are passed on as single events. Init
 * shows a banner ad, and Clear drops all four flags so nothing keeps firing if the UI is reused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectMapUI : BaseUI {
    public Button leftBtn;
    public Button rightBtn;
    public Button upBtn;
    public Button downBtn;

    bool isLeftBtnDown_;
    bool isRightBtnDown_;
    bool isUpBtnDown_;
    bool isDownBtnDown_;

    /// <summary>
    /// Pointer-down and pointer-up handlers are attached to the same listener on each button, which
    /// is what lets the flags follow the press.
    /// </summary>
    void Start() {
        UIEventListener.Get(leftBtn.gameObject).onPointerDown = OnLeftBtnClick;
        UIEventListener.Get(rightBtn.gameObject).onPointerDown = OnRightBtnClick;
        UIEventListener.Get(upBtn.gameObject).onPointerDown = OnUpBtnClick;
        UIEventListener.Get(downBtn.gameObject).onPointerDown = OnDownBtnClick;

        UIEventListener.Get(leftBtn.gameObject).onPointerUp = OnLeftBtnUp;
        UIEventListener.Get(rightBtn.gameObject).onPointerUp = OnRightBtnUp;
        UIEventListener.Get(upBtn.gameObject).onPointerUp = OnUpBtnUp;
        UIEventListener.Get(downBtn.gameObject).onPointerUp = OnDownBtnUp;
    }

    public void Init() {
        NativeClass.ShowAd(BannerLocation.SelectMap);
    }


    void Update() {
        // Flags are independent, so holding two buttons sends two events in the same frame.
        if (isLeftBtnDown_)
            EventManager.Send("OnLeftBtnClick");
        if (isRightBtnDown_)
            EventManager.Send("OnRightBtnClick");
        if (isUpBtnDown_)
            EventManager.Send("OnUpBtnClick");
        if (isDownBtnDown_)
            EventManager.Send("OnDownBtnClick");
    }

    public void OnLeftBtnClick(GameObject go,PointerEventData eventData) {
        isLeftBtnDown_ = true;
    }

    public void OnRightBtnClick(GameObject go, PointerEventData eventData) {
        isRightBtnDown_ = true;
    }

    public void OnUpBtnClick(GameObject go, PointerEventData eventData) {
        isUpBtnDown_ = true;
    }

    public void OnDownBtnClick(GameObject go, PointerEventData eventData) {
        isDownBtnDown_ = true;
    }

    private void OnDownBtnUp(GameObject go, PointerEventData eventData) {
        isDownBtnDown_ = false;
    }

    private void OnUpBtnUp(GameObject go, PointerEventData eventData) {
        isUpBtnDown_ = false;
    }

    private void OnRightBtnUp(GameObject go, PointerEventData eventData) {
        isRightBtnDown_ = false;
    }

    private void OnLeftBtnUp(GameObject go, PointerEventData eventData) {
        isLeftBtnDown_ = false;
    }

    public void OnStartBtnClick() {
        EventManager.Send("OnStartBtnClick");
    }

    public void OnReturnBtnClick() {
        EventManager.Send("OnReturnBtnClick");
    }

    public override void Clear() {
        
        // Resets every flag before the base cleanup so no direction stays held into the next
        // showing.
        isLeftBtnDown_ = false;
        isRightBtnDown_ = false;
        isUpBtnDown_ = false;
        isDownBtnDown_ = false;
        base.Clear();
    }
}
