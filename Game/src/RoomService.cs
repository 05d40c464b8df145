/*
 * Manages room membership and role choice. EnterGame records the game type that later requests
 * check; offline requests then call their own response handlers, while otherwise game entry and
 * team info go through TX_RoomService. Joins pass through OnPlayerJoin, which adds a player to
 * NetData.RoomModel once and announces it. The leave and role-selection responses update that
 * model before sending their events.
 */
using Comand;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomService : ManagerTemplate<RoomService>
{
    public override void Init()
    {
    }

    public override void Dispose()
    {
    }

    #region Request

    public void EnterGame(GameType type)//单机模式设置玩家类型
    {
        // Set before anything else, since the offline branch below and later offline checks read
        // it.
        MonoSingleton<CGameManager>.Instance.CGameType = type;

        if (type == GameType.OFFLINE)
        {
            // Offline play builds the local player itself, with user id 1 and role 1, and feeds it
            // through the same success path a created room would take.
            PlayerInfo player = new PlayerInfo();

            player.userId = 1;
            player.isSelf = true;//是自己
            player.selectedRoleId = 1;//默认选第一个
            OnCreatedRoomSuccess(player);
        }
        else
        {
            TX_RoomService.Instance.EnterGame();
        }
    }

    public void LeaveRoom()
    {
        NetData.RoomModel.Instance.Clear();
        // Map id returns to 1 whenever the room is left.
        Singleton<GameDataManager>.Instance.curMapId = 1;

        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            SceneManager.LoadScene("Main");
            Singleton<SoundManager>.Instance.Play2DSound(Common.main_ui_sound, 1, Vector3.zero, true);

        }
        // The main UI is shown and initialised in every game type; only the scene load and music
        // are offline-only.
        Singleton<UIManager>.Instance.ShowUI<MainUI>().Init();
    }

    public void RequestTeamInfo()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
            return;
        TX_RoomService.Instance.RequestTeamInfo();

    }

    //选择角色
    public void SendSelectRole(long playerId, long selectedRoleId)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnSelectRole(playerId, selectedRoleId);
        }
    }

    //进入选关
    public void EnterSelectMapScene()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnEnterSelectMapScene();
        }
    }

    #endregion

    #region Phtoton_Response

    public void CreateRoomFaill()
    {
        Debug.LogError("创建房间失败");
    }

    public void OnCreatedRoomSuccess(PlayerInfo player)
    {
        EventManager.Send("EnterRoom");

        OnPlayerJoin(player);
    }

    public void OnEnterRoomSuccess()
    {
        EventManager.Send("EnterRoom");
    }

    public void OnPlayerLeaveRoom(long playerId)
    {
        NetData.RoomModel.Instance.RemovePlayer(playerId);
        Singleton<ObjectManager>.Instance.OnPlayerLeave(playerId);
        EventManager.Send("PlayerLeaveRoom", playerId);
    }

    public void OnReceiveTeamInfoMsg(TeamInfoMsg teamInfoMsg)
    {
        // Members already in the room are skipped by OnPlayerJoin, and isSelf is left at its
        // default on each entry built here.
        for (int i = 0; i < teamInfoMsg.teamMembers.Count; i++)
        {
            PlayerInfo playerInfo = new PlayerInfo()
            {
                userId = teamInfoMsg.teamMembers[i].userId,
                userName = teamInfoMsg.teamMembers[i].userName,
                selectedRoleId=teamInfoMsg.teamMembers[i].selectedRoleId
            };
            OnPlayerJoin(playerInfo);
        }
    }

    public void OnSelectRole(long playerId, long selectedRoleId)
    {
        List<PlayerInfo> list = NetData.RoomModel.Instance.PlayerInfos;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].userId == playerId)
                list[i].selectedRoleId = selectedRoleId;
        }

        EventManager.Send("OnPlayerSelectRole", playerId, selectedRoleId);
    }

    public void OnEnterSelectMapScene()
    {
        EventManager.Send("EnterSelectMap");
    }

    #endregion


    public void OnPlayerJoin(PlayerInfo player)
    {
        // A duplicate join returns here without a second OnPlayerJoin event.
        if (NetData.RoomModel.Instance.isInRoom(player))
            return;
        NetData.RoomModel.Instance.AddPlayer(player);
        EventManager.Send("OnPlayerJoin", player);
    }
}
