// Stands in for ProjectMercury 4 (served by no registry): AbstractEmitter and EmitterBlendMode, with the game's canCollide and isBlood.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Controllers;
using ProjectMercury.Modifiers;

namespace ProjectMercury
{
    /// <summary>How an emitter's particles are blended onto the target.</summary>
    public enum EmitterBlendMode
    {
        Alpha,
        Add,
        Subtract
    }
}

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// Releases particles from a pool of Budget slots, ages them for Term seconds and applies its
    /// modifiers. The shape the particles leave in is the derived class's.
    /// </summary>
    public abstract class AbstractEmitter
    {
        public string Name { get; set; }
        public int Budget { get; set; }
        /// <summary>Seconds a particle lives.</summary>
        public float Term { get; set; }
        /// <summary>Particles released by one trigger.</summary>
        public int ReleaseQuantity { get; set; }
        public bool Enabled { get; set; }
        /// <summary>Pixels a second.</summary>
        public Range ReleaseSpeed { get; set; }
        public ColourRange ReleaseColour { get; set; }
        public Range ReleaseOpacity { get; set; }
        /// <summary>Size in pixels.</summary>
        public Range ReleaseScale { get; set; }
        public RotationRange ReleaseRotation { get; set; }
        public EmitterBlendMode BlendMode { get; set; }
        public string ParticleTextureAssetPath { get; set; }
        public Texture2D ParticleTexture { get; set; }
        public List<Modifier> Modifiers { get; } = new List<Modifier>();
        public List<CooldownController> Controllers { get; } = new List<CooldownController>();

        /// <summary>Marks the emitters the game runs its particle collision on.</summary>
        public bool canCollide;
        /// <summary>Marks the blood emitter.</summary>
        public bool isBlood;

        /// <summary>The pool; inactive slots are free for reuse.</summary>
        public Particle[] Particles { get; private set; }
        public int ActiveParticlesCount { get; private set; }

        /// <summary>Seconds this emitter has been updated for; the controllers time triggers by it.</summary>
        float totalSeconds;

        /// <summary>Allocates the pool of Budget particles, all free.</summary>
        public void Initialise()
        {
            Particles = new Particle[Budget];
            ActiveParticlesCount = 0;
        }

        /// <summary>
        /// Releases up to ReleaseQuantity particles at the position, as many as there are free
        /// slots, unless the emitter is disabled or a controller is cooling down.
        /// </summary>
        internal void Trigger(ref Vector3 position)
        {
            if (!Enabled)
            {
                return;
            }
            foreach (CooldownController controller in Controllers)
            {
                if (totalSeconds - controller.LastTrigger < controller.CooldownPeriod)
                {
                    return;
                }
            }
            foreach (CooldownController controller in Controllers)
            {
                controller.LastTrigger = totalSeconds;
            }
            if (Particles == null)
            {
                Initialise();
            }

            int released = 0;
            for (int i = 0; i < Particles.Length && released < ReleaseQuantity; i++)
            {
                ref Particle particle = ref Particles[i];
                if (particle.isActive)
                {
                    continue;
                }
                GenerateOffsetAndForce(out Vector3 offset, out Vector3 force);
                particle.Position = position + offset;
                particle.Velocity = force * ReleaseSpeed.Sample();
                particle.Colour = new Vector4(ReleaseColour.Red.Sample(), ReleaseColour.Green.Sample(), ReleaseColour.Blue.Sample(), ReleaseOpacity.Sample());
                particle.Scale = ReleaseScale.Sample();
                particle.Rotation = ReleaseRotation.Roll.Sample();
                particle.Age = 0;
                particle.isActive = true;
                particle.isStopped = false;
                particle.UpdateBounds();
                released++;
            }
            ActiveParticlesCount += released;
        }

        /// <summary>
        /// Ages every live particle, frees those past their term, applies the modifiers to the
        /// rest and moves them by their velocity.
        /// </summary>
        internal void Update(float seconds)
        {
            totalSeconds += seconds;
            if (Particles == null)
            {
                return;
            }
            for (int i = 0; i < Particles.Length; i++)
            {
                ref Particle particle = ref Particles[i];
                if (!particle.isActive)
                {
                    continue;
                }
                particle.Age += seconds;
                if (particle.Age >= Term)
                {
                    particle.isActive = false;
                    ActiveParticlesCount--;
                    continue;
                }
                float age = particle.Age / Term;
                foreach (Modifier modifier in Modifiers)
                {
                    modifier.Process(ref particle, age, seconds);
                }
                particle.Position += particle.Velocity * seconds;
                particle.UpdateBounds();
            }
        }

        /// <summary>Frees every particle.</summary>
        internal void Terminate()
        {
            if (Particles == null)
            {
                return;
            }
            for (int i = 0; i < Particles.Length; i++)
            {
                Particles[i].isActive = false;
            }
            ActiveParticlesCount = 0;
        }

        /// <summary>Where a new particle starts, relative to the trigger position, and its unit direction.</summary>
        internal abstract void GenerateOffsetAndForce(out Vector3 offset, out Vector3 force);

        /// <summary>A random unit direction in the screen plane.</summary>
        internal static Vector3 RandomDirection()
        {
            float angle = Random.Shared.NextSingle() * MathHelper.TwoPi;
            return new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0);
        }
    }
}
