/*
 * Reads this node row's actor id, position, prefab label, derect label, isRide toggle, pre_nodes
 * and time_delay into one JsonData record for saving.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_CreateMonster : ui_BaseNode {
    public override JsonData ParseData () {
        string actor = transform.Find("actor_id").GetComponent<InputField> ().text;
        string x = transform.Find("Position/InputField_x").GetComponent<InputField> ().text;
        string y = transform.Find("Position/InputField_y").GetComponent<InputField> ().text;
        string id = transform.Find("prefabs/Label").GetComponent<Text> ().text;
        string derect = transform.Find("Derect/Label").GetComponent<Text> ().text;
        bool isRide = transform.Find("isRide").GetComponent<Toggle> ().isOn;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text; 
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField> ().text; 
        // actor parses as int, id as long, and x, y and time_delay as float, with an empty field
        // stored as 0. pre_nodes stays the raw comma-separated text that InitOpera splits.
        return new JsonData () {
            ["actor"] = actor == ""?0:int.Parse(actor),
            ["x"] = x == ""?0.0f:float.Parse(x),
            ["y"] = y == ""?0.0f:float.Parse(y),
            ["id"] = id == ""?0: long.Parse(id),
            ["derect"] = derect,
            ["isRide"] = isRide,
            ["pre_nodes"] = pre_nodes,
            ["time_delay"] = time_delay == ""?0.0f:float.Parse(time_delay),
            ["name"] = transform.name
        };
    }
}
