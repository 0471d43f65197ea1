using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OCD.Controls;

namespace OCD
{
    /// <summary>
    /// A screen built around one tree of controls. Each frame the tree is updated, given the
    /// input, and drawn into stageSelectTarget, a 1280x768 picture the derived screen places in
    /// its own drawing; because the tree is drawn last, the picture shown is the one from the
    /// frame before.
    /// </summary>
    public class SingleControlScreen : GameScreen
    {
        protected Control RootControl;
        protected RenderTarget2D stageSelectTarget;

        public override void LoadContent()
        {
            stageSelectTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            stageSelectTarget.Dispose();
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            RootControl.Update(gameTime);
        }

        public override void HandleInput(InputState input)
        {
            RootControl.HandleInput(input);
        }

        /// <summary>
        /// Draws the control tree into stageSelectTarget and binds the manager's render target
        /// again, leaving its contents as they were.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = ScreenManager.GraphicsDevice;
            device.SetRenderTarget(stageSelectTarget);
            device.Clear(Color.Transparent);

            ScreenManager.SpriteBatch.Begin();
            RootControl.Draw(new DrawContext
            {
                Device = device,
                GameTime = gameTime,
                SpriteBatch = ScreenManager.SpriteBatch,
                BlankTexture = GlobalAssets.blank,
                DrawOffset = RootControl.Position,
            });
            ScreenManager.SpriteBatch.End();

            device.SetRenderTarget(ScreenManager.renderTarget);
        }
    }
}
