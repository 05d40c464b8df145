/*
 * Stores this node row's actor label, animation label, pre_nodes and time_delay as one JsonData
 * record.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_PlayAnim : ui_BaseNode {
    public override JsonData ParseData () {
        string actorId = transform.Find("actors/Label").GetComponent<Text> ().text;
        string anim = transform.Find("anims/Label").GetComponent<Text> ().text;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text;
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField>().text;  
        // anim is kept as the dropdown label text, while actor is parsed to an int, with blank
        // stored as 0.
        return new JsonData {
            ["actor"] = actorId == ""?0:int.Parse(actorId),
            ["anim"] = anim,
            ["pre_nodes"] = pre_nodes,
            ["time_delay"] = time_delay == ""?0.0f:float.Parse(time_delay),
            ["name"] = transform.name
        };
    }
}
