using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace OCD
{
    /// <summary>
    /// The input of one frame, read once by the ScreenManager and handed to the top screen.
    /// TouchState holds raw positions in back buffer pixels, which the screens map into the
    /// 1280x768 layout space with ScreenManager.InputTranslate and InputScale. Gestures are
    /// mapped into that space here, because the screens use their positions as they are. Without
    /// a touch screen, the left mouse button is the finger: it gives the touches and the Tap and
    /// FreeDrag gestures.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        // How far a press may move and still be a tap, in pixels.
        const float TapTolerance = 35;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        private readonly KeyboardState[] lastKeyboardStates = new KeyboardState[MaxInputs];
        private readonly GamePadState[] currentGamePadStates = new GamePadState[MaxInputs];
        private readonly GamePadState[] lastGamePadStates = new GamePadState[MaxInputs];

        public TouchCollection TouchState;
        public readonly List<GestureSample> Gestures = new List<GestureSample>();

        private MouseState lastMouseState;
        private Vector2 pressPosition;
        private bool mouseDragging;

        /// <summary>
        /// Reads the keyboard, the game pads, the touches and every pending gesture. Gesture
        /// positions and deltas are moved by -translate and then scaled by scale.
        /// </summary>
        public void Update(Vector2 translate, Matrix scale)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                lastKeyboardStates[i] = CurrentKeyboardStates[i];
                lastGamePadStates[i] = currentGamePadStates[i];

                // There is one keyboard; every player reads it.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }

            TouchState = TouchPanel.GetState();

            Gestures.Clear();
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                AddGesture(gesture.GestureType, gesture.Position, gesture.Position2, gesture.Delta, gesture.Delta2, translate, scale);
            }

            MouseState mouse = Mouse.GetState();
            if (TouchState.Count == 0)
            {
                ReadMouse(mouse, translate, scale);
            }
            lastMouseState = mouse;
        }

        /// <summary>
        /// Turns the left mouse button into a touch: Pressed on the frame it goes down, Moved
        /// while it is held and Released on the frame it comes up. A press that moves further
        /// than TapTolerance drags, one FreeDrag per frame it moves; otherwise letting go taps.
        /// </summary>
        private void ReadMouse(MouseState mouse, Vector2 translate, Matrix scale)
        {
            Vector2 position = new Vector2(mouse.X, mouse.Y);
            Vector2 lastPosition = new Vector2(lastMouseState.X, lastMouseState.Y);
            bool down = mouse.LeftButton == ButtonState.Pressed;
            bool wasDown = lastMouseState.LeftButton == ButtonState.Pressed;
            GestureType enabled = TouchPanel.EnabledGestures;

            TouchLocationState state;
            if (down && !wasDown)
            {
                state = TouchLocationState.Pressed;
                pressPosition = position;
                mouseDragging = false;
            }
            else if (down)
            {
                state = TouchLocationState.Moved;
                if (Vector2.Distance(position, pressPosition) > TapTolerance)
                {
                    mouseDragging = true;
                }
                if (mouseDragging && position != lastPosition && (enabled & GestureType.FreeDrag) != 0)
                {
                    AddGesture(GestureType.FreeDrag, position, Vector2.Zero, position - lastPosition, Vector2.Zero, translate, scale);
                }
            }
            else if (wasDown)
            {
                state = TouchLocationState.Released;
                if (!mouseDragging && (enabled & GestureType.Tap) != 0)
                {
                    AddGesture(GestureType.Tap, position, Vector2.Zero, Vector2.Zero, Vector2.Zero, translate, scale);
                }
            }
            else
            {
                return;
            }

            TouchState = new TouchCollection(new[] { new TouchLocation(0, state, position) });
        }

        private void AddGesture(GestureType type, Vector2 position, Vector2 position2, Vector2 delta, Vector2 delta2, Vector2 translate, Matrix scale)
        {
            Gestures.Add(new GestureSample(type, TimeSpan.Zero,
                Vector2.Transform(position - translate, scale), Vector2.Transform(position2 - translate, scale),
                Vector2.Transform(delta, scale), Vector2.Transform(delta2, scale)));
        }

        /// <summary>
        /// True when the button went down this frame for controllingPlayer, or for any player when
        /// it is null; playerIndex tells which. Android's Back key arrives as Buttons.Back of the
        /// first game pad; on the desktop the Escape key is also Back.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;

                return (currentGamePadStates[i].IsButtonDown(button) && lastGamePadStates[i].IsButtonUp(button)) ||
                       (button == Buttons.Back && CurrentKeyboardStates[i].IsKeyDown(Keys.Escape) && lastKeyboardStates[i].IsKeyUp(Keys.Escape));
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                {
                    return true;
                }
            }
            playerIndex = PlayerIndex.One;
            return false;
        }
    }
}
