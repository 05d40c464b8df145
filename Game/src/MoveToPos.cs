/*
 * Opera node that walks actors to a target x and y with a linear tween, playing the run animation
 * on the way and idle on arrival. Actor 0 moves every player in Battle.instance.Players and waits
 * for all of them before the child nodes play. Any other number moves the one registered actor and
 * can make the camera follow it.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using LitJson;

public class MoveToPos
{
    /// <summary>
    /// Arrival flags for the all-players move; cleared at the start of each such move and shared by
    /// every tween it starts.
    /// </summary>
    Dictionary<Charater,bool> isIntarget = new Dictionary<Charater, bool>();
    public void Play(JsonData nodeData, int inode)
    {
        float speed = float.Parse(nodeData["speed"].ToString());

        int actorId = int.Parse(nodeData["actor"].ToString());
        float x = nodeData["x"].ToString() == "" ? 0 : float.Parse(nodeData["x"].ToString());
        float y = nodeData["y"].ToString() == "" ? 0 : float.Parse(nodeData["y"].ToString());
        if (actorId == 0)//所有玩家
        {
            isIntarget.Clear();
            foreach (var actor in Battle.instance.Players)
            {
                isIntarget.Add(actor, false);
                // z is kept from the actor so only its x and y change.
                Vector3 targetPos = new Vector3(x, y, actor.transform.localPosition.z);
                actor.Derect = (actor.transform.localPosition.x > x ? Derection.left : Derection.right);
                Singleton<AnimationManager>.Instance.SetState(actor.anim_, AnimateState.run);
                // Duration is distance / (role_move_speedX * speed); for example 300 units with
                // role_move_speedX * speed equal to 150 takes 2 seconds.
                actor.transform.DOLocalMove(targetPos, Vector3.Distance(actor.transform.localPosition, targetPos) / (Common.role_move_speedX * speed), false).OnComplete(() =>
                    {
                        Singleton<AnimationManager>.Instance.SetState(actor.anim_, AnimateState.idle);
                        isIntarget[actor] = true;
                        bool isAllTarget = true;
                        // The child nodes play only from the callback of the last actor to arrive,
                        // so they run once per move.
                        foreach (var item in isIntarget)
                        {
                            if (!item.Value)
                                isAllTarget = false;
                        }
                        if (isAllTarget)
                            Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
                    }).SetEase(Ease.Linear);
            }
        }
        else
        {
            var actor = Singleton<OperaPlayer>.Instance.GetActor(int.Parse(nodeData["actor"].ToString()));
            // An unregistered actor is logged and the node stops here, so its child nodes are
            // never played.
            if (actor is null)
            {
                Debug.LogError("(MoveToPos)actor not find : " + nodeData["actor"].ToString());
                return;
            }

            if (bool.Parse(nodeData["cam_follow"].ToString()))
                Battle.instance.SetCameraFollow(actor);
            Vector3 targetPos = new Vector3(x, y, actor.transform.localPosition.z);
            actor.Derect = (actor.transform.localPosition.x > x ? Derection.left : Derection.right);
            Singleton<AnimationManager>.Instance.SetState(actor.anim_, AnimateState.run);
            actor.transform.DOLocalMove(targetPos, Vector3.Distance(actor.transform.localPosition, targetPos) / (Common.role_move_speedX * speed), false).OnComplete(() =>
            {
                Singleton<AnimationManager>.Instance.SetState(actor.anim_, AnimateState.idle);
                Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
            }).SetEase(Ease.Linear);

        }
    }
}
