/*
 * Routes map-selection actions. In offline mode SendMoveToNode wraps the node's mapId in a
 * MoveToNodeMsg and SendEnterGame calls OnEnterGame. The handlers broadcast MoveToNode with the
 * map id and EnterGame; other game types send nothing from here.
 */
using Comand;

public class SelectMapService : ManagerTemplate<SelectMapService>
{
    public override void Init()
    {
    }

    public override void Dispose()
    {
    }

    public void SendMoveToNode(Node node)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnMoveToNode(new MoveToNodeMsg() { mapId = node.mapId });
        }
    }

    public void SendEnterGame()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnEnterGame();
        }
    }
    public void OnMoveToNode(MoveToNodeMsg msg)
    {
        EventManager.Send("MoveToNode",msg.mapId);
    }

    public void OnEnterGame()
    {
        EventManager.Send("EnterGame");
    }
}
