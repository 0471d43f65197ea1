/*
 * Draws the level's on-screen text and buttons, and moves the camera so it follows the player.
 * DrawStrings lays out a tilt-control bar (pause/resume or retry button, a counter and a camera
 * label) or a smaller touch layout, and slides in a death banner while deathTimer runs.
 * ScrollCamera reads the player or, after death, the torso physics body, and updates the camera
 * offset and the visible tile range that other drawing code can read. RotatedPosition turns an
 * angle and a radius into a point.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace OCD {
    partial class Level : IDisposable {
        /// <summary>
        /// Opens and closes its own SpriteBatch, so it must be called outside any other Begin/End
        /// pair. Coordinates assume a 1280-wide screen, so 640 is the horizontal centre.
        /// </summary>
        public void DrawStrings(SpriteBatch spriteBatch, GameTime gameTime, StringBuilderMg noGarbageString) {
            spriteBatch.Begin();
            // With tilt control, each label gets a black backing rectangle and sits in a bottom
            // bar at y 685; the button shown depends on whether the player is alive and whether
            // the game is running.
            if (SaveComponent.isTiltControl == true) {
                if (player.isAlive == true) {
                    if (SaveComponent.isPlaying == true) {
                        spriteBatch.Draw(GlobalAssets.blank, new Rectangle(110, 685, 145, 35), Color.Black);
                        spriteBatch.Draw(GlobalAssets.pausePic, new Vector2(110, 679), Color.White);
                        spriteBatch.DrawString(GlobalAssets.whiteRabbit, screenManager.pauseString.StringBuilder, new Vector2(144, 690), Color.White);
                    }
                    else {
                        // Backing is 166 wide instead of 145, room for the resume label.
                        spriteBatch.Draw(GlobalAssets.blank, new Rectangle(110, 685, 166, 35), Color.Black);
                        spriteBatch.Draw(GlobalAssets.resumePic, new Vector2(110, 679), Color.White);
                        spriteBatch.DrawString(GlobalAssets.whiteRabbit, screenManager.resumeString.StringBuilder, new Vector2(144, 690), Color.White);
                        // The four black copies at 75% opacity, each offset one pixel around (114,
                        // 137), form an outline behind the white copy drawn last.
                        spriteBatch.Draw(GlobalAssets.pausedTextPic, new Vector2(113, 137), Color.Black * 0.75f);
                        spriteBatch.Draw(GlobalAssets.pausedTextPic, new Vector2(115, 137), Color.Black * 0.75f);
                        spriteBatch.Draw(GlobalAssets.pausedTextPic, new Vector2(114, 138), Color.Black * 0.75f);
                        spriteBatch.Draw(GlobalAssets.pausedTextPic, new Vector2(114, 136), Color.Black * 0.75f);
                        spriteBatch.Draw(GlobalAssets.pausedTextPic, new Vector2(114, 137), Color.White);
                    }
                }
                else {
                    spriteBatch.Draw(GlobalAssets.blank, new Rectangle(110, 685, 145, 35), Color.Black);
                    spriteBatch.Draw(GlobalAssets.retryPic, new Vector2(110, 679), Color.White);
                    spriteBatch.DrawString(GlobalAssets.whiteRabbit, screenManager.retryString.StringBuilder, new Vector2(144, 690), Color.White);
                }
                spriteBatch.Draw(GlobalAssets.blank, new Rectangle(985, 685, 182, 35), Color.Black);
                if (noGarbageString != null) {
                    spriteBatch.DrawString(GlobalAssets.whiteRabbit, noGarbageString.StringBuilder, new Vector2(990, 690), Color.White);
                }
                if (camString != null) {
                    // Backing starts 5 px left of the centred text and is 5 px wider, so a 100 px
                    // label gets a box from x 585, 105 wide.
                    spriteBatch.Draw(GlobalAssets.blank, new Rectangle((640 - (int)camStringWidth.X / 2) - 5, 685, (int)camStringWidth.X + 5, 35), Color.Black);
                    spriteBatch.DrawString(GlobalAssets.whiteRabbit, camString.StringBuilder, new Vector2(640 - (camStringWidth.X / 2), 690), Color.White);
                }
            }
            else
                if (SaveComponent.isPlaying == true) {
                    if (noGarbageString != null) {
                        spriteBatch.DrawString(GlobalAssets.whiteRabbit, noGarbageString.StringBuilder, new Vector2(553f, 695f), Color.White);
                    }
                    // The label is drawn at 0.6 scale, so half its measured width is scaled too: a
                    // 200 px label is centred from x 580.
                    spriteBatch.DrawString(GlobalAssets.whiteRabbit, camString.StringBuilder, new Vector2(640 - (camStringWidth.X / 2 * 0.6f), 665), Color.White, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0f);
                }
                else {
                    if (noGarbageString != null) {
                        spriteBatch.DrawString(GlobalAssets.whiteRabbit, noGarbageString.StringBuilder, new Vector2(553f, 695f), Color.DarkGray);
                    }
                    spriteBatch.DrawString(GlobalAssets.whiteRabbit, camString.StringBuilder, new Vector2(640 - (camStringWidth.X / 2 * 0.6f), 665), Color.DarkGray, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0f);
                }
            // deceasedTextDistance moves both items together: the image's left edge is 380 px left
            // of it, and the text is right-aligned so it ends 13 px left of it.
            if (deathTimer > TimeSpan.FromSeconds(0)) {
                spriteBatch.Draw(GlobalAssets.subjectDeceased, new Vector2(-380 + deceasedTextDistance, 320), Color.White);
                spriteBatch.DrawString(GlobalAssets.whiteRabbit, screenManager.deceasedString.StringBuilder, new Vector2(deceasedTextDistance - (deceasedStringSize.X + 13), 340), Color.White);
            }
            spriteBatch.End();
        }

        #region Update and Draw
        /// <summary>
        /// Scrolls the camera to keep the Player somewhat near the Center of the screen
        /// </summary>
        public void ScrollCamera(bool initialScroll) {
            const float ViewMargin = 0.5f;
            Vector2 viewSize = new Vector2(1280, 768);

            // marginWidth is half the view, so marginLeft and marginRight are both cameraX + 640;
            // there is no horizontal dead zone and the camera aims to put the player at the
            // screen's centre column.
            float marginWidth = viewSize.X * ViewMargin;
            float marginLeft = cameraPositionXAxis + marginWidth;
            float marginRight = cameraPositionXAxis + viewSize.X - marginWidth;
            // Vertically, marginTop is cameraY + 460.8 and marginBottom is cameraY + 307.2, so the
            // player may move freely between those two offsets before the camera follows.
            float marginHeight = viewSize.Y * 0.6f;
            float marginTop = cameraPositionYAxis + marginHeight;
            float marginBottom = cameraPositionYAxis + viewSize.Y - marginHeight;

            float cameraMovementX = 0.0f, cameraMovementY = 0.0f;

            // A living player gives display-space positions directly; once dead, the torsoTop body
            // is tracked instead and its physics-unit position is converted to pixels first.
            if (player.isAlive == true) {
                // Example: camera X 0, player X 700 gives a movement of 60.
                if (Player.Position.X < marginLeft) {
                    cameraMovementX = Player.Position.X - marginLeft;
                } else if (Player.Position.X > marginRight) {
                    cameraMovementX = Player.Position.X - marginRight;
                }

                // Example: camera Y 0, player Y 500 gives 500 − 460.8 = 39.2.
                if (Player.Position.Y > marginTop) {
                    cameraMovementY = Player.Position.Y - marginTop;
                } else if (Player.Position.Y < marginBottom) {
                    cameraMovementY = Player.Position.Y - marginBottom;
                }
            }
            else {
                if (ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.X) < marginLeft) {
                    cameraMovementX = ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.X) - marginLeft;
                } else if (ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.X) > marginRight) {
                    cameraMovementX = ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.X) - marginRight;
                }

                if (ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.Y) > marginTop) {
                    cameraMovementY = ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.Y) - marginTop;
                } else if (ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.Y) < marginBottom) {
                    cameraMovementY = ConvertUnits.ToDisplayUnits(Player.torsoTop.Position.Y) - marginBottom;
                }
            }

            // Limits keep the view inside the level: the largest offset is the level's pixel size
            // minus the view size.
            float maxCameraPositionX = Tile.Width * Width - viewSize.X;
            float maxCameraPositionY = Tile.Height * Height - viewSize.Y;
            if (initialScroll) {
                cameraPositionXAxis = MathHelper.Clamp(cameraPositionXAxis + cameraMovementX, 0.0f, maxCameraPositionX);
                cameraPositionYAxis = MathHelper.Clamp(cameraPositionYAxis + cameraMovementY, 0.0f, maxCameraPositionY);
            }
            else {
                // Example: a movement of 60 becomes a 9 px step this frame, and 39.2 becomes 5.88,
                // truncated to 5.
                Vector2 cameraPosition = Vector2.Lerp(new Vector2(cameraPositionXAxis, cameraPositionYAxis),
                    new Vector2(cameraPositionXAxis + cameraMovementX, cameraPositionYAxis + cameraMovementY), 0.15f);
                cameraPositionXAxis = (int)MathHelper.Clamp((int)cameraPosition.X, 0.0f, maxCameraPositionX);
                cameraPositionYAxis = (int)MathHelper.Clamp((int)cameraPosition.Y, 0.0f, maxCameraPositionY);
            }

            // Converts the pixel offset to tile indices: the first visible column plus 20 more,
            // capped at the last column; rows likewise with 16 more.
            screenLeft = (int)Math.Floor(cameraPositionXAxis / Tile.Width);
            screenRight = screenLeft + 20;
            screenRight = Math.Min(screenRight, Width - 1);

            screenTop = (int)Math.Floor(cameraPositionYAxis / Tile.Height);
            screenBottom = screenTop + 16;
            screenBottom = Math.Min(screenBottom, Height - 1);
        }

        /// <summary>
        /// Calculates a rotated position, with a rotation and distance from the original position
        /// </summary>
        public Vector2 RotatedPosition(Vector2 position, float rotation, float distance) {
            float x = (float)Math.Cos(rotation) * distance + position.X;
            float y = (float)Math.Sin(rotation) * distance + position.Y;
            return new Vector2(x, y);
        }
        #endregion
    }
}
