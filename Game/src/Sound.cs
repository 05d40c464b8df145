/*
 * Pooled one-shot sound. InitObj loads the named clip through SoundManager and, in the callback,
 * plays it at the model's volume and records the real start time. UpdateObj recycles the sound
 * when no clip is set or when the clip's length has passed. The sound also listens for objBeHit
 * and recycles itself when its source character, or a mount's rider, is hit, except for boss
 * monsters. Recycle clears the clip and the source.
 */
using UnityEngine;

/// <summary>
/// 声音
/// </summary>
public class Sound : BaseObject
{
    private AudioSource auds;

    /// <summary>
    /// 播放的开始时间
    /// </summary>
    private float beginTime_;

    //管理类
    private Charater master_;

    void Awake()
    {
        // Cached once; InitObj, UpdateObj and Recycle all use this AudioSource.
        auds = transform.GetComponent<AudioSource>();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="model"></param>
    public override void InitObj(BaseObjModel model)
    {
        base.InitObj(model);
        var soundModel = model as SoundModel;
        master_ = soundModel.master;
        Singleton<SoundManager>.Instance.LoadSound(soundModel.name, delegate (AudioClip clip)
        {
            if (clip != null)
            {
                auds.clip = clip;
                auds.volume = soundModel.volume;
                auds.Play();
                // Real time ignores Time.timeScale, so slow motion or pause does not stretch the
                // lifetime check against the clip's length.
                beginTime_ = Time.realtimeSinceStartup;
            }
        });
    }

    public override void RegistEvent()
    {
        base.RegistEvent();
        EventManager.Regist<BaseObject, long>("objBeHit", OnObjectBeHit);
    }
    public override void UnRegistEvent()
    {
        base.UnRegistEvent();
        EventManager.UnRegist<BaseObject, long>("objBeHit", OnObjectBeHit);
    }
    protected override void UpdateObj()
    {
        base.UpdateObj();
        // A sound whose clip failed to load goes back to the pool at once.
        if (auds.clip == null)
        {
            Recycle();
            return;
        }
        // Example: a 1.5 s clip started at real time 10.0 is recycled on the first frame at or
        // after 11.5.
        if (Time.realtimeSinceStartup - beginTime_ >= auds.clip.length)
        {
            Recycle();
        }
    }


    /// <summary>
    /// 发声者被击中时，停止它的声音
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="damage"></param>
    private void OnObjectBeHit(BaseObject obj, long damage)
    {
        if (master_ == null)
        {
            return;
        }
        // Sounds from a boss monster are never cut by hits.
        if (master_.objType_ == ObjectType.monster && (master_ as Monster).IsBoss)
        {
            return;
        }
        // Every hit in the game reaches this handler; the sound stops only when the hit object is
        // its source, or that source's rider below.
        if (master_.ObjId == obj.ObjId)
        {
            Recycle();
        }
        else if (master_.ObjType == ObjectType.mount)
        {

            var charater = (master_ as Mount).Master;
            if (charater==null)
            {
                return;
            }
            if(charater.ObjId==obj.ObjId)
            {
                Recycle();
            }
        }
        
    }
    public override void Recycle()
    {
        // Clearing the clip makes the next UpdateObj check recycle at once if this object is
        // updated again before a new InitObj.
        auds.clip = null;
        master_ = null;
        base.Recycle();
    }
}
