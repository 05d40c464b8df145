/*
 * The map drives parallax layers, room bounds and a forced leftward scroll. When not running,
 * LateUpdate has bg1 and bg2 follow the camera at reduced rates. While running, it scrolls bg2,
 * wraps the bg1 tiles and the foreground runObjs, and counts the wraps until runTimes is reached,
 * which stops the run. Every frame bg3 tracks the camera and the moveTrans children drift right.
 * Init must be called before the room or limit queries, and SetCamareTran before the
 * camera-following layers move.
 */
using UnityEngine;
using System.Collections.Generic;
using WJExcelDataClass;

public class Map : MonoBehaviour
{
    //背景移动根节点 1
    public Transform bg1;
    //背景移动根节点 2
    public Transform bg2;
    //背景移动根节点 3
    public Transform bg3;
    //左右移动转换的根节点 
    public Transform moveTrans;
    public float runSpeed;
    /// <summary>
    /// This is the number of foreground wraps after which a forced run stops.
    /// </summary>
    public int runTimes;
    /// <summary>
    /// This is the distance at which a foreground object wraps. A wrap moves it by twice this
    /// distance.
    /// </summary>
    public float loopSize;
    public List<GameObject> runObjs;
    public GameObject runHideObj;

    private Transform camareTran_;

    //地图配置
    WJExcelDataClass.mapItem mapconfig_;
    //房间列表 第n个值对应第n-1个房间的x右边界
    List<float> roomList_ = new List<float>();

    /// <summary>
    /// 地图是否在强制移动
    /// </summary>
    private bool isMapRun_;

    /// <summary>
    /// 地图移动方向
    /// </summary>
    private Derection runDerect_;

    /// <summary>
    /// 地图是否可以跳跃
    /// </summary>
    private bool canJump_ = true;


    /// <summary>
    /// 强制移动已循环的次数
    /// </summary>
    private int curTimes_ = 0;

    //是否是boss地图
    public bool IsBossMap
    {
        get { return mapconfig_.is_bossMap == 1; }
    }

    //是否强制移动地图
    public bool IsMapRun
    {
        get { return isMapRun_; }
        set { isMapRun_ = value; }
    }

    public bool CanJump
    {
        get { return canJump_; }
        set { canJump_ = value; }
    }

    #region 场景相机移动控制

    public void SetCamareTran(Transform camTran)
    {
        camareTran_ = camTran; 
    }

    #endregion

