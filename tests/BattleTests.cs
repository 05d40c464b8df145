using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A map played through: start, moves, attacks, waves, rooms, the next map, defeat, exit.</summary>
public class BattleTests : GameTest
{
    static Battle Battle => Battle.instance;
    static Player Player => Battle.Players[0];
    static Vector3 At => Player.transform.localPosition;
    static Monster[] Monsters => All<Monster>().Where(m => m.hp_ > 0).ToArray();

    /// <summary>Kills a monster the way a deadly hit does, through its own BeHit.</summary>
    static void Kill(Charater c)
    {
        Hit(c, (int)c.hp_);
        Engine.Run(2);
    }

    [Fact]
    public void BattleStartsWithThePlayerAtItsPlaceAndTheFirstWave()
    {
        EnterBattle(7);
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        Assert.Equal(-600, At.x);
        Assert.Equal(-300, At.y);
        Assert.Equal(2, Monsters.Length);
        Assert.NotNull(Engine.Find("BattleUI(Clone)/Players/PlayerItem(Clone)"));
        Assert.Contains(All<AudioSource>(), a => a.clip != null && a.clip.name.StartsWith("battle_bg"));
    }

    [Fact]
    public void KeysAndTheStickMoveThePlayerWithinTheRoadAndRoomLimitsAndAJumpLands()
    {
        EnterBattle(7);
        Engine.Key(KeyCode.RightArrow, 0.5f);
        Assert.InRange(At.x, -380, -320);

        // The road (map.road_limit "-100,-500") and the room's left edge (-960) stop the moves.
        Engine.Key(KeyCode.UpArrow, 2);
        Assert.InRange(At.y, -100, -95);
        Engine.Key(KeyCode.LeftArrow, 2);
        Assert.InRange(At.x, -970, -955);

        Transform body = Player.transform.GetChild(0);
        Engine.Key(KeyCode.Space);
        Engine.Run(0.2f);
        Assert.True(body.localPosition.y > 50);
        Engine.Run(1.5f);
        Assert.Equal(0, body.localPosition.y);
        Assert.False(Player.IsJumpDown);

        // A drag on BattleUI's stick moves the player as the arrow keys do.
        float x = At.x;
        Engine.Drag("Joystick/Stick", new Vector2(100, 0), 0.5f);
        Assert.InRange(At.x - x, 230, 270);
    }

    [Fact]
    public void AnAttacksBulletHitsAMonsterAndLowersItsHp()
    {
        EnterBattle(7);
        Monster target = Monsters.OrderBy(m => m.transform.localPosition.x).First();
        long hp = target.hp_;
        Hold(KeyCode.RightArrow, () => target.transform.localPosition.x - At.x < 120, 5);
        Engine.Key(KeyCode.X);
        Engine.Run(0.5f);
        Assert.True(target.hp_ < hp);
        Assert.NotEmpty(All<HpDown>());
    }

    [Fact]
    public void APressWithinHalfASecondOfTheLastAttacksEndContinuesTheCombo()
    {
        EnterBattle(7);
        var skills = new System.Collections.Generic.List<long>();
        System.Action<long, long, Charater> used = (skill, question, user) => { if (user == Player) skills.Add(skill); };
        EventManager.Regist("useSkill", used);
        // Combo "1,2,3": attack1 lasts 0.35 s; 0.2 s after its end the next press continues, and
        // the combo wraps after its last skill; 0.7 s after the end it starts over.
        foreach (float pause in new[] { 0.55f, 0.6f, 0.7f, 1.4f, 0.1f }) { Engine.Key(KeyCode.A); Engine.Run(pause); }
        EventManager.UnRegist("useSkill", used);
        Assert.Equal(new long[] { 1, 2, 3, 1, 1 }, skills);
    }

    [Fact]
    public void AWaveKilledBringsTheNextAndAClearedRoomLetsThePlayerOn()
    {
        EnterBattle(1);
        RunUntil(() => !OperaPlayer.Instance.IsPlaying, 15);
        foreach (Monster m in Monsters) Kill(m);
        Monster[] wave2 = Monsters;
        Assert.Equal(2, wave2.Length);
        // This wave runs in from the sides, taking no hits until it stands.
        Engine.Run(2);
        Assert.False(Find<BattleUI>("BattleUI(Clone)").guideGo.activeSelf);
        foreach (Monster m in wave2) Kill(m);
        Assert.Empty(Monsters);
        // A monster counts as dead once its dying (here an archer's escape) ends.
        RunUntil(() => Find<BattleUI>("BattleUI(Clone)").guideGo.activeSelf, 10);
        Assert.True(Find<BattleUI>("BattleUI(Clone)").guideGo.activeSelf);

        Hold(KeyCode.RightArrow, () => Battle.roomId == 1, 10);
        Assert.Equal(1, Battle.roomId);
        Assert.Equal(2, Monsters.Length);
        // No attack while the camera pans to the next room.
        Engine.Key(KeyCode.X);
        Assert.False(Player.IsAttack);
        Engine.Run(3.5f);
        Assert.False(Battle.isEnterNextRoom);
    }

    [Fact]
    public void AnEmptyRoomStringGivesARoomWithNoMonsters()
    {
        EnterBattle(7, 0, () => DataManager.Instance.GetMapItemByID(7).room1 = "");
        Engine.Run(1);
        Assert.Empty(Monsters);
    }

    [Fact]
    public void FinishingAMapSavesTheProgressAndLoadsTheNextWithTheHpKept()
    {
        // Map 1's monsters go back to the pool; map 2 seats one of them on a horse made that frame.
        EnterBattle(1);
        RunUntil(() => !OperaPlayer.Instance.IsPlaying, 15);
        Hit(Player, 30);
        long hp = 0;
        for (int room = 0; room < 2; room++)
        {
            while (Monsters.Length > 0) { foreach (Monster m in Monsters) Kill(m); Engine.Run(3); }
            hp = Player.hp_;
            Hold(KeyCode.RightArrow, () => Battle.roomId > room || GameDataManager.Instance.curMapId == 2, 15);
        }
        RunUntil(() => Battle != null && Battle.Players.Count > 0, 5);
        Assert.Equal(2, GameDataManager.Instance.curMapId);
        Assert.Equal(hp, Player.hp_);
        Assert.Contains("\"curPassedMaxMapId\":1", File.ReadAllText(Path.Combine(SaveDir, "gamedata.json")));
        Assert.Contains(2L, GameDataManager.Instance.unLockMapIdList_);
    }

    [Fact]
    public void AllPlayersDeadLeadsToTheResultAndEscapeToMapSelection()
    {
        EnterBattle(7);
        Kill(Player);
        RunUntil(() => Engine.Find("BattleResultUI(Clone)") != null, 8);
        BattleResultUI result = Find<BattleResultUI>("BattleResultUI(Clone)");
        Assert.NotNull(result);
        BattleResultItem row = result.itemParent.GetComponentInChildren<BattleResultItem>();
        Assert.Equal("0", row.ScoreTxt.text);
        Assert.Equal("xuezha", row.LevelImg.sprite.name);

        Engine.Click("BtnResultReturn");
        Engine.Step();
        Assert.Equal("SelectMap", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapeLeavesTheBattleForMapSelection()
    {
        EnterBattle(7);
        Engine.Key(KeyCode.Escape);
        Engine.Step();
        Assert.Equal("SelectMap", SceneManager.GetActiveScene().name);
        Assert.NotNull(Engine.Find("SelectMapUI(Clone)"));
    }
}
