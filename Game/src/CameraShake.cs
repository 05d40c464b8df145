/*
 * Opera node that reads count, time and timeSpan from its data and starts a screen shake with
 * them. It continues to the child nodes only when the shake's completion callback fires.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using LitJson;

public class CameraShake
{
    public void Play(JsonData nodeData, int inode)
    {
        int count = int.Parse(nodeData["count"].ToString());
        float time = float.Parse(nodeData["time"].ToString());
        float timeSpan = float.Parse(nodeData["timeSpan"].ToString());

        ScreenShake.Instance.Shake(time, count, timeSpan, () =>
        {
            Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
        });
    }
}