    void LateUpdate()
    {
        if (isMapRun_)
        {
            // While running, only the left direction moves anything.
            if (runDerect_ == Derection.left)
            {
                //背景2
                if (bg2 != null)
                    bg2.Translate(Vector3.left * Time.deltaTime * 0.05f * runSpeed);

                //背景1
                if (bg1 != null)
                {
                    // Walked from the end, so a tile moved to the end is not met again.
                    for (int i = bg1.childCount - 1; i >= 0; i--)
                    {
                        var child = bg1.GetChild(i);
                        child.Translate(Vector3.left * Time.deltaTime * 0.5f * runSpeed);
                        if (child.localPosition.x <= -2700)
                        {
                            // A tile at or past -2700 jumps 5400 right. For example, -2705 becomes
                            // 2695.
                            child.localPosition = new Vector3(child.localPosition.x + 5400, child.localPosition.y, 0);
                            child.SetAsLastSibling();
                        }
                    }
                }

                //前景节点
                for (int i = 0; i < runObjs.Count; i++)
                {
                    var obj = runObjs[i];
                    obj.transform.Translate(Vector3.left * Time.deltaTime * runSpeed);

                    if (obj.transform.localPosition.x <= -loopSize)
                    {
                        // One count is shared by all runObjs, so each wrap of any object adds one.
                        curTimes_++;
                        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + loopSize * 2, obj.transform.localPosition.y, 0);
                        obj.transform.SetAsLastSibling();
                        // With runTimes 5, the monster event fires on the 4th wrap and the run
                        // stops on the 5th. With runTimes 1 the event never fires.
                        if(curTimes_ == runTimes - 1)
                        {
                            //抛出怪物即将出现事件
                            Battle.instance.OnMonsterExit();
                        }

                        if(curTimes_ >= runTimes)
                        {
                            obj.SetActive(false);
                            // With loopSize 1000, an object wrapping from -1003 to 997 leaves
                            // runHideObj at -3.
                            runHideObj.transform.localPosition = new Vector3(obj.transform.localPosition.x - loopSize, runHideObj.transform.localPosition.y, 0);
                            // The other runObjs still move for the rest of this frame. curTimes_
                            // is reset only by Init.
                            StopRun();
                        }
                    }
                }
            }

        }
        else
        {
            // Camera-following runs only when not running, since during a run the scroll drives
            // bg1 and bg2.
            UpdateBg1();
            UpdateBg2();
        }
        UpdateBg3();
        UpdateMoveTrans();
    }

    //背景3是跟着camare走 主要是前景人物
    void UpdateBg3()
    {
        if (camareTran_ == null)
            return;
        if (bg3 == null)
            return;
        bg3.localPosition = new Vector3(camareTran_.localPosition.x, camareTran_.localPosition.y, 0);
    }

    //背景2是camare的0.95
    void UpdateBg2()
    {
        if (camareTran_ == null)
            return;
        if (bg2 == null)
            return;
        // A camera at x 1000 puts bg2 at 950 and bg1 at 500.
        bg2.localPosition = new Vector3(camareTran_.localPosition.x * 0.95f, camareTran_.localPosition.y * 0.95f, 0);
    }

    //背景1是camare的0.5
    void UpdateBg1()
    {
        if (camareTran_ == null)
            return;
        if (bg1 == null)
            return;
        bg1.localPosition = new Vector3(camareTran_.localPosition.x * 0.5f, camareTran_.localPosition.y * 0.5f, 0);
    }

    void UpdateMoveTrans()
    {
        if (moveTrans == null)
            return;
        for (int i = 0; i < moveTrans.childCount; i++)
        {
            var child = moveTrans.GetChild(i);
            // These children drift right at 50 units per second and wrap from 1500 to -1500 in
            // every state.
            child.Translate(Vector3.right * Time.deltaTime * 50);
            if (child.localPosition.x >= 1500)
            {
                child.localPosition = new Vector3(-1500, child.localPosition.y, 0);
            }
        }
    }

    public void Init(WJExcelDataClass.mapItem mapconfig)
    {
        mapconfig_ = mapconfig;
        roomList_.Clear();

        // Jumping is disabled only for the map whose id is 6.
        canJump_ = mapconfig.id != 6;
        curTimes_ = 0;

        // A malformed room entry makes float.Parse throw.
        string[] str_rooms = mapconfig_.rooms.Split('|');
        for (int i = 0; i < str_rooms.Length; i++)
        {
            roomList_.Add(float.Parse(str_rooms[i]));
        }
    }

    public float GetLeftLimit(int roomId)
    {
        if (roomId == 0)
            return -960f;

        return roomList_[roomId - 1];
    }

    public float GetRightLimit(int roomId)
    {
        return roomList_[roomId];
    }

    public bool IsLastRoom(int roomId)
    {
        return roomId == (roomList_.Count - 1);
    }

    public float GetUpLimit()
    {
        // road_limit reads "up,down".
        return float.Parse(mapconfig_.road_limit.Split(',')[0]);
    }
    public float GetDownLimit()
    {
        return float.Parse(mapconfig_.road_limit.Split(',')[1]);
    }

    public Vector3 GetPlayerPos(int index)
    {
        float offset_y = 0;
        // Index 1 adds 100 to y, index 2 subtracts 100 and index 3 adds 200, while other indexes
        // add nothing. For example, player_pos "0,-200" with index 2 gives (0,-300,0).
        if (index == 1)
            offset_y = 100;
        if (index == 2)
            offset_y = -100;
        if (index == 3)
            offset_y = 200;
        return new Vector3(float.Parse(mapconfig_.player_pos.Split(',')[0]), float.Parse(mapconfig_.player_pos.Split(',')[1]) + offset_y, 0);
    }

    #region 强制地图移动

    public void RunLeft()
    {
        runDerect_ = Derection.left;
        StartRun();
    }

    void StartRun()
    {
        isMapRun_ = true;
        // The hide object is shown again only by StopRun.
        runHideObj.SetActive(false);
        for (int i = 0; i < runObjs.Count; i++)
        {
            runObjs[i].SetActive(true);
        }

        //加速人物奔跑
        var self = Battle.instance.GetSelfObj();

        // Unity's bool conversion skips a null or destroyed player.
        if (self)
        {
            self.SetMoveSpeedY(Common.role_move_speedY * 2);
        }
    }

    void StopRun()
    {
        isMapRun_ = false;
        runHideObj.SetActive(true);
        runHideObj.transform.SetAsLastSibling();

        //减速人物奔跑
        var self = Battle.instance.GetSelfObj();
        if (self)
        {
            // Ending a run also stops the player moving left and restores the normal vertical
            // speed.
            self.SetCanMoveLeft(false);
            self.SetMoveSpeedY(Common.role_move_speedY);
        }
    }
    #endregion
}
