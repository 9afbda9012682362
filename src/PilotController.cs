using UnityEngine;

/// <summary>
/// The pilot avatar: sets the Animator parameters that the Avatar*State behaviours consume, and
/// hands the IK weights to the Animator's IK pass (hands on the guns, head turned to the look target).
/// partState 1 is the flight part, 2 the shooting part; idleStatus 1 is the thinking idle.
/// </summary>
public class PilotController : MonoBehaviour
{
    public Animator animator;
    public Transform leftHandTarget;
    public Transform rightHandTarget;
    public Transform lookTarget;
    private float ikWeight;
    private bool handsIK;
    private bool lookIK;

    void Awake()
    {
        if (animator == null)
            animator = GetComponent<Animator>();
    }

    public void StartActionPanelAnim()
    {
        animator.SetBool("actionPanel", true);
    }

    public void StartEndStateAnim()
    {
        animator.SetBool("end", true);
    }

    public void StartRelaxAnim()
    {
        IKState(0f, false, false);
        animator.SetBool("relax", true);
    }

    public void StartThink()
    {
        animator.SetFloat("idleStatus", 1f);
    }

    /// <summary>
    /// The pilot reacts and takes the guns; the reaction state turns the IK on after a moment.
    /// </summary>
    public void PrepareToShoot()
    {
        animator.SetFloat("partState", 2f);
        animator.SetBool("reaction", true);
    }

    /// <summary>
    /// Straight into the shooting part, without the reaction (the tutorial starts there).
    /// </summary>
    public void ShootStatePilot()
    {
        animator.SetFloat("partState", 2f);
        animator.SetFloat("idleStatus", 0f);
    }

    public void IKState(float weight, bool hands, bool look)
    {
        ikWeight = weight;
        handsIK = hands;
        lookIK = look;
    }

    /// <summary>A goal whose target is not set stays at weight 0.</summary>
    void OnAnimatorIK(int layerIndex)
    {
        HandIK(AvatarIKGoal.LeftHand, leftHandTarget);
        HandIK(AvatarIKGoal.RightHand, rightHandTarget);
        if (lookTarget != null)
        {
            animator.SetLookAtWeight(lookIK ? ikWeight : 0f);
            animator.SetLookAtPosition(lookTarget.position);
        }
    }

    void HandIK(AvatarIKGoal goal, Transform target)
    {
        if (target == null)
            return;
        animator.SetIKPositionWeight(goal, handsIK ? ikWeight : 0f);
        animator.SetIKPosition(goal, target.position);
    }
}
