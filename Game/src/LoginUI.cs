/*
 * Login screen that fills the user name with a random number from 1 to 49999 on start, and on
 * enter logs that name and then opens and initializes the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginUI : BaseUI
{
    public InputField userName;
    public InputField passWord;

    private void Start()
    {
        userName.text = Random.Range(1, 50000).ToString();
    }

    void Update()
    {
        
    }

    public void OnEnterButtonClick()
    {
        Debug.Log("用户名: " + userName.text);

        Singleton<UIManager>.Instance.ShowUI<MainUI>(null).Init();
    }
}
