/*
 * Drives a gaze-operated menu. Every frame a ray along this object's forward axis picks a tagged
 * collider, and holding the gaze fills that target's slider until it fires a level, menu, ability,
 * artefact or object action. One target of each kind is tracked, and all kinds share one timer;
 * OffProgressBar zeroes that timer and clears every selection. Awake loads saved progress, and
 * OnMenu then shows either a numbered tutorial story step or the plain menu; CloseStoryUIMenu or
 * OnMenuAfterStart then set the static canUseInterface flag that lets Update react. In GearVR_Mode
 * a touchpad tap, caught by HandleTouchHandler, is also needed to confirm.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_LevelMenu : MonoBehaviour 
{
	
	
	
	/// <summary>
	/// PlayerPrefs key set to 1 when the "BossLvl" scene is started; while it is still 0,
	/// CheckForStoryPart_Menu can pick story step 3.
	/// </summary>
	const string wasBossLvl = "wasBossLvlTry";
	
	/// <summary>
	/// PlayerPrefs key read by CheckForStoryPart_Menu; while it and entry 0 of levelPoint are both
	/// 0 or less, story step 0 is chosen.
	/// </summary>
	public static string firstPartFirstLevelComplite = "skipTutorFirstPart";
	
	public LayerMask mask;
	
	Transform _myTrans;
	
	public GameObject menu;
	public int lastLevel;
	
	LevelInfo selectedlevel;
	/// <summary>
	/// Gaze time for whichever target is selected; all four AddTimer methods add to it, and only
	/// OffProgressBar zeroes it.
	/// </summary>
	float timer;
	/// <summary>
	/// Seconds of gaze, counting any additionalTimer added per frame, needed for progress to reach
	/// 1.
	/// </summary>
	public float triggeringTime; 
	
	public bool levelLoading;
	
	/// <summary>
	/// Static; set together with GlobalPointManager.currentLevelName when a level is chosen, and
	/// read by CloseMenu and by the -4 start button's event.
	/// </summary>
	public static int CurrentSelectedLevel;
	
	public bool levelMenuOpen = false;
	public bool gradeMenuOpen = false;
	public bool artifactMenuOpen = false;
	public bool buyMenuOpen = false;
	
	AbilityInfo selectedAbility;
	public AbilityInfo[] abilityList;
	
	/// <summary>
	/// Number of the menu button that last fired; -666 means none. AddTimer will not fire the same
	/// button again until OffProgressBar restores -666.
	/// </summary>
	int rememberedButton;
	
	
	bool wasMissionTip = false;
	bool wasGradeTip = false;
	bool wasFreePointTip = false;
	
	public GameObject GradeTipGO;
	public GameObject MissionTipGO;
	public GameObject FreePointTipGO;
	
	/// <summary>
	/// With countAbilitySelection, lets repeated picks of the same ability fire faster; both are
	/// reset when the gaze lands on a UI_Panel collider.
	/// </summary>
	AbilityType rememberedAbility;
	int countAbilitySelection = 0;
	
	
	ActiveObject selectedObject;
	
	Artefact_UI_Info selectedArtifact;
	
	Artefact_UI_Info[] listOfArtef_UI;
	
	bool syranexMenuOpen;
	
	bool onOptions;
	
	/// <summary>
	/// Static gate for Update. It is false from Awake until OnMenuAfterStart or CloseStoryUIMenu,
	/// and the cancel (-5) and trial-end (-33) buttons set it false again.
	/// </summary>
	public static bool canUseInterface;
	
	/// <summary>
	/// Current tutorial step, 0 to 3, from CheckForStoryPart_Menu, or -1 for none; OffTutor sets -1
	/// so the tutorial branches run only once.
	/// </summary>
	int storyPart;
	
	public GameObject cursorObject;
	
	/// <summary>
	/// Set by a single tap in GearVR_Mode and cleared at the end of Update, so a tap counts only
	/// for the one Update that sees it.
	/// </summary>
	bool wasClick;
	/// <summary>
	/// Extra seconds added to the timer each frame on top of Time.deltaTime. At 5, any
	/// triggeringTime of 5 or less fills in one frame, and in GearVR_Mode the tap then decides.
	/// </summary>
	float additionalTimer;
	
	void Awake()
	{

		additionalTimer = 0;
		// Paired with the unsubscribe in OnDisable.
		OVRTouchpad.TouchHandler += HandleTouchHandler;
		Debug.Log("On touchpud");
		// Loads saved progress before anything below reads levelPoint or freePoints.
		GlobalPointManager.InitFromSave();

		canUseInterface = false;

		// With no menu assigned in the Inspector, the menu root and tip objects come from the
		// scene's SceneMenuRef; the back button is hidden while entry 0 of levelPoint is 0 or
		// less.
		if (menu == null)
		{
			SceneMenuRef sceneRef = GameObject.FindObjectOfType<SceneMenuRef> ();
			menu = sceneRef.allUI.gameObject;
			GradeTipGO = sceneRef.GradeTipGO;
			MissionTipGO = sceneRef.MissionTipGO;
			FreePointTipGO = sceneRef.FreePointTipGO;

			if (GlobalPointManager.levelPoint [0] <= 0) 
			{
				sceneRef.backButton.alpha = 0;
			}
		}

		onOptions = false;
		_myTrans = transform;
		lastLevel = PlayerPrefs.GetInt ("lastLevel",0);


		StartCoroutine (GetComponent<FadeInMenuScript> ().FadeOut ());
		
		listOfArtef_UI = FindObjectsOfType<Artefact_UI_Info>();
		rememberedButton = -666;
		// Delayed 3 seconds, so the tip appears after the fade started above.
		Invoke("TryShowTips", 3);
	}

	/// <summary>
	/// Only a single tap in GearVR_Mode sets wasClick; other touch events and modes leave it
	/// unchanged.
	/// </summary>
	void HandleTouchHandler(System.Object sender, EventArgs args)
	{
		OVRTouchpad.TouchArgs touchArgs = (OVRTouchpad.TouchArgs)args;

		switch(touchArgs.TouchType) 
		{
		case OVRTouchpad.TouchEvent.SingleTap:
			
	
				if( GlobalPointManager.GearVR_Mode) 
				{
					wasClick =true;
				}
			break;
			
		}
	}


	/// <summary>
	/// A story step of 0 or more replaces the normal opening; -1 goes straight to the interactive
	/// menu.
	/// </summary>
	internal void  OnMenu()
	{
		storyPart = CheckForStoryPart_Menu ();

		if (storyPart >= 0) 
		{
			OnStory();
		}
		else
			OnMenuAfterStart ();

	}
	
	
	
	
	/// <summary>
	/// Plays "get_full" instead of "closeAll" when not in GearVR_Mode, the selected level number is
	/// above trialLevels and the API instance reports the application unavailable; levelMenuOpen is
	/// cleared either way.
	/// </summary>
	public void CloseMenu()
	{
		if(!GlobalPointManager.GearVR_Mode  && GlobalPointManager.trialLevels <  CurrentSelectedLevel
		   && Assets.SyranexAPI.Scripts.SyranexAPI.Instance != null && Assets.SyranexAPI.Scripts.SyranexAPI.Instance.CheckIsApplicationAvailable_MY()==false)
		{
			menu.GetComponent<Animation>().PlayQueued("get_full");
			if(GlobalPointManager.HTCSupport)
			{
				GameObject.FindObjectOfType<SceneMenuRef>().fullVersionBanner.SetActive(false);
				GameObject.FindObjectOfType<SceneMenuRef>().cuVersionBanner.SetActive(true);
			}
		}
		else 
			menu.GetComponent<Animation>().PlayQueued("closeAll");
		
		levelMenuOpen = false;

	}


	/// <summary>
	/// Checks run in order and each match overwrites part, so the last matching step wins. Example:
	/// entries 3 and 15 of levelPoint above 0, no artefact selected (-1) and the boss key still 0
	/// match steps 2 and 3, and 3 is returned; no match returns -1.
	/// </summary>
	int CheckForStoryPart_Menu ()
	{
		int part = -1;
		
		if (GlobalPointManager.levelPoint[0] <= 0 && PlayerPrefs.GetInt(firstPartFirstLevelComplite	, 0) <= 0) 
		{
			part = 0;
		}
		
		
		if( GlobalPointManager.levelPoint[0] > 0 && GlobalPointManager.levelPoint[1] <= 0 && GlobalPointManager.freePoints > 0)
		{
			part = 1;
		}
		
		if( GlobalPointManager.levelPoint[3]  > 0 && ArtifactsController.selectedArtifact < 0)
		{
			part = 2;
		}
		if( GlobalPointManager.levelPoint[15]  > 0 && PlayerPrefs.GetInt(wasBossLvl, 0) == 0)
		{
			part = 3;
		}
		
		return part;
	}


	
	/// <summary>
	/// Queues the story panel for storyPart and hides two of the mission, upgrade and artefact
	/// sections. canUseInterface stays false, so gaze input waits for CloseStoryUIMenu.
	/// </summary>
	internal void OnStory()
	{
		
		switch (storyPart) 
		{
		case 0:

			menu.GetComponent<Animation>().PlayQueued("storyUI1");
			menu.GetComponent<Animation>().PlayQueued("upgradesOff");
			menu.GetComponent<Animation>().PlayQueued("artefOff");
			
			break;
		case 1:
	
			menu.GetComponent<Animation>().PlayQueued("storyUI2");
			menu.GetComponent<Animation>().PlayQueued("missionsOff");
			menu.GetComponent<Animation>().PlayQueued("artefOff");
			
			break;
		case 2:
		
			menu.GetComponent<Animation>().PlayQueued("storyUI3");
			menu.GetComponent<Animation>().PlayQueued("missionsOff");
			menu.GetComponent<Animation>().PlayQueued("upgradesOff");

			break;
		case 3:

			menu.GetComponent<Animation>().PlayQueued("storyUI4");
			menu.GetComponent<Animation>().PlayQueued("artefOff");
			menu.GetComponent<Animation>().PlayQueued("upgradesOff");
			
			break;
		default:
			
			break;
		}
		
		GameObject.FindObjectOfType<SceneMenuRef>().StoryUI.InitStoryUI (storyPart);
		
		
	}
	
	/// <summary>
	/// Unlocks gaze input and shows the step's first tip. For steps 0 to 2, opening the related
	/// menu in AddTimer hides it and shows a second tip; for step 3, opening the level menu calls
	/// OffTutor.
	/// </summary>
	internal void CloseStoryUIMenu()
	{
		canUseInterface = true;
		menu.GetComponent<Animation>().PlayQueued("storyUIclose");
		switch (storyPart) 
		{
		case 0:
			GameObject.FindObjectOfType<SceneMenuRef>().mission_tip_tutor.SetActive(true);
			break;
		case 1:
			GameObject.FindObjectOfType<SceneMenuRef>().upgrade_tip_tutor.SetActive(true);
			break;
		case 2:
			GameObject.FindObjectOfType<SceneMenuRef>().artefact_tip_tutor.SetActive(true);
			break;
		case 3:
			GameObject.FindObjectOfType<SceneMenuRef>().finalMission_tip_tutor.SetActive(true);
			break;
		default:
			
			break;
		}
	}


	/// <summary>
	/// The menu is made active before "menuOn" is queued, and gaze input is unlocked.
	/// </summary>
	internal void OnMenuAfterStart()
	{
		menu.SetActive(true);

		canUseInterface = true;

		menu.GetComponent<Animation>().PlayQueued("menuOn");

	}
	
	/// <summary>
	/// Ends the tutorial by restoring the buttons, removing the step's last tip and setting
	/// storyPart to -1. It is reached when the step's goal is met: step 0 by starting scene "test
	/// 0", step 1 by adding a HealingPower point, step 2 by choosing artefact 0, step 3 by opening
	/// the level menu.
	/// </summary>
	void OffTutor()
	{
		
		menu.GetComponent<Animation>().PlayQueued("buttonsOn");
		switch (storyPart) 
		{
		case 0:
			
			GameObject.FindObjectOfType<SceneMenuRef>().mission_tip2_tutor.SetActive(false);
			break;
		case 1:
			
			GameObject.FindObjectOfType<SceneMenuRef>().upgrade_tip2_tutor.GetComponent<Animation>().PlayQueued("Hide_mission_tip");
			
			break;
		case 2:
			
			GameObject.FindObjectOfType<SceneMenuRef>().artefact_tip2_tutor.GetComponent<Animation>().PlayQueued("Hide_mission_tip");
			
			break;
		case 3:
			
			GameObject.FindObjectOfType<SceneMenuRef>().finalMission_tip_tutor.GetComponent<Animation>().PlayQueued("Hide_mission_tip");
			
			break;
		default:
			
			break;
		}

		storyPart = -1;
	}
	
	/// <summary>
	/// Runs once, from the Invoke in Awake.
	/// </summary>
	void TryShowTips()
	{ 
		if(GlobalPointManager.freePoints > 0)
		{
			FreePointTips(true);
		}
	}
	
	
	
	/// <summary>
	/// While input is allowed, casts up to 1000 units against mask and routes the hit by tag. The
	/// first frame on a target only stores it, and later frames advance its timer. Leaving a target
	/// or hitting nothing does not clear the selection; only a UI_Panel hit or a completed action
	/// does, so the gaze must cross a panel between targets.
	/// </summary>
	void Update()
	{

		if(Input.GetKeyDown(KeyCode.O))
		{
			onOptions = !onOptions;
		}

		// Reapplied every frame, so the reset after a tap below lasts only until the next Update.
		if(GlobalPointManager.GearVR_Mode)
			additionalTimer = 5;

		RaycastHit hit;
		Ray ray = new Ray(_myTrans.position,_myTrans.forward);
		// Hidden each frame; only a UI_Panel hit shows it again.
		cursorObject.SetActive(false);

		if(canUseInterface)
		{
			if (Physics.Raycast(ray, out hit,1000,mask))
			{
		

				switch(hit.collider.tag)
				{
				
				
				case "ActiveObject_UI":


					// Objects without a slider are activated on every frame of gaze; ones with a
					// slider fill through AddTimer_SelectedObj.
					if(selectedObject != null)
					{
						if(selectedObject.slider == null)
						{
							selectedObject.Activate();
						}
						else
							AddTimer_SelectedObj(Time.deltaTime + additionalTimer);
					}
					else
					{
						selectedObject =  hit.collider.GetComponent<ActiveObject>();
					}

				break;
				
				
				case "Level":
				
				if(selectedlevel != null)
				{

						// A locked level is stored but never fills.
						if(!selectedlevel.locked)
							AddTimer(Time.deltaTime + additionalTimer);
				}
				else
				{	
					selectedlevel =  hit.collider.GetComponent<LevelInfo>();
				}
				break;
				
				
				case "Artefact":
				
				if(selectedArtifact != null)
				{
						// Only entries with full set can fill.
						if (selectedArtifact.full)
						{
							AddTimerArtifact(Time.deltaTime + additionalTimer );
						}
				}
				else
				{
					selectedArtifact =  hit.collider.GetComponent<Artefact_UI_Info>();
				}
				break;
				
				
				
				case "Ability":
				
				if(selectedAbility != null)
				{
						AddTimerAbility(Time.deltaTime + additionalTimer);
				}
				else
				{
						AbilityType ability = hit.collider.GetComponent<AbilityInfo>().abilityType; 
						// Reset is always selectable. Any other ability must be unlocked and
						// either be a plus button with a free point to spend or a minus button
						// whose ability level is above 0. Nothing is stored unless the grade menu
						// is open, so the check repeats every frame until then.
						if(ability == AbilityType.Reset || GlobalPointManager.AbilityUnlock(ability) && (hit.collider.GetComponent<AbilityInfo>().plus && GlobalPointManager.freePoints > 0 || !hit.collider.GetComponent<AbilityInfo>().plus && GlobalPointManager.GetAbilityLevel(ability) > 0))
						{
							if(gradeMenuOpen)
							{
								selectedAbility =  hit.collider.GetComponent<AbilityInfo>();
								if(selectedAbility.select != null)
									selectedAbility.select.SetActive(true);
							}
						}
				}
				break;
				
				
				
				// The background panel shows the cursor, turns off an active slider-less object,
				// drops the repeat bonus and clears every selection and the shared timer.
				case "UI_Panel":

					cursorObject.SetActive (true);
					
					if(selectedObject != null)
					{
						if(selectedObject.slider == null)
						{
							selectedObject.Deactivate();
							selectedObject = null;
						}
					}
					
					rememberedAbility = AbilityType.Reset;
					countAbilitySelection = 0;
					OffProgressBar();
				break;
				}
			}
		}

		// Consumed here so one tap confirms at most one frame's trigger.
		if(wasClick)
		{
			additionalTimer = 0;
			wasClick = false;
		}
	}
	
	
	/// <summary>
	/// Resets each selected target's slider to its minimum, drops all four selections, zeroes the
	/// shared timer and lets every button fire again by restoring -666.
	/// </summary>
	void OffProgressBar( )
	{
		timer = 0;
		
		if(selectedlevel!= null)
		{
			if(selectedlevel.slider != null)
				selectedlevel.slider.value = selectedlevel.slider.minValue;
			
			selectedlevel = null;
		}
		
		if(selectedAbility!= null)
		{
			if(selectedAbility.slider != null)
				selectedAbility.slider.value = selectedAbility.slider.minValue;
			
			if(selectedAbility.select != null)
				selectedAbility.select.SetActive(false);
			
			
			selectedAbility = null;
		}

		
		if(selectedObject!= null)
		{
			if(selectedObject.slider != null)
				selectedObject.slider.value = selectedObject.slider.minValue;
			
			
			
			selectedObject = null;
		}
		
		if(selectedArtifact!= null)
		{
			if(selectedArtifact.slider != null)
				selectedArtifact.slider.value = selectedArtifact.slider.minValue;
			
			selectedArtifact = null;
		}
		
		rememberedButton = -666;

	}
	
	/// <summary>
	/// Does nothing while levelLoading is set or the level has no slider; negative levelNum values
	/// are menu buttons, the rest are levels.
	/// </summary>
	void AddTimer(float time)
	{
		if(!levelLoading && selectedlevel.slider != null)
		{
	
			timer += time;
			
			float progress = Mathf.Clamp01(timer / triggeringTime);

			// Buttons -1 to -3 show no progress while their own menu is already open.
			switch (selectedlevel.levelNum)
			{
				
			case -1:
			
				if(!levelMenuOpen)
					selectedlevel.slider.value = progress;		
				
				break;
				
			case -2:
				if(!gradeMenuOpen)
					selectedlevel.slider.value = progress;
				
				break;
				
				
			case -3:
				
				if(!artifactMenuOpen)
					selectedlevel.slider.value = progress;
				
				break;
				

				
			default:
				
				selectedlevel.slider.value = progress;
				
				break;
			}
			
			
			// && binds tighter than ||, so this reads: progress 1 outside GearVR_Mode, or progress
			// 1 plus a tap inside it; the other AddTimer methods use the same rule.
			if((progress == 1 && !GlobalPointManager.GearVR_Mode) || (GlobalPointManager.GearVR_Mode && progress == 1) && wasClick)
			{
				
				// Buttons that store themselves in rememberedButton fire once per gaze; progress
				// stays at 1 with no repeat until OffProgressBar runs.
				if(rememberedButton != selectedlevel.levelNum)
				{


					if(Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null)
					{
						string[] eventParams = new string[10];
						eventParams[0] = "Level_"+selectedlevel.levelNum;
						// Sends event 31 with one filled parameter, for example "Level_-2" for the
						// upgrade button.
						Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent(31, eventParams, string.Empty);
					}
					switch (selectedlevel.levelNum)
					{
						
					case -1:
						
						rememberedButton = selectedlevel.levelNum;
						
						// Each of these three cases clears the other two menu flags, so at most
						// one of levelMenuOpen, gradeMenuOpen and artifactMenuOpen is set by them.
						if(menu != null && !levelMenuOpen)
						{
							
							levelMenuOpen = true;
							artifactMenuOpen = false;
							gradeMenuOpen = false;
							PlayerPrefs.SetInt("OnceLevelMenu", 10);
							
							if(storyPart == 0)
							{
								GameObject.FindObjectOfType<SceneMenuRef>().mission_tip_tutor.GetComponent<Animation>().PlayQueued("Hide_mission_tip");
								GameObject.FindObjectOfType<SceneMenuRef>().mission_tip2_tutor.SetActive(true);
							}
							if(storyPart == 3)
							{
								OffTutor();
							}
							
							menu.GetComponent<Animation>().PlayQueued("choose_mission");
							SoundController.GetInstance().Play(SoundTypes.OpenMenu);
							
							if(buyMenuOpen)
								buyMenuOpen = false;
						}
						break;
						
					case -2:
						
						rememberedButton = selectedlevel.levelNum;
						
						if(menu != null && !gradeMenuOpen)
						{
							gradeMenuOpen = true;
							artifactMenuOpen = false;
							levelMenuOpen = false;
							PlayerPrefs.SetInt("OnceGradeMenu", 10);
							FreePointTips(false);
							
							if(storyPart == 1)
							{
								GameObject.FindObjectOfType<SceneMenuRef>().upgrade_tip_tutor.GetComponent<Animation>().PlayQueued("Hide_mission_tip");
								GameObject.FindObjectOfType<SceneMenuRef>().upgrade_tip2_tutor.SetActive(true);
							}
							
							menu.GetComponent<Animation>().PlayQueued("choose_ability");
							
							SoundController.GetInstance().Play(SoundTypes.OpenMenu);
						}
						break;
						
					case -3:
						
						rememberedButton = selectedlevel.levelNum;
						
						if(menu != null && !artifactMenuOpen)
						{
							artifactMenuOpen = true;
							gradeMenuOpen = false;
							levelMenuOpen = false;
							
							if(storyPart == 2)
							{
								GameObject.FindObjectOfType<SceneMenuRef>().artefact_tip_tutor.GetComponent<Animation>().PlayQueued("Hide_mission_tip");
								GameObject.FindObjectOfType<SceneMenuRef>().artefact_tip2_tutor.SetActive(true);						
							}
							
							menu.GetComponent<Animation>().PlayQueued("abil_to_artef");
							
							SoundController.GetInstance().Play(SoundTypes.OpenMenu);
						}
						break;
						
					case -4:
						
						rememberedButton = selectedlevel.levelNum;
						
						// Starts only after a level choice below has stored currentLevelName; the
						// event carries the level number, the ability text and the artefact
						// number.
						if(!string.IsNullOrEmpty(GlobalPointManager.currentLevelName))
						{
							if(Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null)
							{
								string[] startParams = new string[10];
								startParams[0] = CurrentSelectedLevel.ToString();
								startParams[1] = GlobalPointManager.GetAllAbilityText();
								startParams[2] = ArtifactsController.selectedArtifact.ToString();
								Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent(32, startParams, string.Empty);
						    }
							// Blocks any further AddTimer work.
							levelLoading = true;
							
							GameObject.FindObjectOfType<WalkerMenuAnimationScript>().StartMission();	
							
							SoundController.GetInstance().Play(SoundTypes.SelectLevel);
						
						}
						
						break;
						
					case -5:
						
						// Cancelling works only once entry 0 of levelPoint is above 0, and it then
						// locks gaze input.
						if(GlobalPointManager.levelPoint[0] > 0)
						{
							canUseInterface = false;
							GameObject.FindObjectOfType<WalkerMenuAnimationScript>().CancelMission();
							SoundController.GetInstance().Play(SoundTypes.SelectLevel);
						}
						break;
						
					case -6:
						
						
						OffProgressBar();
						SoundController.GetInstance().Play(SoundTypes.SelectLevel);
						menu.GetComponent<Animation>().PlayQueued("start");
						
						break;
						
					case -7:
						
						OffProgressBar();
						SoundController.GetInstance().Play(SoundTypes.SelectLevel);
						
						menu.GetComponent<Animation>().PlayQueued("take_off");

						// After "take_off", GoByRefAndCloseMenu_C opens a page and quits.
						StartCoroutine(GoByRefAndCloseMenu_C());
						
						break;
						
				
						
					case -33:
						
						rememberedButton = selectedlevel.levelNum;
						
						if(menu != null)
						{
							SoundController.GetInstance().Play(SoundTypes.SelectLevel);
							// Reports the trial end, then locks input and cancels the mission like
							// -5.
							Assets.SyranexAPI.Scripts.SyranexAPI.Instance.SetTrialLevelEndReached();
							canUseInterface = false;
							GameObject.FindObjectOfType<WalkerMenuAnimationScript>().CancelMission();
						}
						break;
						
					default:
						// Levels flagged notBriefing start at once; the others open their
						// briefing.
						if(selectedlevel.notBriefing)
						{
							// Records the boss key, so CheckForStoryPart_Menu no longer picks step
							// 3.
							if(selectedlevel.sceneLoadName.Equals("BossLvl"))
							{
								PlayerPrefs.SetInt(wasBossLvl, 1);
							}
							
							if(storyPart == 0 && selectedlevel.sceneLoadName.Equals("test 0"))
							{

								OffTutor();
							}
							
							GlobalPointManager.currentLevelName = selectedlevel.sceneLoadName;
							CurrentSelectedLevel = selectedlevel.levelNum;
							
							SoundController.GetInstance().Play(SoundTypes.SelectLevel);
							OffProgressBar();
							GameObject.FindObjectOfType<WalkerMenuAnimationScript>().TryStartMission();
							
								
							break;
						}
						// The briefing path stores the same name and number; the -4 start button
						// requires the name to be set.
						GlobalPointManager.currentLevelName = selectedlevel.sceneLoadName;
						CurrentSelectedLevel = selectedlevel.levelNum;
						OpenMissionInfo(selectedlevel.levelNum, selectedlevel.sceneLoadName);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Repeating the last applied ability shortens the fill by a quarter per counted repeat.
	/// countAbilitySelection 1, 2 and 3 give 0.75, 0.5 and 0.25 of triggeringTime, e.g. 1.5, 1 and
	/// 0.5 seconds for 2. A different ability gets the full time, though only a UI_Panel hit resets
	/// the count.
	/// </summary>
	void AddTimerAbility(float time)
	{
		if(selectedAbility.slider != null)
		{
			
			timer += time;
			float triggerLimit = 0;
			
			if(rememberedAbility == selectedAbility.abilityType)
			{
				triggerLimit = triggeringTime * (1f - 0.25f * countAbilitySelection);
			}
			else
			{
				triggerLimit = triggeringTime;
			}
			
			float progress = Mathf.Clamp01(timer / triggerLimit);
			
			selectedAbility.slider.value = progress;
			
			if((progress == 1 && !GlobalPointManager.GearVR_Mode)  || (GlobalPointManager.GearVR_Mode && progress == 1 && wasClick ))
		{
				
				
				// Reset skips the event and repeat count and clears every ability through
				// ResetAllAbility.
				if(selectedAbility.abilityType != AbilityType.Reset)
				{
					if(Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null)
					{
						string[] eventParams = new string[10];
						eventParams[0] = "Ability_"+(selectedAbility.plus ? "plus_" :"minus_") + selectedAbility.abilityType.ToString();
						Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent(31, eventParams, string.Empty);
					}
					
					// Clamped at 3 so the limit stays at a quarter of triggeringTime and never
					// reaches 0.
					countAbilitySelection = Mathf.Clamp(countAbilitySelection + 1, 0, 3);
				
				
				
		
					rememberedAbility = selectedAbility.abilityType;
					SoundController.GetInstance().Play(SoundTypes.AddAbility);
					if(selectedAbility.plus)
					{
						if(storyPart == 1 && selectedAbility.abilityType == AbilityType.HealingPower)
						{
							OffTutor();
						}
						GlobalPointManager.AddPointToAbility(selectedAbility.abilityType);
					}
					else
						GlobalPointManager.RemovePointFromAbility(selectedAbility.abilityType);
					
					selectedAbility.InitAbility(true);
					ChangeALLAbility();
				}
				else
				{
					
					SoundController.GetInstance().Play(SoundTypes.ResetAbility);
					GlobalPointManager.ResetAllAbility();
					ChangeALLAbility();
				}
				
				
				// Dropping the selection lets the next Update reselect the same ability at once,
				// so a held gaze keeps applying points at the shortened interval.
				OffProgressBar();
			}
			
		}
	}
	
	/// <summary>
	/// First gives the previously chosen artefact its activate button back, then records the new
	/// one and switches it to the activated look. The loop must run before SelectActiveArtifact,
	/// while ArtifactsController.selectedArtifact still holds the old number.
	/// </summary>
	void AddTimerArtifact(float time)
	{
		if(selectedArtifact.slider != null)
		{
	
			timer += time;
			
			float progress = Mathf.Clamp01(timer / triggeringTime);
			
			selectedArtifact.slider.value = progress;
			
			if((progress == 1 && !GlobalPointManager.GearVR_Mode) || (GlobalPointManager.GearVR_Mode && progress == 1) && wasClick)
			{
				if(Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null)
				{
					string[] eventParams = new string[10];
					eventParams[0] = "Artifact_"+selectedArtifact.artefactNum;
					Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent(31, eventParams, string.Empty);
				}
				listOfArtef_UI = FindObjectsOfType<Artefact_UI_Info>();
				
				// Every entry loses its selection mark; only the old active entry, numbered 0 or
				// above, is restored.
				for (int i = 0; i < listOfArtef_UI.Length; i++) 
				{
					listOfArtef_UI[i].select.SetActive(false);
					
					if(listOfArtef_UI[i].artefactNum == ArtifactsController.selectedArtifact && ArtifactsController.selectedArtifact >= 0)
					{
						listOfArtef_UI[i].activateButton.SetActive(true);
						listOfArtef_UI[i].activeText.enabled = true;
						  
						listOfArtef_UI[i].currentActivate.SetActive (false);
						listOfArtef_UI[i].activetedText.enabled = false;
					}
				}
				
				if(selectedArtifact.artefactNum == 0 && storyPart == 2)
				{
					
					OffTutor();
				}
				
				ArtifactsController.SelectActiveArtifact(selectedArtifact.artefactNum);
				
				
				selectedArtifact.select.SetActive(true);
				
				selectedArtifact.activateButton.SetActive(false);
				selectedArtifact.activeText.enabled = false;
				selectedArtifact.currentActivate.SetActive (true);
				selectedArtifact.activetedText.enabled = true;
				
				FindObjectOfType<ArtefactVisual>().InitArtefact(selectedArtifact.artefactNum);
				
				FindObjectOfType<WalkerMenuAnimationScript>().AcivateArtefactHolder();
				
				OffProgressBar();
				
				SoundController.GetInstance().Play(SoundTypes.ArtefActivate);
			}
		}
	}
	
	/// <summary>
	/// Fills the object's slider, activates the object once progress reaches 1, then clears the
	/// selection and the timer.
	/// </summary>
	void AddTimer_SelectedObj(float time)
	{
		if(selectedObject.slider != null)
		{
			
			timer += time;
			
			float progress = Mathf.Clamp01(timer / triggeringTime);
			
			selectedObject.slider.value = progress;
			
			if((progress == 1 && !GlobalPointManager.GearVR_Mode) || (GlobalPointManager.GearVR_Mode && progress == 1) && wasClick)
			{
				selectedObject.Activate();
				
				OffProgressBar();
			}
		}
	}

	
	/// <summary>
	/// Reloads the list from SceneMenuRef, replacing the Inspector value, and passes true to
	/// InitAbility only for the last entry; an empty list does nothing.
	/// </summary>
	void ChangeALLAbility()
	{
		abilityList = FindObjectOfType<SceneMenuRef> ().abilityList;
		
		for (int i = 0; i < abilityList.Length; i++) 
		{
			abilityList[i].InitAbility(i == (abilityList.Length - 1));
		}
	}
	
	
	/// <summary>
	/// Waits 5 seconds and opens one of two pages depending on IsUserConfirmed; if the API instance
	/// is null nothing is opened. Either way it quits one second later.
	/// </summary>
	IEnumerator GoByRefAndCloseMenu_C()
	{
		yield return new WaitForSeconds(5);
		
		if(Assets.SyranexAPI.Scripts.SyranexAPI.Instance != null)
		{
			if(Assets.SyranexAPI.Scripts.SyranexAPI.Instance.IsUserConfirmed)
			{
				Application.OpenURL("http://vr-store.example/applications");
			}
			else
			{
				Application.OpenURL(GlobalPointManager.regSyranexRef);
			}
		}
		
		
		Invoke("QuitApp",1);
	}
	
	/// <summary>
	/// Ignores null or empty names; otherwise sets levelLoading to block gaze triggers, clears
	/// artefactUsed and passes the name to the FadeIn coroutine.
	/// </summary>
	public void LoadLevel(string levelName)
	{
		if(!string.IsNullOrEmpty(levelName))
		{
			
			levelLoading = true;

			ArtifactsController.artefactUsed = false;
			StartCoroutine(GetComponent<FadeInMenuScript>().FadeIn(levelName));
		}
	}
	
	
	/// <summary>
	/// Switches from the mission list to the briefing for levelNum, then clears the gaze state so
	/// the briefing starts with empty sliders.
	/// </summary>
	void OpenMissionInfo(int levelNum, string loadedLevelName)
	{
		
		MissionInfoUIContainer missionInfo = GameObject.FindObjectOfType<MissionInfoUIContainer>();
		menu.GetComponent<Animation>().PlayQueued("missions_to_briefing");
		SoundController.GetInstance().Play(SoundTypes.OpenMenu);
		missionInfo.Init_UI(levelNum);
		
		OffProgressBar();
		
	}
	
	
	/// <summary>
	/// Showing needs free points above 0 and records that the tip was shown; hiding only acts after
	/// such a showing. With no tip object, neither does anything.
	/// </summary>
	void FreePointTips(bool show)
	{
		if(FreePointTipGO != null)
		{
			if(show)
			{
				if(GlobalPointManager.freePoints > 0 )
				{	
					wasFreePointTip = true;
					FreePointTipGO.SetActive(true);
					FreePointTipGO.GetComponent<Animation>().Play();
				}
			}
			else
			{
				if(wasFreePointTip)
				{
					FreePointTipGO.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Called by name through Invoke in GoByRefAndCloseMenu_C.
	/// </summary>
	void QuitApp() {
		Application.Quit();
	}

	/// <summary>
	/// Removes the touch handler added in Awake.
	/// </summary>
	void OnDisable() { 
		Debug.Log("off touchpad");
		OVRTouchpad.TouchHandler -= HandleTouchHandler;
	}

	void OnGUI()
	{
	}
}
