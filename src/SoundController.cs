/*
 * Routes game sounds through one persistent object. Inspector-assigned clips are picked by a
 * SoundTypes or VoiceType value and played with PlayOneShot on an AudioSource chosen by category:
 * physics, enemy, player and UI, or voice. Awake keeps only the newest instance and carries it
 * across scene loads, and GetInstance builds one from the "Sounds_temp" resource when none is
 * registered. GetClip hands a clip to callers that play it on their own AudioSource instead.
 * Ambient music takes a separate path: a Select method swaps and restarts the clip on
 * ambientSource, fades run as queued clips on this object's Animation component, and Update copies
 * the volume fields into the mixer while needUpdate is set.
 */
using UnityEngine;
using UnityEngine.Audio;

// This is main Sound class. All Sounds of the game accessed by this class.
// You need to pass or create types for playing sounds.

public class SoundController : MonoBehaviour
{
    public AudioSource ambientSource;    // source of ambient sounds
    public AudioSource EnemySource;      // source of sounds that generated near enemy
    public AudioSource PlayerSourse;     // source of sounds that generated near player
    /// <summary>
    /// Plays the collision sounds, and also VaultShot, SnipeAttack, RotateShip, MoveManipulators
    /// and StartMissionInMenu as chosen in Play.
    /// </summary>
    public AudioSource PhysicsSource;   
    /// <summary>
    /// Only PlayVoice, reached through the VoiceType overload of Play, plays through this source.
    /// </summary>
    public AudioSource VoiceSourse;

    public AudioClip CollideSmallAsteroid;
    public AudioClip CollideLargeAsteroid;

    public AudioClip CollideMine;
    public AudioClip CollideBullet;
    public AudioClip CollideBarrier;
    public AudioClip Heal;
    public AudioClip EnemyLocked;
    public AudioClip GatlingShooting;
    public AudioClip PlayerShooting;
    public AudioClip TurretShooting;

    public AudioClip TurretDeath;
    public AudioClip BombDeath;
    public AudioClip SwitcherDeath;

    public AudioClip BombActivate;
    public AudioClip StaticBombActivate;
    public AudioClip FragBombActivate;

    public AudioClip Ambient2;

    public AudioClip DroneAttack; 
    public AudioClip SnipeAttack; 

    public AudioClip DroneAppearance;
    public AudioClip BossRocketAppearance;
    public AudioClip PlayerPlasmaShoot;
    public AudioClip BossDeath;
    public AudioClip transformation;
    public AudioClip ScanAnim;
    public AudioClip Flight;
    /// <summary>
    /// Play and GetClip pick one of these at random on each call. The array must hold at least one
    /// clip, because with an empty array index 0 is out of range.
    /// </summary>
    public AudioClip[] DroneDeath;
    
    // For carriable artefacts :
    public AudioClip Weapon1Activate;
    public AudioClip Weapon2Activate;
    public AudioClip Weapon3Activate;

    public AudioClip Heal_UI;
    public AudioClip Heal_UI_Fail;

    /// <summary>
    /// Last instance whose Awake ran; a later copy in a loaded scene replaces it here and the
    /// earlier object is destroyed.
    /// </summary>
    private static SoundController _inst;

    public AudioClip selectChip;
    public AudioClip unSelectChip;
    public AudioClip connectChip;
    public AudioClip selectBruteForce;
    public AudioClip disconnectChip;
    public AudioClip OpenVaultStage1;
    public AudioClip OpenVaultStage3;
    public AudioClip OpenVaultStage2;
    public AudioClip GetPrizeWinMiniGame;
    public AudioClip GetPrizeLooseMiniGame;

