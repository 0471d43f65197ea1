// Stands in for ProjectMercury 4 (served by no registry): the modifiers the game uses.
using Microsoft.Xna.Framework;

namespace ProjectMercury.Modifiers
{
    /// <summary>
    /// Changes a live particle each update. One instance may serve several emitters.
    /// </summary>
    public abstract class Modifier
    {
        /// <param name="age">The particle's age as a fraction of its term, 0 to 1.</param>
        /// <param name="seconds">Seconds since the last update.</param>
        internal abstract void Process(ref Particle particle, float age, float seconds);

        /// <summary>Linear from initial to final over the term, through median at the Median fraction.</summary>
        internal static float Interpolate(float initial, float median, float medianValue, float final, float age)
        {
            return age < median
                ? MathHelper.Lerp(initial, medianValue, age / median)
                : MathHelper.Lerp(medianValue, final, (age - median) / (1 - median));
        }
    }

    /// <summary>Fades opacity linearly over the term.</summary>
    public class OpacityInterpolator2 : Modifier
    {
        public float InitialOpacity { get; set; }
        public float FinalOpacity { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            particle.Colour.W = MathHelper.Lerp(InitialOpacity, FinalOpacity, age);
        }
    }

    /// <summary>Fades opacity linearly to MedianOpacity at the Median fraction of the term, then to FinalOpacity.</summary>
    public class OpacityInterpolator3 : Modifier
    {
        public float InitialOpacity { get; set; }
        public float Median { get; set; }
        public float MedianOpacity { get; set; }
        public float FinalOpacity { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            particle.Colour.W = Interpolate(InitialOpacity, Median, MedianOpacity, FinalOpacity, age);
        }
    }

    /// <summary>Sizes the particle linearly over the term, in pixels.</summary>
    public class ScaleInterpolator2 : Modifier
    {
        public float InitialScale { get; set; }
        public float FinalScale { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            particle.Scale = MathHelper.Lerp(InitialScale, FinalScale, age);
        }
    }

    /// <summary>Sizes the particle linearly to MedianScale at the Median fraction of the term, then to FinalScale.</summary>
    public class ScaleInterpolator3 : Modifier
    {
        public float InitialScale { get; set; }
        public float Median { get; set; }
        public float MedianScale { get; set; }
        public float FinalScale { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            particle.Scale = Interpolate(InitialScale, Median, MedianScale, FinalScale, age);
        }
    }

    /// <summary>Shades the particle linearly over the term; opacity is left alone.</summary>
    public class ColourInterpolator2 : Modifier
    {
        public Vector3 InitialColour { get; set; }
        public Vector3 FinalColour { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            Vector3 colour = Vector3.Lerp(InitialColour, FinalColour, age);
            particle.Colour = new Vector4(colour, particle.Colour.W);
        }
    }

    /// <summary>Accelerates the particle by GravityVector times Strength, in pixels a second squared.</summary>
    public class LinearGravityModifier : Modifier
    {
        public Vector3 GravityVector { get; set; }
        public float Strength { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            particle.Velocity += GravityVector * (Strength * seconds);
        }
    }

    /// <summary>Slows the particle by DampingCoefficient times its velocity each second.</summary>
    public class DampingModifier : Modifier
    {
        public float DampingCoefficient { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            particle.Velocity -= particle.Velocity * (DampingCoefficient * seconds);
        }
    }

    /// <summary>Turns the particle at RotationRate radians a second; Z turns it in the screen plane.</summary>
    public class RotationModifier : Modifier
    {
        public Vector3 RotationRate { get; set; }

        internal override void Process(ref Particle particle, float age, float seconds)
        {
            particle.Rotation += RotationRate.Z * seconds;
        }
    }
}
