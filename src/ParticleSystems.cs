namespace OCD.ParticleSystems
{
    // Level.ParticlesAndTiles.cs imports this namespace; the game's particle effects are built with ProjectMercury.
}
