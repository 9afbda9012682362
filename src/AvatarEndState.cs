/*
 * On state entry, clears the end bool, zeroes idleStatus and sets partState to 1.
 */
using UnityEngine;

public class AvatarEndState : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("end", false);
		animator.SetFloat ("idleStatus", 0);
		animator.SetFloat ("partState", 1);
	}
}
