/*
 * Turns this node row's fields into a JsonData record for OperaUI's save: position, prefab label,
 * derect label, pre_nodes and time_delay.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_CreateEffect : ui_BaseNode {
    public override JsonData ParseData () {
        string x = transform.Find("Position/InputField_x").GetComponent<InputField> ().text;
        string y = transform.Find("Position/InputField_y").GetComponent<InputField> ().text;
        string id = transform.Find("prefabs/Label").GetComponent<Text> ().text;
        string derect = transform.Find("Derect/Label").GetComponent<Text> ().text;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text; 
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField> ().text; 
        // Empty numeric fields become 0, and other non-numeric text makes the Parse call throw.
        // name is the GameObject's name, which OperaPlayer hands to Type.GetType.
        return new JsonData () {
            ["x"] = x == "" ? 0.0f : float.Parse (x),
            ["y"] = y == "" ? 0.0f : float.Parse (y),
            ["id"] = id == "" ? 0 : long.Parse (id),
            ["derect"] = derect,
            ["pre_nodes"] = pre_nodes,
            ["time_delay"] = time_delay == ""?0.0f:float.Parse(time_delay),
            ["name"] = transform.name
        };
    }

}
