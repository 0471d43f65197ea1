using Microsoft.Xna.Framework;

namespace OCD
{
    /// <summary>
    /// Base of a menu. The game's menus draw their own buttons and title art and handle their own
    /// touches; what they share is the title and the response to Back.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        protected MenuScreen(string menuTitle)
        {
            MenuTitle = menuTitle;
        }

        public string MenuTitle { get; private set; }

        /// <summary>
        /// Called when the player backs out of the menu. Closes it unless overridden.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }
    }
}
