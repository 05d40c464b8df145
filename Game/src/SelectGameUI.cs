/*
 * Lets the player pick a friend or public game and asks RoomService to enter it. When the
 * "EnterRoom" event fires, it opens SelectRoleUI and calls its Init; Escape closes this screen.
 */
using UnityEngine;

public class SelectGameUI : BaseUI {

    #region
    public void Update() {
        // GetKey is true on every frame the key is held, not only the first one.
        if (Input.GetKey(KeyCode.Escape)) {
            Close();
        }
    }
    #endregion

    #region Event
    public override void RegistEvent() {
        EventManager.Regist("EnterRoom", OnEnterRoom);
    }

    public override void UnRegistEvent() {
        EventManager.UnRegist("EnterRoom", OnEnterRoom);
    }
    #endregion


    public void OnFriendBtnClick() {
        ManagerTemplate<RoomService>.Instance.EnterGame(GameType.friend);
    }

    public void OnPublicBtnClick() {
        ManagerTemplate<RoomService>.Instance.EnterGame(GameType.all);
    }

    void OnEnterRoom() {
        Singleton<UIManager>.Instance.ShowUI<SelectRoleUI>().Init();
    }
}
