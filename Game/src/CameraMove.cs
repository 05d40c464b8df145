/*
 * Opera node that pans the main camera to the node's x and y, keeping the camera's own z, and
 * plays the child nodes once the tween ends.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;

public class CameraMove
{
    public void Play(JsonData nodeData, int inode)
    {
        float x = nodeData["x"].ToString() == "" ? 0 : float.Parse(nodeData["x"].ToString());
        float y = nodeData["y"].ToString() == "" ? 0 : float.Parse(nodeData["y"].ToString());
        Vector3 endPos = new Vector3(x, y, Battle.instance.MainCamera.transform.localPosition.z);
        var speed = float.Parse(nodeData["speed"].ToString());
        Battle.instance.SetCameraFollow();

        // Duration is distance / 1000 * speed, so 500 units at speed 2 takes 1 second; a larger
        // speed lengthens the pan.
        Battle.instance.MainCamera.transform.DOLocalMove(endPos, Vector3.Distance(Battle.instance.MainCamera.transform.localPosition, endPos) / 1000f * speed, false).OnComplete(() =>
         {
             Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
         });
    }
}
