using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    /// <summary>
    /// Blurs a picture in two passes of the Effects/Gaussian effect, first across and then down,
    /// each sampling 15 points weighted by a Gaussian curve. The effect takes the curve as
    /// "weights" (float[15]) and the sample points as "offsets" (Vector2[15], in texture
    /// coordinates); index 0 is the centre and each further pair lies either side of it.
    /// </summary>
    public class GaussianBlur
    {
        const int KernelSize = 15;
        const int Radius = KernelSize / 2;
        // Standard deviation of the curve, in pixels of the blurred picture.
        const float Sigma = Radius / 2f;

        private GraphicsDevice device;
        private Effect effect;
        private float[] weights = new float[KernelSize];
        private Vector2[] offsets = new Vector2[KernelSize];

        public GaussianBlur(ContentManager content, GraphicsDevice device)
        {
            this.device = device;
            effect = content.Load<Effect>("Effects/Gaussian");

            weights[0] = Gaussian(0);
            float total = weights[0];
            for (int i = 1; i <= Radius; i++)
            {
                float weight = Gaussian(i);
                weights[i * 2 - 1] = weight;
                weights[i * 2] = weight;
                total += weight * 2;
            }
            // Normalised so the blur neither darkens nor brightens.
            for (int i = 0; i < KernelSize; i++)
            {
                weights[i] /= total;
            }
        }

        private static float Gaussian(float x)
        {
            return (float)Math.Exp(-(x * x) / (2 * Sigma * Sigma));
        }

        /// <summary>
        /// Blurs source across into target1, scaling it to target1's size, then target1 down into
        /// target2, and returns target2. Sample points are one pixel of the target apart. The
        /// render target is left at target2; the batch must not be open.
        /// </summary>
        public Texture2D PerformGaussianBlur(RenderTarget2D source, SpriteBatch spriteBatch, RenderTarget2D target1, RenderTarget2D target2)
        {
            Pass(source, spriteBatch, target1, new Vector2(1f / target1.Width, 0));
            Pass(target1, spriteBatch, target2, new Vector2(0, 1f / target2.Height));
            return target2;
        }

        private void Pass(Texture2D texture, SpriteBatch spriteBatch, RenderTarget2D target, Vector2 step)
        {
            offsets[0] = Vector2.Zero;
            for (int i = 1; i <= Radius; i++)
            {
                offsets[i * 2 - 1] = step * i;
                offsets[i * 2] = -step * i;
            }
            effect.Parameters["weights"].SetValue(weights);
            effect.Parameters["offsets"].SetValue(offsets);

            device.SetRenderTarget(target);
            device.Clear(Color.Transparent);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp, null, null, effect);
            spriteBatch.Draw(texture, new Rectangle(0, 0, target.Width, target.Height), Color.White);
            spriteBatch.End();
        }
    }
}
