/*
 * On entering this state, clears the actionPanel bool and resets idleStatus to zero.
 */
using UnityEngine;

public class AvatarActionState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("actionPanel", false);
		animator.SetFloat ("idleStatus", 0);
    }
}
