// Stands in for ProjectMercury 4 (served by no registry): ParticleEffect.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ProjectMercury.Emitters;

namespace ProjectMercury
{
    /// <summary>
    /// A group of emitters triggered, updated and drawn together.
    /// </summary>
    public class ParticleEffect
    {
        public List<AbstractEmitter> Emitters { get; } = new List<AbstractEmitter>();

        /// <summary>Live particles over all emitters.</summary>
        public int ActiveParticlesCount
        {
            get
            {
                int count = 0;
                foreach (AbstractEmitter emitter in Emitters)
                {
                    count += emitter.ActiveParticlesCount;
                }
                return count;
            }
        }

        /// <summary>Every emitter releases its particles at the position.</summary>
        public void Trigger(ref Vector3 position)
        {
            foreach (AbstractEmitter emitter in Emitters)
            {
                emitter.Trigger(ref position);
            }
        }

        /// <summary>Ages, modifies and moves every live particle by the elapsed seconds.</summary>
        public void Update(float seconds)
        {
            foreach (AbstractEmitter emitter in Emitters)
            {
                emitter.Update(seconds);
            }
        }

        /// <summary>Frees every particle at once.</summary>
        public void Terminate()
        {
            foreach (AbstractEmitter emitter in Emitters)
            {
                emitter.Terminate();
            }
        }
    }
}
