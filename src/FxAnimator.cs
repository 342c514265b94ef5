using UnityEngine;

public class FxAnimator : MonoBehaviour {

    public string animationName;
    [HideInInspector]
    public Animator animator;

    // Use this for initialization
    void Start() {
        // Needs an Animator on this object, with a trigger named animationName.
        animator = GetComponent<Animator>();
        animator.SetTrigger(animationName);
    }

    // Update is called once per frame
    void Update() {
    }
}
