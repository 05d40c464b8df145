/*
 * Tracks one map node's lock state and its four neighbours, using progress held in
 * GameDataManager. Init locks the node unless its mapId is already in the unlocked list, and the
 * node whose mapId equals curPassedMapId also opens its neighbours.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    public Node leftNode;
    public Node rightNode;
    public Node upNode;
    public Node downNode;
    public GameObject lockObj;

    public int mapId;

    private bool isLock_;
    public bool IsLock
    {
        get
        {
            return isLock_;
        }
    }
    public void Init()
    {
        SetLock(!Singleton<GameDataManager>.Instance.unLockMapIdList_.Contains(mapId));
        if (mapId == Singleton<GameDataManager>.Instance.curPassedMapId)
        {
            SetUnLockNode(leftNode);
            SetUnLockNode(rightNode);
            SetUnLockNode(upNode);
            SetUnLockNode(downNode);
        }
    }

    void SetUnLockNode(Node node)
    {
        if (node == null)
        {
            return;
        }
        // A neighbour opens only if its id is at most curOpenedMapId: with 5 opened, a neighbour
        // with id 6 stays locked. Opening a neighbour both unlocks the node and records the unlock
        // in GameDataManager.
        if (node.mapId > Singleton<GameDataManager>.Instance.curOpenedMapId)
        {
            return;
        }
        node.SetLock(false);
        Singleton<GameDataManager>.Instance.UnlockMap(node.mapId);
    }

    public void SetLock(bool isLock)
    {
        isLock_ = isLock;
        if (lockObj != null)
        {
            lockObj.SetActive(isLock);
        }
    }
}
