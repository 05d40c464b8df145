/*
 * Packs this node row's position, prefab label, derect label, pre_nodes and time_delay into a
 * JsonData record for the saved script.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_CreateSceneObj : ui_BaseNode {
    public override JsonData ParseData () {
        string x = transform.Find("Position/InputField_x").GetComponent<InputField> ().text;
        string y = transform.Find("Position/InputField_y").GetComponent<InputField> ().text;
        string id = transform.Find("prefabs/Label").GetComponent<Text> ().text;
        string derect = transform.Find("Derect/Label").GetComponent<Text> ().text;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text; 
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField> ().text; 
        // Each numeric field falls back to 0 when blank. name is the GameObject's own name, and
        // OperaPlayer resolves the node's type from it.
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
