/*
 * Runs a gaze-driven connect-the-dots mini game: each frame a ray along this object's forward axis
 * picks a dot, a panel or the bruteforce button, and dwelling on a target fills its slider through
 * a shared timer. A full charge on one dot marks it as first, and a full charge on a second dot
 * asks BridgeMainGame to connect or disconnect the pair. A full charge on the bruteforce button
 * either spends an artefact or ends the round as lost. InitTimer arms an optional countdown that
 * Update runs down. In Gear VR mode a touchpad tap boosts charging for one frame and is needed to
 * fire the bruteforce.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class UI_Game_Bridge : MonoBehaviour {

    Transform _myTrans;
    public LayerMask mask;

    public DotGO selectedObject;
    public DotGO firstSelected;
    public DotGO lastSelected;

    /// <summary>
    /// Shared by dot and bruteforce charging; OffProgressBar resets it, so switching targets starts
    /// from zero.
    /// </summary>
    float timer = 0;
    public float additionalUnselectTime = 1;

    public float triggeringTime;
    public float brutforceTime;

    public Material cursorMaterial;
    public Texture2D cursorTexture;
    public Texture2D failConnectCursor;

    private bool wasFailBefore = false;

    /// <summary>
    /// Set in Awake; GetInstance returns the last instance that woke, or null before any did.
    /// </summary>
    static UI_Game_Bridge ui_mini_Game;

    float timeLimit = 0;
    GameController gameControll;
    /// <summary>
    /// Once set, this stops the countdown in Update and blocks further bruteforce charging until
    /// InitTimer clears it.
    /// </summary>
    bool brutforceOnce = false;
    bool lowTimeOnce = false;

    float allTime;
    /// <summary>
    /// Set on timeout; after that the bruteforce button can no longer spend the artefact.
    /// </summary>
    bool bigBruteForce = false;

    public enum MiniGameResult {Win, UseArtefact, Hack, Timeout};
    public MiniGameResult miniGameResult;

    public static UI_Game_Bridge GetInstance() {
        return ui_mini_Game;
    }        

    void OnEnable() {
        // Removed in OnDisable, so a disable and enable cycle subscribes again.
        OVRTouchpad.TouchHandler += HandleTouchHandler;
    }

    void Awake() {

        Debug.Log("On touchpud");

        ui_mini_Game = this;
        _myTrans = transform;
        gameControll = FindObjectOfType<GameController>();
    }

    bool wasClick = false;	
    /// <summary>
    /// Only a single tap in Gear VR mode counts; Update consumes the flag in the next frame it
    /// runs.
    /// </summary>
    void HandleTouchHandler (object sender, System.EventArgs args) {
		
		OVRTouchpad.TouchArgs touchArgs = (OVRTouchpad.TouchArgs)args;
		
		OVRTouchpad.TouchEvent touchEvent = touchArgs.TouchType;
		
		switch (touchEvent) {
			
		case OVRTouchpad.TouchEvent.SingleTap:
				
                    if(GlobalPointManager.GearVR_Mode){
                    wasClick = true;
                    }
			break;
		}
	}

    void OnDisable()
    {
        Debug.Log("off touchpad");
        OVRTouchpad.TouchHandler -= HandleTouchHandler;
    }

	
	// Update is called once per frame
	void Update () {

        if (wasClick)
        {
            // A tap adds 5 seconds to each charge step taken this frame; the flag and the bonus
            // are cleared at the end of Update.
            additionalTimer = 5;
        }

        // Example: with allTime 60 and 45 seconds left, the indicator shows (60 - 45) / 60 = 0.25.
        if (timeLimit > 0 && !BridgeMainGame.USER_WIN_GAME && !brutforceOnce) {
            timeLimit -= Time.deltaTime;
            BridgeMainGame.bridgeMiniGame.timerText[gameControll.miniGameLevel].text =(int)timeLimit + " sec";
            float timerChargeMiniGamePart = (allTime - timeLimit) / allTime;

            BridgeMainGame.bridgeMiniGame.puzzlePartIndicators[gameControll.miniGameLevel].value = timerChargeMiniGamePart;

            if (timeLimit <= 10 && !lowTimeOnce) {
                lowTimeOnce = true;
                SoundController.GetInstance().Play(VoiceType.LowTime);
            }

            // Once timeLimit is 0 or below, the outer condition fails on later frames, so this
            // branch runs only once per countdown.
            if (timeLimit <= 0) {    
                miniGameResult = MiniGameResult.Timeout;
                SoundController.GetInstance().Play(VoiceType.FailMiniGame);
                MakeAllRedBorder();

                gameControll.miniGameGO.GetComponent<Animation>().PlayQueued("Show_Big_Brutforce");    
            }
        }
      
		
		RaycastHit hit;
        Ray ray = new Ray(_myTrans.position, _myTrans.forward);
		
        // If the ray misses or no mini game is running, the current charge and selection stay as
        // they are.
        if (Physics.Raycast(ray, out hit, 1000f, mask) && GameController.miniGamePlayNow)
        {
            // A gaze that moves straight onto another dot or button drops the old one's charge.
            if (selectedObject != null && selectedObject != hit.collider.GetComponent<DotGO>())
                OffProgressBar();

            switch (hit.collider.tag)
            {

                case "DotGO":
                    // The first frame on a dot only records it. The charge starts on the following
                    // frames.
                    if (selectedObject != null)
                    {
                        if (firstSelected == null)
                        {                            
                            AddTimer(Time.deltaTime + additionalTimer);
                        } else {

                            // With a first dot chosen, a second dot charges only when
                            // BridgeMainGame allows the pair; otherwise the fail cursor shows and
                            // no time is added.
                            if (BridgeMainGame.bridgeMiniGame.CheckConnection(firstSelected.dot, selectedObject.dot))
                            {
                                AddTimer(Time.deltaTime + additionalTimer);
                            } else {
                                ChangeCursor(true);
                            }
                        }
                    } else {
                        selectedObject = hit.collider.GetComponent<DotGO>();
                    }

                    break;
                case "UI_Panel":
                    // Looking at the panel drops any charge and restores the normal cursor if a
                    // refused pair had switched it.
                    OffProgressBar();
                    ChangeCursor(false);
                    break;

                case "BruteforceButton":

                    // In Gear VR mode the button charges 5 seconds more each frame, but firing
                    // still needs a tap; the button's collider must carry a DotGO, since its
                    // slider shows the charge.
                    if (selectedObject != null)
                        AddBrutForceTimer(Time.deltaTime + (GlobalPointManager.GearVR_Mode ? 5 : 0));
                    else
                        selectedObject = hit.collider.GetComponent<DotGO>();                 

                    break;

            }
            
        } 

        if(wasClick){
            additionalTimer = 0;
            wasClick = false;
        }

	}

    /// <summary>
    /// Marks the timeout through bigBruteForce and paints the three part indicators and every
    /// border image red.
    /// </summary>
    void MakeAllRedBorder() {

        bigBruteForce = true;

        for (int i = 0; i < 3; i++) {
            BridgeMainGame.bridgeMiniGame.puzzlePartIndicators[i].fillRect.GetComponent<Image>().color = BridgeMainGame.bridgeMiniGame.redColor;
        }

        Image[] borderParts = BridgeMainGame.bridgeMiniGame.borderParent.GetComponentsInChildren<Image>();

        foreach (var item in borderParts) {
            item.color = BridgeMainGame.bridgeMiniGame.redColor;
        }
    }

    /// <summary>
    /// Ends the round as lost through GameController.EndMiniGame(false) and turns the indicators
    /// and borders yellow.
    /// </summary>
    void EndGame_Loose() {
        MakeYellowBorder();

        SoundController.GetInstance().PlayUI(SoundController.GetInstance().selectBruteForce);
        SoundController.GetInstance().Play(VoiceType.BruteForceVault);
        gameControll.EndMiniGame(false);
        OffProgressBar();
        brutforceOnce = true;
    }

    void MakeYellowBorder() {
        for (int i = 0; i < 3; i++) {
            BridgeMainGame.bridgeMiniGame.puzzlePartIndicators[i].fillRect.GetComponent<Image>().color = BridgeMainGame.bridgeMiniGame.yellowColor;
        }

        Image[] borderParts = BridgeMainGame.bridgeMiniGame.borderParent.GetComponentsInChildren<Image>();

        foreach (var item in borderParts) {
            item.color = BridgeMainGame.bridgeMiniGame.yellowColor;
        }
    }

    void ChangeCursor(bool wasFail)
    {
        if (wasFail)
        {
            wasFailBefore = true;
            cursorMaterial.mainTexture = failConnectCursor;
        }
        else 
        {
            if (wasFailBefore)
            {
                cursorMaterial.mainTexture = cursorTexture;
            }
        }
    }

    void AddBrutForceTimer(float time) {
        if (!brutforceOnce)
        {
            timer += time;

            float timerValue = Mathf.Clamp01(timer / brutforceTime);
            selectedObject.slider.value = timerValue;

            // && binds tighter than ||: outside Gear VR a full charge fires, while in Gear VR mode
            // it also needs a tap in this frame.
            if (timerValue == 1 && !GlobalPointManager.GearVR_Mode || GlobalPointManager.GearVR_Mode && timerValue == 1 && wasClick){
                
                // The artefact is spent only if artefact 0 is selected, it has not been used yet,
                // and the countdown has not run out; otherwise the round ends as lost.
                if (ArtifactsController.selectedArtifact == 0 && !ArtifactsController.artefactUsed && !bigBruteForce)
                {
                    miniGameResult = MiniGameResult.UseArtefact;
                    brutforceOnce = true;
                    timer = 0;
                    ArtifactsController.artefactUsed = true;
                    SoundController.GetInstance().Play(SoundTypes.SelectLevel);
                    BridgeMainGame.bridgeMiniGame.ReallyWinMiniGamePart(true);
                    
                }
                else
                {
                    // A Timeout result is kept and not overwritten by Hack.
                    if (miniGameResult != MiniGameResult.Timeout) {
                        miniGameResult = MiniGameResult.Hack;
                    }
                    EndGame_Loose();
                }
            }
        }

    }

    float additionalTimer = 0;
    void AddTimer(float time)
    {
        if (!BridgeMainGame.USER_WIN_GAME)
        {
            float timerValue = 0;
            // lastSelected holds the dot just picked as first. It gets no charge until the gaze
            // moves to another target and OffProgressBar clears lastSelected, so keeping the gaze
            // on it after the pick does not start deselecting it.
            if (lastSelected != null && lastSelected.Equals(selectedObject))
            {
            }
            else
            {

                timer += time;
                if (firstSelected != null && firstSelected.Equals(selectedObject))
                {
                    // Deselecting the first dot takes longer: with triggeringTime 2 and
                    // additionalUnselectTime 1, it needs 3 seconds of gaze instead of 2.
                    timerValue = Mathf.Clamp01(timer / (triggeringTime + additionalUnselectTime));
                }
                else
                {
                    timerValue = Mathf.Clamp01(timer / triggeringTime);
                }

                selectedObject.slider.value = timerValue;

                if (timerValue == 1)
                {

                    if (firstSelected == null)
                    {
                            //выбран первый обджект
                        SoundController.GetInstance().PlayUI(SoundController.GetInstance().selectChip);

                        // OffProgressBar clears lastSelected, so it is set again after that call.
                        firstSelected = selectedObject;
                        firstSelected.select.enabled = true;
                        OffProgressBar();
                        lastSelected = firstSelected;
                        
                        
                    }
                    else
                    {
                        //select two objects
                        if (!firstSelected.Equals(selectedObject))
                        {
                            int connectResult = BridgeMainGame.bridgeMiniGame.ConnectTwoDots(firstSelected.dot, selectedObject.dot);

                            // A return of 0 is treated as a disconnect; any other value counts as
                            // a new connection.
                            if (connectResult == 0)
                            {
                                //disconect
                                SoundController.GetInstance().PlayUI(SoundController.GetInstance().disconnectChip);
                            }
                            else
                            {
                                //connect
                                SoundController.GetInstance().PlayUI(SoundController.GetInstance().connectChip);
                            }

                            InitTextForDot(firstSelected);
                            InitTextForDot(selectedObject);
                            
                        } else {
                            SoundController.GetInstance().PlayUI(SoundController.GetInstance().unSelectChip);
                        }
                        // Both the pair case and the same-dot case end here, leaving nothing
                        // selected so the next dot starts a new pair.
                        firstSelected.select.enabled = false;
                        
                        OffProgressBar();
                        firstSelected = null;
                        selectedObject = null;
                    }
                }
            }
        }
        
    }

    public void InitTextForDot(DotGO dotGO){                        
        // Shows the current weight over the target weight, e.g. 2/3 in cyan, 3/3 in green and 4/3
        // in red.
        dotGO.text.text = dotGO.dot.weight + "/" + dotGO.dot.rightWeigth;
        if (dotGO.dot.weight == dotGO.dot.rightWeigth) {
            dotGO.text.color =  Color.green;
        }
        else if (dotGO.dot.weight > dotGO.dot.rightWeigth)
        {
            dotGO.text.color = Color.red;
        }
        else
        {
            dotGO.text.color = Color.cyan;
        }
    }

    void OffProgressBar()
    {
        timer = 0;

        if (selectedObject != null)
        {
            selectedObject.slider.value = selectedObject.slider.minValue;
            selectedObject = null;
        }
        // Clearing lastSelected lets the dot picked as first be charged again for deselection.
        lastSelected = null;
    }

    /// <summary>
    /// A time of -1 means no limit; the text is hidden and the countdown left over from before is
    /// stopped.
    /// </summary>
    public void InitTimer(int time) {
        if (time != -1)
        {
            BridgeMainGame.bridgeMiniGame.timerText[gameControll.miniGameLevel].gameObject.SetActive(true);
            // allTime keeps the starting value as the denominator for the indicator fill; clearing
            // brutforceOnce restarts the countdown and lets the bruteforce button charge again.
            timeLimit = time;
            allTime = timeLimit;
            lowTimeOnce = false;
            brutforceOnce = false;
        }
        else
        {
            BridgeMainGame.bridgeMiniGame.timerText[gameControll.miniGameLevel].gameObject.SetActive(false);
            timeLimit = 0;
            brutforceOnce = false;
        } 
    }

    /// <summary>
    /// Rounds up, e.g. 4.2 seconds left gives 5; returns 0 when no countdown is running or it has
    /// run out.
    /// </summary>
    public int GetTimerLimit() {
        int secondsLeft = 0;
        if (timeLimit > 0)
            secondsLeft = Mathf.CeilToInt(timeLimit);
        return secondsLeft;
    }
}
