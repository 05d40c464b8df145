using UnityEngine;

/// <summary>
/// Defaults are not summoned, appears immediately, and mount id zero.
/// </summary>
public class MonsterModel : BaseObjModel
{
    /// <summary>
    /// 怪物坐骑Id
    /// </summary>
    public long mountId;

    public bool isBecall = false;//是否是召唤类型

    /// <summary>
    /// 怪物出现类型
    /// </summary>
    public MonsterApearType apearType = MonsterApearType.apear_immediately;
}
