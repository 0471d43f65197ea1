using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace OCD.Controls
{
    /// <summary>
    /// Shows a picture on a level select page: a still texture drawn from its top-left corner, a
    /// horizontal strip of frames played centred on the position, an Animation (bottom-centre
    /// origin) or a StickmanAnimation (centre origin). An animation can also carry a particle
    /// effect, which the control renders over it.
    /// </summary>
    public class ImageControl : Control
    {
        // Frame time of texture strips.
        const float StripFrameTime = 1f / 15f;

        private Texture2D texture;
        private int stripFrames;
        private float stripTime;
        private AnimationPlayer animationPlayer;
        private StickmanPlayer stickmanPlayer;
        private bool isStickman;
        private ParticleEffect particleEffect;
        private SpriteBatchRenderer renderer;

        // Two controls can share one effect; it is rendered once per frame.
        private static ParticleEffect lastRenderedEffect;
        private static TimeSpan lastRenderTime;

        public ImageControl(Texture2D texture, Vector2 position)
        {
            this.texture = texture;
            Position = position;
        }

        /// <summary>
        /// The texture is a row of frameCount equal frames, played in a loop and centred on the
        /// position.
        /// </summary>
        public ImageControl(Texture2D texture, Vector2 position, int frameCount)
            : this(texture, position)
        {
            stripFrames = frameCount;
        }

        public ImageControl(Animation animation, Vector2 position)
        {
            animationPlayer.PlayAnimation(animation);
            Position = position;
        }

        public ImageControl(StickmanAnimation animation, Vector2 position)
        {
            stickmanPlayer.PlayAnimation(animation);
            isStickman = true;
            Position = position;
        }

        /// <summary>
        /// Also renders particleEffect through renderer. The effect's particles are in page
        /// coordinates, so they move with the page.
        /// </summary>
        public ImageControl(Animation animation, Vector2 position, ParticleEffect particleEffect, SpriteBatchRenderer renderer)
            : this(animation, position)
        {
            this.particleEffect = particleEffect;
            this.renderer = renderer;
        }

        public override void Update(GameTime gameTime)
        {
            stripTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.Update(gameTime);
        }

        public override void Draw(DrawContext context)
        {
            if (texture != null && stripFrames > 0)
            {
                int frameWidth = texture.Width / stripFrames;
                int frame = (int)(stripTime / StripFrameTime) % stripFrames;
                context.SpriteBatch.Draw(texture, context.DrawOffset, new Rectangle(frame * frameWidth, 0, frameWidth, texture.Height),
                    Color.White, 0, new Vector2(frameWidth / 2f, texture.Height / 2f), 1, SpriteEffects.None, 0);
            }
            else if (texture != null)
            {
                context.SpriteBatch.Draw(texture, context.DrawOffset, Color.White);
            }
            else if (isStickman)
            {
                stickmanPlayer.Draw(context.GameTime, context.SpriteBatch, context.DrawOffset, SpriteEffects.None, Color.White);
            }
            else
            {
                animationPlayer.Draw(context.GameTime, context.SpriteBatch, context.DrawOffset, SpriteEffects.None, Color.White, 1, 0, false);
            }

            if (particleEffect != null)
            {
                DrawParticles(context);
            }

            base.Draw(context);
        }

        /// <summary>
        /// Renders the effect on top of what the open batch holds so far: the batch is flushed,
        /// the renderer draws, and the batch is opened again.
        /// </summary>
        private void DrawParticles(DrawContext context)
        {
            TimeSpan now = context.GameTime.TotalGameTime;
            if (particleEffect == lastRenderedEffect && now == lastRenderTime)
            {
                return;
            }
            lastRenderedEffect = particleEffect;
            lastRenderTime = now;

            context.SpriteBatch.End();

            // The page's top-left corner: where this control is drawn, less its own position.
            Vector2 page = context.DrawOffset - Position;
            Matrix transform = Matrix.CreateTranslation(page.X, page.Y, 0);
            Vector3 cameraPosition = transform.Translation;
            renderer.Transformation = transform;
            renderer.RenderEffect(particleEffect, ref transform, ref transform, ref transform, ref cameraPosition);
            if (renderer.isBatching)
            {
                renderer.SpriteBatch.End();
                renderer.isBatching = false;
            }

            context.SpriteBatch.Begin();
        }
    }
}
