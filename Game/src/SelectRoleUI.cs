/*
 * Lobby screen listing the players in the room. "OnPlayerJoin" fills a row taken from a pool of
 * children under itemParent, and "PlayerLeaveRoom" hides that player's row and moves it to the
 * end. The start button or Return asks RoomService to go to map selection, and Escape leaves the
 * room. When "EnterSelectMap" fires, every UI is hidden and the "SelectMap" scene is loaded, with
 * a sound played once loading finishes. Init only shows a banner ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectRoleUI : BaseUI {
    /// <summary>
    /// Only rows in use; hidden rows stay under itemParent for reuse but are not listed here.
    /// </summary>
    private List<SelectRoleItem> playerList_ = new List<SelectRoleItem>();

    public GameObject itemObj;
    public Transform itemParent;
    public Button btnStart;

    float startTimer_;

    public void Init() {
        NativeClass.ShowAd(BannerLocation.SelectCharacter);
    }

    IEnumerator RequestTeamInfo() {
        yield return new WaitForSeconds(1.0f);
        ManagerTemplate<RoomService>.Instance.RequestTeamInfo();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnBtnReturnClick();
        }
        if(Input.GetKeyDown(KeyCode.Return)) {
            OnBtnStartClick();
        }
    }

    #region Event
    public override void RegistEvent() {
        EventManager.Regist<Comand.PlayerInfo>("OnPlayerJoin", OnPlayerJoin);
        EventManager.Regist<long>("PlayerLeaveRoom", OnPlayerLeave);
        EventManager.Regist("EnterSelectMap", OnEnterSelectMap);
    }

    public override void UnRegistEvent() {
        EventManager.UnRegist<Comand.PlayerInfo>("OnPlayerJoin", OnPlayerJoin);
        EventManager.UnRegist<long>("PlayerLeaveRoom", OnPlayerLeave);
        EventManager.UnRegist("EnterSelectMap", OnEnterSelectMap);
    }
    #endregion

    public void OnBtnStartClick() {
        ManagerTemplate<RoomService>.Instance.EnterSelectMapScene();
    }

    public void OnBtnReturnClick() {
        ManagerTemplate<RoomService>.Instance.LeaveRoom();
    }

    void OnPlayerJoin(Comand.PlayerInfo player) {
        var roleItem = GetRoleItem();
        roleItem.Init(player);
        playerList_.Add(roleItem);
    }

    /// <summary>
    /// A player id with no row does nothing.
    /// </summary>
    void OnPlayerLeave(long playerId) {
        for (int i = 0; i < playerList_.Count; i++) {
            if (playerList_[i].PlayerId == playerId) {
                playerList_[i].gameObject.SetActive(false);
                // Moving the freed row last keeps the rows in use together at the top, in join
                // order.
                playerList_[i].transform.SetAsLastSibling();
                playerList_.Remove(playerList_[i]);
                // Stops right after the removal, so the shifted list is not walked any further.
                break;
            }
        }
    }

    /// <summary>
    /// 进入地图选择场景
    /// </summary>
    void OnEnterSelectMap() {
        Singleton<UIManager>.Instance.HideAllUI();
        MonoSingleton<LoadUIManager>.Instance.OnLoadSceneTruely("SelectMap", () => {
            Singleton<SoundManager>.Instance.Play2DSound(Common.select_map_sound, 1, Vector3.zero, true);
        });
    }

    /// <summary>
    /// Returns the first hidden child of itemParent, activated, and instantiates itemObj only when
    /// every child is in use.
    /// </summary>
    SelectRoleItem GetRoleItem() {
        Transform trans;
        for (int i = 0; i < itemParent.childCount; i++) {
            trans = itemParent.GetChild(i);
            if (!trans.gameObject.activeSelf) {
                trans.gameObject.SetActive(true);
                return trans.GetComponent<SelectRoleItem>();
            }
        }
        trans = Instantiate(itemObj).transform;
        Tools.SetParent(trans.gameObject, itemParent);
        trans.gameObject.SetActive(true);
        return trans.GetComponent<SelectRoleItem>();
    }

    /// <summary>
    /// Hides rows and empties playerList_, but does not call base.Clear.
    /// </summary>
    public override void Clear() {
        // Rows are hidden but kept as children, so GetRoleItem can reuse them next time.
        for (int i = 0; i < itemParent.childCount; i++) {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        playerList_.Clear();
    }
}
