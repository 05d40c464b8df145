/*
 * Drives the single-player room through the engine as a player would. Each test begins from a
 * fresh run with saved progress, clicks through login and the single-player button, and lands in
 * role selection. ToMapSelection confirms the role with Return and waits two seconds for the
 * SelectMap scene. The tests then check role changes against RoomModel's player list, leaving the
 * room with Escape, and walking between map nodes before a battle starts.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The single-player room: role selection, then map selection.</summary>
public class RoomTests : GameTest
{
    public RoomTests()
    {
        // No map is passed in this progress, so map 2 starts locked, as the walk test expects.
        Restart("{\"curPassedMaxMapId\":0,\"isPlayedStartVideo\":true}");
        Engine.Run(1);
        Engine.Click("BtnEnter");
        Engine.Click("BtnSingle");
        Engine.Step();
    }

    void ToMapSelection()
    {
        Engine.Key(KeyCode.Return);
        Engine.Run(2);
    }

    [Fact]
    public void EnteringShowsOneRowAndARoleChangeReachesRowAndRoom()
    {
        SelectRoleItem[] rows = Engine.Find("Items").GetComponentsInChildren<SelectRoleItem>();
        Assert.Single(rows);
        Assert.True(rows[0].btnObj.activeSelf);
        Assert.Equal(DataManager.Instance.GetRoleItemByID(1).icon, rows[0].iconImg.sprite.name);

        Engine.Key(KeyCode.RightArrow);
        Assert.Equal(DataManager.Instance.GetRoleItemByID(2).icon, rows[0].iconImg.sprite.name);
        Assert.Equal(2, NetData.RoomModel.Instance.PlayerInfos[0].selectedRoleId);

        // Past the last role it wraps to the first, and before the first to the last.
        Engine.Click("BtnNext");
        Assert.Equal(1, NetData.RoomModel.Instance.PlayerInfos[0].selectedRoleId);
        Engine.Key(KeyCode.LeftArrow);
        // Going left from id 1 wraps to the last role, whose id the test takes to be the role
        // list's count.
        Assert.Equal(DataManager.Instance.GetRoleItemList().Count, NetData.RoomModel.Instance.PlayerInfos[0].selectedRoleId);
    }

    [Fact]
    public void LeavingTheRoomReturnsToTheMainMenuWithAnEmptyRoom()
    {
        ToMapSelection();
        Assert.Equal("SelectMap", SceneManager.GetActiveScene().name);
        Engine.Key(KeyCode.Escape);
        Engine.Step();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.NotNull(Engine.Find("MainUI(Clone)"));
        // Leaving through Escape also empties the room, so a later entry starts with no players.
        Assert.Empty(NetData.RoomModel.Instance.PlayerInfos);
    }

    [Fact]
    public void WalksGoToOpenNodesOnlyAndStartLoadsTheBattle()
    {
        ToMapSelection();
        SelectMap map = Object.FindObjectOfType<SelectMap>();
        Transform role = map.role.transform;
        Vector3 start = role.localPosition;

        // Map 2 is locked: the tip shows and the marker stays.
        Engine.Key(KeyCode.RightArrow);
        Assert.Equal("关卡未解锁", Object.FindObjectOfType<CheckBox>().contentTxt.text);
        Engine.Run(1);
        Assert.Equal(start, role.localPosition);
        Assert.Equal(1, map.CurNode.mapId);
        // This closes the locked-map tip, which would otherwise stay in front of the map.
        Engine.Click("BtnConfirm");

        // Once map 2 is open, SelectMapUI's right arrow held down walks there in 0.5 s.
        map.nodes[1].SetLock(false);
        // Holding the button for 0.1 s starts the walk, and the next 0.5 s lets the marker arrive.
        Engine.Click("BtnRight", 0.1f);
        Engine.Run(0.5f);
        Assert.Equal(2, map.CurNode.mapId);
        Assert.Equal(2, GameDataManager.Instance.curMapId);
        Assert.Equal(map.nodes[1].transform.localPosition.x, role.localPosition.x);

        Engine.Key(KeyCode.Return);
        Engine.Run(2);
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameDataManager.Instance.curMapId);
    }
}
