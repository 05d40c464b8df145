/*
 * One player row on the role-select screen, showing the name, the role icon and arrow buttons that
 * are visible only for the local player. Arrow keys or buttons step the role id through 1 to the
 * number of roles, wrapping at both ends, and send the choice through RoomService. The icon is
 * redrawn from the "OnPlayerSelectRole" event for this row's player, so every row, local or
 * remote, shows the reported role.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectRoleItem : MonoBehaviour {
    public Image iconImg;
    public Text nameTxt;
    public GameObject btnObj;

    private long playerId_;
    public long PlayerId {
        get {
            return playerId_;
        }
    }
    private long selectedRoleId_;
    private bool isSelf_;
    #region Event
    /// <summary>
    /// Active rows only; SelectRoleUI hides rows that are free, and hidden rows stop listening.
    /// </summary>
    void OnEnable() {
        EventManager.Regist<long, long>("OnPlayerSelectRole", OnPlayerSelectRole);
    }

    void OnDisable() {
        EventManager.UnRegist<long, long>("OnPlayerSelectRole", OnPlayerSelectRole);
    }
    #endregion

    public void Init(Comand.PlayerInfo player) {
        playerId_ = player.userId;
        isSelf_ = player.isSelf;
        btnObj.SetActive(isSelf_);
        nameTxt.text = player.userName;
        // Sets the starting icon from the player's saved role without sending anything.
        ResetSelectedRole(player.selectedRoleId);
    }

    void Update() {
        // Rows for other players ignore the keyboard.
        if (!isSelf_)
            return;
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            SelectPreRole();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            SelectNextRole();
        }
    }

    public void OnNextBtnClick() {
        SelectNextRole();
    }

    public void OnPreBtnClick() {
        SelectPreRole();
    }

    void SelectNextRole() {
        selectedRoleId_++;
        // Role ids are treated as 1 to N; with N = 4, stepping from 4 gives 5, which wraps to 1.
        selectedRoleId_ = selectedRoleId_ > Singleton<DataManager>.Instance.GetRoleItemList().Count ? 1 : selectedRoleId_;
        ManagerTemplate<RoomService>.Instance.SendSelectRole(playerId_, selectedRoleId_);
    }

    void SelectPreRole() {
        selectedRoleId_--;
        // With N = 4, stepping back from 1 gives 0, which wraps to 4.
        selectedRoleId_ = selectedRoleId_ < 1 ? Singleton<DataManager>.Instance.GetRoleItemList().Count : selectedRoleId_;
        ManagerTemplate<RoomService>.Instance.SendSelectRole(playerId_, selectedRoleId_);
    }

    void OnPlayerSelectRole(long playerId,long selectedRoleId) {
        // Events for other players are ignored; the matching one also overwrites the local id with
        // the reported value.
        if(playerId == playerId_) {
            ResetSelectedRole(selectedRoleId);
        }
            
    }

    void ResetSelectedRole(long selectedRoleId) {
        selectedRoleId_ = selectedRoleId;
        Tools.SetIconSprite(iconImg, selectedRoleId_);
    }
}
