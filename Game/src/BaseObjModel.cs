using UnityEngine;



public class BaseObjModel
{
    /// <summary>
    /// 对象id
    /// </summary>
    public long ObjId;
    /// <summary>
    /// 模型id
    /// </summary>
    public long Id;
    /// <summary>
    /// 动画id
    /// </summary>
    public long modelId;
    /// <summary>
    /// 是否是自己的对象
    /// </summary>
    public bool isClientObj;
    public ObjectType objType;//对象类型
    public Derection derect = Derection.right; //方向
    public Vector3 pos = Vector3.zero;//位置
    public long hp = 100;//生命值
}
