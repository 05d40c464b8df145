/*
 * Collects this node row's actor id, position, prefab label, derect label, pre_nodes and
 * time_delay into a JsonData record for OperaUI's save.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_CreateMount : ui_BaseNode {
    public override JsonData ParseData () {
        string actor = transform.Find("actor_id").GetComponent<InputField> ().text;
        string x = transform.Find("Position/InputField_x").GetComponent<InputField> ().text;
        string y = transform.Find("Position/InputField_y").GetComponent<InputField> ().text;
        string id = transform.Find("prefabs/Label").GetComponent<Text> ().text;
        string derect = transform.Find("Derect/Label").GetComponent<Text> ().text;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text; 
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField> ().text; 
        // Blank number fields store 0 rather than failing, while pre_nodes is kept as typed. name
        // comes from the GameObject, so renaming it changes which type OperaPlayer runs.
        return new JsonData () {
            ["actor"] = actor == ""?0:int.Parse(actor),
            ["x"] = x == ""?0.0f:float.Parse(x),
            ["y"] = y == ""?0.0f:float.Parse(y),
            ["id"] = id == ""?0: long.Parse(id),
            ["derect"] = derect,
            ["pre_nodes"] = pre_nodes,
            ["time_delay"] = time_delay == ""?0.0f:float.Parse(time_delay),
            ["name"] = transform.name
        };
    }
}
