/*
 * Secondary-level message box that shows a text and closes itself on confirm; as a secondary
 * screen, the base Show stacks it without hiding the screen beneath.
 */
using UnityEngine.UI;

public class CheckBox : BaseUI
{
    public Text contentTxt;

    protected override EUIHierarchy Hierarchy
    {
        get
        {
            return EUIHierarchy.SECONDARY;
        }
    }

    public void Init(string content)
    {
        contentTxt.text = content;
    }

    public void OnConfirmBtnClick()
    {
        Close();
    }
}
