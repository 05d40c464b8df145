/*
 * Opera node that makes the actor's GameObject active when is_hide is false and inactive when it
 * is true, then immediately plays the child nodes.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using LitJson;
public class HideOrShow
{
    public void Play(JsonData nodeData, int inode)
    {
        int actorId = int.Parse(nodeData["actor"].ToString());
        bool isHide_ =bool.Parse(nodeData["is_hide"].ToString());
        Singleton<OperaPlayer>.Instance.GetActor(actorId).gameObject.SetActive(!isHide_);
        Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
    }
}
