/*
 * Runs one battle scene. Start builds the map, scene objects, players, mounts and the first
 * monster wave from the current map's config, in that order. Every frame it depth-sorts the
 * characters and items, checks the cutscene and room-exit triggers, then clamps the camera to its
 * follow target. Spawned objects register through AddSceneObj into typed lists and dictionaries,
 * and the event handlers wired in RegistEvent react to skills, hits and removals. Monster deaths
 * advance waves, rooms and the win check, and Recycle tears all of this down and sets isSleep_ so
 * no further updates run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WJExcelDataClass;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Battle : MonoBehaviour {

    public Camera MainCamera;
    public Transform BgCanv;
    public Transform ObjCanv;
    public Transform UICanv;

    private List<Player> players_ = new List<Player>();

    private List<Mount> mounts_ = new List<Mount>();

    private Dictionary<long, BaseObject> sceneObjcs_ = new Dictionary<long, BaseObject>();
    private Dictionary<long, BaseObject> sceneOtherObjcs_ = new Dictionary<long, BaseObject>();

    /// <summary>
    /// Indexed as [room][wave][entry]: one list per room, one per wave, and one raw entry string
    /// per monster.
    /// </summary>
    private List<List<List<string>>> monsters_ = new List<List<List<string>>>();//monsterDatas
    /// <summary>
    /// The entry list of the wave now on screen; it holds the same list object stored in monsters_.
    /// </summary>
    private List<string> curMonsters_ = new List<string>();//monster

    private Dictionary<long, Monster> monsterDic_ = new Dictionary<long, Monster>();

    /// <summary>
    /// Orthographic size for a 3:2 screen; Awake scales it to the real aspect, and the horizontal
    /// camera limits use it directly.
    /// </summary>
    private float cameraSize_ = 460f;

    /// <summary>
    /// Set by Recycle so Update and LateUpdate stop touching objects that were torn down.
    /// </summary>
    private bool isSleep_;
    private int roomId_;
    public int roomId
    {
        get { return roomId_; }
    }
    private mapItem mapconfig_;
    private Map curMap_;
    private Map downMap_;
    public Map CurMap
    {
        get { return curMap_; }
    }
    /// <summary>
    /// While true, UpdateMainCamera leaves the camera alone so the room-change tween in
    /// OnEnterNextRoom can move it.
    /// </summary>
    public bool isEnterNextRoom;
    /// <summary>
    /// Number of waves in the current room, with curRoomMonsterTimes_ the index of the wave on
    /// screen.
    /// </summary>
    private int curRoomMonsterTimesCount_;
    private int curRoomMonsterTimes_;
    /// <summary>
    /// Entries of the current wave still alive; reaching zero brings on the next wave.
    /// </summary>
    private int curMonstersCount_;
    /// <summary>
    /// Lowered only by deaths of monsters that are not IsBeCall; CheckEnterNextRoom waits for it to
    /// reach zero.
    /// </summary>
    private int curRoomMonsterCount_;//记录当前房间怪的数量
    /// <summary>
    /// Bounds for the camera centre in the map's local space, set by SetCameraUpdateLimit for the
    /// current room.
    /// </summary>
    private float leftLimite_;
    private float rightLimite_;
    private float upLimite_;
    private float downLimite_;
    private RectTransform mainCameraRect_;
    private Charater cameraFollowObj_;

    private BattleUI battleUI_;

    /// <summary>
    /// Bullets from UseSkill that are still waiting out their create delay; a bullet is dropped
    /// when it spawns or when its caster is hit.
    /// </summary>
    private List<BulletData> bulletDatas_ = new List<BulletData>();

    private bool isPlayedOpera = false;
    private float updataTime = 0.3f;

    public List<Player> Players { get { return players_; } }
    public List<Mount> Mounts { get { return mounts_; } }
    private static Battle _instance;
    /// <summary>
    /// Looks up the GameObject named "Battle" on first use and caches its Battle component; returns
    /// null while no such object exists.
    /// </summary>
    public static Battle instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("Battle") == null)
                {
                    return null;
                }
                _instance = GameObject.Find("Battle").GetComponent<Battle>();
            }
            return _instance;
        }
    }
    private List<Transform> sortObj_ = new List<Transform>();
    private void Awake()
    {
        MainCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
        mainCameraRect_ = MainCamera.gameObject.GetComponent<RectTransform>();
        // The aspect ratio over 1.5 keeps the visible width fixed. For example, on 1920x1080,
        // radio is 1.778/1.5 ≈ 1.185, so the size becomes 460/1.185 ≈ 388.
        float radio = (float)Screen.width / Screen.height / 1.5f;
        MainCamera.orthographicSize = cameraSize_ / radio;
    }

    void Start() {
        isSleep_ = false;

        battleUI_ = UIManager.Instance.ShowUI<BattleUI>();
        // The cutscene editor stays outside the screen stack, so it shows over BattleUI and stays through a cutscene.
        if (CGameManager.Instance.isShowOperaEditor) UIManager.Instance.GetUI("OperaUI").gameObject.SetActive(true);

        // The order matters: SetCameraUpdateLimit reads curMap_ and mapconfig_, which CreateMap
        // sets. CreateMount runs before InitMonster because CreateMonster picks riders' mounts
        // from mounts_.
        CreateMap();
        SetCameraUpdateLimit();
        CreateSceneObj();
        CreatePlayer();
        battleUI_.Init();
        CreateMount();
        InitMonster();

        RegistEvent();
    }

    /// <summary>
    /// Escape sends an exit request through BattleService rather than leaving directly.
    /// </summary>
    void Update() {
        if (isSleep_)
        {
            return;
        }
        UpdateObjectLayer();
        CheckPlayOpera();
        CheckEnterNextRoom();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BattleService.Instance.SendExitBattle();
        }
    }

    void LateUpdate() {
        if (isSleep_)
        {
            return;
        }
        UpdateMainCamera();
    }

    /// <summary>
    /// Depth-sorts by y, highest first, and assigns z from 0 down in steps of
    /// Common.sceneObj_zDeepth_offset. For example, objects at y = 100, 0 and -50 get z = 0,
    /// -offset and -2×offset. Objects that are held up are skipped unless they are riding. Only
    /// sceneObjcs_ takes part.
    /// </summary>
    private void UpdateObjectLayer()
    {
        updataTime -= Time.deltaTime;
        foreach (var item in sceneObjcs_)
        {
            if (!item.Value.IsBeHandUp || (item.Value as Charater).IsRide)
            {
                sortObj_.Add(item.Value.transform);
            }
        }

        // The swap whenever an earlier entry's y is lower than a later one leaves the list in
        // descending y order.
        for (int i = 0; i < sortObj_.Count; i++)
        {
            for (int j = i; j < sortObj_.Count; j++)
            {
                if (sortObj_[i].localPosition.y < sortObj_[j].localPosition.y)
                {
                    Transform temp = sortObj_[i];
                    sortObj_[i] = sortObj_[j];
                    sortObj_[j] = temp;
                }
            }
        }

        float zVal = 0;

        for (int i = 0; i < sortObj_.Count; i++)
        {
            RectTransform rec = sortObj_[i].GetComponent<RectTransform>();
            rec.localPosition = new Vector3(rec.localPosition.x, rec.localPosition.y, zVal);
            zVal -= Common.sceneObj_zDeepth_offset;
        }
        // sortObj_ is reused each frame, so it must be emptied before the next call refills it.
        sortObj_.Clear();

        updataTime = 0.3f;
    }

    private void RegistEvent()
    {
        EventManager.Regist<long, long, Charater>("useSkill", UseSkill);
        EventManager.Regist<BaseObject>("removeObj", RemoveObj);
        EventManager.Regist<BaseObject, long>("objBeHit", OnObjectBeHit);
        EventManager.Regist("OnReturnBtnClick", ExitBattle);
    }

    private void ExitBattle()
    {
        BattleService.Instance.SendExitBattle();
    }

    private void UnRegistEvent()
    {
        EventManager.UnRegist<long, long, Charater>("useSkill", UseSkill);
        EventManager.UnRegist<BaseObject>("removeObj", RemoveObj);
        EventManager.UnRegist<BaseObject, long>("objBeHit", OnObjectBeHit);
        EventManager.UnRegist("OnReturnBtnClick", ExitBattle);
    }

    /// <summary>
    /// Called on exit, win, defeat, map change and OnDestroy. It resets the room and wave counters,
    /// recycles every registered object and clears timers, cutscenes and the battle UI.
    /// </summary>
    private void Recycle()
    {
        isSleep_ = true;
        roomId_ = 0;
        cameraFollowObj_ = null;

        monsters_.Clear();
        curRoomMonsterTimesCount_ = 0;
        curMonsters_.Clear();
        curRoomMonsterTimes_ = 0;
        curMonstersCount_ = 0;
        curRoomMonsterCount_ = 0;

        monsterDic_.Clear();

        players_.Clear();

        // The objects are copied into a separate list first, so neither dictionary is being
        // enumerated while its objects recycle.
        List<BaseObject> objects = new List<BaseObject>();

        foreach (var item in sceneObjcs_)
        {
            objects.Add(item.Value);
        }
        foreach (var item in sceneOtherObjcs_)
        {
            objects.Add(item.Value);
        }

        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].Recycle();
        }
        objects.Clear();

        sceneObjcs_.Clear();
        sceneOtherObjcs_.Clear();
        if (OperaPlayer.Instance.IsPlaying)
        {
            OperaPlayer.Instance.ClearAll();
        }
        isPlayedOpera = false;
        TimerManager.Instance.ClearTimer();

        battleUI_.Clear();

        System.GC.Collect();
    }
    void OnDestroy() {
        // The events are unregistered before Recycle, so the teardown does not run handlers on a
        // half-cleared battle.
        UnRegistEvent();
        Recycle();
    }

    /// <summary>
    /// Places the camera at the follow target's x, clamped to [leftLimite_, rightLimite_], and at
    /// its y plus Common.maincamera_follow_offsetY, clamped to [downLimite_, upLimite_]. Nothing
    /// moves during a screen shake or a room change.
    /// </summary>
    private void UpdateMainCamera()
    {
        if (ScreenShake.Instance.isshakeCamera)
        {
            return;
        }
        if (cameraFollowObj_ == null||isEnterNextRoom)
        {
            return;
        }
        RectTransform followObjRect = cameraFollowObj_.gameObject.GetComponent<RectTransform>();
        // A riding character is tracked through its mount's transform.
        if (cameraFollowObj_.IsRide)
        {
            followObjRect = cameraFollowObj_.Cmount.gameObject.GetComponent<RectTransform>();
        }
        
        float cameraObjY = followObjRect.localPosition.y + Common.maincamera_follow_offsetY;
        if (followObjRect.localPosition.x <= leftLimite_)
        {
            if (cameraObjY <= downLimite_)
            {
                mainCameraRect_.localPosition = new Vector3(leftLimite_, downLimite_,
                mainCameraRect_.localPosition.z);
                return;
            }
            if (cameraObjY >= upLimite_)
            {
                mainCameraRect_.localPosition = new Vector3(leftLimite_, upLimite_,
                mainCameraRect_.localPosition.z);
                return;
            }
            mainCameraRect_.localPosition = new Vector3(leftLimite_, cameraObjY,
                mainCameraRect_.localPosition.z);
            return;
        }
        if (followObjRect.localPosition.x >= rightLimite_)
        {
            if (cameraObjY <= downLimite_)
            {
                mainCameraRect_.localPosition = new Vector3(rightLimite_, downLimite_,
                mainCameraRect_.localPosition.z);
                return;
            }
            if (cameraObjY >= upLimite_)
            {
                mainCameraRect_.localPosition = new Vector3(rightLimite_, upLimite_,
                mainCameraRect_.localPosition.z);
                return;
            }
            mainCameraRect_.localPosition = new Vector3(rightLimite_, cameraObjY,
                mainCameraRect_.localPosition.z);
            return;
        }
        if (cameraObjY <= downLimite_)
        {
            mainCameraRect_.localPosition = new Vector3(followObjRect.localPosition.x, downLimite_,
                mainCameraRect_.localPosition.z);
            return;
        }
        if (cameraObjY >= upLimite_)
        {
            mainCameraRect_.localPosition = new Vector3(followObjRect.localPosition.x, upLimite_,
                mainCameraRect_.localPosition.z);
            return;
        }
        mainCameraRect_.localPosition = new Vector3(followObjRect.localPosition.x, cameraObjY,
                mainCameraRect_.localPosition.z);
    }

    /// <summary>
    /// firstPlayer ends up as the last player marked IsSelf, or players_[0] if no player is marked;
    /// both branches follow it.
    /// </summary>
    public void ReSetCameraFollow(bool isCameraMove = true, System.Action callBack = null)
    {
        if (players_.Count <= 0)
        {
            return;
        }
        var firstPlayer = players_[0];
        for (int i = 0; i < players_.Count; i++)
        {
            if (players_[i].IsSelf)
            {
                firstPlayer = players_[i];
            }
        }

        if (isCameraMove)
        {
            SetCameraFollow(firstPlayer, callBack);
        }
        else
        {
            // With no tween, the camera snaps to the new target on the next LateUpdate and the
            // callback runs at once.
            cameraFollowObj_ = firstPlayer;
            if (callBack != null)
            {
                callBack();
            }
                
        }
    }

    /// <summary>
    /// Clears the follow target so LateUpdate does not fight the tween, then moves the camera at
    /// 1000 units per second to the clamped target position. For example, a 500-unit move takes 0.5
    /// s. Following resumes and callBack runs when the tween ends. A null obj runs callBack at once
    /// and leaves the camera unfollowed.
    /// </summary>
    public void SetCameraFollow(Charater obj = null, System.Action callBack = null)
    {
        cameraFollowObj_ = null;
        if (obj == null)
        {
            callBack?.Invoke();
            return;
        }

        float x = obj.transform.localPosition.x;
        if (x > rightLimite_)
        {
            x = rightLimite_;
        }
        if (x < leftLimite_)
        {
            x = leftLimite_;
        }
        float y = obj.transform.localPosition.y + Common.maincamera_follow_offsetY;
        if (y > upLimite_)
        {
            y = upLimite_;
        }
        if (y < downLimite_)
        {
            y = downLimite_;
        }
        Vector3 pos = new Vector3(x, y, MainCamera.transform.localPosition.z);
        MainCamera.transform.DOLocalMove(pos, Vector3.Distance(MainCamera.transform.localPosition, pos) / 1000f, false)
            .OnComplete(() =>
            {
                cameraFollowObj_ = obj;
                callBack?.Invoke();
            })
            .SetEase(Ease.Linear);
    }

    /// <summary>
    /// With cameraSize_ at 460, the horizontal inset is 460/640×1920/2 = 690, so the camera centre
    /// stays 690 inside the room's left and right map limits. The vertical bound is 640 minus the
    /// orthographic size: ±180 on a 3:2 screen, about ±252 on 16:9.
    /// </summary>
    private void SetCameraUpdateLimit()
    {
        leftLimite_ = cameraSize_/640 *1920/2 + curMap_.GetLeftLimit(roomId);
        rightLimite_ = -cameraSize_ / 640 * 1920 / 2 + curMap_.GetRightLimit(roomId);
        upLimite_ = (1280 - MainCamera.orthographicSize / 640 * 1280) / 2;
        downLimite_ = -(1280 - MainCamera.orthographicSize / 640 * 1280) / 2;
    }

    private void CreateMap() {
        mapconfig_ = DataManager.Instance.GetMapItemByID(GameDataManager.Instance.curMapId);
        // The background prefab is loaded from Resources under Prefabs/Map/ by the config's bg
        // name. A second map, down_bg, goes under the UI canvas and is scrolled in OnPlayOpera.
        GameObject mapObj = Tools.CreateGameObject(Resources.Load<GameObject>("Prefabs/Map/" + mapconfig_.bg), BgCanv);
        curMap_ = mapObj.GetComponent<Map>();
        curMap_.Init(mapconfig_);
        curMap_.SetCamareTran(MainCamera.transform);

        SoundManager.Instance.Play2DSound(mapconfig_.bg_sound, 1, Vector3.zero);

        GameObject donwMapObj = Tools.CreateGameObject(Resources.Load<GameObject>("Prefabs/Map/" + mapconfig_.down_bg), UICanv);
        downMap_ = donwMapObj.GetComponent<Map>();
    }

    /// <summary>
    /// other_obj lists entries separated by '|', each "id:x,y". They are created at z 0.01, and a
    /// malformed entry throws from Parse.
    /// </summary>
    private void CreateSceneObj()
    {
        if (mapconfig_.other_obj == null)
        {
            return;
        }
        string[] objs = mapconfig_.other_obj.Split('|');
        for (int i = 0; i < objs.Length; i++)
        {
            var item = objs[i].Split(':');
            long objId = long.Parse(item[0]);
            string[] positions = item[1].Split(',');
            Vector3 pos = new Vector3(float.Parse(positions[0]), float.Parse(positions[1]), 0.01f);
            ObjectManager.Instance.CreateObject(objId, pos);
        }
    }

    private void CreatePlayer()
    {
        ObjectManager.Instance.CreatePlayer();
    }

    private void CreateMount()
    {
        if (mapconfig_.mount == null)
        {
            return;
        }
        // Each entry is "id:direction:x,y", and the integer direction is cast to Derection.
        string[] mounts = mapconfig_.mount.Split('|');
        for (int i = 0; i < mounts.Length; i++)
        {
            var item = mounts[i].Split(':');
            long mountId = long.Parse(item[0]);
            Derection derect = (Derection)int.Parse(item[1]);
            string[] positions = item[2].Split(',');
            Vector3 pos = new Vector3(float.Parse(positions[0]), float.Parse(positions[1]), 0);
            ObjectManager.Instance.CreateMount(mountId, pos, derect);
        }
    }

    /// <summary>
    /// Exactly four rooms are read, so monsters_ has four entries indexed by roomId_. A room whose
    /// string is null or empty gets an empty wave list.
    /// </summary>
    private void InitMonster()
    {
        List<List<string>> monsterDatas1 = new List<List<string>>();
        List<List<string>> monsterDatas2 = new List<List<string>>();
        List<List<string>> monsterDatas3 = new List<List<string>>();
        List<List<string>> monsterDatas4 = new List<List<string>>();

        ParseMonsterData(monsterDatas1, mapconfig_.room1);
        ParseMonsterData(monsterDatas2, mapconfig_.room2);
        ParseMonsterData(monsterDatas3, mapconfig_.room3);
        ParseMonsterData(monsterDatas4, mapconfig_.room4);
        
        monsters_.Add(monsterDatas1);
        monsters_.Add(monsterDatas2);
        monsters_.Add(monsterDatas3);
        monsters_.Add(monsterDatas4);

        ResetCurRoomMonsterInfo();

        CreateMonster();
    }

    /// <summary>
    /// Each room string has waves separated by '|' and monster entries within a wave separated by
    /// ';'. For example, "a;b|c" gives two waves: [a, b] and [c]. An empty string, like null, gives none.
    /// </summary>
    private void ParseMonsterData(List<List<string>> roomMonster,string monsterDatas)
    {
        if (!string.IsNullOrEmpty(monsterDatas))
        {
            string[] monsterGroups = monsterDatas.Split('|');
            for (int i = 0; i < monsterGroups.Length; i++)
            {
                List<string> singleGroup = new List<string>();
                for (int j = 0; j < monsterGroups[i].Split(';').Length; j++)
                {
                    singleGroup.Add(monsterGroups[i].Split(';')[j]);
                }
                roomMonster.Add(singleGroup);
            }
        }
    }
    /// <summary>
    /// Loads wave 0 of the current room. A room with no waves leaves curMonstersCount_ at 0 and
    /// spawns nothing.
    /// </summary>
    private void ResetCurRoomMonsterInfo()
    {
        curRoomMonsterTimes_ = 0;
        curRoomMonsterTimesCount_ = monsters_[roomId_].Count;
        curMonsters_.Clear();
        if (curRoomMonsterTimesCount_ > 0)
        {
            curMonsters_ = monsters_[roomId_][curRoomMonsterTimes_];
        }
        curMonstersCount_ = curMonsters_.Count;

        ResetCurRoomMonstersCount();
    }

    /// <summary>
    /// Counts one per entry string across every wave, so waves [a, b] and [c] give 3.
    /// </summary>
    private void ResetCurRoomMonstersCount()
    {
        curRoomMonsterCount_ = 0;
        for (int i = 0; i < monsters_[roomId_].Count; i++)
        {
            for (int j = 0; j < monsters_[roomId_][i].Count; j++)
            {
                curRoomMonsterCount_ ++;
            }
        }
    }

    /// <summary>
    /// Each entry is "id:num:appearType:x,y" with an optional fifth field. Every monster spawns
    /// facing left. A fifth field of 1 assigns the last mount in mounts_ that has no Master,
    /// because the loop does not break; otherwise mountId stays 0.
    /// </summary>
    private void CreateMonster()
    {
        for (int i = 0; i < curMonsters_.Count; i++)
        {
            var monster = curMonsters_[i].Split(':');
            long monsterId  = long.Parse(monster[0]);
            int monsterNum = int.Parse(monster[1]);
            MonsterApearType appearType = (MonsterApearType)int.Parse(monster[2]);
            var positions = monster[3].Split(',');
            Vector3 pos = new Vector3(float.Parse(positions[0]), float.Parse(positions[1]), 0);
            long mountId = 0;
            if (monster.Length > 4&&int.Parse(monster[4]) == 1)
            {
                for (int j = 0; j < mounts_.Count; j++)
                {
                    if (mounts_[j].Master == null)
                    {
                        mountId = mounts_[j].ObjId;
                    }
                }
            }
            ObjectManager.Instance.CreateMonster(monsterId,pos, Derection.left,appearType,mountId);
        }
    }

    /// <summary>
    /// Routes a newly created object into the registries by type, then reparents it under ObjCanv.
    /// Players, monsters, mounts, bullets, stones, health items and barrels go into sceneObjcs_,
    /// which is depth-sorted and searchable by id. Every other type lands in sceneOtherObjcs_.
    /// Dictionary.Add throws on a duplicate ObjId.
    /// </summary>
    public void AddSceneObj(BaseObjModel data, BaseObject baseObject)
    {
        switch (data.objType)
        {
            case ObjectType.player:
                players_.Add(baseObject as Player);
                sceneObjcs_.Add(data.ObjId, baseObject);
                break;
            case ObjectType.monster:
                monsterDic_.Add(data.ObjId, baseObject as Monster);
                sceneObjcs_.Add(data.ObjId, baseObject);

                CheckMonsterRide(data as MonsterModel, baseObject as Monster);

                // Boss-kind monsters also set up the boss display in the battle UI.
                if (DataManager.Instance.GetMonsterItemByID(data.Id).kind == (int)MonsterKind.boss)
                {
                    battleUI_.InitBoss(data);
                }
                break;
            case ObjectType.mount:
                mounts_.Add(baseObject as Mount);
                sceneObjcs_.Add(data.ObjId, baseObject);
                break;
            case ObjectType.bullet:
            case ObjectType.stone:
            case ObjectType.addHp_item:
            case ObjectType.barrel:
                sceneObjcs_.Add(data.ObjId, baseObject);
                break;
            default:
                sceneOtherObjcs_.Add(data.ObjId, baseObject);
                break;
        }

        Tools.SetParent(baseObject.gameObject, ObjCanv, false);
    }
        
   
    /// <summary>
    /// Recycle runs before the scene load so the torn-down battle stops updating immediately.
    /// </summary>
    public void OnExitBattle()
    {
        Recycle();
        SceneManager.LoadScene("SelectMap");
        SoundManager.Instance.Play2DSound(Common.select_map_sound, 1, Vector3.zero);
    }
  
    /// <summary>
    /// In the last room of a boss map this does nothing, leaving the boss death to end the battle.
    /// In the last room of any other map it saves player data, recycles, marks the map passed and
    /// reloads the Battle scene. Otherwise it advances roomId_, spawns the next room's first wave
    /// and slides the camera to the new left limit over 3 s, holding isEnterNextRoom true until
    /// then.
    /// </summary>
    public void OnEnterNextRoom()
    {
        battleUI_.SetGuideActive(false);
        if (isLastRoom())
        {
            if (curMap_.IsBossMap)
            {
                return;
            }
            ObjectManager.Instance.SetPlayerDatas(players_);
            Recycle();
            GameDataManager.Instance.SetCurPassedMapId();
            GameDataManager.Instance.EnterNextMap();
            SceneManager.LoadScene("Battle");
            return;
        }
        isEnterNextRoom = true;
        for (int i = 0; i < players_.Count; i++)
        {
            players_[i].Idle();
        }
        roomId_++;
        SetCameraUpdateLimit();
        ResetCurRoomMonsterInfo();
        CreateMonster();
        mainCameraRect_.DOLocalMoveX(leftLimite_, 3).OnComplete(() =>
         {
             isEnterNextRoom = false;
         });
    }
    /// <summary>
    /// When the cutscene finishes, every monster in monsterDic_ is shown. Cutscene 1 also scrolls
    /// both maps left, and the down map only if it exists.
    /// </summary>
    public void OnPlayOpera(int operaId)
    {
        OperaPlayer.Instance.InitOpera(operaId.ToString());
        OperaPlayer.Instance.Play(() =>
        {
            foreach (var item in monsterDic_)
            {
                item.Value.Show();
            }
            if (operaId == 1)
            {
                curMap_.RunLeft();
                if (downMap_ != null)
                {
                    downMap_.RunLeft();
                }
            }
        });
    }

    /// <summary>
    /// Rides the first mount whose ObjId equals the model's mountId.
    /// </summary>
    private void CheckMonsterRide(MonsterModel data, Monster monster)
    {
        for (int i = 0; i < mounts_.Count; i++)
        {
            if (data.mountId == mounts_[i].ObjId)
            {
                monster.RideMount(mounts_[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Worked case for waves [a, b] and [c]: the room count starts at 3 and the wave count at 2.
    /// After a and b die, the wave index becomes 1, below 2, so wave c spawns. When c dies the room
    /// count hits 0, the exit guide shows and monsterDic_ is cleared. Summoned monsters skip the
    /// counters, and a boss death marks the map passed and starts BattleWin.
    /// </summary>
    private void OnMonsterDie(Monster obj)
    {
        if (!obj.IsBeCall)
        {
            curRoomMonsterCount_ -= 1;
            curMonstersCount_ -= 1;
            if (curMonstersCount_ == 0)
            {
                curRoomMonsterTimes_ += 1;
                if (curRoomMonsterTimes_ < curRoomMonsterTimesCount_)
                {
                    curMonsters_ = monsters_[roomId_][curRoomMonsterTimes_];
                    curMonstersCount_ = curMonsters_.Count;
                    CreateMonster();
                }
            }
        }
        if (curRoomMonsterCount_ == 0&&!obj.IsBoss)
        {
            battleUI_.SetGuideActive(true);
            monsterDic_.Clear();
        }
        if (obj.IsBoss)
        {
            GameDataManager.Instance.SetCurPassedMapId();
            StartCoroutine(BattleWin());
        }
    }

    /// <summary>
    /// Assigns AI levels by position in monsterDic_'s enumeration: the first three get first,
    /// second and third, and the rest get other. RemoveObj reruns this after every removal.
    /// </summary>
    public void ResetMonsterAILevel()
    {
        int index = 0;
        foreach (var item in monsterDic_)
        {
            index++;
            if (index == 1)
            {
               item.Value.SetAILevel(MonsterAILevel.first);
            }
            else if (index == 2)
            {
               item.Value.SetAILevel(MonsterAILevel.second);
            }
            else if (index == 3)
            {
                item.Value.SetAILevel(MonsterAILevel.third);
            }
            else
            {
                item.Value.SetAILevel(MonsterAILevel.other);
            }
        }
    }
    /// <summary>
    /// When obj is hit, its pending bullets are cancelled. Clearing canCreate makes CreateBullet
    /// skip the spawn, and i-- keeps the loop on the entry that slid into the removed slot.
    /// </summary>
    private void OnObjectBeHit(BaseObject obj, long damage)
    {
        for (int i = 0; i < bulletDatas_.Count; i++)
        {
            if (bulletDatas_[i].master.ObjId == obj.ObjId)
            {
                bulletDatas_[i].canCreate = false;
                bulletDatas_.Remove(bulletDatas_[i]);
                i--;
            }
        }
    }
    /// <summary>
    /// Plays the skill's sound and effect at the user. An attack skill queues one warning and one
    /// bullet per '|'-separated bullet id. A call skill summons monsters from "id,appearType"
    /// pairs.
    /// </summary>
    private void UseSkill(long skillId, long qustionId, Charater user)
    {
        var skillItem = DataManager.Instance.GetSkillItemByID(skillId);

        SoundManager.Instance.Play3DSound(skillItem.sound, 1, user.transform.localPosition, user);

        Tools.CreateEffect(skillItem.effect_id, user.transform.localPosition, user);
        if (skillItem.type == (int)SkillType.attack)//单体攻击
        {
            if (skillItem.bullet == null)
            {
                return;
            }
            var bulletArr = skillItem.bullet.Split('|');
            for (int i = 0; i < bulletArr.Length; i++)
            {
                var bulletId = long.Parse(bulletArr[i]);
                var itemBulletItem = DataManager.Instance.GetBulletItemByID(bulletId);
                // The config x offset is mirrored unless the user faces right, so the bullet stays
                // on the facing side.
                Vector3 offset = new Vector3(user.Derect == Derection.right ? float.Parse(itemBulletItem.offset.Split(',')[0]) :
                    -float.Parse(itemBulletItem.offset.Split(',')[0]),
                    float.Parse(itemBulletItem.offset.Split(',')[1]), 0);

                BulletData data = new BulletData();
                data.bulletId = bulletId;
                data.questionId = qustionId;
                data.master = user;
                // The spawn point is the user's position plus its first child's local position
                // plus the offset.
                data.pos = data.master.transform.localPosition + data.master.transform.GetChild(0).localPosition + offset;

                StartCoroutine(CreateWarning(bulletId, data.pos));
                StartCoroutine(CreateBullet(data));
                bulletDatas_.Add(data);
            }
            // Answers go to the last entries of bulletDatas_, this skill's bullets just added;
            // earlier entries are other skills' bullets still waiting to spawn.
            SetAnswers(qustionId);
        }
        else if (skillItem.type == (int)SkillType.call)//召唤怪物
        {
            if (skillItem.call_monster == null)
            {
                return;
            }
            string[] monsters = skillItem.call_monster.Split('|');
            for (int i = 0; i < monsters.Length; i++)
            {
                var monsterItem = monsters[i].Split(',');
                var monsterId = long.Parse(monsterItem[0]);
                var monsterApearType = int.Parse(monsterItem[1]);
                // Summons are stacked at x 1200, from y -150 down in steps of 50: -150, -200, -250
                // and so on.
                ObjectManager.Instance.CreateMonster(monsterId, new Vector3(1200, -150 - 50 * i, 0),
                    Derection.left, (MonsterApearType)monsterApearType,0,true);
            }
        }
    }

    /// <summary>
    /// A questionId of 0 means no question. Otherwise the answer ids go onto the newest bullet
    /// entries in order; with 3 answers and 5 pending entries, they land at indices 2, 3 and 4.
    /// </summary>
    void SetAnswers(long qustionId)
    {
        if (qustionId == 0)
        {
            return;
        }
        var QuestionsItem = DataManager.Instance.GetQuestionsItemByID(qustionId);
        string[] answers = QuestionsItem.answer_list.Split('|');

        for (int i = 0; i < answers.Length; i++)
        {
            bulletDatas_[bulletDatas_.Count - answers.Length + i].answerId = long.Parse(answers[i]);
        }

    }

    /// <summary>
    /// Shows the warning after the bullet's effect_create_time, while CreateBullet waits separately
    /// on create_time.
    /// </summary>
    IEnumerator CreateWarning(long bulletId,Vector3 pos)
    {
        yield return new WaitForSeconds(DataManager.Instance.GetBulletItemByID(bulletId).effect_create_time);
        Tools.CreateBulletWarning(bulletId, pos);
    }

    /// <summary>
    /// The spawn happens only if OnObjectBeHit has not cancelled it, and the spawned entry then
    /// leaves bulletDatas_. A cancelled entry was already removed there.
    /// </summary>
    IEnumerator CreateBullet(BulletData bulletData)
    {
        yield return new WaitForSeconds(DataManager.Instance.GetBulletItemByID(bulletData.bulletId).create_time);
        if (bulletData.canCreate)
        {
            ObjectManager.Instance.CreateBullet(bulletData);
            bulletDatas_.Remove(bulletData);
        }
    }

    /// <summary>
    /// Removes the first player with a matching ObjId. Losing the last player starts the defeat
    /// sequence.
    /// </summary>
    private void OnPlayerDie(Player player)
    {
        for (int i = 0; i < players_.Count; i++)
        {
            if (players_[i].ObjId == player.ObjId)
            {
                players_.Remove(players_[i]);
                break;
            }
        }
        if (players_.Count == 0)
        {
           StartCoroutine(BattleDefeat());
        }
    }

    /// <summary>
    /// Fires at most one cutscene request per battle, since isPlayedOpera is reset only in Recycle.
    /// Map 1 triggers it in room 0, map 6 once any player reaches x 500, and map 4 in room 1 after
    /// the room change has finished.
    /// </summary>
    private void CheckPlayOpera()
    {
        if (isPlayedOpera)
        {
            return;
        }
        if (GameDataManager.Instance.curMapId == 1)
        {
            if (roomId == 0)
            {
                isPlayedOpera = true;
                BattleService.Instance.SendPlayOpera(3);
            }
        }
        else if (GameDataManager.Instance.curMapId == 6)
        {
            for (int i = 0; i < players_.Count; i++)
            {
                if (players_[i].recTrans_.localPosition.x >= 500)
                {
                    isPlayedOpera = true;
                    BattleService.Instance.SendPlayOpera(1);
                    break;
                }
            }
        }
        else if(GameDataManager.Instance.curMapId == 4)
        {
            if (roomId == 1 && !isEnterNextRoom)
            {
                isPlayedOpera = true;
                BattleService.Instance.SendPlayOpera(2);
            }
        }
    }
    
    /// <summary>
    /// Requests the next room only when the room count is zero, at least one player remains, and
    /// every player stands at or past the current room's right map limit.
    /// </summary>
    private void CheckEnterNextRoom()
    {
        if (curRoomMonsterCount_ > 0)
        {
            return;
        }

        if (players_.Count == 0)
        {
            return;
        }
        for (int i = 0; i < players_.Count; i++)
        {
            if (players_[i].recTrans_.localPosition.x < curMap_.GetRightLimit(instance.roomId))
            {
                return;
            }
        }
        BattleService.Instance.SendEnterNextRoom();
    }

    /// <summary>
    /// The HpDown prefab comes through ObjSingleton's callback and is parented under the UI canvas
    /// before Init.
    /// </summary>
    public void CreateHpDown(int hp, Vector3 pos)
    {
        ObjSingleton.Instance.CreateObject("Prefabs/UI/", "HpDown", (obj) =>
        {
            Tools.SetParent(obj, UICanv, false);
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<HpDown>().Init(hp, pos);
        });
    }

    /// <summary>
    /// UpdateMainCamera stops following while the shake runs.
    /// </summary>
    public void CamareShake()
    {
        ScreenShake.Instance.Shake(1f, 1, 0f, null);
    }

    /// <summary>
    /// Returns null for ids not in sceneObjcs_; sceneOtherObjcs_ is not searched.
    /// </summary>
    public BaseObject GetSceneObjectById(long objId)
    {
        BaseObject obj = null;
        sceneObjcs_.TryGetValue(objId, out obj);
        return obj;
    }

    /// <summary>
    /// Returns the first player marked IsSelf. ReSetCameraFollow takes the last one instead.
    /// </summary>
    public Player GetSelfObj()
    {
        for (int i = 0; i < players_.Count; i++)
        {
            if (players_[i].IsSelf)
            {
                return players_[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the object out of every registry it might be in; an id found nowhere changes nothing.
    /// The AI levels are then recomputed for the monsters that remain.
    /// </summary>
    public void RemoveObj(BaseObject obj)
    {
        if (sceneObjcs_.ContainsKey(obj.ObjId))
        {
            sceneObjcs_.Remove(obj.ObjId);
        }
        if (monsterDic_.ContainsKey(obj.ObjId))
        {
            monsterDic_.Remove(obj.ObjId);
        }
        ResetMonsterAILevel();
        if (sceneOtherObjcs_.ContainsKey(obj.ObjId))
        {
            sceneOtherObjcs_.Remove(obj.ObjId);
        }
        for (int i = 0; i < mounts_.Count; i++)
        {
            if (mounts_[i].ObjId == obj.ObjId)
            {
                mounts_.Remove(mounts_[i]);
                break;
            }
        }
        for (int i = 0; i < players_.Count; i++)
        {
            if (players_[i].ObjId == obj.ObjId)
            {
                players_.Remove(players_[i]);
                break;
            }
        }
    }

    public void OnObjDie(BaseObject obj)
    {
        if (obj.ObjType == ObjectType.monster)
        {
            OnMonsterDie(obj as Monster);
        }
        if (obj.ObjType == ObjectType.player)
        {
            OnPlayerDie(obj as Player);
        }
    }

    public void OnMonsterExit()
    {
        foreach (var item in monsterDic_)
        {
            item.Value.ExitBattle();
        }
    }

    private bool isLastRoom()
    {
        return curMap_.IsLastRoom(roomId_);
    }

    /// <summary>
    /// Waits 2 s, shows the results, then recycles. The scores are built before Recycle clears
    /// players_.
    /// </summary>
    IEnumerator BattleWin()
    {
        yield return new WaitForSeconds(2);
        var result = UIManager.Instance.ShowUI<BattleResultUI>();
        result.Init(GetPlayerScoreList());
        Recycle();
    }

    IEnumerator BattleDefeat()
    {
        yield return new WaitForSeconds(2);
        var result = UIManager.Instance.ShowUI<BattleResultUI>();
        result.Init(GetPlayerScoreList());
        Recycle();
    }
    /// <summary>
    /// 获取角色积分列表
    /// </summary>
    /// <returns></returns>
    private List<Comand.PlayerScore> GetPlayerScoreList()
    {
        List<Comand.PlayerScore> scoreList = new List<Comand.PlayerScore>();
        var playerInfos = NetData.RoomModel.Instance.PlayerInfos;
        for (int i = 0; i < playerInfos.Count; i++)
        {
            Comand.PlayerScore score = new Comand.PlayerScore();
            score.userId = playerInfos[i].userId;
            score.roleId = playerInfos[i].selectedRoleId;
            score.score = GetPlayerScore(playerInfos[i].userId);
            scoreList.Add(score);
        }
        return scoreList;
    }

    /// <summary>
    /// 获取角色的积分
    /// </summary>
    /// <returns></returns>
    private int GetPlayerScore(long playerId)
    {
        for (int i = 0; i < players_.Count; i++)
        {
            if (players_[i].ObjId == playerId)
            {
                return (int)((float)players_[i].hp_ / DataManager.Instance.GetRoleItemByID(players_[i].Data.Id).hp * 100);
            }
        }
        return 0;
    }

}
