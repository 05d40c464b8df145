using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The quiz: the boss's question attack, and the boss's two questions after its death (map 18).</summary>
public class QuizTests : GameTest
{
    Monster boss;

    static Player Player => Battle.instance.Players[0];
    static QuestionUI Quiz => (QuestionUI)UIManager.Instance.GetUI("QuestionUI");
    static AnswerQuetionPlayerItem Head => Quiz.GetComponentsInChildren<AnswerQuetionPlayerItem>().Single();
    static int HeadSlot => Quiz.answerTrans.FindIndex(t => Head.transform.parent == t.Find("headNode"));
    static bool ResultShown => Engine.Find("BattleResultUI(Clone)") != null;

    static string Marks => string.Join(" ", Quiz.answerTrans.Select(t =>
        t.GetComponent<Text>().text + (t.Find("correct").gameObject.activeSelf ? "+" : "") + (t.Find("wrong").gameObject.activeSelf ? "-" : "")));

    /// <summary>Map 18 with its boss landed (it falls from the sky in 2 s) and between attacks.</summary>
    void EnterBossMap()
    {
        EnterBattle(18, 17);
        boss = Object.FindObjectOfType<Monster>();
        Engine.Run(2.5f);
        RunUntil(() => !boss.IsAttack, 5);
    }

    /// <summary>The boss's hp falls to 0 through its own BeHit, as a bullet's hit does.</summary>
    void KillBoss()
    {
        EnterBossMap();
        Hit(boss, (int)boss.hp_);
        Engine.Step();
    }

    /// <summary>The boss, facing right, casts skill 107 at the player 300 to its right and dy above or below it.</summary>
    void QuestionAttack(float dy, bool playerPunches = false)
    {
        RunUntil(() => !boss.IsAttack, 5);
        boss.Derect = Derection.right;
        Player.transform.localPosition = boss.transform.localPosition + new Vector3(300, dy, 0);
        if (playerPunches) Engine.Key(KeyCode.X);
        boss.Attack(107);
    }

    [Fact]
    public void QuestionAttackBulletsCarryTheAnswersAndOnlyTheWrongOneHurts()
    {
        EnterBossMap();
        long hp = Player.hp_;

        // The player punches as the boss casts, so the punch's bullet is still waiting to spawn.
        QuestionAttack(0, playerPunches: true);
        Engine.Run(0.6f);
        Transform marker = boss.transform.GetChild(0).Find("questionNode");
        Assert.True(marker.gameObject.activeSelf);
        Assert.Equal("q_3", marker.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Bullet[] bullets = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Bullet>()).Where(b => b.name.StartsWith("bullet_answer")).ToArray();
        Assert.Equal(new[] { "a_5", "a_6" }, bullets.OrderByDescending(b => b.transform.localPosition.y)
            .Select(b => b.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite.name));

        // The upper bullet carries answer 5, the correct one, and hits the player: no damage.
        Engine.Run(1);
        Assert.Equal(hp, Player.hp_);
        Assert.False(marker.gameObject.activeSelf);

        // The lower bullet carries answer 6, a wrong one: its full damage.
        QuestionAttack(-150);
        Engine.Run(1.6f);
        Assert.Equal(hp - DataManager.Instance.GetBulletItemByID(17).damage, Player.hp_);
    }

    [Fact]
    public void BossDeathAsksQuestionOneThenTwoWithTimeFrozenThenTheResultFollows()
    {
        KillBoss();
        Assert.True(Quiz.IsActive);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("1 + 1 = ?", Quiz.title.text);
        Assert.Equal("boss_1", Quiz.bossIcon.sprite.name);
        Assert.Equal("1 2 3 4", Marks);
        Assert.Equal("15", Quiz.countDownTxt.text);
        Assert.Equal(0, HeadSlot);
        Assert.Equal("role_1", Head.GetComponent<Image>().sprite.name);

        // The countdown runs on unscaled time while the battle stands still.
        Vector3 at = Player.transform.localPosition;
        Engine.Run(14.9f);
        Assert.Equal("1", Quiz.countDownTxt.text);
        Assert.Equal("1 2 3 4", Marks);
        Engine.Run(0.2f);
        Assert.Equal("0", Quiz.countDownTxt.text);
        Assert.Equal("1- 2+ 3- 4-", Marks);
        Assert.Equal(at, Player.transform.localPosition);

        // 3 s later question 2 of the same boss, with a fresh countdown and marks.
        Engine.Run(3);
        Assert.Equal("2 × 3 = ?", Quiz.title.text);
        Assert.Equal("15", Quiz.countDownTxt.text);
        Assert.Equal("5 6 7 8", Marks);
        Assert.Equal(0, HeadSlot);
        Assert.Equal(0, Time.timeScale);
        Engine.Run(15.1f);
        Assert.Equal("5- 6+ 7- 8-", Marks);

        // After its reveal the screen closes, time runs, and the win's result screen follows.
        Engine.Run(3);
        Assert.False(Quiz.IsActive);
        Assert.Equal(1, Time.timeScale);
        Assert.False(ResultShown);
        RunUntil(() => ResultShown, 5);
        Assert.True(ResultShown);
        Assert.Equal(18, GameDataManager.Instance.curPassedMaxMapId);
    }

    [Fact]
    public void HeadsMoveOneSlotAKeyWrapAtTheEndsAndStopAtZero()
    {
        KillBoss();
        Engine.Key(KeyCode.UpArrow);
        Assert.Equal(3, HeadSlot);
        Engine.Key(KeyCode.DownArrow);
        Assert.Equal(0, HeadSlot);
        Engine.Key(KeyCode.DownArrow);
        Engine.Key(KeyCode.DownArrow);
        Assert.Equal(2, HeadSlot);

        Engine.Run(15);
        Engine.Key(KeyCode.DownArrow);
        Assert.Equal(2, HeadSlot);
    }

    [Fact]
    public void TheCorrectMarkGoesToTheSlotOfTheCorrectAnswerWhereverTheHeadsAre()
    {
        EnterBossMap();
        DataManager.Instance.GetQuestionsItemByID(1).corect_answer = "4";
        Hit(boss, (int)boss.hp_);
        Engine.Step();
        Engine.Key(KeyCode.DownArrow);
        Engine.Run(15);
        Assert.Equal("1- 2- 3- 4+", Marks);
        Assert.Equal(1, HeadSlot);
    }
}
