// Stands in for Farseer Physics 3.5 (served by no registry): the simple explosion.
using System;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common.PhysicsLogic
{
    /// <summary>Pushes bodies away from a point with an impulse that fades to nothing at the radius.</summary>
    public class SimpleExplosion
    {
        private readonly World world;

        public SimpleExplosion(World world)
        {
            this.world = world;
            EnabledOnCategories = (Category)int.MaxValue;
        }

        /// <summary>Only bodies in one of these categories are pushed.</summary>
        public Category EnabledOnCategories { get; set; }

        /// <summary>
        /// Gives each enabled dynamic body whose origin lies within radius of position the impulse
        /// min(force * (1 - distance / radius), maxForce), pointing away from position.
        /// </summary>
        public void Activate(Vector2 position, float radius, float force, float maxForce)
        {
            foreach (Body body in world.Bodies.ToArray())
            {
                Vector2 away = body.Position - position;
                float distance = away.Length();
                if (!body.Moves || (body.CollisionCategories & EnabledOnCategories) == 0 || distance > radius || distance == 0)
                    continue;
                body.ApplyLinearImpulse(away / distance * Math.Min(force * (1 - distance / radius), maxForce));
            }
        }
    }
}
