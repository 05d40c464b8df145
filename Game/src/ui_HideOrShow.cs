/*
 * Saves this node row's actor label, is_hide toggle, pre_nodes and time_delay as one JsonData
 * record.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_HideOrShow : ui_BaseNode {
    public override JsonData ParseData () {
        string actorId = transform.Find("actors/Label").GetComponent<Text> ().text;
        bool is_hide = transform.Find("is_hide").GetComponent<Toggle> ().isOn;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text; 
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField>().text; 
        // actor is parsed from the actors dropdown label as an int, with blank stored as 0.
        return new JsonData {
            ["actor"] = actorId == ""?0:int.Parse(actorId),
            ["is_hide"] = is_hide,
            ["pre_nodes"] = pre_nodes,
            ["time_delay"] = time_delay == ""?0.0f:float.Parse(time_delay),
            ["name"] = transform.name
        };
    }
}
