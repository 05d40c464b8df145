/*
 * Room service for networked play. Its create-room response turns the reply into the local
 * PlayerInfo and passes it to RoomService, which announces EnterRoom and adds the player.
 */
using Comand;
using JetBrains.Annotations;
using LitJson;
using UnityEngine;

public class TX_RoomService : ManagerTemplate<TX_RoomService>
{
    public const int ROOM_MAX_PLAYER_COUNT = 4;
    public const string ROOM_TYPE = "Battle";

    public override void Dispose()
    {
    }

    public override void Init()
    {
    }

    #region Steam_Request

    public void EnterGame()
    {
    }

    private void RequestCreateRoom()
    {

    }


    #endregion

    #region Steam_Response

    private void OnCreateRoomSuccess(object EData)
    {
        // The reply is JSON text; the name comes from roomInfo.playerList[0].name, the id from
        // SceneService.PopServerUid, and the role defaults to 1.
        var jsonData = JsonMapper.ToObject(EData.ToString());

        PlayerInfo player = new PlayerInfo();

        player.userName = jsonData["roomInfo"]["playerList"][0]["name"].ToString();
        player.userId = ManagerTemplate<SceneService>.Instance.PopServerUid();
        player.isSelf = true;//是自己
        player.selectedRoleId = 1;//默认选第一个
        ManagerTemplate<RoomService>.Instance.OnCreatedRoomSuccess(player);
    }

    public void RequestTeamInfo()
    {
        
    }
    #endregion
}
