using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Cutscenes: OperaPlayer playing a script in battle, and the editor (OperaUI) that writes scripts.</summary>
public class OperaTests : GameTest
{
    readonly List<string> written = new List<string>();

    public OperaTests()
    {
        Restart("{\"curPassedMaxMapId\":0,\"isPlayedStartVideo\":true}");
        Engine.Run(1);
        Engine.Click("BtnEnter");
        Engine.Click("BtnSingle");
        Engine.Step();
    }

    static OperaPlayer Opera => OperaPlayer.Instance;

    static string ScriptPath(string name) => Path.Combine(Application.streamingAssetsPath, "zEditorOnly/opera/script", name + ".json");

    /// <summary>A script file with a name of its own, deleted when the test ends.</summary>
    string WriteScript(params string[] entries)
    {
        string name = NewName();
        File.WriteAllText(ScriptPath(name), "[" + string.Join(",", entries) + "]");
        return name;
    }

    string NewName()
    {
        string name = "test_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        written.Add(ScriptPath(name));
        return name;
    }

    /// <summary>Map 1 from the map selection; map 1's start plays script 3 on the battle's first frame.</summary>
    static void ToBattle()
    {
        Engine.Key(KeyCode.Return);
        Engine.Run(2);
        Engine.Key(KeyCode.Return);
        RunUntil(() => Battle.instance != null && Opera.IsPlaying, 5);
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
    }

    static void PickScript(OperaUI ui, string name)
    {
        Dropdown dropdown = ui.transform.Find("menu/Dropdown").GetComponent<Dropdown>();
        dropdown.options.Add(new Dropdown.OptionData(name));
        dropdown.value = dropdown.options.Count - 1;
        dropdown.RefreshShownValue();
    }

    /// <summary>The editor outside a battle, shown as the battle shows it.</summary>
    static OperaUI ShowEditor()
    {
        BaseUI ui = UIManager.Instance.GetUI("OperaUI");
        ui.gameObject.SetActive(true);
        return (OperaUI)ui;
    }

    [Fact]
    public void MapOneStartPlaysScriptThreeToItsEndAndTheBattleGoesOn()
    {
        ToBattle();
        PlayOperaUI bars = Find<PlayOperaUI>("PlayOperaUI(Clone)");
        Assert.NotNull(bars);
        Assert.Null(Engine.Find("BattleUI(Clone)"));
        Player player = Battle.instance.Players[0];
        float x = player.transform.localPosition.x;

        // The bars slide in, the camera pans to x 600, and actor 1 (monster 1) comes in.
        Engine.Run(2.5f);
        Assert.Equal(460, bars.topBg.localPosition.y, 1);
        Assert.Equal(-460, bars.downBg.localPosition.y, 1);
        Assert.Equal(600, Battle.instance.MainCamera.transform.localPosition.x, 1);
        Charater actor = Opera.GetActor(1);
        Assert.IsType<Monster>(actor);
        // The fight is paused: the player does not walk.
        Engine.Key(KeyCode.RightArrow, 0.5f);
        Assert.Equal(x, player.transform.localPosition.x);
        Engine.Run(1.2f);
        Assert.Equal(700, actor.transform.localPosition.x, 1);
        Assert.False(actor.gameObject.activeSelf);

        // Then the camera returns, the bars close, the actor is recycled and the battle goes on.
        RunUntil(() => !Opera.IsPlaying, 5);
        Assert.False(Opera.IsPlaying);
        Assert.Null(Opera.GetActor(1));
        Assert.False(bars.gameObject.activeSelf);
        Assert.NotNull(Engine.Find("BattleUI(Clone)"));
        Engine.Key(KeyCode.RightArrow, 0.5f);
        Assert.True(player.transform.localPosition.x > x);
    }

    [Fact]
    public void AStepWaitsForAllItsPreNodesThenItsTimeDelay()
    {
        ToBattle();
        RunUntil(() => !Opera.IsPlaying, 10);
        string name = WriteScript(
            "{\"name\":\"CreateMonster\",\"actor\":1,\"id\":1,\"x\":300,\"y\":-300,\"derect\":\"left\",\"isRide\":false,\"pre_nodes\":\"\",\"time_delay\":0,\"canSkip\":true,\"isHidePlayer\":false}",
            "{\"name\":\"CreateMonster\",\"actor\":2,\"id\":2,\"x\":400,\"y\":-300,\"derect\":\"left\",\"isRide\":false,\"pre_nodes\":\"\",\"time_delay\":1}",
            "{\"name\":\"HideOrShow\",\"actor\":1,\"is_hide\":true,\"pre_nodes\":\"0,1\",\"time_delay\":0.5}");
        Opera.InitOpera(name);
        Opera.Play(null);

        // The bars take 1 s; step 0 then runs at once, step 1 a second later.
        Engine.Run(1.5f);
        Charater first = Opera.GetActor(1);
        Assert.NotNull(first);
        Assert.Null(Opera.GetActor(2));
        // Step 2 waits for step 1 too, not only for step 0, and then for its own 0.5 s.
        Engine.Run(0.7f);
        Assert.NotNull(Opera.GetActor(2));
        Assert.True(first.gameObject.activeSelf);
        Engine.Run(0.5f);
        Assert.False(first.gameObject.activeSelf);
        RunUntil(() => !Opera.IsPlaying, 5);
        Assert.False(Opera.IsPlaying);
    }

