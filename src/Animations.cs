/*
 * Plays frame-strip animations. Animation holds a texture whose frames sit side by side in one
 * row, starting at sourceX/sourceY, plus per-frame timing and looping, and AnimationPlayer keeps
 * the playback position for one sprite. A caller first hands an Animation to a Play method, which
 * resets frame, timer and origin only when the animation changes or reset is set, then calls a
 * Draw overload every frame. Draw adds elapsed time depending on static SaveComponent flags, steps
 * the frame index per whole frame duration, cuts the current frame out of the texture and draws
 * it.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

using Android.Media;

namespace OCD
{
    // Animation reel (forms a single animation)
    public class Animation
    {
        // All frames in the animation arranged horizontally
        Texture2D texture;

        // Duration of time to show each frame
        float frameTime;

        // When the end of the animation is reached we repeat if true
        bool isLooping;

        // How many frames in the texture/animation
        int frameCount;

        // Frame width is texture width (count) / texture height
        int frameWidth;
        /// <summary>
        /// Height of one frame; the constructors without explicit sizes use the full texture
        /// height, since frames are laid out in a single row.
        /// </summary>
        int frameHeight;

        /// <summary>
        /// Compared by AnimationPlayer.Draw during level select, where only the names MenuCoin,
        /// SpikeUp and MenuLaser get special timing; constructors without a name parameter set
        /// Blank.
        /// </summary>
        public string name;

        /// <summary>
        /// Pixel offset of the first frame inside the texture, letting several strips share one
        /// sheet; only the pauseAnim Draw overload adds them to the source rectangle.
        /// </summary>
        public int sourceX, sourceY;

        // Constructors
        public Animation(Texture2D texture, float frameTime, bool isLooping, int numFrames)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frameCount = numFrames;

            // Reads the Texture property, so texture must be assigned first. Integer division
            // truncates: a 100-pixel-wide texture with 3 frames gives 33-pixel frames, and
            // numFrames of 0 throws DivideByZeroException.
            this.frameWidth = Texture.Width / frameCount;
            this.frameHeight = Texture.Height;

            this.sourceX = 0;
            this.sourceY = 0;

            // There is no name, this is necessary for some logic intended for enemies.
            name = "Blank";
        }

        public Animation(Texture2D texture, float frameTime, bool isLooping, int numFrames, string name)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frameCount = numFrames;

            this.frameWidth = Texture.Width / frameCount;
            this.frameHeight = Texture.Height;

            this.sourceX = 0;
            this.sourceY = 0;

            this.name = name;
        }

        /// <summary>
        /// Takes the frame size explicitly instead of deriving it from the texture, for strips that
        /// do not span the whole texture; frames still start at the top-left corner.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, int frameWidth, int frameHeight, int numFrames)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frameCount = numFrames;

            this.frameWidth = frameWidth;
            this.frameHeight = frameHeight;

            this.sourceX = 0;
            this.sourceY = 0;

            name = "Blank";
        }

        /// <summary>
        /// Adds a starting offset so a strip can sit anywhere in the sheet; frame n is read at x =
        /// sourceX + n * frameWidth, y = sourceY.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, int frameWidth, int frameHeight, int sourceX, int sourceY, int numFrames)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frameCount = numFrames;

            this.frameWidth = frameWidth;
            this.frameHeight = frameHeight;

            this.sourceX = sourceX;
            this.sourceY = sourceY;

            name = "Blank";
        }

        public Animation(Texture2D texture, float frameTime, bool isLooping, int frameWidth, int frameHeight, int sourceX, int sourceY, int numFrames, string name)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frameCount = numFrames;

            this.frameWidth = frameWidth;
            this.frameHeight = frameHeight;

            this.sourceX = sourceX;
            this.sourceY = sourceY;

            this.name = name;
        }

        // PROPERTIES
        public Texture2D Texture
        {
            get { return texture; }
        }
        public float FrameTime
        {
            get
            {
                return frameTime;
            }
            set
            {
                frameTime = value;
            }
        }
        public bool IsLooping
        {
            get { return isLooping; }
        }
        public int FrameCount
        {
            get
            {
                return frameCount;
            }
            set
            {
                frameCount = value;
            }
        }
        public int FrameWidth
        {
            get
            {
                return frameWidth;
            }
            set
            {
                frameWidth = value;
            }
        }
        public int FrameHeight
        {
            get
            {
                return frameHeight;
            }
            set
            {
                frameHeight = value;
            }
        }
    }

    /// Cycles animation and draws it
    struct AnimationPlayer
    {
        // The animation used
        private Animation animation;
        /// <summary>
        /// Set only through the Play methods, which compare by reference. Because AnimationPlayer
        /// is a struct, a copy of it keeps its own frame index and timer, so callers must update
        /// the stored instance itself.
        /// </summary>
        public Animation Animation
        {
            get
            {
                return animation;
            }
        }

        // The current frame index
        private int frameIndex;
        public int FrameIndex
        {
            get
            {
                return frameIndex;
            }
            set
            {
                frameIndex = value;
            }
        }

        // Frame time counter
        float time;

        /// <summary>
        /// Point in frame pixels placed at the draw position and used as the rotation centre; the
        /// Play methods set it to the frame's bottom-centre or centre.
        /// </summary>
        private Vector2 origin;
        public Vector2 Origin
        {
            get
            {
                return origin;
            }
        }

        /// <summary>
        /// When true, the pauseAnim Draw overload steps frame indices downward; set by the reverse
        /// Play methods and, during level select, by the SpikeUp rule in Draw.
        /// </summary>
        public bool isReverse;
        public bool paused;
        /// <summary>
        /// When true, every Play method except the single-argument PlayAnimation restarts even if
        /// the same animation is already playing; nothing in this struct clears it.
        /// </summary>
        public bool reset;

        /// <summary>
        /// Plays new animation - Internally checks if animation has changed
        /// </summary>
        /// <param name="animation">Animation Object</param>
        public void PlayAnimation(Animation animation)
        {
            // Started a new animation?
            if (Animation == animation)
            {
                // Returning here lets callers invoke PlayAnimation on every update without
                // restarting the current animation; this overload does not consult reset.
                return;
            }

            // Start the animation from frame 0
            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
            this.paused = false;
            this.isReverse = false;

            // Bottom-centre origin, so position marks the bottom middle of the sprite: a 32x48
            // frame gives (16, 48).
            origin = new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight);

        }

        /// <summary>
        /// Starts at a caller-chosen frame; the index is stored as given, without a range check
        /// against FrameCount.
        /// </summary>
        public void PlayAnimation(Animation animation, int frameIndex)
        {
            // Started a new animation?
            if (this.Animation == animation && this.reset == false)
            {
                return;
            }

            // Start the animation from specific frame
            this.animation = animation;
            this.frameIndex = frameIndex;
            this.time = 0.0f;
            this.paused = false;
            this.isReverse = false;

            origin = new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight);

        }

        /// <summary>
        /// Like PlayAnimation but centres the origin, so rotation turns the frame about its middle:
        /// a 32x48 frame gives (16, 24).
        /// </summary>
        public void PlayAnimationOrigin(Animation animation)
        {
            // Started a new animation?
            if (this.Animation == animation && this.reset == false)
            {
                return;
            }

            // Start the animation from frame 0,
            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0;
            this.paused = false;
            this.isReverse = false;

            origin = new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight / 2f);
        }

        /// <summary>
        /// Starts on the last frame with isReverse set, so Draw counts indices down; with 6 frames
        /// playback begins at index 5.
        /// </summary>
        public void PlayReverseAnimation(Animation animation)
        {
            // Started a new animation?
            if (this.Animation == animation && this.reset == false)
            {
                return;
            }

            // Start the animation from last frame
            this.animation = animation;
            this.frameIndex = animation.FrameCount - 1;
            this.time = 0.0f;
            this.paused = false;
            this.isReverse = true;

            origin = new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight);

        }

        public void PlayReverseAnimationOrigin(Animation animation)
        {
            // Started a new animation?
            if (this.Animation == animation && this.reset == false)
            {
                return;
            }

            // Start the animation from last frame
            this.animation = animation;
            this.frameIndex = animation.FrameCount - 1;
            this.time = 0.0f;
            this.paused = false;
            this.isReverse = true;

            // FrameHeight / 2 is integer division here, so an odd height of 47 gives 23 rather
            // than 23.5; the other origins divide by 2f.
            origin = new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight / 2);
        }
        /// <summary>
        /// Draws the animation - pauses when isPlaying false
        /// </summary>
        /// <param name="gameTime">in game seconds</param>
        /// <param name="spriteBatch">sprite to be drawn</param>
        /// <param name="position">position to draw sprite</param>
        /// <param name="spriteEffects">can reverse sprite</param>
        /// <param name="color">colors the sprite</param>
        /// <param name="brightness">changes the color</param>
        /// <param name="rotation">rotation of the sprite</param>
        /// <param name="pauseAnim">pauses the animation. Used in thwomper enemy for trigger.</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, Color color, float brightness, float rotation, bool pauseAnim)
        {
            // A Play call must come first; a default AnimationPlayer holds no animation.
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Elapsed time accrues during play unless sleep or pauseAnim is set, and outside play
            // only on the control screen; otherwise the current frame is drawn again unchanged.
            if (SaveComponent.isPlaying == true)
            {
                if (SaveComponent.sleep == false && pauseAnim == false)
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                if (SaveComponent.isControlScreen)
                {
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }

            // Force animation to pause
            if (SaveComponent.isLevelSelect)
            {
                // During level select the menu previews follow iCurrent: MenuCoin runs only while
                // iCurrent is 0 and is otherwise held on frame 0, MenuLaser likewise for 3, and
                // SpikeUp always runs, forward for 4 and backward otherwise.
                if (animation.name == "MenuCoin")
                {
                    if (SaveComponent.iCurrent == 0)
                    {
                        time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    else
                    {
                        frameIndex = 0;
                    }

                }
                // The direction chosen here already applies to the frame stepping later in this
                // same call.
                if (animation.name == "SpikeUp")
                {
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (SaveComponent.iCurrent == 4)
                    {
                        isReverse = false;
                    }
                    else
                    {
                        isReverse = true;
                    }
                }
                if (animation.name == "MenuLaser")
                {
                    if (SaveComponent.iCurrent == 3)
                    {
                        time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    else
                    {
                        frameIndex = 0;
                    }
                }

            }

            // Consumes time one whole frame duration at a time, so a long gap advances several
            // frames: with FrameTime 0.1 and time 0.25, two steps run and 0.05 carries over. The
            // comparison is strict, and FrameTime must be positive for the loop to end.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                if (isReverse)
                {
                    // Advance the frame index; looping or clamping as appropriate
                    if (Animation.IsLooping)
                    {
                        // Looping backward wraps from the first frame to the last: with 4 frames,
                        // index 0 becomes 4 here and 3 after the subtraction, while index 2 simply
                        // becomes 1.
                        if (frameIndex <= 0)
                        {
                            frameIndex = Animation.FrameCount;
                        }
                        frameIndex = (frameIndex - 1) % Animation.FrameCount;
                    }
                    else
                    {
                        // Non-looping reverse playback stops on frame 0.
                        frameIndex = Math.Max(frameIndex - 1, 0);
                    }
                }
                else
                {
                    // Advance the frame index; looping or clamping as appropriate
                    if (Animation.IsLooping)
                    {
                        // Forward looping wraps past the last frame: with 4 frames, index 3
                        // becomes 0.
                        frameIndex = (frameIndex + 1) % Animation.FrameCount;
                    }
                    else
                    {
                        // Non-looping forward playback holds the final frame.
                        frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                    }
                }
            }

            // Frame n starts n frame widths right of the strip's offset: sourceX 64, frame 2,
            // width 32 gives x = 128.
            Rectangle source =
                new Rectangle(animation.sourceX + FrameIndex * Animation.FrameWidth,
                              animation.sourceY, Animation.FrameWidth, Animation.FrameHeight);

            // The tint is white multiplied by brightness, which scales all four channels including
            // alpha, so 0.5 draws the frame dimmer and more transparent; layer depth is fixed at
            // 0.
            spriteBatch.Draw(Animation.Texture, position,
                source, Color.White * brightness, rotation,
                Origin, 1.0f, spriteEffects, 0);
        }

        /// <summary>
        /// Scaled variant: it gates time on the paused field instead of a parameter, skips the
        /// level-select rules, always steps forward regardless of isReverse, and reads frames from
        /// the texture's top-left corner rather than sourceX/sourceY.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, Color color, float brightness, float rotation, float scale)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            if (SaveComponent.isPlaying == true)
            {
                if (SaveComponent.sleep == false && paused == false)
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                if (SaveComponent.isControlScreen)
                {
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // On the control screen the origin is forced to the frame centre on every
                    // call, replacing whatever the Play method set.
                    this.origin = new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight / 2f);
                }
            }

            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            Rectangle source =
                new Rectangle(FrameIndex * Animation.FrameWidth, 0,
                              Animation.FrameWidth, Animation.FrameHeight);

            // Scale multiplies the drawn size about Origin; 1.0 draws the frame at its pixel size.
            spriteBatch.Draw(Animation.Texture, position,
                source, Color.White * brightness, rotation,
                Origin, scale, spriteEffects, 0);
        }

        // Draws the animation without ever pausing
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects)
        {
            // Still subject to the SaveComponent gating inside the full overload: time stops while
            // sleep is set, and outside play it runs only on the control screen.
            Draw(gameTime, spriteBatch, position, spriteEffects, Color.White, 1.0f, 0.0f, false);
        }

        // Draws the animation with an optional pause - overload for drawing without color, brightness, or rotation
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, bool pauseAnim)
        {
            // Passes pauseAnim through, letting the caller freeze the frame while play continues.
            Draw(gameTime, spriteBatch, position, spriteEffects, Color.White, 1.0f, 0.0f, pauseAnim);
        }



        // Draws the animation for menus - overload for drawing without color, brightness, or rotation
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, float scale)
        {
            // The trailing float selects the scale overload rather than the pauseAnim one, so this
            // path uses the paused field and forward-only stepping.
            Draw(gameTime, spriteBatch, position, spriteEffects, Color.White, 1.0f, 0.0f, scale);
        }
    }
}
