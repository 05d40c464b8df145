/*
 * Captures this node row's actor, end position, speed slider, camera_follow toggle, pre_nodes and
 * time_delay as one JsonData record.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_MoveToPos : ui_BaseNode {
    public override JsonData ParseData () {
        string actorId = transform.Find("actors/Label").GetComponent<Text> ().text;
        string x = transform.Find("pos_end/InputField_x").GetComponent<InputField> ().text;
        string y = transform.Find("pos_end/InputField_y").GetComponent<InputField> ().text;
        float speed = transform.Find("speed").GetComponent<Slider> ().value;
        bool cam_follow = transform.Find("camera_follow").GetComponent<Toggle> ().isOn;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text; 
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField>().text; 

        // x and y come from pos_end and fall back to 0 when blank. speed is the raw slider value,
        // and cam_follow is the toggle state.
        return new JsonData {
            ["actor"] = actorId == ""?0:int.Parse(actorId),
            ["x"] = x == "" ? 0.0f : float.Parse (x),
            ["y"] = y == "" ? 0.0f : float.Parse (y),
            ["speed"] = speed,
            ["cam_follow"] = cam_follow,
            ["pre_nodes"] = pre_nodes,
            ["time_delay"] = time_delay == ""?0.0f:float.Parse(time_delay),
            ["name"] = transform.name
        };
    }
}
