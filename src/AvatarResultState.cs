/*
 * On entry, clears the result bool and resets idleStatus to zero.
 */
using UnityEngine;

public class AvatarResultState : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		animator.SetBool("result", false);
		animator.SetFloat ("idleStatus", 0);
	}
}
