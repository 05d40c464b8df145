using UnityEngine;

public class PlayerModel : BaseObjModel
{

    
    /// <summary>
    /// 是否是自己
    /// </summary>
   public bool isSelf = true;
}
