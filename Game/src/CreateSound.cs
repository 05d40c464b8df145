/*
 * Opera node that starts a named 2D sound at the given volume and continues to the child nodes at
 * once, without waiting for playback.
 */
using UnityEngine;
using LitJson;
public class CreateSound
{
    public void Play(JsonData nodeData, int inode)
    {
        string sound = nodeData["sound_name"].ToString();
        float volume = float.Parse(nodeData["volume"].ToString());
        Singleton<SoundManager>.Instance.Play2DSound(sound, volume, Vector3.zero, false);
        Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
    }
}
