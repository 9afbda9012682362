/// <summary>Particle effects of an explosion.</summary>
public enum ParticleExplosionType
{
    Glow,
    GlowTurret,
    BombDebris,
    EnemyDebris,
    TurretDebris,
    Lightning,
    Smoke,
    Sparcle,
    TurretSparcle,
    Shield
}
