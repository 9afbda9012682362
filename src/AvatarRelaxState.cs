/*
 * On state entry, clears relax, zeroes idleStatus and sets partState to 1.
 */
using UnityEngine;

public class AvatarRelaxState : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("relax", false);
		animator.SetFloat ("idleStatus", 0);
		animator.SetFloat ("partState", 1);
	}
}
