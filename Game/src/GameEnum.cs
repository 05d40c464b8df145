/// <summary>
/// Declares the integer-backed enums and the one callback delegate that the game shares. They cover
/// animation states, banner placements, buffs, bullet targeting and effects, directions, death
/// styles, UI layers, game modes, monster traits and identities, object kinds and skill kinds. Most
/// members have explicit values, so those numbers, not the order of declaration, define each
/// member.
/// </summary>
public enum AnimateState
{
    //空
    idle = 0,
    //run动画
    run = 1,
    run2 = 2,
    //跳跃
    jump = 3,
    //普通攻击流程0
    attack = 4,
    //被普通攻击受击
    beHit = 5,
    //被击飞或击倒硬直状态
    handUp = 6,
    //被击飞准备为击倒状态
    fallDown = 7,
    //击倒落地，为地上停留状态
    firstUp = 8,
    //站起来动作
    secondUp = 9,
    //处于地面硬直状态，且无法被击飞
    onTheFloor = 10,
    //骑乘状态
    ride = 11,
    //死亡自爆
    explode = 12,
    //休眠
    sleep = 13,
    sleep2 = 14,
    //死亡飞出场外
    dieFly = 15,
}

public enum BannerLocation
{
    MainBanner = 0,          // 首页Banner
    SelectCharacter = 1,     // 选择角色界面
    SelectMap = 2,           // 选择地图界面
}

public enum BuffType
{
    /// <summary>
    /// none is 0, the default value of any BuffType field that was never assigned.
    /// </summary>
    none = 0,
    protect = 1,
    addHp = 2,
    poison = 3,
    burn = 4,

}

public enum BulletAttackType
{
    all = 0,
    handupObj = 1,
    exceptHandupObj = 2,
    falldownObj = 3,
    exceptFalldownObj = 4,
    exceptJumpObj = 5,
}

public enum BulletEffect
{
    none = 0,
    forward = 1,
    back = 2,
    fall_down = 3,
    hit_fly = 4,
    hit_ricochet = 5,
    change_body = 6

}

public enum BulletFollowObj
{
    none = 0,
    //跟随玩家
    master = 1,
    //跟随手上的怪物与NPC
    handupObj = 2,
}

public enum BulletType
{
    normal = 0,
    follow_and_explode = 1,
    move_and_explode = 2,

}

public enum Derection {

    /// <summary>
    /// Directions run from 0 to 3 in the order left, right, up, down; the message fields named
    /// derect are declared as int.
    /// </summary>
    left = 0,
    right = 1,
    up = 2,
    down = 3
}

public enum DieType
{
    die_flick = 0,
    die_falldown = 1,
    die_escape = 2,
    die_fly = 3,
    die_move_right = 4,

}

public enum EUIHierarchy
{
    /// <summary>
    /// 一级图层
    /// </summary>
    PRIMARY = 1,
    /// <summary>
    /// 二级图层
    /// </summary>
    SECONDARY = 2,
    /// <summary>
    /// 系统图层(跑马灯)
    /// </summary>
    SYSTEM = 11,
};

public enum GameType
{
    //本地
    local = 0x00,
    /// <summary>
    /// OFFLINE is an alias of local and both equal 0, so they compare equal and turning 0 back into
    /// a name may give either.
    /// </summary>
    OFFLINE = local,
    //朋友游戏
    friend = 0x01,
    //所有游戏
    all = 0x02,
}

public enum MonsterAILevel
{
    first = 0,
    second = 1,
    third = 2,
    other = 3,
}

public enum MonsterApearType
{
    emerge_from_soil = 0,
    run_from_right_side = 1,
    apear_immediately = 2,
    fall_from_sky = 3,
    sleep = 4,
    run_from_left_side = 5,
    /// <summary>
    /// Members from here on have no explicit value and continue from 5, so run2_from_right_side is
    /// 6, sleep2 is 7 and show is 8.
    /// </summary>
    run2_from_right_side,
    sleep2,
    show,

}

public enum MonsterId
{
    //普通怪物
    bangzi = 1,
    gongjianshou = 2,
    changqiangbin = 3,
    daerwen = 4,
    bujiadaobing = 5,
    bujiaqiangbing = 6,
    machebing = 7,
    x_boss = 8,
    mafei_mugun = 9,
    mafei_gongjian = 10,
    heye_mafei_mugun = 11,
    heye_mafei_gongjian = 12,
    zuchongzhi = 13,
    zhanma = 14,
    shenghuadabing_blue = 16,
    shenghuadabing_red = 17,
    shenghuadabing_white = 18,
    dabin = 21,
    dalishi = 22,
    /// <summary>
    /// IDs are explicit and not in order, e.g. niudun is 36 but listed before 23; C# accepts
    /// duplicate values without error, so a new member needs an unused number.
    /// </summary>
    niudun = 36,
    zuqiuxiaodui_a = 23,
    zuqiuxiaodui_b = 24,
    zuqiuxiaodui_c = 25,
    zuqiuxiaodui_d = 26,
    zuqiuxiaodui_e = 27,
    julifuren = 20,
    shenghuadabing = 19,
    nanzizu = 28,
    nanzizu2 = 29,
    nvzizu = 30,
    nvzizu2 = 31,
    nvzizu3 = 32,
    nvzizu4 = 33,
    nvzizu5 = 34,
    nvzizu6 = 35,
    bangqiu = 37,
    //discovery
    C = 38,
    S = 39,
    xiaosuanjia = 40,
    shilaimu = 41,
    menjieliefu =42,
    //白天鹅
    jushixibao = 56,
    //Cards
    samate_a = 48,
    samate_b = 49,
    samate_c = 50,
    taikongxiaobing = 51,
    jijiadabing = 52,
    diangongxiaobing_a = 43,
    diangongxiaobing_b = 44,
    diangongxiaobing_c = 45,
    cibaobubing = 46,
    congwang = 53,
    yixing = 54,
    kesulu = 55,
    jiaodaozhuren = 57,

}

public enum MonsterKind
{
    //普通怪物
    normal = 0,
    //大型怪, 高血量,低移动速度,碰撞伤害
    big = 1,
    //Boss怪
    boss = 2,
}

public enum MonsterType
{
    //追踪怪物类型
    followAim = 0x00,
    //固定点怪物类型
    fixedPos = 0x01,
}

public delegate void NodeTypeSelectCallback(string text);

public enum ObjectType
{
    /// <summary>
    /// other is -1, the only negative value here, so it stays outside the 0-based range of the
    /// listed kinds.
    /// </summary>
    other = -1,
    player = 0,
    monster = 1,
    mount = 2,
    bullet = 3,
    stone = 4,
    mire = 5,
    sound = 6,
    effect = 7,
    ladder_left = 8,
    ladder_right = 9,
    addHp_item = 10,
    barrel = 11,
}

public enum SkillType
{
    attack = 0,
    call = 1,
}
