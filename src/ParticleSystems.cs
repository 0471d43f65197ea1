namespace OCD.ParticleSystems
{
    // Level.4.cs imports this namespace; the game's particle effects are built with ProjectMercury.
}
