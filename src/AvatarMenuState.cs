/*
 * When the animator enters this state, it clears menu, zeroes idleStatus and sets partState to 1.
 */
using UnityEngine;

public class AvatarMenuState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("menu", false);
        animator.SetFloat("idleStatus", 0f);
        animator.SetFloat("partState", 1f);
    }
}
