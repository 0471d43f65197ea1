using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace OCD
{
    /// <summary>
    /// A layer of the game held by the ScreenManager: the menus, the level select, gameplay and
    /// the screens shown over it. A screen fades in while it becomes the top screen, and fades out
    /// while it is covered or exiting; a zero transition time makes that change instant.
    /// </summary>
    public abstract class GameScreen
    {
        // 1 is fully off, 0 fully on. A new screen starts off and transitions on.
        private float transitionPosition = 1;
        private GestureType enabledGestures = GestureType.None;

        /// <summary>
        /// Set by AddScreen; null until the screen has been added.
        /// </summary>
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player whose input this screen reads, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 while fully off, 1 while fully on; screens multiply their colours by it.
        /// </summary>
        public float TransitionAlpha
        {
            get { return 1f - transitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// True once ExitScreen has been called on a screen that fades out before it is removed.
        /// </summary>
        public bool IsExiting { get; internal set; }

        /// <summary>
        /// A popup leaves the screens below it drawn and updated as uncovered; they only lose
        /// the input.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// Whether the screen belongs in a saved copy of the screen stack.
        /// </summary>
        public bool IsSerializable { get; protected set; } = true;

        /// <summary>
        /// The gestures the TouchPanel reports while this screen is on top. Setting them on the
        /// active screen takes effect at once; otherwise they are applied when it reaches the top.
        /// </summary>
        public GestureType EnabledGestures
        {
            get { return enabledGestures; }
            protected set
            {
                enabledGestures = value;
                if (ScreenState == ScreenState.Active)
                {
                    TouchPanel.EnabledGestures = value;
                }
            }
        }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Moves the transition on or off and sets ScreenState. Called every frame for every
        /// screen, whether or not it has the input.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                // The screen is removed once it has faded out completely.
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Steps the transition position toward on (direction -1) or off (+1). Returns false once
        /// the end has been reached.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += delta * direction;

            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only called on the top screen that is transitioning on or active.
        /// </summary>
        public virtual void HandleInput(InputState input)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Removes the screen at once when TransitionOffTime is zero, otherwise fades it out
        /// first.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}
