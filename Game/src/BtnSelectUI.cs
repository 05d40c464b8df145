/*
 * Shows a highlight on the selected button among the buttons under this object, where each
 * button's first child is its highlight. Start selects and highlights the first button. The click
 * handler hides every highlight and then shows the one under whatever the EventSystem currently
 * has selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BtnSelectUI : MonoBehaviour
{
    BtnSelectUI optionPanel;
    Button firstBtn;
    [SerializeField] GameObject firstChild; //第一个选中状态

    // Start is called before the first frame update
    void Start()
    {
        optionPanel = this;
        firstBtn = transform.GetChild(0).GetComponent<Button>();
        firstBtn.Select();//这行代码用于初始化介绍和第一个Button的同步
        firstChild = transform.GetChild(0).GetChild(0).gameObject;
        firstChild.SetActive(true);
    }
    //绑定Button的监听事件
    //按键后立刻显示所选内容，并隐藏其他按钮下的子状态
    public void OnClickChangeColor()
    {
        for (int i = 0; i < optionPanel.transform.childCount; i++)
        {
            optionPanel.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
        }
        EventSystem.current.currentSelectedGameObject.transform.GetChild(0).gameObject.SetActive(true);
    }
}
