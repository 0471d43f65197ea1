/*
 * Renders one frame of the level through a chain of render targets. Blood particles go into a
 * metaball target, lights into a light buffer, background tiles and back particles into a back
 * layer, and foreground objects, the player and hazards into a screen layer. The screen layer is
 * blurred to make a drop shadow, and the layers are composited into a final target with the light
 * buffer laid over them. The result is copied to the screen manager's target through an RGB-split
 * effect and, while one is active, a shockwave effect. The camera matrix, camera position and
 * particle renderer transformation are shared state that is set at the start and rebuilt mid-frame
 * in offset levels. Every sprite batch and any open particle batch is ended before the render
 * target changes, so deferred sprites are flushed onto the target they were meant for.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using OCD;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;

namespace OCD
{
    partial class Level : IDisposable
    {
        /// <summary>
        /// Each target passed in except the two gaussian ones is cleared and redrawn on every call.
        /// gaussianTarget1 and gaussianTarget2 are only handed to the blur as its working targets.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, SpriteBatchRenderer myRenderer,
                        AlphaTestEffect alphaTest, RenderTarget2D metaballTarget, RenderTarget2D lightBuffer,
                        RenderTarget2D screenTarget, RenderTarget2D screenBackTarget,
                        RenderTarget2D finalTarget, RenderTarget2D gaussianTarget1, RenderTarget2D gaussianTarget2)
        {
            // matrix and cameraPosition are fields passed by ref to the particle renderer. They
            // are copied from cameraTransform here, so any offset applied later in the frame does
            // not carry over to the next call.
            matrix = cameraTransform;
            cameraPosition = cameraTransform.Translation;
            myRenderer.Transformation = matrix;
            screenManager.GraphicsDevice.SetRenderTarget(metaballTarget);
            screenManager.GraphicsDevice.Clear(Color.Transparent);
            // Old blood splats and live blood particles render into the transparent metaball
            // target. That target is later drawn through the alpha-test effect into the screen
            // layer.
            for (int i = 0; i < oldBloodSplats.Count; i++)
            {
                myRenderer.RenderEffect(oldBloodSplats[i], ref matrix, ref matrix, ref matrix, ref cameraPosition);
            }
            myRenderer.RenderEffect(bloodParticles, ref matrix, ref matrix, ref matrix, ref cameraPosition);

            // The particle renderer keeps its own batch open across RenderEffect calls. Ending it
            // here flushes the blood sprites into metaballTarget before the target switches.
            if (myRenderer.isBatching)
            {
                myRenderer.SpriteBatch.End();
                myRenderer.isBatching = false;
            }
            // The light buffer starts at the ambient colour, so areas that no light reaches keep
            // that level when the buffer is laid over the frame.
            screenManager.GraphicsDevice.SetRenderTarget(lightBuffer);
            screenManager.GraphicsDevice.Clear(ambientLight);

            // Sort mode 0 is Deferred, and the camera transform places the lights in world
            // coordinates.
            spriteBatch.Begin(0, null, null, null, null, null, cameraTransform);
            // The light map is 1280 wide, so it's used to illuminate the visible game area, no matter where you go.
            for (int i = 0; i < ceilingLights.Count; i++)
            {
                ceilingLights[i].DrawLight(gameTime, spriteBatch);
            }
            // With scale 10, the 128 by 77 source region covers 1280 by 770 pixels. It is drawn
            // from the camera position fields in world space, so it tracks the view.
            spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(cameraPositionXAxis, cameraPositionYAxis),
                new Rectangle(2, 146, 128, 77), Color.White, 0, Vector2.Zero, 10.0f, SpriteEffects.None, 1.0f);
            spriteBatch.End();

            screenManager.GraphicsDevice.SetRenderTarget(screenBackTarget);
            screenManager.GraphicsDevice.Clear(Color.Transparent);
            spriteBatch.Begin(0, null, null, null, null, null, cameraTransform);
            // Only tiles in the inclusive index ranges screenTop..screenBottom and
            // screenLeft..screenRight are visited. A tile at index (x, y) is drawn at (x, y) times
            // Tile.Size, so with a 32-pixel tile, index (3, 2) would land at (96, 64).
            for (int y = screenTop; y <= screenBottom; ++y)
            {
                for (int x = screenLeft; x <= screenRight; ++x)
                {
                    if (!bgtiles[x, y].isBlank)
                    {
                        spriteBatch.Draw(GlobalAssets.backgroundSheet, new Vector2(x, y) * Tile.Size,
                        bgtiles[x, y].drawRectangle, Color.White);
                    }
                }
            }
            for (int i = 0; i < pipeTiles.Count; i++)
            {
                pipeTiles[i].DrawBackground(gameTime, spriteBatch);
            }
            // Only lights with lightType 2 draw a fan into the back layer. Every light draws again
            // into the screen layer below.
            for (int i = 0; i < ceilingLights.Count; i++)
            {
                if (ceilingLights[i].lightType == 2)
                {
                    ceilingLights[i].DrawFan(gameTime, spriteBatch);
                }
            }
            spriteBatch.End();

             // The player's particles and both spark effects render after the batch ends but
             // before the target changes, so they land on screenBackTarget behind the foreground.
             this.Player.DrawParticles(spriteBatch, cameraTransform, cameraPosition, myRenderer);
            myRenderer.RenderEffect(baseSpark, ref cameraTransform, ref cameraTransform, ref cameraTransform, ref cameraPosition);
            myRenderer.RenderEffect(baseSparkFast, ref cameraTransform, ref cameraTransform, ref cameraTransform, ref cameraPosition);
            // This flushes the spark sprites into screenBackTarget before screenTarget is bound.
            if (myRenderer.isBatching)
            {
                myRenderer.SpriteBatch.End();
                myRenderer.isBatching = false;
            }
            screenManager.GraphicsDevice.SetRenderTarget(screenTarget);
            screenManager.GraphicsDevice.Clear(Color.Transparent);
            // Foreground objects go into screenTarget. Only this layer is blurred for the shadow,
            // so anything drawn here casts one.
            spriteBatch.Begin(0, null, null, null, null, null, cameraTransform);
                for (int i = 0; i < pipeTiles.Count; i++)
                {
                    pipeTiles[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < bouncingBlocks.Count; i++)
                {
                    bouncingBlocks[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < bouncingHighBlocks.Count; i++)
                {
                    bouncingHighBlocks[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < hangingChains.Count; i++)
                {
                    hangingChains[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < ceilingLights.Count; i++)
                {
                    ceilingLights[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < gems.Count; i++)
                {
                    gems[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < movableTiles.Count; i++)
                {
                    movableTiles[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < movableRightTiles.Count; i++)
                {
                    movableRightTiles[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < movableVerticalTiles.Count; i++)
                {
                    movableVerticalTiles[i].Draw(spriteBatch);
                }
                for (int i = 0; i < fallingTiles.Count; i++)
                {
                    fallingTiles[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < fallingTilesLarge.Count; i++)
                {
                    fallingTilesLarge[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < spikes.Count; i++)
                {
                    spikes[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < spikesRoof.Count; i++)
                {
                    spikesRoof[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < retractSpikes.Count; i++)
                {
                    retractSpikes[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < enemies.Count; i++)
                {
                    enemies[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < wallEnemies.Count; i++)
                {
                    wallEnemies[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < fallspikes.Count; i++)
                {
                    fallspikes[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < fallSpikeLongs.Count; i++)
                {
                    fallSpikeLongs[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < fallSpikeMeds.Count; i++)
                {
                    fallSpikeMeds[i].Draw(gameTime, spriteBatch);
                }
            // While the player is dead, the back physics bodies are drawn in this batch, before
            // the tiles, and the front ones are drawn later, after the tiles.
            if (!player.isAlive)
            {
                player.DrawPhysicsBackBodies(spriteBatch);
            }
            spriteBatch.End();

            // The metaball target is already in screen space, so it is drawn at the origin with no
            // camera transform. The alpha test keeps only pixels that pass its alpha comparison.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, alphaTest);
            spriteBatch.Draw(metaballTarget, Vector2.Zero, Color.White);
            spriteBatch.End();

            spriteBatch.Begin(0, null, null, null, null, null, cameraTransform);
            for (int i = 0; i < raycastLasers.Count; i++)
            {
                raycastLasers[i].DrawBGBall(spriteBatch);
            }
            // Foreground tiles draw after the metaballs, so blood sits behind them. Roof ramps are
            // drawn flipped vertically.
            for (int y = screenTop; y <= screenBottom; ++y)
            {
                for (int x = screenLeft; x <= screenRight; ++x)
                {
                    // Ignore the empty tiles.
                    if (!tiles[x, y].isBlank)
                    {
                        if (tiles[x, y].isRoofRamp)
                        {
                            spriteBatch.Draw(GlobalAssets.tileSheet, new Vector2(x, y) * Tile.Size,
                            tiles[x, y].drawRectangle, Color.White, 0, Vector2.Zero,
                            1f, SpriteEffects.FlipVertically, 0f);
                        }
                        else
                        {
                            spriteBatch.Draw(GlobalAssets.tileSheet, new Vector2(x, y) * Tile.Size,
                            tiles[x, y].drawRectangle, Color.White);
                        }
                    }
                }
            }
            for (int i = 0; i < travelatorRightTiles.Count; i++)
            {
                travelatorRightTiles[i].Draw(gameTime, spriteBatch);
            }
                for (int i = 0; i < travelatorRightEndLeftTiles.Count; i++)
                {
                    travelatorRightEndLeftTiles[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < travelatorRightEndRightTiles.Count; i++)
                {
                    travelatorRightEndRightTiles[i].Draw(gameTime, spriteBatch);
                }
            for (int i = 0; i < travelatorLeftTiles.Count; i++)
            {
                travelatorLeftTiles[i].Draw(gameTime, spriteBatch);
            }
                for (int i = 0; i < travelatorLeftEndRightTiles.Count; i++)
                {
                    travelatorLeftEndRightTiles[i].Draw(gameTime, spriteBatch);
                }
                for (int i = 0; i < travelatorLeftEndLeftTiles.Count; i++)
                {
                    travelatorLeftEndLeftTiles[i].Draw(gameTime, spriteBatch);
                }
            for (int i = 0; i < raycastLasers.Count; i++)
            {
                raycastLasers[i].Draw(gameTime, spriteBatch);
            }

            if (!player.isAlive)
            {
                player.DrawPhysicsBodies(spriteBatch);
            }
            spriteBatch.End();

            // The player gets its own immediate batch with PointClamp, so its sprite is sampled
            // without filtering. It is drawn over the tiles and under the buzzsaws and enemies of
            // the next batch.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, SamplerState.PointClamp, null, null, null, cameraTransform);
            this.Player.Draw(gameTime, spriteBatch);
            spriteBatch.End();
            
            spriteBatch.Begin(0, null, null, null, null, null, cameraTransform);
            for (int i = 0; i < buzzsaws.Count; i++)
            {
                buzzsaws[i].Draw(gameTime, spriteBatch);
            }
            for (int i = 0; i < verticalBuzzsaws.Count; i++)
            {
                verticalBuzzsaws[i].Draw(gameTime, spriteBatch);
            }
            for (int i = 0; i < cctvs.Count; i++)
            {
                cctvs[i].Draw(gameTime, spriteBatch);
            }
            for (int i = 0; i < rotatingBuzzsawsLarge.Count; i++)
            {
                rotatingBuzzsawsLarge[i].Draw(gameTime, spriteBatch);
            }
            for (int i = 0; i < rotatingBuzzsaws.Count; i++)
            {
                rotatingBuzzsaws[i].Draw(gameTime, spriteBatch);
            }
            for (int i = 0; i < advancingBuzzsaws.Count; i++)
            {
                advancingBuzzsaws[i].Draw(gameTime, spriteBatch);
            }
            for (int i = 0; i < advancingBuzzsawsRight.Count; i++)
            {
                advancingBuzzsawsRight[i].Draw(gameTime, spriteBatch);
            }
            for (int i = 0; i < chaseEnemies.Count; i++)
            {
                chaseEnemies[i].Draw(gameTime, spriteBatch);
            }
            spriteBatch.End();

            // The blur reads screenTarget and uses the two gaussian targets as scratch. Its output
            // becomes the shadow drawn between the back layer and the foreground.
            gaussianTex = gaussianBlur.PerformGaussianBlur(screenTarget, spriteBatch, gaussianTarget1, gaussianTarget2);
            screenManager.GraphicsDevice.SetRenderTarget(finalTarget);
            screenManager.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            // In offset levels every layer shifts 32 pixels left. The shadow keeps its (8, 4)
            // offset relative to its layer, so -32 + 8 gives -24.
            if (offsetLevel)
            {
                spriteBatch.Draw(screenBackTarget, new Vector2(-32, 0), Color.White);
                // Tinting with black at alpha 0.3 turns the blurred foreground into a faint dark
                // shadow, drawn into a 1280 by 768 rectangle.
                spriteBatch.Draw(gaussianTex, new Rectangle(-24, 4, 1280, 768), new Color(0,0,0, 0.3f));
                spriteBatch.Draw(screenTarget, new Vector2(-32, 0), Color.White); 
                // The particle matrix is rebuilt with the same extra 32-pixel shift, so
                // lightSparks and coinBlingEffect line up with the shifted layers. sparkEffect
                // below still uses cameraTransform.
                matrix = Matrix.CreateTranslation(-(cameraPositionXAxis + 32), -cameraPositionYAxis, 0);
                cameraPosition = matrix.Translation;
                myRenderer.Transformation = matrix;
            }
            else
            {
                spriteBatch.Draw(screenBackTarget, new Vector2(0, 0), Color.White);
                spriteBatch.Draw(gaussianTex, new Rectangle(8, 4, 1280, 768), new Color(0,0,0, 0.3f));
                spriteBatch.Draw(screenTarget, Vector2.Zero, Color.White); 
            }
            spriteBatch.End();
            // These particles draw onto finalTarget after the layers and before the light buffer,
            // so the light pass covers them too.
            myRenderer.RenderEffect(lightSparks, ref matrix, ref matrix, ref matrix, ref cameraPosition);
            myRenderer.RenderEffect(coinBlingEffect, ref matrix, ref matrix, ref matrix, ref cameraPosition);
            myRenderer.RenderEffect(sparkEffect, ref cameraTransform, ref cameraTransform, ref cameraTransform, ref cameraPosition);
            if (myRenderer.isBatching)
            {
                myRenderer.SpriteBatch.End();
                myRenderer.isBatching = false;
            }
            // The light buffer is composited over the whole frame with the multiplyBlend state. In
            // offset levels it is shifted like the other layers.
            spriteBatch.Begin(SpriteSortMode.Immediate, multiplyBlend);
            if (offsetLevel)
            {
                spriteBatch.Draw(lightBuffer, new Vector2(-32,0), Color.White);
            }
            else
            {
                spriteBatch.Draw(lightBuffer, Vector2.Zero, Color.White);
            }
            spriteBatch.End();

            // The upward advancing buzzsaws are drawn only at level index 25, and only after the
            // light pass, so the light buffer is not laid over them.
            if( levelIndex == 25)
            {                
                spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, cameraTransform);
                for (int i = 0; i < advancingBuzzsawsUp.Count; i++)
                {
                    advancingBuzzsawsUp[i].Draw(gameTime, spriteBatch);
                }
                spriteBatch.End();
            }
            // Shock effect
            screenManager.GraphicsDevice.SetRenderTarget(screenManager.renderTarget);
            // The screen manager's target receives the finished frame. If SaveComponent.isPlaying
            // is false and no shockwave is active, it stays black for this call.
            screenManager.GraphicsDevice.Clear(Color.Black);
            
            if (SaveComponent.isPlaying)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, GlobalAssets.rgbSplit);
                // With tilt control, finalTarget is drawn at its own size; otherwise it is scaled
                // into a 1280 by 720 rectangle.
                if (SaveComponent.isTiltControl)
                {
                    spriteBatch.Draw(finalTarget, Vector2.Zero, Color.White);
                }
                else
                {
                    spriteBatch.Draw(finalTarget, new Rectangle(0, 0, 1280, 720), Color.White);
                }                
                spriteBatch.End();
            }

            if (shockWaveActive)
            {
                // The shockwave widens and weakens as shockWavelapsed grows. At 0.5 the width is
                // 0.375 and the magnitude 1.0, and at 1.5 the magnitude reaches zero.
                GlobalAssets.shockwave.Parameters["xcenter"].SetValue(shockWaveX);
                GlobalAssets.shockwave.Parameters["ycenter"].SetValue(shockWaveY);
                GlobalAssets.shockwave.Parameters["width"].SetValue(shockWavelapsed * 0.75f);
                GlobalAssets.shockwave.Parameters["magnitude"].SetValue(1.5f - shockWavelapsed);
                // NonPremultiplied blending draws the distorted copy of finalTarget over the
                // RGB-split image rather than clearing it, and it is placed by the same
                // tilt-control rule.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, GlobalAssets.shockwave);
                if (SaveComponent.isTiltControl)
                {
                    spriteBatch.Draw(finalTarget, Vector2.Zero, Color.White);
                }
                else
                {
                    spriteBatch.Draw(finalTarget, new Rectangle(0, 0, 1280, 720), Color.White);
                }
                spriteBatch.End();
            }
        }
    }
}
