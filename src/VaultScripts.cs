using UnityEngine;
using System.Collections;

/// <summary>
/// The vault's animator: the puzzle opens it stage by stage ("stage1".."stage3"); brute force
/// plays the remaining stages one after another.
/// </summary>
public class VaultScripts : MonoBehaviour
{
    public int stageCount = 3;
    public float stageTime = 1f;

    /// <summary>
    /// Opens the vault by force from stage on, e.g. 2 plays "stage2" then "stage3".
    /// </summary>
    public void BruteForce(int stage)
    {
        StartCoroutine(BruteForce_C(stage));
    }

    IEnumerator BruteForce_C(int stage)
    {
        // Waits as long as a won part's stage does (GameController.OpenVaultStageCor), so the
        // forced stages come after any stage already on its way.
        yield return new WaitForSeconds(3f);
        Animator animator = GetComponent<Animator>();
        for (int i = Mathf.Max(stage, 1); i <= stageCount; i++)
        {
            animator.Play("stage" + i);
            yield return new WaitForSeconds(stageTime);
        }
    }
}