    private void Awake()
    {
        // Replaces any previous instance, so the newest SoundController to wake up becomes the
        // one GetInstance returns.
        if (_inst != null && _inst != this) Destroy(_inst.gameObject);
        _inst = this;
        // Keeps the object and its playing sources alive across scene changes, so ambient playback
        // is not cut by a load.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Returns the registered instance. When none is registered, it instantiates the "Sounds_temp"
    /// prefab and returns the SoundController found on the copy, so that prefab must exist in a
    /// Resources folder under that name and carry this component.
    /// </summary>
    public static SoundController GetInstance()
    {
        if (_inst == null)
        {
            // Resources.Load returns a plain Object, so the cast to GameObject assumes the
            // resource is a prefab.
            GameObject gObj = (GameObject)Instantiate(Resources.Load("Sounds_temp"));
            return gObj.GetComponent<SoundController>();
        }
        return _inst;
    }

    /// <summary>
    /// Maps a SoundTypes value to its clip and its category source. Collisions and a few others go
    /// to PhysicsSource, enemy sounds go to EnemySource, and player and UI sounds both go to
    /// PlayerSourse. Values with no case play nothing. A listed value whose clip field is
    /// unassigned only logs an error.
    /// </summary>
    public void Play(SoundTypes type)
    {
        switch (type)
        {
            case SoundTypes.CollideBullet:
                PlayPhys(CollideBullet);
                break;

            case SoundTypes.CollideLargeAsteroid:
                PlayPhys(CollideLargeAsteroid);
                break;

            case SoundTypes.CollideSmallAsteroid:
                PlayPhys(CollideSmallAsteroid);
                break;
            
            case SoundTypes.CollideBomb:
                PlayPhys(CollideMine);
                break;

            case SoundTypes.CollideBarrier:
                PlayPhys(CollideBarrier);
                break;

            case SoundTypes.BombDeath:
                PlayEnemy(BombDeath);
                break;

            case SoundTypes.BombActivate:
                PlayEnemy(BombActivate);
                break;

            case SoundTypes.StaticBombActivate:
                PlayEnemy(StaticBombActivate);
                break;

            case SoundTypes.FragBombActivate:
                PlayEnemy(FragBombActivate);
                break;

            case SoundTypes.TurretDeath:
                PlayEnemy(TurretDeath);
                break;

            case SoundTypes.TurretShooting:
                    PlayEnemy(TurretShooting);
                break;

            case SoundTypes.SwitcherDeath:
                PlayEnemy(SwitcherDeath);
                break;

            case SoundTypes.EnemyLocked:
                PlayPlayer(EnemyLocked);
                break;

            case SoundTypes.ScanAnim:
                PlayPlayer(ScanAnim);
                break;

            case SoundTypes.Flight:
                PlayPlayer(Flight);
                break;

            case SoundTypes.PlayerShooting:
                PlayPlayer(PlayerShooting);
                break;

            case SoundTypes.Heal:
                PlayPlayer(Heal);
                break;

            case SoundTypes.DroneAppearance:
                PlayEnemy(DroneAppearance);
                break;

            case SoundTypes.BossRocketAppearance:
                PlayEnemy(BossRocketAppearance);
                break;

            case SoundTypes.PlayerPlasmaShoot:
                PlayPlayer(PlayerPlasmaShoot);
                break;

            case SoundTypes.DroneAttack:
                PlayEnemy(DroneAttack);
                break;

            case SoundTypes.GatlingShooting:
                PlayPlayer(GatlingShooting);
                break;

            case SoundTypes.DroneDeath:
                // Random.Range with int arguments excludes the upper bound, so with three clips
                // the index is 0, 1 or 2.
                PlayEnemy(DroneDeath[Random.Range(0, DroneDeath.Length)]);
                break;
            
            case SoundTypes.BossDeath:
                PlayEnemy(BossDeath);
                break;
            
            // PlayUI uses the same PlayerSourse as PlayPlayer, so these UI sounds share the
            // player's source.
            case SoundTypes.ScoreBars:
                PlayUI(ScoreBars);
                break;

            case SoundTypes.ScoreSkillPoints:
                PlayUI(ScoreSkillPoints);
                break;

            case SoundTypes.OpenMenu:
                PlayUI(OpenMenu);
                break;

            case SoundTypes.CloseMenu:
                PlayUI(CloseMenu);
                break;

            case SoundTypes.SelectLevel:
                PlayUI(SelectLevel);
                break;

            case SoundTypes.ResetAbility:
                PlayUI(ResetAbility);
                break;

            case SoundTypes.AddAbility:
                PlayUI(AddAbility);
                break;

            case SoundTypes.LoseMission:
                PlayUI(LoseMission);
                break;

            case SoundTypes.Teleport_in:
                PlayUI(Teleport_in);
                break;

            case SoundTypes.Teleport_in_hangar:
                PlayUI(Teleport_in_hangar);
                break;

            case SoundTypes.Teleport_out:
                PlayUI(Teleport_out);
                break;

            case SoundTypes.Teleport_out_menu:
                PlayUI(Teleport_out_menu);
                break;

            case SoundTypes.VaultShot:
                PlayPhys(VaultShot);
                break;

            case SoundTypes.SnipeAttack:
                PlayPhys(SnipeAttack);
                break;

            case SoundTypes.ReloadGutling:
                PlayUI(ReloadGutling);
                break;

            case SoundTypes.RocketShoot_ShooterMode:
                PlayUI(RocketShoot_ShooterMode);
                break;

            case SoundTypes.RotateShip:
                PlayPhys(RotateShip);
                break;

            case SoundTypes.ArtefActivate:
                PlayUI(ArtefActivate);
                break;

            case SoundTypes.MoveManipulators:
                PlayPhys(MoveManipulators);
                break;

            case SoundTypes.StartMissionInMenu:
                PlayPhys(StartMissionInMenu);
                break; 

            // An explicit no-op, so callers can pass none when no sound is wanted.
            case SoundTypes.none:
                break;
        }
    }

    /// <summary>
    /// Returns the clip for a type without playing it, for callers that play it on their own
    /// AudioSource, as TurretScript does for positional turret shots. Only the types listed here
    /// are covered. Any other type returns null, including most UI, menu and teleport types, and
    /// the caller must handle that.
    /// </summary>
    public AudioClip GetClip(SoundTypes typeSound)
    {
        AudioClip clip = null;

        switch (typeSound)
        {
            case SoundTypes.CollideBullet:
                clip = CollideBullet;
                break;

            case SoundTypes.CollideLargeAsteroid:
                clip = CollideLargeAsteroid;
                break;

            case SoundTypes.CollideSmallAsteroid:
                clip = CollideSmallAsteroid;
                break;

            case SoundTypes.CollideBomb:
                clip = CollideMine;
                break;

            case SoundTypes.CollideBarrier:
                clip = CollideBarrier;
                break;

            case SoundTypes.BombDeath:
                clip = BombDeath;
                break;

            case SoundTypes.BombActivate:
                clip = BombActivate;
                break;

            case SoundTypes.StaticBombActivate:
                clip = StaticBombActivate;
                break;

            case SoundTypes.FragBombActivate:
                clip = FragBombActivate;
                break;

            case SoundTypes.TurretDeath:
                clip = TurretDeath;
                break;

            case SoundTypes.TurretShooting:
                clip =  TurretShooting;
                break;

            case SoundTypes.SwitcherDeath:
                clip = SwitcherDeath;
                break;

            case SoundTypes.EnemyLocked:
                clip = EnemyLocked;
                break;

            case SoundTypes.ScanAnim:
                clip = ScanAnim;
                break;

            case SoundTypes.Flight:
                clip = Flight;
                break;

            case SoundTypes.PlayerShooting:
                clip = PlayerShooting;
                break;

            case SoundTypes.Heal:
                clip = Heal;
                break;

            case SoundTypes.DroneAppearance:
                clip = DroneAppearance;
                break;

            case SoundTypes.BossRocketAppearance:
                clip = BossRocketAppearance;
                break;

            case SoundTypes.PlayerPlasmaShoot:
                clip = PlayerPlasmaShoot;
                break;
            
            case SoundTypes.DroneAttack:
                clip = DroneAttack;  
                break;

            case SoundTypes.GatlingShooting:
                clip = GatlingShooting;
                break;

            case SoundTypes.DroneDeath:
                // Draws a new random index on each call, so two calls for DroneDeath can return
                // different clips.
                clip = DroneDeath[Random.Range(0, DroneDeath.Length)];
                break;

            case SoundTypes.BossDeath:
                clip = BossDeath;
                break;

            case SoundTypes.ScoreBars:
                clip = ScoreBars;
                break;
        }
        return clip;
    }

    /// <summary>
    /// Voice counterpart of Play: each listed VoiceType is mapped to its Voice_ clip and played
    /// through VoiceSourse. Values not listed play nothing.
    /// </summary>
    internal void Play(VoiceType voiceType)
    {
        switch (voiceType)
        {
            case VoiceType.BombDetected:
                PlayVoice(Voice_BombDetected);
                break;

            case VoiceType.LowHP:
                PlayVoice(Voice_LowHP);
                break;

            case VoiceType.LowTime:
                PlayVoice(Voice_LowTime);
                break;
            case VoiceType.Weapon1:
                PlayVoice(Voice_Weapon1);
                break;

            case VoiceType.Weapon2:
                PlayVoice(Voice_Weapon2);
                break;

            case VoiceType.Weapon3:
                PlayVoice(Voice_Weapon3);
                break;

            case VoiceType.FailMiniGame:
                PlayVoice(Voice_FailMiniGam);
                break;
            case VoiceType.VailtConnection:
                PlayVoice(Voice_VailtConnection);
                break;

            case VoiceType.Captain:
                PlayVoice(Voice_CaptainArrive);
                break;

            case VoiceType.AutoPilot:
                PlayVoice(Voice_AutoPilot);
                break;

            case VoiceType.BruteForceVault:
                PlayVoice(Voice_BruteForceVault);
                break;

            case VoiceType.Choose_Your_Level:
                PlayVoice(Voice_Choose_Your_Level);
                break;

            case VoiceType.UseArtefact4:
                PlayVoice(Voice_UseArtefact4);
                break;
        }
    }

    // ambient Sounds
    
    public AudioMixer masterMixer;

    /// <summary>
    /// While this is true, Update writes masterVolume and ambientVolume into the mixer every frame,
    /// so edits to those fields take effect. While it is false, the mixer keeps the values it last
    /// received.
    /// </summary>
    public bool needUpdate = false;
    public float masterVolume;
    public float ambientVolume;

    // Score Sounds
    public AudioClip ScoreSkillPoints;
    public AudioClip ScoreBars;

    // UI Sounds
    public AudioClip OpenMenu;
    public AudioClip CloseMenu;
    public AudioClip AddAbility;
    public AudioClip ResetAbility;
    public AudioClip SelectLevel;
    public AudioClip LoseMission;

    // Other
    public AudioClip Teleport_out;
    public AudioClip Teleport_out_menu;
    public AudioClip Teleport_in;
    public AudioClip Teleport_in_hangar;
    public AudioClip VaultShot;
    public AudioClip LaserActivate;
    public AudioClip ReloadGutling;
    public AudioClip RocketShoot_ShooterMode;
    public AudioClip introCall;
    public AudioClip RotateShip;
    public AudioClip cornersActivate;
    public AudioClip ArtefActivate;
    public AudioClip MoveManipulators;
    public AudioClip StartMissionInMenu;

    /// <summary>
    /// Read only by the four Select...AmbientClip methods, each of which assigns one of these to
    /// ambientSource.
    /// </summary>
    public AudioClip menuAmbient;
    public AudioClip briefingAmbient;
    public AudioClip avoiderAmbient;
    public AudioClip shooterAmbient;

    public AudioClip Voice_BombDetected;
    public AudioClip Voice_LowTime;
    public AudioClip Voice_LowHP;
    public AudioClip Voice_Weapon1;
    public AudioClip Voice_Weapon2;
    public AudioClip Voice_Weapon3;
    public AudioClip Voice_FailMiniGam;
    public AudioClip Voice_VailtConnection;
    public AudioClip Voice_CaptainArrive;
    public AudioClip Voice_AutoPilot;

    public AudioClip Voice_Choose_Your_Level;
    public AudioClip Voice_BruteForceVault;
    public AudioClip Voice_UseArtefact4;

    public AudioClip Siren;
    public AudioClip FirstHeal;
    public AudioClip breackGlass1;
    public AudioClip breackGlass2;

    /// <summary>
    /// PlayOneShot layers the clip over whatever the source is already playing and leaves the
    /// source's assigned clip alone, so rapid repeats overlap instead of cutting each other off. A
    /// null clip is reported with an error log and skipped. The other Play helpers follow the same
    /// pattern.
    /// </summary>
    public void PlayUI(AudioClip clip)
    {
        if (clip != null)
        {
            PlayerSourse.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("Try play NULL sound. Need ref or name :)");
        }
    }

    /// <summary>
    /// Same null check as PlayUI, but plays through PhysicsSource.
    /// </summary>
    public void PlayPhys(AudioClip clip)
    {
        if (clip != null)
        {
            PhysicsSource.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("Try play NULL sound. Need ref or name :)");
        }
    }

    /// <summary>
    /// Behaves the same as PlayUI, since both use PlayerSourse; the only difference is that this
    /// one is private.
    /// </summary>
    private void PlayPlayer(AudioClip clip)
    {
        if (clip != null)
        {
            PlayerSourse.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("Try play NULL sound. Need ref or name :)");
        }
    }

    private void PlayVoice(AudioClip clip)
    {
        if (clip != null)
        {
            VoiceSourse.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("Try play NULL sound. Need ref or name :)");
        }
    }

    private void PlayEnemy(AudioClip clip)
    {
        if (clip != null)
        {
            EnemySource.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("Try play NULL sound. Need ref or name :)");
        }
    }

    /// <summary>
    /// The names must match exposed parameters of masterMixer. AudioMixer.SetFloat returns false
    /// and changes nothing when a name is not found.
    /// </summary>
    private void Update()
    {
        if (needUpdate)
        {
        masterMixer.SetFloat("MasterVolume", masterVolume);
        masterMixer.SetFloat("AmbientVolume", ambientVolume);
        }
    }

    /// <summary>
    /// Each Select method sets the clip and then calls Play, which restarts ambientSource from the
    /// beginning even if the same clip was already playing.
    /// </summary>
    public void SelectMenuAmbientClip()
    {
        ambientSource.clip = menuAmbient;
        ambientSource.Play();
    }

    public void SelectBriefingAmbientClip()
    {
        ambientSource.clip = briefingAmbient;
        ambientSource.Play();
    }

    public void SelectAvoiderAmbientClip()
    {
        ambientSource.clip = avoiderAmbient;
        ambientSource.Play();
    }

    public void SelectShooterAmbientClip()
    {
        ambientSource.clip = shooterAmbient;
        ambientSource.Play();
    }

    /// <summary>
    /// PlayQueued waits for the animations already playing on the Animation component to finish
    /// before it starts "FadeIN". A fade-in requested during a fade-out therefore runs after it.
    /// The object needs an Animation component that holds these clips.
    /// </summary>
    public void FadeInAmbient()
    {
        GetComponent<Animation>().PlayQueued("FadeIN");
    }

    /// <summary>
    /// part selects the fade-out clip: 0 is menu, 1 avoid, 2 shooter, 3 brief. Any other value
    /// queues nothing. This order differs from the order of the Select methods (menu, briefing,
    /// avoider, shooter).
    /// </summary>
    public void FadeOutAmbient(int part)
    {
        switch (part)
        { 
            case 0:
                GetComponent<Animation>().PlayQueued("FadeOut_Menu");
                break;

            case 1:
                GetComponent<Animation>().PlayQueued("FadeOut_avoid");
                break;

            case 2:
                GetComponent<Animation>().PlayQueued("FadeOut_shooter");
                break;

            case 3:
                GetComponent<Animation>().PlayQueued("FadeOut_brief");
                break;
        }
    }

}
