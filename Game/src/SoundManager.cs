/*
 * Loads audio clips from Resources by name, caches them, and plays them. 2D sounds play on one of
 * two shared AudioSources that are created on demand: background music on the Game object, other
 * sounds on the UICanvas object. 3D sounds are spawned as sound scene objects through
 * SceneService. LoadSound calls its callback synchronously, either from the cache or right after
 * loading, so Play2DSound finishes within the same call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// 存储声音对象的字典
    /// </summary>
    Dictionary<string, AudioClip> m_audioClipSrcDic = new Dictionary<string, AudioClip>();

    AudioSource auds;
    AudioSource audsUI;
    /// <summary>
    /// Finds the AudioSource on the object named Game and adds one if none exists; the Game object
    /// itself must exist in the scene.
    /// </summary>
    AudioSource Auds
    {
        get
        {
            if (auds == null)
            {
                auds = GameObject.Find("Game").GetComponent<AudioSource>();
                if (auds == null)
                {
                    auds = GameObject.Find("Game").AddComponent<AudioSource>();
                }
                Auds.loop = true;
            }
            return auds;
        }
    }

    AudioSource AudsUI
    {
        get
        {
            if (audsUI == null)
            {
                // Requires an object named UICanvas in the scene; the source is cached after the
                // first lookup.
                audsUI = GameObject.Find("UICanvas").GetComponent<AudioSource>();
                if (audsUI == null)
                {
                    audsUI = GameObject.Find("UICanvas").AddComponent<AudioSource>();
                }
                audsUI.loop = true;
            }
            return audsUI;
        }
    }

    public void OnDispose()
    {
        ClearSoundMemory();
    }
    void OnDestroy()
    {
        ClearSoundMemory();
    }
    /// <summary>
    /// 清除内存
    /// </summary>
    /// 调用清除方法需要能访问m_audioClipSrcDic字典
    public void ClearSoundMemory()
    {
        m_audioClipSrcDic.Clear();
        // The dictionary is cleared first to release its references, so this unload can free those
        // clips.
        Resources.UnloadUnusedAssets();
        //强制释放托管代理类占用的内存
        GC.Collect();
    }

    /// <summary>
    /// 移除字典中的指定的键值
    /// </summary>
    /// <param name="sName"></param>
    public void RemoveSound(string sName)
    {
        if (m_audioClipSrcDic.ContainsKey(sName))
        {
            m_audioClipSrcDic.Remove(sName);
        }
    }

    public void LoadSound(string sName, Action<AudioClip> callback)
    {
        if (string.IsNullOrEmpty(sName))
            return;

        //为空 则进行初始化
        if (m_audioClipSrcDic == null)
        {
            m_audioClipSrcDic = new Dictionary<string, AudioClip>();
        }
        //判断字典中是否含有对应的AudioClip，若存在则回调
        if (m_audioClipSrcDic.ContainsKey(sName))
        {
            if (callback != null)
            {
                callback(m_audioClipSrcDic[sName]);
            }
        }
        else
        {
            //初始化
            UnityEngine.Object res = Resources.Load("Art/Sound/" + sName);
            // Instantiate makes a separate clip per name. A missing resource or a result that is
            // not a clip logs an error and passes null to the callback.
            AudioClip temp_audioClip = res == null ? null : UnityEngine.Object.Instantiate(res) as AudioClip;
            if (temp_audioClip == null)
            {
                Debug.LogError("资源加载失败");
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }
            //不含键值则添加进字典 
            if (!m_audioClipSrcDic.ContainsKey(sName))
            {
                m_audioClipSrcDic.Add(sName, temp_audioClip);
            }
            if (callback != null)
            {
                callback(m_audioClipSrcDic[sName]);
            }
        }
    }

    /// <summary>
    /// 2D音效
    /// </summary>
    public void Play2DSound(string sName, float volume, Vector3 pos, bool isBgSound = false)
    {
        if (string.IsNullOrEmpty(sName))
            return;
        LoadSound(sName, (clip) =>
        {
            if (null != clip)
            {
                // Exceptions thrown while configuring or playing the source are caught and
                // discarded here.
                try
                {
                    // A background sound replaces whatever the Game source was playing. The source
                    // is set to play once, and IntervalPlaySound receives the clip length and the
                    // configured interval.
                    if (isBgSound)
                    {
                        Auds.clip = clip;
                        Auds.volume = volume;
                        Auds.loop = false;
                        Auds.spatialBlend = 0;
                        Auds.Play();

                        // Uses the field directly, since the Auds calls above have already filled
                        // it.
                        IntervalPlaySound ints = auds.GetComponent<IntervalPlaySound>();
                        if (ints == null)
                            ints = auds.gameObject.AddComponent<IntervalPlaySound>();

                        ints.Set(clip.length, Common.bgSoundPlayInterval);
                    }
                    else
                    {
                        // All non-background 2D sounds share this one source, so each new sound
                        // cuts off the previous one.
                        AudsUI.clip = clip;
                        AudsUI.volume = volume;
                        AudsUI.loop = false;
                        AudsUI.spatialBlend = 0;
                        AudsUI.Play();
                    }
                }
                catch (Exception)
                {
                }
            }
        });
    }

    /// <summary>
    /// 3D音效
    /// </summary>
    public void Play3DSound(string sName, float volume, Vector3 pos, Charater master = null)
    {
        if (string.IsNullOrEmpty(sName))
            return;

        // The sound is handed to SceneService as a scene object at pos, with the given volume and
        // master and no callback.
        ManagerTemplate<SceneService>.Instance.AddSceneObj(new SoundModel()
        {
            ObjId = ManagerTemplate<SceneService>.Instance.PopClientUID(),
            isClientObj = true,
            name = sName,
            volume = volume,
            pos = pos,
            objType = ObjectType.sound,
            master = master
        }, null);
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopPlayBgSound()
    {
        // Stops only the background source; sounds on the UI source keep playing.
        Auds.Stop();
    }
}
