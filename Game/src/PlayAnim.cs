/*
 * Opera node that sets the named animation on the actor's anim_ and continues to the child nodes
 * without waiting for it to finish.
 */
using UnityEngine;
using Spine.Unity;
using LitJson;
public class PlayAnim
{
    public void Play(JsonData nodeData, int inode)
    {
        string anim = nodeData["anim"].ToString();
        var actor = Singleton<OperaPlayer>.Instance.GetActor(int.Parse(nodeData["actor"].ToString()));
        Singleton<AnimationManager>.Instance.SetAnimate(actor.anim_, anim);
        Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
    }
}
