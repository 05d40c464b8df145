/*
 * Opera node that creates a mount at the node's position, facing right only for derect "right" and
 * left otherwise. It stores the mount as the node's actor and then continues to the child nodes
 * from the creation callback.
 */
using UnityEngine;
using LitJson;
public class CreateMount
{
    public void Play(JsonData nodeData,int inode)
    {
        long sceneObjId = long.Parse(nodeData["id"].ToString());
        float x = nodeData["x"].ToString() == "" ? 0 : float.Parse(nodeData["x"].ToString());
        float y = nodeData["y"].ToString() == "" ? 0 : float.Parse(nodeData["y"].ToString());
        Vector3 posbegin = new Vector3(x, y, 0);
        Derection derect_ = (nodeData["derect"].ToString()=="right")?Derection.right: Derection.left;
        Singleton<ObjectManager>.Instance.CreateMount(sceneObjId, posbegin, derect_,  obj => {
            Singleton<OperaPlayer>.Instance.AddActor(int.Parse(nodeData["actor"].ToString()), obj as Charater);
            Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
        });
    }
}