    [Fact]
    public void TheEditorSavesItsNodesAsAScriptThatThenPlays()
    {
        Find<CGameManager>("Game").isShowOperaEditor = true;
        ToBattle();
        OperaUI ui = Find<OperaUI>("OperaUI(Clone)");
        Assert.NotNull(ui);
        RunUntil(() => !Opera.IsPlaying, 10);
        Assert.NotNull(Engine.Find("BattleUI(Clone)"));

        // An empty file name is refused with its error.
        Engine.Click("menu/Save");
        Assert.Contains(Engine.Log, l => l.Contains("剧情保存失败"));

        string name = NewName();
        Engine.Type("CreateMonster/Position/InputField_x", "800");
        Engine.Type("menu/filename", name);
        Engine.Click("menu/Save");
        JsonData saved = JsonMapper.ToObject(File.ReadAllText(ScriptPath(name)));
        Assert.Equal(ui.transform.Find("Panel/ScrollView/Viewport/Content").childCount, saved.Count);
        Assert.Equal("CreateMonster", saved[0]["name"].ToString());
        Assert.Equal("800", saved[0]["x"].ToString());
        Assert.True((bool)saved[0]["canSkip"]);

        // Reload takes the dropdown's script; Play hides the node lists and shows Skip.
        PickScript(ui, name);
        Engine.Click("menu/Reload");
        Engine.Click("menu/Play");
        Assert.True(Opera.IsPlaying);
        Assert.Null(Engine.Find("OperaUI(Clone)/Panel"));
        Assert.NotNull(Engine.Find("SkipObj/Skip"));
        Engine.Run(1.2f);
        Assert.IsType<Monster>(Opera.GetActor(1));
        Assert.IsType<Mount>(Opera.GetActor(2));
        RunUntil(() => !Opera.IsPlaying, 10);
        Assert.False(Opera.IsPlaying);
        Assert.NotNull(Engine.Find("OperaUI(Clone)/Panel"));
        Assert.Null(Engine.Find("SkipObj"));

        // Skip ends a play; Close clears the actors and closes the editor.
        Engine.Click("menu/Play");
        Engine.Run(1.2f);
        Engine.Click("SkipObj/Skip");
        RunUntil(() => !Opera.IsPlaying, 5);
        Assert.False(Opera.IsPlaying);
        Assert.Null(Opera.GetActor(1));
        Engine.Click("menu/Close");
        Assert.False(ui.gameObject.activeSelf);
    }

    [Fact]
    public void AScriptWithAMissingFileIsRefusedWithItsError()
    {
        Opera.InitOpera("missing");
        Assert.Null(Opera.readData);
        Assert.Contains("Error: 文件不存在: zEditorOnly/opera/script/missing.json", Engine.Log);
        Opera.Play(null);
        Assert.False(Opera.IsPlaying);

        // The editor's Play refuses it too, and keeps its node lists.
        OperaUI ui = ShowEditor();
        PickScript(ui, "missing");
        Engine.Click("menu/Reload");
        Engine.Click("menu/Play");
        Assert.False(Opera.IsPlaying);
        Assert.NotNull(Engine.Find("OperaUI(Clone)/Panel/ScrollView/Viewport/Content/CreateMonster"));
    }

    [Fact]
    public void CanSkipIsReadFromEntryZero()
    {
        OperaUI ui = ShowEditor();
        PickScript(ui, WriteScript(
            "{\"name\":\"CreateSound\",\"sound_name\":\"horse\",\"volume\":1,\"pre_nodes\":\"\",\"time_delay\":0,\"canSkip\":false}",
            "{\"name\":\"CreateSound\",\"sound_name\":\"horse\",\"volume\":1,\"pre_nodes\":\"\",\"time_delay\":0,\"canSkip\":true}"));
        Engine.Click("menu/Reload");
        Engine.Click("menu/Play");
        Assert.True(Opera.IsPlaying);
        Assert.Null(Engine.Find("SkipObj"));

        Opera.ClearAll();
        PickScript(ui, "3");
        Engine.Click("menu/Reload");
        Engine.Click("menu/Play");
        Assert.NotNull(Engine.Find("SkipObj"));
    }

    public override void Dispose()
    {
        foreach (string path in written) File.Delete(path);
        base.Dispose();
    }
}
