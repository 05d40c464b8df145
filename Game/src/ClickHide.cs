/*
 * Sits on a Dropdown: each selection change hands the shown caption text to a registered callback,
 * then hides this GameObject after 0.3 seconds of real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickHide : MonoBehaviour
{
    private Dropdown dropdown;
    NodeTypeSelectCallback callback;
    // Start is called before the first frame update
    void Start()
    {
        dropdown=GetComponent<Dropdown>();
        dropdown.onValueChanged.AddListener(OnValueChange);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Must be called before the first selection change, since OnValueChange invokes the callback
    /// directly.
    /// </summary>
    public void SetSelectCallback(NodeTypeSelectCallback callback)
    {
        this.callback = callback;
    }

    public void OnValueChange(int idx)
    {
        callback(dropdown.captionText.text);
        StartCoroutine(nameof(delayProcess));
    }

    IEnumerator delayProcess()
    {
        // Realtime wait, so the hide still happens while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.3f);

        gameObject.SetActive(false);
    }
}
