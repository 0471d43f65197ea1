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
    /// mapped into that space here, because the screens use their positions as they are.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        private readonly KeyboardState[] lastKeyboardStates = new KeyboardState[MaxInputs];
        private readonly GamePadState[] currentGamePadStates = new GamePadState[MaxInputs];
        private readonly GamePadState[] lastGamePadStates = new GamePadState[MaxInputs];

        public TouchCollection TouchState;
        public readonly List<GestureSample> Gestures = new List<GestureSample>();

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
                Gestures.Add(new GestureSample(gesture.GestureType, gesture.Timestamp,
                    Vector2.Transform(gesture.Position - translate, scale),
                    Vector2.Transform(gesture.Position2 - translate, scale),
                    Vector2.Transform(gesture.Delta, scale),
                    Vector2.Transform(gesture.Delta2, scale)));
            }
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
