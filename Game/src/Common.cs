/// <summary>
/// Static tuning values shared by gameplay code: move and jump speeds, timer lengths in seconds,
/// distances, the special-power meter and sound clip names. Player reads role_move_speedX/Y for its
/// speeds, combo_timer for its combo window, player_changebody_timer for transformation length, and
/// player_max_sp with add_sp_every_second for its meter. RideMountTrigger reads ride_mount_limitY.
/// </summary>
public class Common
{
    public static readonly float maincamera_follow_offsetY = 200f;


    public static readonly float role_move_speedX = 500f;

    public static readonly float role_move_speedY = 280f;


    public static readonly float jump_speed = 1000f;

    /// <summary>
    /// Player advances its combo timers only while not attacking, so this is the idle gap allowed
    /// between presses before a combo restarts at its first step.
    /// </summary>
    public static readonly float combo_timer = 0.5f;

    public static readonly float be_attack_timer = 0.5f;

    public static readonly float be_attack_falldown_timer_monster = 1.2f;

    public static readonly float be_attack_falldown_timer_player = 0.5f;

    public static readonly float be_handup_timer = 2f;

    public static readonly float bgSoundPlayInterval = 1f;

    public static readonly float sceneObj_zDeepth_offset = 0.01f;

    public static readonly float be_hit_fly_time = 0.2f;

    public static readonly float be_hit_fly_speedY = 450f;

    public static readonly float be_hit_firstup_time = 0.15f;

    public static readonly float be_hit_secondup_time = 0.1f;


    /// <summary>
    /// Largest vertical gap between a jumping character and a mount for RideMountTrigger to let it
    /// ride: a gap of 15 mounts, a gap of 25 does not.
    /// </summary>
    public static readonly float ride_mount_limitY = 20f;


    public static readonly float monster_attack_timer = 7f;

    public static readonly float monster_awake_distance = 500f;

    public static readonly float player_changebody_timer = 4;//变身解除时间

    public static readonly int answer_question_add_hp = 30;//回答问题加的血

    public static readonly long change_body_effect = 5;//变身特效(这个id是测试用的)

    public static readonly float player_max_sp = 100;//玩家最大能量值

    /// <summary>
    /// With player_max_sp at 100, an empty meter refills in 100 / 20 = 5 seconds.
    /// </summary>
    public static readonly float add_sp_every_second = 20f;//玩家每秒增加的能量值

    public static readonly string fall_down_sound = "daodi";

    public static readonly string main_ui_sound = "zhuye";

    public static readonly string select_map_sound = "zhuye";

    public static readonly string add_hp_sound = "sound_eat";
}
