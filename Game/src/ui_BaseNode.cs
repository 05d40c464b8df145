/*
 * Base for editor node panels; ParseData returns an empty JsonData unless a subclass reads its
 * fields.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
public class ui_BaseNode : MonoBehaviour
{
    public virtual JsonData ParseData() { return new JsonData(); }
}
