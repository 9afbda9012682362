using UnityEngine;

/// <summary>
/// The scene's shared effects: prefabs for shots and the particle systems that every burst is
/// emitted from, so no effect object is created per hit.
/// </summary>
public class ParticleController : MonoBehaviour
{
    public GameObject flareShotPref;
    public GameObject flareRocketShotPref;
    public GameObject RocketPlayerExample;
    public GameObject RocketPlayerShooterExample;
    public GameObject PlasmaPlayerPref;
    public GameObject plasmaExplosion;

    public ParticleSystem gatlingFlareParticle;
    public ParticleSystem simplyRocketParticle;
    public ParticleSystem glowParticle;
    public ParticleSystem glowTurretParticle;
    public ParticleSystem debrisBombParticle;
    public ParticleSystem debrisEnemyParticle;
    public ParticleSystem debrisTurretParticle;
    public ParticleSystem lightningParticle;
    public ParticleSystem smokeParticle;
    public ParticleSystem sparcleParticle;
    public ParticleSystem sparcleTurretParticle;
    public ParticleSystem shieldParticle;

    private static ParticleController _inst;

    void Awake()
    {
        _inst = this;
    }

    public static ParticleController GetInstance()
    {
        return _inst;
    }

    /// <summary>
    /// Emits count particles of the system at a world position. A null system emits nothing.
    /// </summary>
    public void AddExplosionEffect(Vector3 position, ParticleSystem particle, int count)
    {
        if (particle == null)
            return;
        particle.transform.position = position;
        particle.Emit(count);
    }

    /// <summary>
    /// Emits at an offset from the system's parent (the gun it belongs to) with the given lifetime;
    /// size and colour are the system's own.
    /// </summary>
    public void AddParticleEffect(Vector3 localPosition, ParticleSystem particle, int count, float size, float lifetime, Color color)
    {
        if (particle == null)
            return;
        PlaceAtOffset(particle, localPosition);
        particle.startLifetime = lifetime;
        particle.Emit(count);
    }

    /// <summary>
    /// Emits moving particles (tracers) at an offset from the system's parent, the system turned
    /// along velocity; they live lifetime seconds.
    /// </summary>
    public void AddDynamicParticleEffect(Vector3 localPosition, ParticleSystem particle, int count, Vector3 velocity, float lifetime)
    {
        if (particle == null)
            return;
        PlaceAtOffset(particle, localPosition);
        // The system is turned along the velocity, so its particles leave toward the target.
        particle.transform.rotation = Quaternion.LookRotation(velocity);
        particle.startLifetime = lifetime;
        particle.Emit(count);
    }

    void PlaceAtOffset(ParticleSystem particle, Vector3 offset)
    {
        Transform parent = particle.transform.parent;
        particle.transform.position = (parent != null ? parent.position : Vector3.zero) + offset;
    }
}
