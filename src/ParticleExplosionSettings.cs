/*
 * On Start, spawns every configured ParticlesParam through the ParticleController singleton, at
 * this object's position plus the entry's offset. Shield entries emit a single shield effect count
 * times, waiting delay before each one. Every other type waits delay once, then adds one effect of
 * count particles using the matching system. Each entry runs as its own coroutine, so delays
 * overlap rather than add up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleExplosionSettings : MonoBehaviour {
    public List<ParticlesParam> ParticleList;
    private ParticleController particleContrl;

    void Start()
    {
        particleContrl = ParticleController.GetInstance();
        for (int i = 0; i < ParticleList.Count; i++)
        {
            GenerateParticles(ParticleList[i]);
        }
    }

    private void GenerateParticles(ParticlesParam param)
    {
        if (param.particleType == ParticleExplosionType.Shield)
        {
            StartCoroutine(GenerateShieldParticles_C(param));
            return;
        }
        StartCoroutine(GenerateParticles_C(param));
    }

    private IEnumerator GenerateParticles_C(ParticlesParam param)
    {
        // A delay of zero or less spawns the effect without waiting.
        if (param.delay > 0) yield return new WaitForSeconds(param.delay);
        ParticleSystem pSys = null;
        // Maps each non-shield type to the controller's particle system for that role; Shield
        // entries never reach this method.
        switch (param.particleType)
        {
            case ParticleExplosionType.Glow:
                pSys = particleContrl.glowParticle;
                break;
            case ParticleExplosionType.GlowTurret:
                pSys = particleContrl.glowTurretParticle;
                break;
            case ParticleExplosionType.BombDebris:
                pSys = particleContrl.debrisBombParticle;
                break;
            case ParticleExplosionType.EnemyDebris:
                pSys = particleContrl.debrisEnemyParticle;
                break;
            case ParticleExplosionType.TurretDebris:
                pSys = particleContrl.debrisTurretParticle;
                break;
            case ParticleExplosionType.Lightning:
                pSys = particleContrl.lightningParticle;
                break;
            case ParticleExplosionType.Smoke:
                pSys = particleContrl.smokeParticle;
                break;
            case ParticleExplosionType.Sparcle:
                pSys = particleContrl.sparcleParticle;
                break;
            case ParticleExplosionType.TurretSparcle:
                pSys = particleContrl.sparcleTurretParticle;
                break;
        }
        particleContrl.AddExplosionEffect(transform.position + param.centerPosition, pSys, param.count);
    }

    private IEnumerator GenerateShieldParticles_C(ParticlesParam param)
    {
        // For example, count 3 with delay 0.5 gives effects at about 0.5, 1.0 and 1.5 seconds;
        // count 0 gives none.
        int i = 0;
        while(i < param.count)
        {
            yield return new WaitForSeconds(param.delay);
            particleContrl.AddExplosionEffect(transform.position + param.centerPosition, particleContrl.shieldParticle, 1);
            ++i;
        }
    }

    void Update() {

    }
}

/// <summary>
/// For shield entries count is the number of one-particle effects and delay is the gap between
/// them. For other types count is the particle count and delay is a single initial wait.
/// </summary>
[System.Serializable]
public class ParticlesParam
{
    public ParticleExplosionType particleType;
    public Vector3 centerPosition;
    public int count;
    public float delay;
}
