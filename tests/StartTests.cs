/*
 * Tests that drive the game from boot through the engine helper and check loading, the intro,
 * login, the main menu, panel handling, save data and the queue that carries actions onto the
 * frame loop. Most tests begin with ToLogin, so they start at the login screen whether or not the
 * intro plays.
 */
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: loading, the intro, login, the main menu and its tip.</summary>
public class StartTests : GameTest
{
    /// <summary>Runs from "Boot" until the login screen shows, skipping the intro if it plays.</summary>
    void ToLogin()
    {
        Engine.Run(1);
        // The intro panel exists only while the intro plays, and five more units of running carry
        // it through to login, as IntroPlaysOnTheFirstStartOnlyAndProgressIsReadBack shows.
        if (Engine.Find("VideoUI(Clone)") != null) Engine.Run(5);
    }

    [Fact]
    public void StartReachesLoginWithANameAndTheTablesLoaded()
    {
        ToLogin();
        // The login name field must hold an integer; int.Parse throws on anything else, and the
        // value must fall between 1 and 49999.
        int name = int.Parse(Find<LoginUI>("LoginUI(Clone)").userName.text);
        Assert.InRange(name, 1, 49999);
        DataManager data = DataManager.Instance;
        Assert.NotNull(data.GetMapItemByID(1));
        Assert.NotNull(data.GetMapElementItemList()[0]);
        Assert.NotNull(data.GetMountItemList()[0]);
        Assert.NotNull(data.GetBulletItemList()[0]);
        Assert.NotNull(data.GetMonsterItemList()[0]);
        Assert.NotNull(data.GetSkillItemList()[0]);
        Assert.NotNull(data.GetModelItemList()[0]);
        Assert.NotNull(data.GetEffectItemList()[0]);
        Assert.NotNull(data.GetAnswersItemList()[0]);
        Assert.NotNull(data.GetRoleItemByID(1));
        Assert.NotNull(data.GetQuestionsItemList()[0]);
        Assert.StartsWith("zhuye", GameObject.Find("Game").GetComponent<AudioSource>().clip.name);

        // Escape asks the Android side to exit; off Android that only logs its warning.
        Engine.Key(KeyCode.Escape);
        Assert.Contains(Engine.Log, l => l.StartsWith("Warning: AndroidJavaClass"));
    }

    [Fact]
    public void EnterOpensTheMainMenuAndTheOnlineTipComesAndGoes()
    {
        ToLogin();
        Assert.True(Engine.Click("BtnEnter"));
        // One step lets the switch from login to the main menu take effect before either panel is
        // checked.
        Engine.Step();
        Assert.NotNull(Engine.Find("MainUI(Clone)"));
        Assert.Null(Engine.Find("LoginUI(Clone)"));

        Engine.Click("BtnOnline");
        Assert.Equal("此功能即将开放", Find<CheckBox>("CheckBox(Clone)").contentTxt.text);
        Assert.NotNull(Engine.Find("MainUI(Clone)"));
        Engine.Click("BtnConfirm");
        Assert.Null(Engine.Find("CheckBox(Clone)"));
        Assert.NotNull(Engine.Find("MainUI(Clone)"));
    }

    [Fact]
    public void APanelThatFailsToLoadLeavesHidingAndClearingTheOthersWorking()
    {
        ToLogin();
        // An unknown panel name gives null, and the later steps check that hiding and clearing
        // still work after that failure.
        Assert.Null(UIManager.Instance.ShowUI("NoSuchUI"));
        UIManager.Instance.HideAllUI();
        Assert.Null(Engine.Find("LoginUI(Clone)"));
        UIManager.Instance.Clear();
        // The step lets the cleared panels go before any remaining BaseUI is counted.
        Engine.Step();
        Assert.Empty(All<BaseUI>());
    }

    [Fact]
    public void IntroPlaysOnTheFirstStartOnlyAndProgressIsReadBack()
    {
        Engine.Run(1);
        Assert.NotNull(Engine.Find("VideoUI(Clone)"));
        Assert.Null(Engine.Find("LoginUI(Clone)"));
        Engine.Run(5);
        Assert.Null(Engine.Find("VideoUI(Clone)"));
        Assert.NotNull(Engine.Find("LoginUI(Clone)"));
        string save = Path.Combine(SaveDir, "gamedata.json");
        Assert.Contains("\"isPlayedStartVideo\":true", File.ReadAllText(save));

        // The save records map 2 as the highest passed, so the unlock list read back runs from 1
        // to 2, giving { 1, 2 }.
        Restart("{\"curPassedMaxMapId\":2,\"isPlayedStartVideo\":true}");
        Engine.Run(1);
        Assert.Null(Engine.Find("VideoUI(Clone)"));
        Assert.NotNull(Engine.Find("LoginUI(Clone)"));
        Assert.Equal(2, GameDataManager.Instance.curPassedMaxMapId);
        Assert.Equal(new long[] { 1, 2 }, GameDataManager.Instance.unLockMapIdList_);
    }

    [Fact]
    public void ActionQueuedFromAWorkerThreadRunsInTheNextFrame()
    {
        ToLogin();
        MyNetworkManager network = MyNetworkManager.Instance;
        bool ran = false;
        // Wait only makes sure the action is queued; it must not run until the next Step on the
        // frame loop.
        Task.Run(() => network.AddAction(() => ran = true)).Wait();
        Assert.False(ran);
        Engine.Step();
        Assert.True(ran);
    }
}
