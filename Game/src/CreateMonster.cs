/*
 * Opera node that creates a monster at the node's position and facing, registers it with
 * OperaPlayer under the node's actor number and then plays the child nodes.
 */
using UnityEngine;
using LitJson;

public class CreateMonster
{
    public void Play(JsonData nodeData, int inode)
    {
        long sceneObjId = long.Parse(nodeData["id"].ToString());
        float x = nodeData["x"].ToString() == "" ? 0 : float.Parse(nodeData["x"].ToString());
        float y = nodeData["y"].ToString() == "" ? 0 : float.Parse(nodeData["y"].ToString());
        Vector3 posbegin = new Vector3(x, y, 0);
        Derection derect_ = (nodeData["derect"].ToString() == "right") ? Derection.right : Derection.left;

        long mountId = 0;
        // With isRide true, the loop keeps overwriting mountId, so the last mount in
        // Battle.instance.Mounts without a Master is chosen; if none is free, mountId stays 0.
        if (bool.Parse(nodeData["isRide"].ToString()))
        {
            for (int i = 0; i < Battle.instance.Mounts.Count; i++)
            {
                if (Battle.instance.Mounts[i].Master == null)
                {
                    mountId = Battle.instance.Mounts[i].ObjId;
                }
            }           
        }
        Singleton<ObjectManager>.Instance.CreateMonster(sceneObjId, posbegin, derect_,MonsterApearType.apear_immediately,mountId,true,obj => {
            // The created object is cast with as, so a result that isn't a Charater registers null
            // under that actor number.
            Singleton<OperaPlayer>.Instance.AddActor(int.Parse(nodeData["actor"].ToString()), obj as Charater);
            Singleton<OperaPlayer>.Instance.PlayChildrenNode(nodeData, inode);
        });
    }
}
