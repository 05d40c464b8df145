/*
 * Opera node, written as a MonoBehaviour unlike its siblings, that creates a scene object by id at
 * the node's x and y through ObjectManager. It resumes the child nodes once creation reports back.
 */
using LitJson;
using UnityEngine;

public class CreateSceneObj : MonoBehaviour
{
    public void Play(JsonData nodeData, int inode)
    {
        long sceneObjId = long.Parse(nodeData["id"].ToString());
        float x = nodeData["x"].ToString() == "" ? 0 : float.Parse(nodeData["x"].ToString());
        float y = nodeData["y"].ToString() == "" ? 0 : float.Parse(nodeData["y"].ToString());
        Vector3 posbegin = new Vector3(x, y, 0);
        bool derect_ = nodeData["derect"].ToString() == "right";


        Singleton<ObjectManager>.Instance.CreateObject(sceneObjId, posbegin, obj => 
        {

            Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
        });
    }
}
