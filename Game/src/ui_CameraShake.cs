/*
 * Editor panel that collects count, time and timeSpan for CameraShake.Play from child input fields
 * found by name, along with pre_nodes, time_delay and its own name.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class ui_CameraShake : ui_BaseNode
{
    public override JsonData ParseData()
    {
        var count = transform.Find("InputField_count").GetComponent<InputField>().text;
        var time = transform.Find("InputField_time").GetComponent<InputField>().text;
        var timeSpan = transform.Find("InputField_timeSpan").GetComponent<InputField>().text;
        var pren = transform.Find("InputField_pre").GetComponent<InputField>().text;
        var dTime = transform.Find("InputField_delay").GetComponent<InputField>().text;
        // Blank fields become 0, and count is parsed as an int, so text like 2.5 throws a
        // FormatException.
        return new JsonData
        {
            ["count"] = count == "" ? 0 : int.Parse(count),
            ["time"] = time == "" ? 0 : float.Parse(time),
            ["timeSpan"] = timeSpan == "" ? 0 : float.Parse(timeSpan),
            ["pre_nodes"] = pren,
            ["time_delay"] = dTime == "" ? 0 : float.Parse(dTime),
            ["name"] = transform.name,
        };
    }
}
