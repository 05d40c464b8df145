using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Boot scene that only jumps straight to Login.
/// </summary>
public class TestScene : MonoBehaviour {

    void Start() {
        SceneManager.LoadScene("Login");
    }
    // Update is called once per frame
    void Update() {

    }
}
