/*
 * Editor panel that reads its input fields and slider into the x, y and speed keys that
 * CameraMove.Play reads, plus pre_nodes, time_delay and the panel name.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class ui_CameraMove : ui_BaseNode
{
    public override JsonData ParseData()
    {
        var tx = transform.Find("pos_end/InputField_x").GetComponent<InputField>().text;
        var ty = transform.Find("pos_end/InputField_y").GetComponent<InputField>().text;

        float speed = transform.Find("speed").GetComponent<Slider>().value;
        var pren = transform.Find("InputField_pre").GetComponent<InputField>().text;

        var dTime = transform.Find("InputField_delay").GetComponent<InputField>().text;
        // Empty x, y and delay fields become 0; any other non-numeric text makes float.Parse
        // throw.
        return new JsonData
        {
            ["x"] = tx == "" ? 0 : float.Parse(tx),
            ["y"] = ty == "" ? 0 : float.Parse(ty),
            ["speed"] = speed,
            ["pre_nodes"] = pren,
            ["time_delay"] = dTime == "" ? 0 : float.Parse(dTime),
            ["name"] = transform.name,
        };
    }
}
