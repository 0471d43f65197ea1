// Stands in for ProjectMercury 4 (served by no registry): CooldownController.
namespace ProjectMercury.Controllers
{
    /// <summary>
    /// Lets its emitter release only when CooldownPeriod seconds have passed since the last release.
    /// </summary>
    public class CooldownController
    {
        public float CooldownPeriod { get; set; }

        /// <summary>The emitter's time at the last release it let through.</summary>
        internal float LastTrigger = float.NegativeInfinity;
    }
}
