namespace Comand
{
    /// <summary>
    /// 房间内的玩家信息
    /// A class, not a struct: RoomService changes the entries of the room's list in place.
    /// </summary>
    public class PlayerInfo
    {
        public long userId;
        public string userName;
        public long selectedRoleId;//选择的角色id
        public bool isSelf;//是否是自己
    }
}
