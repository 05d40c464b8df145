using UnityEngine;

public class testSpine : MonoBehaviour
{
    Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = transform.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A)) {
            SetState("handUp");
            // Turns on layer 1 fully for the hand-up pose.
            animator.SetLayerWeight(1, 1);
        }
        if (Input.GetKeyDown(KeyCode.S)) {
        }
        if (Input.GetKeyDown(KeyCode.D)) {
        }
    }

    /// <summary>
    /// Clears every animator parameter as a bool, then sets one, so only one state flag stays true.
    /// </summary>
    void SetState(string name) {
        for (int i = 0; i < animator.parameterCount; i++) {
            animator.SetBool(animator.parameters[i].name, false);
        }
        animator.SetBool(name, true);
    }
}
