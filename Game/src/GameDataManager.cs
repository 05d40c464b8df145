/*
 * Tracks level progress: which maps are unlocked, the current map, the furthest map passed, and
 * whether the opening video has been watched. The furthest map and the video flag persist as JSON
 * in gamedata.json under persistentDataPath. Init loads them and rebuilds the unlock list,
 * SetCurPassedMapId advances progress, and Recycle and PlayedStartVideo write the file back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏数据管理-包括本地存储的数据和运行时浏览的数据，注册需要的数据
/// </summary>
public class GameDataManager : Singleton<GameDataManager> {
    /// <summary>
    /// 当前开启的地图id-数据配置的最大id
    /// </summary>
    public long curOpenedMapId = 18;
    /// <summary>
    /// 当前玩到的最大关卡id
    /// </summary>
    public long curPassedMaxMapId;
    /// <summary>
    /// 实时刷新的进入地图的id
    /// </summary>
    public long curPassedMapId;
    /// <summary>
    /// 是否观看了开场地图
    /// </summary>
    public bool isPlayedStartVideo;
    /// <summary>
    /// 当前关卡的id
    /// </summary>
    public int curMapId = 1;
    /// <summary>
    /// 解锁的地图id
    /// </summary>
    public List<long> unLockMapIdList_ = new List<long>();

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        UnlockMap(1);
        LoadData();
        curPassedMapId = curPassedMaxMapId;
        // Unlocks every map up to the furthest one passed; for example, a saved value of 3 yields
        // the list 1, 2, 3.
        for (int i = 1; i <= curPassedMapId; i++)
        {
            UnlockMap(i);
        }
    }
    /// <summary>
    /// 死亡时做记录
    /// </summary>
    public void SetCurPassedMapId()
    {
        // Example: on map 5 with a previous best of 3, the best becomes 5 and is saved, and map 6
        // is unlocked; on map 18, the last opened map, nothing further unlocks.
        curPassedMapId = curMapId;
        if(curPassedMapId > curPassedMaxMapId)
        {
            curPassedMaxMapId = curPassedMapId;
            SaveData();
        }

        if (curMapId < curOpenedMapId)
        {
            UnlockMap(curMapId + 1);
        }
    }
    /// <summary>
    /// 跳到下一个关卡
    /// </summary>
    public void EnterNextMap() {
        curMapId++;
    }
    /// <summary>
    /// 解锁地图
    /// </summary>
    /// <param name="mapId"></param>
    public void UnlockMap(long mapId)
    {
        if (!unLockMapIdList_.Contains(mapId))
        {
            unLockMapIdList_.Add(mapId);
        }
    }
    /// <summary>
    /// 玩过了开场视频
    /// </summary>
    public void PlayedStartVideo() {
        isPlayedStartVideo = true;
        SaveData();
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    void LoadData()
    {
        string path = Application.persistentDataPath + "/gamedata.json";
        // A missing file is created empty so the read below succeeds, and empty text keeps the
        // default values.
        if (!System.IO.File.Exists(path))
            System.IO.File.Create(path).Dispose();
        string s = System.IO.File.ReadAllText(path);
        if (!string.IsNullOrEmpty(s))
        {
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(s);
            // A non-empty file must hold both keys with values that these parsers accept.
            curPassedMaxMapId = long.Parse(jd["curPassedMaxMapId"].ToString());
            isPlayedStartVideo = bool.Parse(jd["isPlayedStartVideo"].ToString());
        }
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    void SaveData()
    {
        string s = "";
        LitJson.JsonData jd = new LitJson.JsonData();
        jd["curPassedMaxMapId"] = curPassedMaxMapId;
        jd["isPlayedStartVideo"] = isPlayedStartVideo;
        s = jd.ToJson();

        string path = Application.persistentDataPath + "/gamedata.json";
        if (!System.IO.File.Exists(path))
            System.IO.File.Create(path).Dispose();
        System.IO.File.WriteAllText(path, s);
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void Recycle()
    {
        SaveData();
    }
}
