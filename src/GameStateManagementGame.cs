using Microsoft.Xna.Framework;

namespace OCD
{
    /// <summary>
    /// The game: a landscape window whose screens are drawn in a 1280x768 space, the screen
    /// manager, the save and audio components and the accelerometer. It starts on the splash
    /// screen, which then loads the main menu.
    /// </summary>
    public class GameStateManagementGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public GameStateManagementGame(GooglePlayHelper helper)
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 768;
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this, helper);
            Components.Add(screenManager);

            SaveComponent.Initialize(this);
            // Signs in now that the saves tell whether the player cancelled sign-in before.
            helper.Reconnect();
            AudioManagerClass.Initialize(this);
            Accelerometer.Initialize();

            // Without a touch screen the mouse is the finger (InputState), so it stays visible.
            IsMouseVisible = true;

            screenManager.AddScreen(new SplashScreen(), null);
        }
    }
}
