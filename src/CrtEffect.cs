using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    /// <summary>
    /// The old-television look the ScreenManager puts on the finished picture: the colour
    /// channels drawn slightly apart, a jolt of the picture every twitchTime, a glow and a bright
    /// bar rolling down the screen, and the TV overlay. The screens set twitchTime; a shockwave
    /// raises displacement for a moment. Uses the CrtEffect textures of GlobalAssets.
    /// </summary>
    public class CrtEffect
    {
        /// <summary>
        /// Time between two twitches. Zero or less means no twitches.
        /// </summary>
        public TimeSpan twitchTime = TimeSpan.FromSeconds(10);

        /// <summary>
        /// How far red and blue are drawn left and right of green, as a fraction of the picture's
        /// width. 0.00075 is the resting value.
        /// </summary>
        public float displacement = 0.00075f;

        static readonly TimeSpan TwitchLength = TimeSpan.FromSeconds(0.15);
        const float BarSpeed = 120;

        TimeSpan sinceTwitch;
        TimeSpan twitchLeft;
        Vector2 twitchOffset;
        float barY;
        Random random = new Random();

        // Each pass writes only one colour channel of the picture, so three passes with
        // different offsets split the colours.
        BlendState[] channelBlends =
        {
            new BlendState { ColorSourceBlend = Blend.One, ColorDestinationBlend = Blend.Zero, ColorWriteChannels = ColorWriteChannels.Red },
            new BlendState { ColorSourceBlend = Blend.One, ColorDestinationBlend = Blend.Zero, ColorWriteChannels = ColorWriteChannels.Green },
            new BlendState { ColorSourceBlend = Blend.One, ColorDestinationBlend = Blend.Zero, ColorWriteChannels = ColorWriteChannels.Blue },
        };

        // Multiplies the picture by the overlay's colour where the overlay is opaque and leaves
        // it unchanged where the overlay is transparent.
        BlendState multiplyBlend = new BlendState
        {
            ColorSourceBlend = Blend.DestinationColor,
            ColorDestinationBlend = Blend.InverseSourceAlpha,
            AlphaSourceBlend = Blend.Zero,
            AlphaDestinationBlend = Blend.One,
        };

        /// <summary>
        /// Advances the twitch timer and the rolling bar. Called once per frame by the
        /// ScreenManager.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            sinceTwitch += gameTime.ElapsedGameTime;
            twitchLeft -= gameTime.ElapsedGameTime;

            if (twitchTime > TimeSpan.Zero && sinceTwitch >= twitchTime)
            {
                sinceTwitch = TimeSpan.Zero;
                twitchLeft = TwitchLength;
                twitchOffset = new Vector2(random.Next(-12, 13), random.Next(-3, 4));
            }

            barY += BarSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (barY > 768)
            {
                barY = -GlobalAssets.scrollingBar.Height;
            }
        }

        /// <summary>
        /// Draws the picture into destination on the current target (the back buffer, cleared to
        /// black), then the overlays. The batch must not be open.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Texture2D picture, Rectangle destination)
        {
            float scale = destination.Width / 1280f;
            Vector2 jolt = twitchLeft > TimeSpan.Zero ? twitchOffset * scale : Vector2.Zero;
            // A twitch also pulls the colours further apart.
            float split = (displacement + (twitchLeft > TimeSpan.Zero ? 0.004f : 0)) * destination.Width;

            for (int i = 0; i < 3; i++)
            {
                Rectangle channel = destination;
                channel.Offset((int)Math.Round(jolt.X + (i - 1) * split), (int)Math.Round(jolt.Y));
                spriteBatch.Begin(SpriteSortMode.Deferred, channelBlends[i], SamplerState.LinearClamp, null, null);
                spriteBatch.Draw(picture, channel, Color.White);
                spriteBatch.End();
            }

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, SamplerState.LinearClamp, null, null);
            spriteBatch.Draw(GlobalAssets.BgLight, destination, Color.White * 0.3f);
            spriteBatch.Draw(GlobalAssets.scrollingBar,
                new Rectangle(destination.X, destination.Y + (int)(barY * scale), destination.Width, (int)(GlobalAssets.scrollingBar.Height * scale)),
                Color.White * 0.25f);
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, multiplyBlend, SamplerState.LinearClamp, null, null);
            spriteBatch.Draw(GlobalAssets.tv, destination, Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws television static over the whole 1280x768 target that is current, as the paused
        /// game does. With moving set, the noise is taken from a new random place on each call,
        /// so it crawls; otherwise it holds still. The batch must not be open.
        /// </summary>
        public void DrawStatic(SpriteBatch spriteBatch, bool moving)
        {
            Texture2D noise = GlobalAssets.screenStatic;
            Point origin = moving ? new Point(random.Next(noise.Width), random.Next(noise.Height)) : Point.Zero;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, null, null);
            spriteBatch.Draw(noise, Global.screenSize, new Rectangle(origin.X, origin.Y, 1280, 768), Color.White * 0.15f);
            spriteBatch.End();
        }
    }
}
