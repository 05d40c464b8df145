/*
 * Runs the map-selection scene. Start shows SelectMapUI, initializes the role and every Node, and
 * places the role on the node matching curMapId, or on the first node if none matches. Each
 * LateUpdate moves the camera with the role, clamped to limits derived from the background size.
 * Enter and Escape, or the button events registered while enabled, send the enter-game request or
 * leave the room, but only while the role is not moving. EnterGame stops music and loads Battle.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectMap : MonoBehaviour
{
    public List<Node> nodes = new List<Node>();
    public Camera cam;
    public RectTransform bgTrans;

    private float cameraSize_ = 1177;

    Node curNode_;
    public Node CurNode
    {
        get
        {
            return curNode_;
        }
        set
        {
            curNode_ = value;
        }
    }
    public SelectMapRole role;

    void Awake()
    {
        cam = GameObject.Find("MainCamera").GetComponent<Camera>();
        float curRate = (float)Screen.width / Screen.height;
        // The size shrinks as the screen gets wider than 3:2. For example, 1920x1080 gives a ratio
        // of 1.778 and a factor of 1.185, so the size is about 993.
        float scalefactor = curRate / 1.5f;

        cam.orthographicSize = cameraSize_ / scalefactor;
    }

    void Start()
    {
        Init();
        SetCameraUpdateLimit();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            StartGame();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Return();
        }
    }

    void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so these handlers fire only while this
        // object is active.
        EventManager.Regist("EnterGame", OnEnterGame);
        EventManager.Regist("OnStartBtnClick", StartGame);
        EventManager.Regist("OnReturnBtnClick", Return);
    }

    void OnDisable()
    {
        EventManager.UnRegist("EnterGame", OnEnterGame);
        EventManager.UnRegist("OnStartBtnClick", StartGame);
        EventManager.UnRegist("OnReturnBtnClick", Return);
    }

    void LateUpdate()
    {
        // Running in LateUpdate means the camera reads the role position after every Update call
        // of the frame.
        UpdateMainCamera();
    }

    void Init()
    {
        Singleton<UIManager>.Instance.ShowUI<SelectMapUI>(null).Init();
        role.Init(this);
        // This is the default when no node matches curMapId, so nodes must not be empty.
        curNode_ = nodes[0];
        for (int i = 0; i < nodes.Count; i++)
        {
            // Order matters: a node initialized later re-reads the unlocked list and overwrites
            // any SetLock a neighbour's Init already applied to it.
            nodes[i].Init();
            if (nodes[i].mapId == Singleton<GameDataManager>.Instance.curMapId)
            {
                curNode_ = nodes[i];
            }
        }
        role.transform.localPosition = new Vector3(curNode_.transform.localPosition.x, curNode_.transform.localPosition.y, -1f);
    }

    float leftLimite_;
    float rightLimite_;
    float upLimite_;
    float downLimite_;
    /// <summary>
    /// Clamps each axis on its own. For example, with leftLimite_ at -234.5, a role at x -800 keeps
    /// the camera at x -234.5 while y still follows.
    /// </summary>
    void UpdateMainCamera()
    {
        RectTransform roleTransform = role.transform.GetComponent<RectTransform>();
        if (roleTransform.localPosition.x <= leftLimite_)
        {
            if (roleTransform.localPosition.y <= downLimite_)
            {
                cam.transform.localPosition = new Vector3(leftLimite_, downLimite_, cam.transform.localPosition.z);
            }
            else if (roleTransform.localPosition.y >= upLimite_)
            {
                cam.transform.localPosition = new Vector3(leftLimite_, upLimite_, cam.transform.localPosition.z);
            }
            else
            {
                cam.transform.localPosition = new Vector3(leftLimite_, roleTransform.localPosition.y, cam.transform.localPosition.z);
            }
        }
        else if (roleTransform.localPosition.x >= rightLimite_)
        {
            if (roleTransform.localPosition.y <= downLimite_)
            {
                cam.transform.localPosition = new Vector3(rightLimite_, downLimite_, cam.transform.localPosition.z);
            }
            else if (roleTransform.localPosition.y >= upLimite_)
            {
                cam.transform.localPosition = new Vector3(rightLimite_, upLimite_, cam.transform.localPosition.z);
            }
            else
            {
                cam.transform.localPosition = new Vector3(rightLimite_, roleTransform.localPosition.y, cam.transform.localPosition.z);
            }
        }
        else
        {
            if (roleTransform.localPosition.y <= downLimite_)
            {
                cam.transform.localPosition = new Vector3(roleTransform.localPosition.x, downLimite_, cam.transform.localPosition.z);
            }
            else if (roleTransform.localPosition.y >= upLimite_)
            {
                cam.transform.localPosition = new Vector3(roleTransform.localPosition.x, upLimite_, cam.transform.localPosition.z);
            }
            else
            {
                cam.transform.localPosition = new Vector3(roleTransform.localPosition.x, roleTransform.localPosition.y, cam.transform.localPosition.z);
            }
        }
    }
    //摄像机可视区域
    //1920, 1280
    void SetCameraUpdateLimit()
    {
        // cameraSize_/640*1920 is used as the visible width, so a 4000-wide background gives left
        // (3531-4000)/2 = -234.5 and right +234.5.
        leftLimite_ = (cameraSize_ / 640 * 1920 - bgTrans.sizeDelta.x) / 2;
        rightLimite_ = (-cameraSize_ / 640 * 1920 + bgTrans.sizeDelta.x) / 2;

        // The vertical limits use the adjusted cam.orthographicSize. For example, a size of 993
        // with a 2400-tall background gives up (-1986+2400)/2 = 207 and down -207.
        upLimite_ = (-cam.orthographicSize / 640 * 1280 + bgTrans.sizeDelta.y) / 2;
        downLimite_ = (cam.orthographicSize / 640 * 1280 - bgTrans.sizeDelta.y) / 2;
    }

    void StartGame()
    {
        // Ignored while the role is moving, whether triggered by the key or by the button event.
        if (role.IsMoving == false)
        {
            ManagerTemplate<SelectMapService>.Instance.SendEnterGame();
        }
    }

    void Return()
    {
        if (role.IsMoving == false)
        {
            ManagerTemplate<RoomService>.Instance.LeaveRoom();
        }
    }
    void OnEnterGame()
    {
        Singleton<SoundManager>.Instance.StopPlayBgSound();
        Singleton<ObjectManager>.Instance.SetPlayerDatas(null);
        MonoSingleton<LoadUIManager>.Instance.OnLoadSceneTruely("Battle", null);
    }
}
