/// <summary>
/// Enums for obstacle kinds, particle kinds and obstacle appear modes; the first and last give
/// explicit integer values.
/// </summary>
public enum E_ObstacleType
{
    Nothing = 0, Harf = 1, Normal = 2, Twice = 3
}

public enum E_ParticleType
{
    ObstacleParticle, BallParticle
}

public enum E_ObstacleAppearType
{
    OverNode = 1, DisoverNode = 2
}
