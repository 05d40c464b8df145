/*
 * Drives real battles through the test engine and checks the rules beyond moving and fighting:
 * grabbing and throwing, mounts, pickups and barrels, pooled bullets, timers, screen shake, the
 * special skill, change body, summons and the boss. Each test enters a map, sets positions or
 * sleep flags directly, then presses keys and runs time before asserting on player, monster, item
 * and UI state. The static helpers read Battle.instance and the live object lists on every access,
 * so they always see the current battle. KnockDownAndGrab builds on KnockDown, so a grab test
 * first proves the knockdown and then the grab.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle's further rules: grabs, mounts, items, the special skill, change body, summons, the boss.</summary>
public class BattleRulesTests : GameTest
{
    /// <summary>
    /// An expression-bodied property, so each read takes the first player of whatever battle is
    /// current.
    /// </summary>
    static Player P => Battle.instance.Players[0];
    /// <summary>
    /// First throws if no monster with that data id is present, so a wrong id fails the test at
    /// once.
    /// </summary>
    static Monster M(long id) => All<Monster>().First(m => m.Data.Id == id);
    static Vector3 At(Component c) => c.transform.localPosition;
    /// <summary>
    /// The first child's world position is the part lifted when carried or seated, so height checks
    /// compare it with the carrier's or the mount's node.
    /// </summary>
    static Vector3 Body(Component c) => c.transform.GetChild(0).position;
    /// <summary>
    /// ToArray takes a snapshot, so later pickups or bursts do not change an array already read.
    /// </summary>
    static ItemObj[] Items(ObjectType type) => All<ItemObj>().Where(i => i.ObjType == type).ToArray();

    /// <summary>Holds the room's monsters still (asleep), so they do not disturb a test of the map's objects.</summary>
    static void Calm() { foreach (Monster m in All<Monster>()) m.IsSleep = true; }


    /// <summary>Map 7's walker in front of the player, kicked and swept down (S, S).</summary>
    Monster KnockDown()
    {
        EnterBattle(7);
        Monster m = M(1);
        // Puts the walker 100 right of and 20 above the player, where the two kicks below land, as
        // the IsFallDown check confirms.
        m.transform.localPosition = At(P) + new Vector3(100, 20, 0);
        Engine.Key(KeyCode.S);
        // The 0.45 s run lets the first kick finish before the second S press, so the second press
        // sweeps the walker down.
        Engine.Run(0.45f);
        Engine.Key(KeyCode.S);
        Engine.Run(0.55f);
        // Asserting the knockdown here makes a later grab test fail at its real cause.
        Assert.True(m.IsFallDown);
        return m;
    }

    /// <summary>The knocked-down walker grabbed (A).</summary>
    Monster KnockDownAndGrab()
    {
        Monster m = KnockDown();
        Engine.Key(KeyCode.A);
        Engine.Run(0.2f);
        Assert.Same(m, P.HandupObj);
        Assert.True(m.IsBeHandUp);
        return m;
    }

    [Fact]
    public void AGrabbedEnemyFollowsTheSlowedCarrierAndIsThrown()
    {
        Monster m = KnockDownAndGrab();
        float x = At(P).x;
        Engine.Key(KeyCode.RightArrow, 0.5f);
        Assert.InRange(At(P).x - x, 70, 100);
        // Carrying slows the walk: 0.5 s of right arrow covers only 70 to 100, against 240 to 260
        // for the mount test's ride; the enemy keeps the carrier's x exactly and its body sits at
        // the hand node's height.
        Assert.Equal(At(P).x, At(m).x);
        Assert.Equal(P.HandupObjNode.position.y, Body(m).y, 1);

        // A now throws (skill 8): its bullet hits only the carried enemy and sends it flying.
        Engine.Key(KeyCode.A);
        Engine.Run(0.3f);
        Assert.False(m.IsBeHandUp);
        Assert.True(m.BeHitFly);
        // From 60 hp, the two 12-point kicks and the 20-point throw leave 60 - 12 - 12 - 20 = 16.
        Assert.Equal(60 - 12 - 12 - 20, m.hp_);
    }

    [Fact]
    public void XWithAGrabbedEnemyThrowsItAndLeavesNoneHeld()
    {
        Monster m = KnockDownAndGrab();
        Engine.Key(KeyCode.X);
        Engine.Run(2);
        Assert.False(m.IsBeHandUp);
        // Either a flight or any loss below the 36 hp left after the two kicks shows that X threw
        // the held enemy.
        Assert.True(m.BeHitFly || m.hp_ < 60 - 12 - 12);
    }

    [Fact]
    public void SOnAFallenEnemyKicksItWhereAGrabs()
    {
        Monster m = KnockDown();
        long hp = m.hp_;
        Engine.Key(KeyCode.S);
        Engine.Run(0.3f);
        // The same fallen enemy that A grabs is only kicked by S: nothing is held and its hp
        // drops.
        Assert.Null(P.HandupObj);
        Assert.False(m.IsBeHandUp);
        Assert.True(m.hp_ < hp);
    }

    [Fact]
    public void ARicochetEndsWithItsLandingSoTheNextHitShowsAgain()
    {
        EnterBattle(7);
        Monster m = M(1);
        Hit(m, 1, 5);
        // Waits until the first hit and its fall are over, so the second hit starts from a
        // standing walker.
        RunUntil(() => !m.beHit_ && !m.IsFallDown, 10);
        Hit(m, 1, 2);
        Assert.True(m.transform.GetChild(0).GetComponent<Animator>().GetBool("beAttackBack"));
    }

    [Fact]
    public void ABurstBulletGoesBackToThePoolOnceAndLeavesItsNextUseAlone()
    {
        EnterBattle(7);
        Calm();
        Monster m = M(1);
        Bullet Shoot()
        {
            // 1500 to the right of the player the bullet meets nothing, so it lives out its life
            // and bursts.
            ObjectManager.Instance.CreateBullet(new BulletData { bulletId = 14, master = m, pos = At(P) + new Vector3(1500, 0, 0) });
            // Single fails if two bullets with id 14 are live, so a bullet released twice to the
            // pool shows up here.
            return All<Bullet>().Single(b => b.Data.Id == 14);
        }
        // The magic bullet, far from the player, outlives its life and bursts.
        Bullet bullet = Shoot();
        RunUntil(() => !bullet.gameObject.activeSelf, 6);
        // Getting the same instance back shows the burst bullet went back to the pool.
        Assert.Same(bullet, Shoot());
        Engine.Run(0.4f);
        // Still active 0.4 s into its reuse, so nothing left over from the first use deactivates
        // the new shot.
        Assert.True(bullet.gameObject.activeSelf);

        // Bursting, it goes back early as its shooter is hit; its next use outlasts that burst.
        bullet.Explode();
        m.IsSleep = false;
        Hit(m, 1);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Same(bullet, Shoot());
        Engine.Run(0.4f);
        Assert.True(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void AOneShotTimerMayRemoveItselfOrClearAllWithoutLosingAnother()
    {
        Timer self = null;
        bool fired = false;
        // The lambda reads self when it fires, by which time SetTimeOut has assigned it, so the
        // timer removes itself.
        self = TimerManager.Instance.SetTimeOut(0.1f, () => TimerManager.Instance.RemoveTimer(self));
        TimerManager.Instance.SetTimeOut(0.2f, () => fired = true);
        Engine.Run(0.3f);
        Assert.True(fired);
        TimerManager.Instance.SetTimeOut(0.1f, () => TimerManager.Instance.ClearTimer());
        // There is no assert: the test passes if clearing all timers from inside a firing callback
        // throws nothing.
        Engine.Run(0.2f);
    }

    [Fact]
    public void ASecondShakeDuringAShakeEndsWhereTheFirstBegan()
    {
        Engine.Run(1);
        Transform cam = Engine.Find("MainCamera").transform;
        Vector3 start = cam.localPosition;
        ScreenShake.Instance.Shake(0.5f);
        Engine.Run(0.2f);
        ScreenShake.Instance.Shake(0.5f);
        Engine.Run(1);
        // Exact equality: after both shakes the camera is back at its pre-shake position with no
        // drift.
        Assert.Equal(start, cam.localPosition);
    }

    [Fact]
    public void AHitOnTheCarrierDropsTheEnemy()
    {
        Monster m = KnockDownAndGrab();
        Hit(P, 10);
        Assert.False(m.IsBeHandUp);
        // Dropping resets the carried body's child to local zero, undoing the lift of the grab.
        Assert.Equal(Vector3.zero, m.transform.GetChild(0).localPosition);
    }

    [Fact]
    public void AFallOntoAFreeMountWithinTheHeightLimitRidesItUntilTheNextJump()
    {
        EnterBattle(2);
        Assert.Contains(All<Monster>(), m => m.IsRide);
        Calm();
        Mount mount = Battle.instance.Mounts.First(m => m.Master == null);
        // 30 below the mount (the limit is 20) the fall passes its seat and lands.
        Hold(KeyCode.DownArrow, () => At(P).y <= At(mount).y - 30, 5);
        Hold(KeyCode.RightArrow, () => At(P).x >= At(mount).x, 5);
        Engine.Key(KeyCode.Space);
        Engine.Run(1);
        Assert.False(P.IsRide);
        Hold(KeyCode.UpArrow, () => At(P).y >= At(mount).y, 5);
        Engine.Key(KeyCode.Space);
        Engine.Run(1);
        // From level with the mount the fall lands on its seat, unlike the fall from 30 below.
        Assert.True(P.IsRide);
        Assert.Same(P, mount.Master);
        Assert.Equal(mount.SitNode.position.y, Body(P).y, 1);

        // Moves move the mount, attacks are the mount's, a jump leaves it.
        float x = At(mount).x;
        Engine.Key(KeyCode.RightArrow, 0.5f);
        // Riding, 0.5 s of right arrow carries the mount 240 to 260, and the rider's x stays equal
        // to the mount's.
        Assert.InRange(At(mount).x - x, 240, 260);
        Assert.Equal(At(mount).x, At(P).x);
        // A stone met going right (just after a move left) stops the mount on that side only.
        BaseObject stone = All<BaseObject>().Single(o => o.ObjType == ObjectType.stone);
        Hold(KeyCode.UpArrow, () => At(mount).y >= At(stone).y, 5);
        Engine.Key(KeyCode.LeftArrow, 0.1f);
        Engine.Key(KeyCode.RightArrow, 3);
        Assert.True(At(mount).x < At(stone).x);
        x = At(mount).x;
        Engine.Key(KeyCode.LeftArrow, 0.2f);
        // Moving left after the block still works, so the stone stops only moves into it.
        Assert.True(At(mount).x < x - 50);
        Engine.Key(KeyCode.A);
        // An attack while riding is the mount's: the mount, not the player, is attacking.
        Assert.True(mount.IsAttack);
        Engine.Run(1.1f);
        Engine.Key(KeyCode.Space);
        Assert.False(P.IsRide);
        Assert.Null(mount.Master);
    }

    [Fact]
    public void APlayerNextToAMountedMonsterCanActBetweenItsHits()
    {
        EnterBattle(2);
        Monster rider = All<Monster>().First(m => m.IsRide);
        foreach (Monster m in All<Monster>()) m.IsSleep = m != rider;
        // Waits for the rider's first hit (hp below the full 200) before counting.
        RunUntil(() => P.hp_ < 200, 10);
        // Each hit after the first must come after a frame in which the player could act again.
        long hp = P.hp_;
        int hits = 0;
        bool freed = false;
        // 240 engine steps, each checked for a new hit.
        for (int i = 0; i < 4 * 60; i++)
        {
            Engine.Step();
            if (P.hp_ < hp) { Assert.True(freed); hits++; freed = false; hp = P.hp_; }
            // freed is updated after the hit check, so the frame of a hit never counts as the free
            // frame before it.
            freed |= P.CanMotion();
        }
        Assert.True(hits > 1);
    }

    [Fact]
    public void AnHpItemHealsTheToucherUpToItsFullHp()
    {
        EnterBattle(2);
        Calm();
        Hit(P, 80);
        Engine.Run(0.6f);
        Hold(KeyCode.DownArrow, () => At(P).y <= -450, 5);
        // Stops once hp passes 120, so right after the item is touched.
        Hold(KeyCode.RightArrow, () => P.hp_ > 120, 5);
        // 200 - 80 + 50 = 170 hp.
        Assert.Equal(200 - 80 + 50, P.hp_);
        Assert.Empty(Items(ObjectType.addHp_item));
        Assert.Contains(All<AudioSource>(), a => a.clip != null && a.clip.name.StartsWith(Common.add_hp_sound));
        Assert.Contains(All<HpDown>(), h => h.hpText.text == "50");

        // Another +50 item heals only up to 200.
        ObjectManager.Instance.CreateObject(1, At(P) + new Vector3(200, 0, 0));
        Hold(KeyCode.RightArrow, () => Items(ObjectType.addHp_item).Length == 0, 5);
        Assert.Equal(200, P.hp_);
        // From 170, a second +50 item is capped at 200, so the number shown is 30.
        Assert.Contains(All<HpDown>(), h => h.hpText.text == "30");
    }

    [Fact]
    public void BarrelsHitByABulletExplodeAndEachDropsOneOfItsItems()
    {
        EnterBattle(2);
        Calm();
        Vector3 pos = At(Items(ObjectType.barrel).Single());
        // Nineteen more barrels on the existing one's spot give 20 in all.
        for (int i = 0; i < 19; i++) ObjectManager.Instance.CreateObject(2, pos);
        Hold(KeyCode.RightArrow, () => At(P).x >= pos.x - 180, 5);
        Engine.Key(KeyCode.A);
        Engine.Run(0.5f);
        Assert.Empty(Items(ObjectType.barrel));
        // The rates (0.5 and 0.5) add up to 1, so whatever the roll each barrel drops one item, of either kind.
        long[] drops = Items(ObjectType.addHp_item).Where(i => At(i).x == pos.x).Select(i => i.Data.Id).ToArray();
        Assert.Equal(20, drops.Length);
        Assert.Equal(new long[] { 1, 4 }, drops.Distinct().OrderBy(d => d));
    }

    [Fact]
    public void AStoneStopsMovesIntoIt()
    {
        EnterBattle(2);
        Calm();
        BaseObject stone = All<BaseObject>().Single(o => o.ObjType == ObjectType.stone);
        Hold(KeyCode.UpArrow, () => At(P).y >= At(stone).y, 5);
        Engine.Key(KeyCode.RightArrow, 3);
        // The player stops 130 to 150 short of the stone's x.
        Assert.InRange(At(P).x, At(stone).x - 150, At(stone).x - 130);
        float x = At(P).x;
        Engine.Key(KeyCode.LeftArrow, 0.2f);
        Assert.True(At(P).x < x - 50);
    }

    [Fact]
    public void TheSpecialSkillNeedsAFullGaugeAndEmptiesIt()
    {
        EnterBattle(7);
        Calm();
        BattleUI ui = Find<BattleUI>("BattleUI(Clone)");
        Engine.Key(KeyCode.W);
        Assert.False(P.IsAttack);
        Engine.Run(5);
        // A fill of 0 after 5 s means the gauge is full; using the skill brings the fill back to
        // about 1.
        Assert.Equal(0, ui.skillCdImage.fillAmount, 2);
        Engine.Key(KeyCode.W);
        Assert.True(P.IsAttack);
        Assert.InRange(ui.skillCdImage.fillAmount, 0.9f, 1);
        // Its buff protects the user for 0.8 s.
        Hit(P, 50);
        // The 50-point hit inside the 0.8 s buff leaves hp at 200.
        Assert.Equal(200, P.hp_);
        Engine.Run(0.3f);
        Assert.NotNull(Engine.Find("bullet_special"));
    }

    [Fact]
    public void TheSummonersMagicChangesThePlayersBodyFor4SecondsWithoutSkills()
    {
        EnterBattle(3);
        Calm();
        Monster summoner = M(4);
        summoner.transform.localPosition = At(P) + new Vector3(250, 0, 0);
        summoner.Attack(105);
        RunUntil(() => Engine.Find("role_changebody") != null, 3);
        Assert.Null(Engine.Find("role_boy"));
        Engine.Run(0.5f);
        // No key, including jump and the special skill, starts an attack or a jump while the body
        // is changed.
        foreach (KeyCode key in new[] { KeyCode.A, KeyCode.S, KeyCode.X, KeyCode.W, KeyCode.Space }) Engine.Key(key);
        Assert.False(P.IsAttack);
        Assert.False(P.JumpState);
        // With the 0.5 s above, 4 s have passed since the changed body appeared, and the boy's
        // body is back.
        Engine.Run(3.5f);
        Assert.Null(Engine.Find("role_changebody"));
        Assert.NotNull(Engine.Find("role_boy"));
        Engine.Key(KeyCode.A);
        Assert.True(P.IsAttack);
    }

    [Fact]
    public void SummonedMonstersAreNotCountedInTheWaveOrTheRoom()
    {
        EnterBattle(3);
        Monster summoner = M(4), walker = M(1);
        RunUntil(() => !summoner.IsAttack && !summoner.beHit_, 5);
        summoner.Attack(104);
        RunUntil(() => All<Monster>().Count(m => m.IsBeCall) == 2, 1);
        Hit(summoner, 80);
        Hit(walker, 60);
        Engine.Run(2);
        // The next wave (the runner) comes while the summons live, and once it is gone the room is clear (the guide shows).
        Monster runner = M(3);
        // The lambda hits the runner every frame until its hp reaches 0.
        RunUntil(() => { Hit(runner, 80); return runner.hp_ == 0; }, 5);
        GameObject guide = Find<BattleUI>("BattleUI(Clone)").guideGo;
        RunUntil(() => guide.activeSelf, 5);
        Assert.True(guide.activeSelf);
        // Both summons are still alive while the guide shows, so they did not keep the room open.
        Assert.Equal(2, All<Monster>().Count(m => m.IsBeCall));
    }

    [Fact]
    public void TheBossShowsItsBarAndItsDeathAfterTheQuestionsWinsAndSaves()
    {
        EnterBattle(18, 17);
        BattleUI ui = Find<BattleUI>("BattleUI(Clone)");
        Assert.True(ui.bossPart.activeSelf);
        Assert.Equal(1, ui.bossHpImg.fillAmount);
        Monster boss = M(6);
        Hit(boss, 50, 2);
        // 50 damage leaves a quarter gone, which fits 200 hp; the next 150 empty the bar.
        Assert.Equal(0.75f, ui.bossHpImg.fillAmount);
        Hit(boss, 150, 2);
        Assert.Equal(0, ui.bossHpImg.fillAmount);
        // The questions come first, with the battle's time frozen; then the win.
        Assert.NotNull(Engine.Find("QuestionUI(Clone)"));
        Engine.Run(5);
        // After 5 s of questions there is still no result screen.
        Assert.Null(Engine.Find("BattleResultUI(Clone)"));
        RunUntil(() => Engine.Find("BattleResultUI(Clone)") != null, 45);
        Assert.NotNull(Engine.Find("BattleResultUI(Clone)"));
        // The save file records map 18 as the furthest passed.
        Assert.Contains("\"curPassedMaxMapId\":18", File.ReadAllText(Path.Combine(SaveDir, "gamedata.json")));
    }
}
