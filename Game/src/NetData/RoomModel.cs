using System.Collections.Generic;
using Comand;

namespace NetData
{
    /// <summary>
    /// 房间数据，保存房间内的玩家
    /// Instance is inherited from Singleton, so RoomModel.Instance and
    /// Singleton&lt;RoomModel&gt;.Instance are the same object.
    /// </summary>
    public class RoomModel : Singleton<RoomModel>
    {
        private List<PlayerInfo> playerInfos_ = new List<PlayerInfo>();

        /// <summary>
        /// Returns the live list in join order.
        /// </summary>
        public List<PlayerInfo> PlayerInfos
        {
            get
            {
                return playerInfos_;
            }
        }

        public void AddPlayer(PlayerInfo player)
        {
            playerInfos_.Add(player);
        }

        public void RemovePlayer(long userId)
        {
            playerInfos_.RemoveAll(p => p.userId == userId);
        }

        /// <summary>
        /// A player is in the room when an entry has the same user id.
        /// </summary>
        public bool isInRoom(PlayerInfo player)
        {
            return playerInfos_.Exists(p => p.userId == player.userId);
        }

        public void Clear()
        {
            playerInfos_.Clear();
        }
    }
}
