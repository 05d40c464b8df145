/*
 * Builds a JsonData record from this node row's sound name, volume slider, pre_nodes and
 * time_delay.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ui_CreateSound : ui_BaseNode {
    public override JsonData ParseData () {
        string sound_name = transform.Find("InputField_name").GetComponent<InputField> ().text;
        float volume = transform.Find("volume").GetComponent<Slider> ().value;
        string pre_nodes = transform.Find("InputField_pre").GetComponent<InputField> ().text; 
        string time_delay = transform.Find("InputField_delay").GetComponent<InputField>().text; 
        // volume is the slider value stored as is. Only time_delay is parsed, with blank stored as
        // 0.
        return new JsonData {

            ["sound_name"] = sound_name,
            ["volume"] = volume,
            ["pre_nodes"] = pre_nodes,
            ["time_delay"] = time_delay == ""?0.0f:float.Parse(time_delay),
            ["name"] = transform.name
        };
    }
}
