using UnityEngine;

public class BulletModel : BaseObjModel
{
    /// <summary>
    /// 问题id
    /// </summary>
    public long questionId;
    /// <summary>
    /// 答案id
    /// </summary>
    public long answerId;

    /// <summary>
    /// Starts null, so readers must handle a bullet with no firer.
    /// </summary>
    public Charater master = null;//发射者
    
    public GameObject followObj;//跟随体的游戏对象，用于特效处理

}
