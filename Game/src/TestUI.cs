/*
 * Test behaviour that grows its object's scale to 1 over one second each time it is enabled and
 * sets the scale to zero when disabled, so each enable grows it from nothing. Start caches the
 * DOTweenAnimation component and runs a string comparison that logs its result.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class TestUI : MonoBehaviour
{
    DOTweenAnimation anim;

    void Start() {
        anim = transform.GetComponent<DOTweenAnimation>();
        TestString();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable() {
        transform.DOScale(1, 1);
    }

    void OnDisable() {
        transform.localScale = Vector3.zero;
    }

    void TestList() {
        var list = new List<int> { 1, 2, 3, 4, 5 };
        for (int i = 0; i < list.Count; i++) {
            Debug.LogError(list[i]);
            if (list[i] == 3) {
                list.Remove(list[i]);
                // Removing at i shifts the next value into slot i, so stepping back one keeps it
                // from being skipped; with 1 to 5, value 4 is still logged after 3 is removed.
                i--;
            }
        }
    }

    void TestJson() {
        LitJson.JsonData json = new LitJson.JsonData {
            new LitJson.JsonData("1")
        };
        if (json.GetJsonType() == LitJson.JsonType.None) {
            Debug.LogError("1111111111111111111");
        } else {
            Debug.LogError("2222222222222222");
        }
    }

    void TestString() {
        string a = "dddd";
        string b = "dddd";
        // == on strings compares their contents, so two equal literals take the first branch.
        if (a == b) {
            Debug.LogError("2222222222222");
        } else {
            Debug.LogError("111111111111");
        }
    }


    public void OnbuttonClick() {

    }
}
