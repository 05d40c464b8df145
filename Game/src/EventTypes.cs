/// <summary>
/// Holds the string keys passed to EventManager, grouped by source: room and map flow, battle
/// actions, server messages about player objects, stamina updates, quiz answers, operation-panel
/// buttons and on-screen control buttons. Each constant's value is its own name spelled the same
/// way, including spellings such as OjectMove, so a sender and a listener match only when both use
/// the same constant or the identical string. Because these are const, the strings are compiled
/// directly into each caller's code.
/// </summary>
public class EventTypes
{

    public const string EnterRoom = "EnterRoom";
    public const string OnPlayerJoin = "OnPlayerJoin";
    public const string PlayerLeaveRoom = "PlayerLeaveRoom";
    public const string EnterSelectMap = "EnterSelectMap";
    public const string OnPlayerSelectRole = "OnPlayerSelectRole";
    public const string MoveToNode = "MoveToNode";
    public const string EnterGame = "EnterGame";

    #region Battle中角色消息
    public const string useSkill = "useSkill";
    public const string removeObj = "removeObj";
    public const string objBeHit = "objBeHit";
    public const string addHp = "addHp";
    #endregion

    #region Player中角色来自服务器的消息
    public const string OjectMove = "OjectMove";
    public const string OjectDerect = "OjectDerect";
    public const string OjectIdle = "OjectIdle";
    public const string ObjectAttak = "ObjectAttak";
    public const string ObjectBeHit = "ObjectBeHit";
    public const string ObjectHandUpEnemy = "ObjectHandUpEnemy";
    public const string ObjectStartJump = "ObjectStartJump";
    public const string HitObject = "HitObject";
    public const string ObjectDie = "ObjectDie";
    public const string ObjectRideMount = "ObjectRideMount";
    public const string ObjectResetSp = "ObjectResetSp";
    public const string ObjectLeave = "ObjectLeave";
    #endregion

    #region Baseobject中角色血量精力值变化消息
    public const string UpdateSp = "UpdateSp";
    #endregion

    #region 答题事件
    public const string OnSelectAnswer = "OnSelectAnswer";
    #endregion

    #region 操作面板中处理玩家操作的消息
    public const string OnLeftBtnClick = "OnLeftBtnClick";
    public const string OnRightBtnClick = "OnRightBtnClick";
    public const string OnUpBtnClick = "OnUpBtnClick";
    public const string OnDownBtnClick = "OnDownBtnClick";
    public const string OnStartBtnClick = "OnStartBtnClick";
    public const string OnReturnBtnClick = "OnReturnBtnClick";
    #endregion

    #region UI操控角色的按钮相关消息
    public const string OnMoveleft = "OnMoveleft";
    public const string OnMoveRight = "OnMoveRight";
    public const string OnMoveUp = "OnMoveUp";
    public const string OnMoveDown = "OnMoveDown";
    public const string OnIdle = "OnIdle"; //按钮松开
    public const string OnBtnSkillAClick = "OnBtnSkillAClick";//释放技能
    public const string OnBtnSkillBClick = "OnBtnSkillBClick";
    public const string OnBtnSkillSpecialClick = "OnBtnSkillSpecialClick";
    public const string OnBtnJumpClick = "OnBtnJumpClick";
    
    #endregion
}
