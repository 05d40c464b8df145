/*
 * Main menu. Init shows the main banner ad, the offline button asks RoomService to enter a local
 * game, and the online button only shows a tip. While the menu is enabled, an EnterRoom event
 * opens and initializes the role selection screen.
 */
using UnityEngine.UI;

public class MainUI : BaseUI
{
    public void Init()
    {
        NativeClass.ShowAd(BannerLocation.MainBanner);
    }

    public override void RegistEvent()
    {
        EventManager.Regist("EnterRoom", OnEnterRoom);
    }

    public override void UnRegistEvent()
    {
        EventManager.UnRegist("EnterRoom", OnEnterRoom);
    }

    public void OnOutlineGameBtnClick()
    {
        ManagerTemplate<RoomService>.Instance.EnterGame(GameType.local);
    }

    public void OnOnlineGameBtnClick()
    {
        Singleton<UIManager>.Instance.ShowTips("此功能即将开放");
    }

    void OnEnterRoom()
    {
        Singleton<UIManager>.Instance.ShowUI<SelectRoleUI>(null).Init();
    }
}
