/*
 * Clears reaction on entry; if the ship is moving back it also zeroes idleStatus. Otherwise it
 * calls the pilot's IKState once, timeIkActivate seconds into the state, with stop preventing
 * repeats.
 */
using UnityEngine;

public class AvatarReactionState : StateMachineBehaviour {
	public float timeIkActivate = 1;
	private float timer;
	private bool stop;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("reaction", false);
		timer = 0;
		stop = false;
		if (MoveShip.moveBack)
			animator.SetFloat ("idleStatus", 0);
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		timer += Time.deltaTime;
		if (timer >= timeIkActivate && !stop && !MoveShip.moveBack) {
			stop = true;
			animator.GetComponent<PilotController>().IKState(0.5f, true, !MoveShip.moveBack);
		}
	}
}
