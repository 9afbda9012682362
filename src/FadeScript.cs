/*
 * Fades the screen by tinting a sphere spawned around the player's AvoidShootController transform.
 * FadeIn(bool) ends a mission: on a win it first flashes white. It then fades to black, hides the
 * cabin, pilot and interface (adding explosions on a loss), and clears again to show the score,
 * the titles or the lose animation. FadeIn(string) fades to black and loads a scene. FadeOut
 * clears from black at scene start, or hands off to OVRScreenFade in GearVR mode.
 * CreateSmallSphere builds the sphere whose material mat2 every fade animates, so it runs before
 * each use of fadeObj2 or mat2. It relies on Awake having set _transform.
 */
using UnityEngine;
using System.Collections;

public class FadeScript : MonoBehaviour {

	public GameObject fadePrefab;
	public Object fadePrefab2;

	private Material mat;
	private Transform _transform;
	private GameObject fadeObj;
	public float timeFadeIn = 1f;
	public float timeFadeOut = 1f;
	public int waitingRestartTime = 3;
	TextMesh textObject;
	GameObject fadeObj2;
	Material mat2;
	public GameObject lose;
	public GameObject[] Cabin, MyInterface;
	public OVRScreenFade ovrScreenFade;
	/// <summary>
	/// Seconds FadeOut waits in tutorial scenes before the fade begins.
	/// </summary>
	private float startDelay = 3.5f;

	void Awake()
	{
		if (GlobalPointManager.GearVR_Mode && ovrScreenFade == null)
		{
			ovrScreenFade = GetComponent<OVRScreenFade>();
		}
		// Both spheres are placed at and parented to this transform, so an AvoidShootController
		// must already be in the scene when Awake runs.
		_transform = FindObjectOfType<AvoidShootController>().GetComponent<Transform>();
	}

