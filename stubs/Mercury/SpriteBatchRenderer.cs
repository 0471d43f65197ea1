// Stands in for ProjectMercury 4 (served by no registry): SpriteBatchRenderer, with the game's isBatching, SpriteBatch and Transformation.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws particle effects as sprites into the current render target. Each RenderEffect call
    /// draws its particles there and then: it begins, fills and ends one batch per emitter.
    /// </summary>
    public class SpriteBatchRenderer
    {
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        /// <summary>The 2-D transform every particle is drawn through.</summary>
        public Matrix Transformation { get; set; } = Matrix.Identity;

        /// <summary>The batch particles are drawn with.</summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>True while SpriteBatch is between Begin and End.</summary>
        public bool isBatching;

        /// <summary>Adds the premultiplied source to the target.</summary>
        BlendState additive;

        /// <summary>Creates the batch on the service's graphics device.</summary>
        public void LoadContent(ContentManager content)
        {
            SpriteBatch = new SpriteBatch(GraphicsDeviceService.GraphicsDevice);
            additive = new BlendState
            {
                ColorSourceBlend = Blend.One,
                AlphaSourceBlend = Blend.One,
                ColorDestinationBlend = Blend.One,
                AlphaDestinationBlend = Blend.One
            };
        }

        public void Dispose()
        {
            SpriteBatch?.Dispose();
            additive?.Dispose();
        }

        /// <summary>
        /// Draws every live particle of the effect: its texture centred on its position, sized to
        /// its scale in pixels, turned by its rotation and tinted with its colour and opacity,
        /// through Transformation. The 3-D matrices and camera position are not needed for that.
        /// </summary>
        public void RenderEffect(ParticleEffect effect, ref Matrix world, ref Matrix view, ref Matrix projection, ref Vector3 cameraPosition)
        {
            foreach (AbstractEmitter emitter in effect.Emitters)
            {
                Texture2D texture = emitter.ParticleTexture;
                if (texture == null || emitter.ActiveParticlesCount == 0)
                {
                    continue;
                }
                Vector2 origin = new Vector2(texture.Width / 2f, texture.Height / 2f);

                // Textures are premultiplied, so the tint is too. Subtract is drawn as alpha:
                // the only subtractive emitter, the blood, draws into a cleared target that the
                // game then alpha-tests, and subtracting from nothing would leave nothing there.
                BlendState blend = emitter.BlendMode == EmitterBlendMode.Add
                    ? additive : BlendState.AlphaBlend;
                SpriteBatch.Begin(SpriteSortMode.Deferred, blend, null, null, null, null, Transformation);
                isBatching = true;
                foreach (Particle particle in emitter.Particles)
                {
                    if (!particle.isActive)
                    {
                        continue;
                    }
                    Vector4 colour = Vector4.Clamp(particle.Colour, Vector4.Zero, Vector4.One);
                    Color tint = new Color(colour.X * colour.W, colour.Y * colour.W, colour.Z * colour.W, colour.W);
                    SpriteBatch.Draw(texture, new Vector2(particle.Position.X, particle.Position.Y), null, tint,
                        particle.Rotation, origin, particle.Scale / texture.Width, SpriteEffects.None, 0);
                }
                SpriteBatch.End();
                isBatching = false;
            }
        }
    }
}
