/*
 * Draws the paused level with a broken-TV glitch effect. It copies the finished frame in
 * finalTarget into pauseTarget, mostly as horizontal bands, and shifts many 2-pixel strips
 * sideways by the glitch fields plus a random jitter. It then draws pauseTarget onto
 * screenManager.renderTarget with the control HUD, the level's strings and a static overlay. Each
 * call draws new values from pauseRandom, so calling it every frame makes the picture flicker. It
 * also reads lockaxis rows, staticHeight and flashBrightness, which this file never sets, and it
 * leaves screenManager.renderTarget as the active target.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScreenManagerLibrary;
using Android.App;
namespace OCD
{
    partial class Level : IDisposable
    {
        /// <summary>
        /// finalTarget must already hold the frame to distort. pauseTarget is overwritten every
        /// call and is used only as scratch space between the two passes.
        /// </summary>
        public void DrawPauseStatic(SpriteBatch spriteBatch, GameTime gameTime, StringBuilderMg noGarbageString, RenderTarget2D finalTarget, RenderTarget2D pauseTarget)
        {
            // Clearing to black means any row that no band covers stays black. Rows 748 to 767 are
            // always uncovered, and so is any gap between Top0 + 120 and Top7.
            screenManager.GraphicsDevice.SetRenderTarget(pauseTarget);
            screenManager.GraphicsDevice.Clear(Color.Black);
            // Next(0, 5) returns 0 to 4. The same value is added to every row that uses it in this
            // call, so those rows jump together by up to 4 pixels from frame to frame.
            pauseFlicker = pauseRandom.Next(0, 5);
                       
                
            spriteBatch.Begin();
                    

            // Next(1, 5) returns 1 to 4. A 3 or 4 gives .05, a 1 gives 1/20 = .05 and a 2 gives
            // 2/20 = .1. The screen is therefore darkened by 5% in three calls out of four and by
            // 10% in the rest.
            float randomStatic = pauseRandom.Next(1, 5);
            if (randomStatic >= 3)
            {
                randomStatic = .05f;
            }
            else
            {
                randomStatic = randomStatic / 20;
            }
            

            // These four levels are reset to the same constants on every call. Their only
            // variation is from row to row, so the frame-to-frame flicker comes from pauseFlicker
            // and the glitch fields.
            flickerBrightness1 = .9f;
            flickerBrightness2 = .925f;
            flickerBrightness3 = .95f;
            flickerBrightness4 = .975f;
            // The destination and source rectangles match, so this band from the top down to Top10
            // is copied unshifted. The .8 tint on the black clear dims it: a white pixel becomes
            // 255 * .8 = 204.
            spriteBatch.Draw(finalTarget, null, new Rectangle(0, 0, 1280, lockaxis.Top10), new Rectangle(0, 0, 1280, lockaxis.Top10), Vector2.Zero, 0, Vector2.Zero, Color.White * .8f);

            // Each strip keeps its source at X = 0 and moves its destination X by the glitch
            // value, which is truncated to int, plus the jitter on some rows. For example, an
            // offset of 6 plus a jitter of 3 draws the strip 9 pixels to the right. That leaves
            // columns 0 to 8 black and pushes the strip's last 9 columns past the right edge of a
            // 1280-wide target. These strips use brightness .9 to .975, so they look brighter than
            // the .8 bands around them.
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch1 + (int)pauseFlicker, lockaxis.Top10, 1280, 2), new Rectangle(0, lockaxis.Top10, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch2, lockaxis.Top10 + 2, 1280, 2), new Rectangle(0, lockaxis.Top10 + 2, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch3 + (int)pauseFlicker, lockaxis.Top10 + 4, 1280, 2), new Rectangle(0, lockaxis.Top10 + 4, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch4, lockaxis.Top10 + 6, 1280, 2), new Rectangle(0, lockaxis.Top10 + 6, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch5 + (int)pauseFlicker, lockaxis.Top10 + 8, 1280, 2), new Rectangle(0, lockaxis.Top10 + 8, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch6, lockaxis.Top10 + 10, 1280, 2), new Rectangle(0, lockaxis.Top10 + 10, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch7 + (int)pauseFlicker, lockaxis.Top10 + 12, 1280, 2), new Rectangle(0, lockaxis.Top10 + 12, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch8, lockaxis.Top10 + 14, 1280, 2), new Rectangle(0, lockaxis.Top10 + 14, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch9 + (int)pauseFlicker, lockaxis.Top10 + 16, 1280, 2), new Rectangle(0, lockaxis.Top10 + 16, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch10, lockaxis.Top10 + 18, 1280, 2), new Rectangle(0, lockaxis.Top10 + 18, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch11 + (int)pauseFlicker, lockaxis.Top10 + 20, 1280, 2), new Rectangle(0, lockaxis.Top10 + 20, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch12, lockaxis.Top10 + 22, 1280, 2), new Rectangle(0, lockaxis.Top10 + 22, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch13 + (int)pauseFlicker, lockaxis.Top10 + 24, 1280, 2), new Rectangle(0, lockaxis.Top10 + 24, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch14, lockaxis.Top10 + 26, 1280, 2), new Rectangle(0, lockaxis.Top10 + 26, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch15 + (int)pauseFlicker, lockaxis.Top10 + 28, 1280, 2), new Rectangle(0, lockaxis.Top10 + 28, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch16, lockaxis.Top10 + 30, 1280, 2), new Rectangle(0, lockaxis.Top10 + 30, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch17 + (int)pauseFlicker, lockaxis.Top10 + 32, 1280, 2), new Rectangle(0, lockaxis.Top10 + 32, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch18, lockaxis.Top10 + 34, 1280, 2), new Rectangle(0, lockaxis.Top10 + 34, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch19 + (int)pauseFlicker, lockaxis.Top10 + 36, 1280, 2), new Rectangle(0, lockaxis.Top10 + 36, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch20, lockaxis.Top10 + 38, 1280, 2), new Rectangle(0, lockaxis.Top10 + 38, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch21, lockaxis.Top10 + 40, 1280, 2), new Rectangle(0, lockaxis.Top10 + 40, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch22 + (int)pauseFlicker, lockaxis.Top10 + 42, 1280, 2), new Rectangle(0, lockaxis.Top10 + 42, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch23, lockaxis.Top10 + 44, 1280, 2), new Rectangle(0, lockaxis.Top10 + 44, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch24 + (int)pauseFlicker, lockaxis.Top10 + 46, 1280, 2), new Rectangle(0, lockaxis.Top10 + 46, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch25, lockaxis.Top10 + 48, 1280, 2), new Rectangle(0, lockaxis.Top10 + 48, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            // This fills the unshifted gap from the end of the first strip block (Top10 + 50) down
            // to Top0. Its height is Top0 - (Top10 + 50).
            spriteBatch.Draw(finalTarget, null, new Rectangle(0, lockaxis.Top10 + 50, 1280, lockaxis.Top0 - (lockaxis.Top10 + 50)), new Rectangle(0, lockaxis.Top10 + 50, 1280, lockaxis.Top0 - (lockaxis.Top10 + 50)), Vector2.Zero, 0, Vector2.Zero, Color.White * .8f);

            // The second strip block has 20 rows from Top0 to Top0 + 40 and uses glitch26 to
            // glitch45.
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch26 + (int)pauseFlicker, lockaxis.Top0, 1280, 2), new Rectangle(0, lockaxis.Top0, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch27, lockaxis.Top0 + 2, 1280, 2), new Rectangle(0, lockaxis.Top0 + 2, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch28 + (int)pauseFlicker, lockaxis.Top0 + 4, 1280, 2), new Rectangle(0, lockaxis.Top0 + 4, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch29, lockaxis.Top0 + 6, 1280, 2), new Rectangle(0, lockaxis.Top0 + 6, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch30 + (int)pauseFlicker, lockaxis.Top0 + 8, 1280, 2), new Rectangle(0, lockaxis.Top0 + 8, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch31, lockaxis.Top0 + 10, 1280, 2), new Rectangle(0, lockaxis.Top0 + 10, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch32 + (int)pauseFlicker, lockaxis.Top0 + 12, 1280, 2), new Rectangle(0, lockaxis.Top0 + 12, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch33, lockaxis.Top0 + 14, 1280, 2), new Rectangle(0, lockaxis.Top0 + 14, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch34 + (int)pauseFlicker, lockaxis.Top0 + 16, 1280, 2), new Rectangle(0, lockaxis.Top0 + 16, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch35, lockaxis.Top0 + 18, 1280, 2), new Rectangle(0, lockaxis.Top0 + 18, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch36, lockaxis.Top0 + 20, 1280, 2), new Rectangle(0, lockaxis.Top0 + 20, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch37 + (int)pauseFlicker, lockaxis.Top0 + 22, 1280, 2), new Rectangle(0, lockaxis.Top0 + 22, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch38, lockaxis.Top0 + 24, 1280, 2), new Rectangle(0, lockaxis.Top0 + 24, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch39 + (int)pauseFlicker, lockaxis.Top0 + 26, 1280, 2), new Rectangle(0, lockaxis.Top0 + 26, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch40, lockaxis.Top0 + 28, 1280, 2), new Rectangle(0, lockaxis.Top0 + 28, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch41 + (int)pauseFlicker, lockaxis.Top0 + 30, 1280, 2), new Rectangle(0, lockaxis.Top0 + 30, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch42, lockaxis.Top0 + 32, 1280, 2), new Rectangle(0, lockaxis.Top0 + 32, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch43 + (int)pauseFlicker, lockaxis.Top0 + 34, 1280, 2), new Rectangle(0, lockaxis.Top0 + 34, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch44, lockaxis.Top0 + 36, 1280, 2), new Rectangle(0, lockaxis.Top0 + 36, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch45 + (int)pauseFlicker, lockaxis.Top0 + 38, 1280, 2), new Rectangle(0, lockaxis.Top0 + 38, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            // This is a fixed 80-row unshifted band from Top0 + 40 to Top0 + 120. It reaches Top7
            // only if the lockaxis values line up.
            spriteBatch.Draw(finalTarget, null, new Rectangle(0, lockaxis.Top0 + 40, 1280, 80), new Rectangle(0, lockaxis.Top0 + 40, 1280, 80), Vector2.Zero, 0, Vector2.Zero, Color.White * .8f);


            // The third block covers Top7 to Top7 + 40 with only glitch46 to glitch55. The second
            // ten rows, from Top7 + 20, reuse them in the same order, so the top and bottom halves of
            // this block shift the same way.
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch46, lockaxis.Top7, 1280, 2), new Rectangle(0, lockaxis.Top7, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch47 + (int)pauseFlicker, lockaxis.Top7 + 2, 1280, 2), new Rectangle(0, lockaxis.Top7 + 2, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch48, lockaxis.Top7 + 4, 1280, 2), new Rectangle(0, lockaxis.Top7 + 4, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch49 + (int)pauseFlicker, lockaxis.Top7 + 6, 1280, 2), new Rectangle(0, lockaxis.Top7 + 6, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch50, lockaxis.Top7 + 8, 1280, 2), new Rectangle(0, lockaxis.Top7 + 8, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch51 + (int)pauseFlicker, lockaxis.Top7 + 10, 1280, 2), new Rectangle(0, lockaxis.Top7 + 10, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch52, lockaxis.Top7 + 12, 1280, 2), new Rectangle(0, lockaxis.Top7 + 12, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch53 + (int)pauseFlicker, lockaxis.Top7 + 14, 1280, 2), new Rectangle(0, lockaxis.Top7 + 14, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch54, lockaxis.Top7 + 16, 1280, 2), new Rectangle(0, lockaxis.Top7 + 16, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch55 + (int)pauseFlicker, lockaxis.Top7 + 18, 1280, 2), new Rectangle(0, lockaxis.Top7 + 18, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch46, lockaxis.Top7 + 20, 1280, 2), new Rectangle(0, lockaxis.Top7 + 20, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness3);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch47 + (int)pauseFlicker, lockaxis.Top7 + 22, 1280, 2), new Rectangle(0, lockaxis.Top7 + 22, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch48, lockaxis.Top7 + 24, 1280, 2), new Rectangle(0, lockaxis.Top7 + 24, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch49 + (int)pauseFlicker, lockaxis.Top7 + 26, 1280, 2), new Rectangle(0, lockaxis.Top7 + 26, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch50, lockaxis.Top7 + 28, 1280, 2), new Rectangle(0, lockaxis.Top7 + 28, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch51 + (int)pauseFlicker, lockaxis.Top7 + 30, 1280, 2), new Rectangle(0, lockaxis.Top7 + 30, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch52, lockaxis.Top7 + 32, 1280, 2), new Rectangle(0, lockaxis.Top7 + 32, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch53 + (int)pauseFlicker, lockaxis.Top7 + 34, 1280, 2), new Rectangle(0, lockaxis.Top7 + 34, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness4);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch54, lockaxis.Top7 + 36, 1280, 2), new Rectangle(0, lockaxis.Top7 + 36, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness2);
            spriteBatch.Draw(finalTarget, null, new Rectangle((int)glitch55 + (int)pauseFlicker, lockaxis.Top7 + 38, 1280, 2), new Rectangle(0, lockaxis.Top7 + 38, 1280, 2), Vector2.Zero, 0, Vector2.Zero, Color.White * flickerBrightness1);
            // This last unshifted band runs from the end of the Top7 strips down to y = 748. Its
            // height is 748 - (Top7 + 40), so the 20 rows below it stay black.
            spriteBatch.Draw(finalTarget, null, new Rectangle(0, lockaxis.Top7 + 40, 1280, 748 - (lockaxis.Top7 + 40)), new Rectangle(0, lockaxis.Top7 + 40, 1280, 748 - (lockaxis.Top7 + 40)), Vector2.Zero, 0, Vector2.Zero, Color.White * .8f);
            
            // The batch must end before the target changes, so that every queued strip is actually
            // drawn into pauseTarget.
            spriteBatch.End();





            // pauseTarget stops being the render target here, which lets the next batches read it
            // as a texture. screenManager.renderTarget is cleared first, so nothing from an
            // earlier frame shows through.
            screenManager.GraphicsDevice.SetRenderTarget(screenManager.renderTarget);
            screenManager.GraphicsDevice.Clear(Color.Black);
            // With tilt control off, the glitched picture fills the top 720 rows and the button
            // HUD and resume button are drawn. With tilt on, the picture fills all 768 rows and
            // neither is drawn.
            if (SaveComponent.isTiltControl == false)
            {
                spriteBatch.Begin();
                // If pauseTarget matches the 1280x768 virtual screen, this scales it vertically by
                // 720 / 768 = 0.9375. That frees the bottom 48 rows for the HUD.
                spriteBatch.Draw(pauseTarget, new Rectangle(0, 0, 1280, 720), Color.White);


                // The HUD is anchored to the bottom edge: its top is at 768 minus its own height.
                // The DarkGray tint dims it to match the paused look.
                spriteBatch.Draw(GlobalAssets.buttonHud, new Vector2(0, 768 - GlobalAssets.buttonHud.Height), Color.DarkGray);
                spriteBatch.Draw(GlobalAssets.resumeButton, new Vector2(93, 80), Color.White);

                spriteBatch.End();
            }
            else
            {
                spriteBatch.Begin();
                // Here the picture is drawn at the full 1280x768 size with no scaling.
                spriteBatch.Draw(pauseTarget, new Rectangle(0, 0, 1280,768), Color.White);


                spriteBatch.End();
            }

            // DrawStrings is called between the picture pass and the overlay pass, outside any
            // batch opened here. Whatever it draws lands on top of the glitched image and under
            // the dark wash and static bar that follow.
            DrawStrings(spriteBatch, gameTime, noGarbageString);

            spriteBatch.Begin();
            // This full-screen black wash uses the randomStatic opacity chosen above, .05 or .1.
            spriteBatch.Draw(GlobalAssets.blank, Global.screenSize, Color.Black * randomStatic);
            // Next(-200, 0) gives -200 to -1, and the next line gives 1480 to 1779. Even the
            // narrowest case, -200 + 1480 = 1280, reaches the right edge. So the static textures
            // always span the whole screen, while their stretch and offset change on every call.
            staticX = pauseRandom.Next(-200, 0);
            staticWidth = pauseRandom.Next(1480, 1780);
            // The top static texture is drawn 17 rows high starting at Top7 + 40, with .75
            // opacity.
            spriteBatch.Draw(GlobalAssets.pauseStaticTop, new Rectangle((int)staticX, lockaxis.Top7 + 40, (int)staticWidth, 17), Color.White * .75f);
            // This is a solid white band staticHeight rows high starting at Top7 + 20.
            // staticHeight is cast to int, so any fractional part is dropped.
            spriteBatch.Draw(GlobalAssets.blank, new Rectangle(0, lockaxis.Top7 + 20, 1280, (int)staticHeight), Color.White * .65f); 
            // The bottom static texture starts right below the white band, at Top7 + 20 +
            // staticHeight. It keeps its own texture height and uses the same jittered X and width
            // as the top texture.
            spriteBatch.Draw(GlobalAssets.pauseStaticBottom, new Rectangle((int)staticX, lockaxis.Top7 + 20 + (int)staticHeight, (int)staticWidth, GlobalAssets.pauseStaticBottom.Height), Color.White * .6f);
            // This is a final full-screen white flash at flashBrightness. A value of 0 adds
            // nothing, because White * 0 is fully transparent.
            spriteBatch.Draw(GlobalAssets.blank, Global.screenSize, Color.White * flashBrightness);

            spriteBatch.End();
        }
    }
}
