/*
 * Shows one artefact's panel from ArtifactsController. It stays locked until a part is found, then
 * shows the active marker, an activate button once the artefact is complete, or a progress
 * counter. Start builds the state, caches completeness in full, then shows the name and
 * description if a part was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class Artefact_UI_Info : MonoBehaviour
{
    public int artefactNum;
    public Slider slider;
    public Slider partSlider;
    public Text artefactNameText;
    public Text descriptionText;
    public Text lockText;
    public GameObject lockInfo;
    public GameObject openInfo;
    public GameObject select;
    public GameObject showButton;
    public GameObject activateButton;
    public GameObject currentActivate;
    public GameObject progress;
    public Text activeText;
    public Text activetedText;

    /// <summary>
    /// Set once in Start after the panel is built; nothing here refreshes it later.
    /// </summary>
    public bool full;
    void Start()
    {
        InitArtefactState();
        full = ArtifactsController.artefactsInfo[artefactNum].Full();
        TrySetActiveText();

    }

    private void InitArtefactState()
    {
        if (ArtifactsController.WasFindPartOfArtifact(artefactNum))
        {
            if (openInfo != null)
            {
                openInfo.SetActive(true);

                // The selected artefact shows its marker and hides the activate button and
                // progress; this branch also needs select to be assigned.
                if (select != null && ArtifactsController.selectedArtifact == artefactNum)
                {
                    progress.SetActive(false);
                    select.SetActive(true);
                    activateButton.SetActive(false);
                    activeText.enabled = false;

                    currentActivate.SetActive(true);
                    activetedText.enabled = true;
                }
                else
                {
                    currentActivate.SetActive(false);
                    activetedText.enabled = false;

                    // When not selected, a complete artefact offers the activate button and an
                    // incomplete one shows the progress counter.
                    if (ArtifactsController.artefactsInfo[artefactNum].Full())
                    {
                        activateButton.SetActive(true);
                        activeText.enabled = true;
                        progress.SetActive(false);
                    }
                    else
                    {
                        activateButton.SetActive(false);
                        activeText.enabled = false;
                        progress.SetActive(true);
                        // Passes parts * 10 + 4, so 2 parts give 24.
                        progress.GetComponent<ScrapsAmountMaker>().SetCorrectNumber(ArtifactsController.artefactsInfo[artefactNum].parts * 10 + 4);
                    }
                }

                // The part slider is set in both found branches.
                partSlider.value = ArtifactsController.artefactsInfo[artefactNum].parts;
            }

            if (lockText != null)
            {
                lockInfo.SetActive(false);
            }
        }
        else
        {
            if (openInfo != null)
            {
                openInfo.SetActive(false);
            }

            if (lockText != null)
            {
                lockInfo.SetActive(true);
                // levels entries are zero-based and shown one-based from the first and fourth
                // entries, so 4 at index 0 and 7 at index 3 read "UNLOCKED IN LEVELS 5-8"; levels
                // must hold at least four entries.
                lockText.text = "UNLOCKED IN LEVELS " + (ArtifactsController.artefactsInfo[artefactNum].levels[0] + 1) + "-" + (ArtifactsController.artefactsInfo[artefactNum].levels[3] + 1);
            }
        }
    }

    internal void TrySetActiveText()
    {
        // Enables both texts together, so descriptionText must be assigned whenever
        // artefactNameText is.
        if (artefactNameText != null && ArtifactsController.WasFindPartOfArtifact(artefactNum))
        {
            artefactNameText.enabled = true;
            descriptionText.enabled = true;
        }
    }
}
