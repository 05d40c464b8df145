/*
 * Holds one player's settlement score, keyed by user and role id.
 */
namespace Comand
{
    /// <summary>
    /// 结算时玩家的积分
    /// </summary>
    public class PlayerScore
    {
        public long userId;
        public long roleId;
        public int score;
    }
}
