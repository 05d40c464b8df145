/*
 * Character token on the map selection screen. Arrow keys and direction button events pick a
 * neighbour of the current node, check it against the opened and locked maps, and send a move
 * request. The move itself starts only when a MoveToNode event names a map id; the token then
 * tweens there, switches its animation, and records the new node. Init must link the screen first,
 * and isMoving_ blocks new requests until the tween finishes.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class SelectMapRole : MonoBehaviour
{
    /// <summary>
    /// True from the start of a move until its tween completes; IsMoving and every direction method
    /// read it.
    /// </summary>
    bool isMoving_ = false;
    /// <summary>
    /// Set by Init; direction requests are ignored while it is null.
    /// </summary>
    SelectMap selectMapUI_;
    public bool IsMoving
    {
        get
        {
            return isMoving_;
        }
    }
    void Start()
    {
    }

    void OnEnable()
    {
        // Subscriptions follow the enabled state, so a hidden token ignores button and move
        // events.
        EventManager.Regist<long>("MoveToNode", OnMoveToNode);
        EventManager.Regist("OnLeftBtnClick", MoveLeft);
        EventManager.Regist("OnRightBtnClick", MoveRight);
        EventManager.Regist("OnUpBtnClick", MoveUp);
        EventManager.Regist("OnDownBtnClick", MoveDown);
    }

    void OnDisable()
    {
        EventManager.UnRegist<long>("MoveToNode", OnMoveToNode);
        EventManager.UnRegist("OnLeftBtnClick", MoveLeft);
        EventManager.UnRegist("OnRightBtnClick", MoveRight);
        EventManager.UnRegist("OnUpBtnClick", MoveUp);
        EventManager.UnRegist("OnDownBtnClick", MoveDown);
    }

    Derection derect_ = Derection.right;
    void Update()
    {
        // GetKey is true on every frame a key is held, so each such frame sends a new request
        // while no move is running.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            MoveUp();
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            MoveDown();
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            MoveLeft();
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            MoveRight();
        }
    }

    void MoveLeft()
    {
        if (isMoving_ || selectMapUI_ == null)
        {
            return;
        }
        // A missing neighbour arrives as null, and MoveToNode drops it.
        MoveToNode(selectMapUI_.CurNode.leftNode);
    }

    void MoveRight()
    {
        if (isMoving_ || selectMapUI_ == null)
        {
            return;
        }
        MoveToNode(selectMapUI_.CurNode.rightNode);
    }

    void MoveUp()
    {
        if (isMoving_ || selectMapUI_ == null)
        {
            return;
        }
        MoveToNode(selectMapUI_.CurNode.upNode);
    }

    void MoveDown()
    {
        if (isMoving_ || selectMapUI_ == null)
        {
            return;
        }
        MoveToNode(selectMapUI_.CurNode.downNode);
    }

    /// <summary>
    /// The checks run in order: a null node does nothing, a map above curOpenedMapId shows one tip,
    /// a locked node shows another, and only then is the request sent.
    /// </summary>
    public void MoveToNode(Node node)
    {
        if (node == null)
        {
            return;
        }

        if(node.mapId > Singleton<GameDataManager>.Instance.curOpenedMapId)
        {
            Singleton<UIManager>.Instance.ShowTips("关卡即将开放");
            return;
        }

        if (node.IsLock)
        {
            Singleton<UIManager>.Instance.ShowTips("关卡未解锁");
            return;
        }

        // Nothing moves here; the token moves only in OnMoveToNode, which runs on the MoveToNode
        // event.
        ManagerTemplate<SelectMapService>.Instance.SendMoveToNode(node);
    }

    void OnMoveToNode(long mapId)
    {
        // Uses the first node with the given map id; an id with no matching node leaves the token
        // where it is.
        List<Node> nodes = selectMapUI_.nodes;
        for(int i = 0; i< nodes.Count; i++)
        {
            if(nodes[i].mapId == mapId)
            {
                OnMoveToNode(nodes[i]);
                return;
            }
        }
    }

    void OnMoveToNode(Node node)
    {
        // Facing comes from the horizontal positions: a target left of the current node turns the
        // token 180 degrees around Y, and any other target resets it to face forward.
        bool isLeft = selectMapUI_.CurNode.transform.localPosition.x > node.transform.localPosition.x;
        gameObject.GetComponent<RectTransform>().localEulerAngles = isLeft ? new Vector3(0, 180, 0) : Vector3.zero;
        isMoving_ = true;

        // Each active child starts its own move of this whole object. When that move ends, the
        // child sets its own animation to the second clip, records the node and clears isMoving_.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                SkeletonAnimation anim = child.GetComponent<SkeletonAnimation>();
                anim.AnimationName = "yidong";
                // Children after the first set the object's depth to -0.1 when moving left or 0.1
                // otherwise before the move starts, and the tween keeps that z.
                if (i > 0)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, isLeft ? -0.1f : 0.1f);
                }
                transform.DOLocalMove(new Vector3(node.transform.localPosition.x, node.transform.localPosition.y, transform.localPosition.z), 0.5f).OnComplete(() =>
                {
                    // The current node and curMapId change only on arrival, so input during the
                    // tween would still use the old node, but isMoving_ blocks it.
                    selectMapUI_.CurNode = node;
                    Singleton<GameDataManager>.Instance.curMapId = node.mapId;
                    anim.AnimationName = "daiji";
                    isMoving_ = false;
                });
            }
        }
    }

    public void Init(SelectMap selectMapUI)
    {
        selectMapUI_ = selectMapUI;
        int playerCount = Singleton<NetData.RoomModel>.Instance.PlayerInfos.Count;
        // One child per player: with two players in the room, the first two children are shown and
        // the rest are hidden.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i < playerCount);
        }
    }
}
