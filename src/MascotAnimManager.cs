/*
 * Sets one random trigger, paramName plus an index, each time the Animator's base layer reaches
 * "Idle-Padrao"; canChange blocks repeats until the layer leaves that state.
 */
using UnityEngine;

public class MascotAnimManager : MonoBehaviour {

    private Animator animator;
    private bool canChange;
    public string paramName;
    // Use this for initialization
    void Start () {
        canChange = true;
        animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        ChangeAnimation();
    }

    void ChangeAnimation()
    {
        if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle-Padrao"))
        {
            canChange = true;
        }
        if (!canChange)
            return;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle-Padrao"))
        {
            canChange = false;
            // Integer Random.Range excludes its max, so three parameters give index 0, 1 or 2.
            animator.SetTrigger(paramName + UnityEngine.Random.Range(0,animator.parameterCount));
        }
    }
}
