/*
 * Advances and draws a frame-based stickman animation from one texture. PlayAnimation or
 * PlayReverseAnimation must be called first to choose the animation and reset the frame, time and
 * origin. Draw then adds elapsed time according to the global SaveComponent flags and steps the
 * frame index forward or backward. It picks the source rectangle for that frame by the animation's
 * name and draws it around its origin. Because this is a struct, each copy keeps its own frame and
 * time.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace OCD
{
    public struct StickmanPlayer
    {
        StickmanAnimation animation;
        int frameIndex;
        /// <summary>
        /// Seconds accumulated toward the next frame step; Draw subtracts FrameTime from it for
        /// each frame it advances.
        /// </summary>
        float time;
        public bool paused;
        Vector2 origin;
        /// <summary>
        /// Kept between draws, so a name or index with no matching branch in Draw reuses the
        /// previous rectangle.
        /// </summary>
        Rectangle source;
		/// <summary>
		/// Set by the Play method that started the animation, and decides which way Draw steps
		/// frameIndex.
		/// </summary>
		public bool isReverse;

		public StickmanAnimation Animation
		{ 
			get { 
				return animation; 
			}
		}
		public int FrameIndex
		{ 
			get { 
				return frameIndex; 
			}
		}
		public Vector2 Origin
		{
			get{
				return origin;
			}
		}

        public void PlayAnimation(StickmanAnimation animation)
        {
            // Calling again with the animation already playing keeps its current frame and time
            // instead of restarting it.
            if (Animation == animation)
                return;

            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
            this.paused = false;
			this.isReverse = false;
            // The origin is the centre of a frame, e.g. a 100 by 100 frame gives (50, 50), so the
            // sprite is drawn centred on the point passed to SpriteBatch.Draw.
            this.origin = new Vector2((float)Animation.FrameWidth/2, (float)Animation.FrameHeight/2);
        }

		public void PlayReverseAnimation(StickmanAnimation animation)
		{
			// The same early return applies here, so asking to reverse the animation already
			// playing leaves its direction unchanged.
			if (Animation == animation)
				return;

            this.animation = animation;
            // Reverse playback starts on the last frame, e.g. index 9 for a ten-frame animation.
            this.frameIndex = animation.FrameCount-1;
            this.time = 0.0f;
            this.paused = false;
            this.isReverse = true;
            this.origin = new Vector2((float)Animation.FrameWidth/2, (float)Animation.FrameHeight/2);
		}

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects,Color color)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

			// Time only accumulates in some states: while playing unless sleep is set, or on the
			// control screen. Outside these states and the level-select cases below, time does not
			// grow and the frame holds still.
			if (SaveComponent.isPlaying == true )
			{
				if (SaveComponent.sleep == false) {
					time += (float)gameTime.ElapsedGameTime.TotalSeconds;
				}
			} else if (SaveComponent.isControlScreen == true )
			{
				time += (float)gameTime.ElapsedGameTime.TotalSeconds;
			}

			// On level select, the two menu animations advance only while iCurrent picks them, 0
			// for MenuScratch and 3 for MenuLook. Otherwise they are pinned to frame 0.
			if (SaveComponent.isLevelSelect == true) {
				if (animation.name == "MenuScratch") {
					if (SaveComponent.iCurrent == 0) {
						time += (float)gameTime.ElapsedGameTime.TotalSeconds;
					} else {
						frameIndex = 0;
					}

				} else if (animation.name == "MenuLook") {
					if (SaveComponent.iCurrent == 3) {
						time += (float)gameTime.ElapsedGameTime.TotalSeconds;
					} else {
						frameIndex = 0;
					}
				} 
			}

			// A while loop rather than an if lets one long update step several frames; e.g. with
			// FrameTime 0.05 and 0.12 seconds accumulated, it advances two frames and keeps 0.02.
			while (time > Animation.FrameTime)
			{
				time -= Animation.FrameTime;

				// Looping wraps around, so reverse from index 0 of a ten-frame animation goes to
				// 9. Non-looping clamps to the first or last frame and stays there.
				if (isReverse)
				{
					// IsLooping property
					if (Animation.IsLooping)
                		frameIndex = (frameIndex - 1 + Animation.FrameCount) % Animation.FrameCount;
					else
						frameIndex = Math.Max((frameIndex - 1), 0);
            	}
				else
				{
					// IsLooping property
					if (Animation.IsLooping)
                		frameIndex = (frameIndex + 1) % Animation.FrameCount;
					else
						frameIndex = Math.Min((frameIndex + 1), Animation.FrameCount - 1);
				}
			}
			// Each animation's frames sit at fixed pixel positions in the texture, often
			// continuing on the next strip when a row runs out; the branches below map frameIndex
			// to that rectangle by name.
			if (animation.name == "Blank") {
				source = new Rectangle(0, 0, Animation.FrameWidth, Animation.FrameHeight);
			} else if (animation.name == "Sprinting") {
				source = new Rectangle((FrameIndex) * Animation.FrameWidth, 700, Animation.FrameWidth, Animation.FrameHeight);
			} else if (animation.name == "RunTransition") {
				// Frames 0 to 3 come from x = 1600 on the strip at y = 700, and later frames
				// restart at x = 0 on y = 800; e.g. frame 5 gives x = FrameWidth.
				if (FrameIndex <= 3) {
					source = new Rectangle(1600 + (FrameIndex) * Animation.FrameWidth, 700, Animation.FrameWidth, Animation.FrameHeight);
				} else {
					source = new Rectangle((FrameIndex-4) * Animation.FrameWidth, 800, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "RunToIdle") {
				source = new Rectangle( 700 + (FrameIndex) * Animation.FrameWidth, 900, Animation.FrameWidth, Animation.FrameHeight);
			} else if (animation.name == "Idle") {
				// Frame 25 falls in the second range and maps to x = 5 * FrameWidth, y =
				// FrameHeight. Indexes above 34 match no range and keep the previous source.
				if (FrameIndex <= 19) {
					source = new Rectangle((FrameIndex) * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 19 && FrameIndex <= 34) {
					source = new Rectangle((FrameIndex-20) * Animation.FrameWidth, Animation.FrameHeight, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "Idle1") {
				if (FrameIndex <= 8) {
					source = new Rectangle(1100 + (FrameIndex) * Animation.FrameWidth, 100, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 8 && FrameIndex <= 27) {
					source = new Rectangle((FrameIndex-9) * Animation.FrameWidth, 200, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 27) {
					source = new Rectangle((FrameIndex-28) * Animation.FrameWidth, 300, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "Idle2") {
				if (FrameIndex <= 17) {
					source = new Rectangle(200 + (FrameIndex) * Animation.FrameWidth, 300, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 17) {
					source = new Rectangle((FrameIndex-18) * Animation.FrameWidth, 400, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "Idle3") {
				if (FrameIndex <= 11) {
					source = new Rectangle(800 + (FrameIndex) * Animation.FrameWidth, 400, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 11 && FrameIndex <= 27) {
					source = new Rectangle((FrameIndex-12) * Animation.FrameWidth, 500, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 27) {
					source = new Rectangle((FrameIndex-28) * Animation.FrameWidth, 600, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "Ascending") {
				// Ascending and Descending each use one fixed rectangle whatever frameIndex is.
				source = new Rectangle(1000, 900, Animation.FrameWidth, Animation.FrameHeight);
			} else if (animation.name == "JumpPeak") {
				if (FrameIndex <= 9) {
					source = new Rectangle(1000 + (FrameIndex) * Animation.FrameWidth, 800, Animation.FrameWidth, Animation.FrameHeight);
				} else {
					source = new Rectangle((FrameIndex-10) * Animation.FrameWidth, 900, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "Descending") {
				source = new Rectangle(1100, 900, Animation.FrameWidth, Animation.FrameHeight);
			} else if (animation.name == "Falling") {
				source = new Rectangle(1000 + (FrameIndex) * Animation.FrameWidth, 600, Animation.FrameWidth, Animation.FrameHeight);
			} else if (animation.name == "LandingIdle") {
				source = new Rectangle(200 + (FrameIndex) * Animation.FrameWidth, 800, Animation.FrameWidth, Animation.FrameHeight);
			} else if (animation.name == "Spawn") {
				// Spawn spreads its frames over four strips nine frames wide, each strip one
				// FrameHeight lower; e.g. frame 20 maps to x = 2 * FrameWidth, y = 2 *
				// FrameHeight.
				if (FrameIndex <= 8) {
					source = new Rectangle((FrameIndex) * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 8 && FrameIndex <= 17) {
					source = new Rectangle((FrameIndex-9) * Animation.FrameWidth, Animation.FrameHeight, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 17 && FrameIndex <= 26) {
					source = new Rectangle((FrameIndex-18) * Animation.FrameWidth, Animation.FrameHeight*2, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 26) {
					source = new Rectangle((FrameIndex-27) * Animation.FrameWidth, Animation.FrameHeight*3, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "Exit") {
				if (FrameIndex <= 9) {
					source = new Rectangle((FrameIndex) * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 9) {
					source = new Rectangle((FrameIndex-10) * Animation.FrameWidth, Animation.FrameHeight, Animation.FrameWidth, Animation.FrameHeight);
				}
			}
			else if (animation.name == "MenuScratch")
			{
				// MenuScratch and MenuLook share their first 59 frames, which pass twice through
				// the first two strips. They then continue into the same source positions that
				// Idle1 and Idle3 use, respectively.
				if (FrameIndex <= 19) {
					source = new Rectangle((FrameIndex) * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 19 && FrameIndex <= 31) {
					source = new Rectangle((FrameIndex-20) * Animation.FrameWidth, Animation.FrameHeight, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 31 && FrameIndex <= 50)
				{
					source = new Rectangle((FrameIndex - 32) * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
				}
				else if (FrameIndex > 50 && FrameIndex <= 58) {
					source = new Rectangle((FrameIndex-51) * Animation.FrameWidth, Animation.FrameHeight, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 58 && FrameIndex <= 66) {
					source = new Rectangle(1100 + (FrameIndex-59) * Animation.FrameWidth, 100, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 66 && FrameIndex <= 85) {
					source = new Rectangle((FrameIndex-67) * Animation.FrameWidth, 200, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 85) {
					source = new Rectangle((FrameIndex-86) * Animation.FrameWidth, 300, Animation.FrameWidth, Animation.FrameHeight);
				}
			} else if (animation.name == "MenuLook") {
				if (FrameIndex <= 19) {
					source = new Rectangle((FrameIndex) * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 19 && FrameIndex <= 31) {
					source = new Rectangle((FrameIndex-20) * Animation.FrameWidth, Animation.FrameHeight, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 31 && FrameIndex <= 50) {
					source = new Rectangle((FrameIndex-32) * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 50 && FrameIndex <= 58) {
					source = new Rectangle((FrameIndex-51) * Animation.FrameWidth, Animation.FrameHeight, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 58 && FrameIndex <= 70) {
					source = new Rectangle(800 + (FrameIndex-59) * Animation.FrameWidth, 400, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 70 && FrameIndex <= 86) {
					source = new Rectangle((FrameIndex-71) * Animation.FrameWidth, 500, Animation.FrameWidth, Animation.FrameHeight);
				} else if (FrameIndex > 86) {
					source = new Rectangle((FrameIndex-87) * Animation.FrameWidth, 600, Animation.FrameWidth, Animation.FrameHeight);
				}
			}
			// Spawn and Exit draw 11 pixels right and 54 up from position, while all other
			// animations draw 50 up with no horizontal shift, before the centred origin is
			// applied.
			if (animation.name == "Spawn") {
				spriteBatch.Draw(Animation.Texture, new Vector2(position.X + 11, position.Y - 54),source,color,0.0f,Origin,1.0f,spriteEffects,0.0f);
			} else if (animation.name == "Exit") {
				spriteBatch.Draw(Animation.Texture, new Vector2(position.X + 11, position.Y - 54),source,color,0.0f,Origin,1.0f,spriteEffects,0.0f);
			} else {
				spriteBatch.Draw(Animation.Texture, new Vector2(position.X, position.Y - 50),source,color,0.0f,Origin,1.0f,spriteEffects,0.0f);
			}
        }
    }
}
