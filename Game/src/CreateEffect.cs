/*
 * Opera node that spawns an effect by id at the node's position, reading an empty x or y as 0. It
 * plays the child nodes from the creation callback, so they wait for the effect to exist.
 */
using UnityEngine;
using LitJson;
public class CreateEffect
{
    public void Play(JsonData nodeData, int inode)
    {
        long effectId = long.Parse(nodeData["id"].ToString());
        float x = nodeData["x"].ToString() == "" ? 0 : float.Parse(nodeData["x"].ToString());
        float y = nodeData["y"].ToString() == "" ? 0 : float.Parse(nodeData["y"].ToString());
        Vector3 posbegin = new Vector3(x, y, 0);
        bool derect_ = nodeData["derect"].ToString() == "right";


        Tools.CreateEffect(effectId, posbegin, null, obj => 
        {

            Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
        });
    }
}