	public IEnumerator FadeIn(bool win)
	{
		if (FindObjectOfType<SceneSettings>().tutorScene)
		{
			SoundController.GetInstance().FadeInAmbient();
			AvoidShootController.CanShowAnyCursor = false;
		}
		
		
		MoveShip.StopAllMovement = true;
		FindObjectOfType<AvoidShootController>().HideOldGun();
		CreateSmallSphere();
		fadeObj2.SetActive(true);
		if(win)SoundController.GetInstance().Play(SoundTypes.Teleport_in);
		if (win)
		{
			fadeObj2.SetActive(true);
			float timer = 0f;
			Color curColor = Color.white;
			curColor.a = 0f;
			mat2.color = curColor;
			// Alpha rises from 0 to 1 over timeFadeIn seconds. With timeFadeIn 1 at 60 fps this
			// takes about 61 frames.
			while (timer <= timeFadeIn)
			{
				yield return new WaitForEndOfFrame();
				timer += Time.deltaTime;
				curColor.a = timer / timeFadeIn;
				mat2.color = curColor;
			}
		}
		fadeObj2.SetActive(true);
		float timer2 = 0f;
		Color curColor2 = Color.black;
		// On a win the fade to black starts from the white reached above; on a loss it starts from
		// the current color made fully transparent.
		Color start = mat2.color;
		if (!win)
		{
			start.a = 0f;
		}
		Color end = curColor2;
		while (timer2 <= timeFadeIn)
		{
			yield return new WaitForEndOfFrame();
			timer2 += Time.deltaTime;
			mat2.color = Color32.Lerp(start, end, timer2 / timeFadeIn);
		}

		
		if (!win)
		{
			OffCabin();
			FindObjectOfType<PilotController>().gameObject.SetActive(false);
            GenerateExplosion();
			OffInterface();
		}
		else
		{
			OffCabin();
			FindObjectOfType<PilotController>().gameObject.SetActive(false);
			OffInterface();
		}
		
		
		MoveShip.canMove = false;
		if (MoveShip.moveBack)
		{
			GetComponent<SWS.splineMove>().Pause(0f);
		}
		// The big sphere is placed 2.5 units ahead and painted black with its text hidden. The
		// small sphere then fades from opaque black to clear.
		CreateBigSphere();


		mat.color = Color.black;
		timer2 = 0f;
		curColor2.a = 1f;
		mat2.color = curColor2;
		while (timer2 <= timeFadeIn)
		{
			yield return new WaitForEndOfFrame();
			timer2 += Time.deltaTime;
			curColor2.a = 1f-timer2 / timeFadeIn;
			mat2.color = curColor2;
		}
		fadeObj2.SetActive(false);
		GameObject flare = GameObject.FindGameObjectWithTag("SkyFlare");
		if (flare != null)
		{
			flare.SetActive(false);
		}
		if (win)
		{
			if (FindObjectOfType<SceneSettings>().tutorScene)
			{
				// A tutorial win loads the "Loader" scene through the string overload.
				StartCoroutine(FadeIn("Loader"));
                GlobalPointManager.tutorEnded = true;
			}
			
			else
			{
				FindObjectOfType<AvoidShootController>().ChangeCursorOnUIOnly(true);
                if (FindObjectOfType<SceneSettings>().bossFight)
                {
                    GetComponent<ScoreResults>().ShowTitles();
                }
                else
                {
                    GetComponent<ScoreResults>().ShowScore(win);
                }
			}
		}
		else
		{
			lose.SetActive(true);
			lose.GetComponent<Animation>().PlayQueued("lose_mission");
			SoundController.GetInstance().Play(SoundTypes.LoseMission);
			// Gives the lose animation 4.3 seconds. Only a tutorial then reloads "TutorLvl"; other
			// scenes stay on the lose screen here.
			yield return new WaitForSeconds(4.3f);
			if (FindObjectOfType<SceneSettings>().tutorScene) StartCoroutine(FadeIn("TutorLvl"));
		}
	}
	void OffCabin()
	{
		for (int i = 0; i < Cabin.Length; i++)
		{
			Cabin[i].SetActive(false);
		}
	}
	void OffInterface()
	{
		for (int i = 0; i < MyInterface.Length; i++)
		{
			MyInterface[i].SetActive(false);
		}
	}
	void GenerateExplosion()
	{
		for (int i = 0; i < 3; i++)
		{
			// Integer Random.Range excludes its upper bound, so each x and y offset is a whole
			// number from -2 to 1, always 3 units ahead in z.
			ParticleController.GetInstance().AddExplosionEffect(_transform.position + new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 3f),
				ParticleController.GetInstance().debrisBombParticle, 20);
		}
	}
	/// <summary>
	/// The first pass fades from transparent to opaque black. The second pass lerps black to black,
	/// so it only holds the screen dark for another timeFadeIn seconds. During that hold the
	/// teleport sound plays and boss music stops before the scene loads.
	/// </summary>
	public IEnumerator FadeIn(string levelName)
	{
		MoveShip.canMove = false;
		MoveShip.StopAllMovement = true;
		CreateSmallSphere();
		float timer = 0f;
		Color curColor = Color.black;
		curColor.a = 1f;
		Color prewColor = Color.black;
		prewColor.a = 0f;
		mat2.color = prewColor;
		fadeObj2.SetActive(true);
		while (timer <= timeFadeIn)
		{
			yield return new WaitForEndOfFrame();
			timer += Time.deltaTime;
			mat2.color = Color.Lerp(prewColor, curColor, timer / timeFadeIn);
		}
		if(!FindObjectOfType<SceneSettings>().tutorScene)SoundController.GetInstance().Play(SoundTypes.Teleport_in);
        if (FindObjectOfType<SceneSettings>().bossFight)
        {
            var bossSound = FindObjectOfType<BossFightSounds>().GetComponent<AudioSource>();
            if (bossSound.isPlaying)
            {
                bossSound.Stop();
            }
        }

		timer = 0f;
		curColor = Color.black;
		curColor.a = 1f;
		prewColor = mat2.color;
		while (timer <= timeFadeIn)
		{
			yield return new WaitForEndOfFrame();
			timer += Time.deltaTime;
			mat2.color = Color.Lerp(prewColor, curColor, timer / timeFadeIn);
		}
		Application.LoadLevel(levelName);
	}

	public IEnumerator FadeOut()
	{
		CreateSmallSphere();
		if (FindObjectOfType<SceneSettings>()!=null && FindObjectOfType<SceneSettings>().tutorScene)
		{
			SoundController.GetInstance().FadeOutAmbient(2);
		}
		else
		{
			SoundController.GetInstance().FadeOutAmbient(1);
			SoundController.GetInstance().Play(SoundTypes.Teleport_out);
		}
		// Tutorial scenes wait startDelay, 3.5 seconds, before any fade.
		if (FindObjectOfType<SceneSettings>()!=null && FindObjectOfType<SceneSettings>().tutorScene) yield return new WaitForSeconds(startDelay);

		if (GlobalPointManager.GearVR_Mode)
		{
			fadeObj2.SetActive(false);
			// In GearVR mode the sphere is hidden and OVRScreenFade does the whole fade.
			StartCoroutine(ovrScreenFade.FadeOut(true));
		}
		else
		{
			fadeObj2.SetActive(true);
			float timer = 0f;
			Color curColor = Color.black;
			curColor.a = 1f;
			mat2.color = curColor;
			while (timer <= timeFadeOut)
			{
				yield return new WaitForEndOfFrame();
				timer += Time.deltaTime;
				curColor.a = 1f-timer / timeFadeOut;
				mat2.color = curColor;
			}
			fadeObj2.SetActive(false);
			// Movement is turned back on only outside tutorial scenes, or when the scene has no
			// SceneSettings.
			if (FindObjectOfType<SceneSettings>() == null || !FindObjectOfType<SceneSettings>().tutorScene)
			{
				MoveShip.canMove = true;
			}

		}
	}
	/// <summary>
	/// The big sphere is instantiated once and later only repositioned. Its TextMesh comes from the
	/// child named "RestartText" and is hidden on every call.
	/// </summary>
	void CreateBigSphere()
	{
		if (fadeObj == null)
		{
			fadeObj = Instantiate(fadePrefab, _transform.position + new Vector3(0f, 0f, 2.5f), Quaternion.identity) as GameObject;
			mat = fadeObj.GetComponent<Renderer>().material;
			fadeObj.transform.parent = _transform;
			textObject = fadeObj.transform.FindChild("RestartText").GetComponent<TextMesh>();
		}
		else
		{
			fadeObj.transform.position = _transform.position + new Vector3(0f, 0f, 2.5f);
		}
		textObject.gameObject.SetActive(false);
	}

	/// <summary>
	/// The small sphere is created once, centered on and parented to _transform so it follows the
	/// player; later calls only re-center it.
	/// </summary>
	void CreateSmallSphere()
	{
		if (fadeObj2 == null)
		{
			fadeObj2 = Instantiate(fadePrefab2, _transform.position, Quaternion.identity) as GameObject;
			mat2 = fadeObj2.GetComponent<Renderer>().material;
			fadeObj2.transform.parent = _transform;

		}
		else
		{
			fadeObj2.transform.position = _transform.position;
		}
	}
}
