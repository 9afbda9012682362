using UnityEngine;

/// <summary>
/// The pilot avatar: sets the Animator parameters that the Avatar*State behaviours consume.
/// partState 1 is the flight part, 2 the shooting part; idleStatus 1 is the thinking idle.
/// </summary>
public class PilotController : MonoBehaviour
{
    public Animator animator;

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
    }
}
