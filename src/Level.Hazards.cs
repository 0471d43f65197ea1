/*
 * Runs the per-frame hazard checks of a level. Each Update method walks one hazard list, advances
 * the hazards it owns and tests their bounds against the player's bounding rectangle. On the first
 * lethal hit it calls OnPlayerKilled with a death velocity and a death-type number, usually picked
 * through the shared deathRandom, and then stops scanning that list for the frame. Some paths also
 * fire the shared explosion, raise a hazard's bloodLevel, play a sound or unlock an achievement.
 * OnPlayerKilled updates the subject counter and the deceased label, passes the death to the
 * player, and saves achievements once if needToSaveAchievements is set.
 */
using System;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Collision;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Common.PhysicsLogic;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;
using Android.Gms.Analytics;

//---------------------------------------------------------------------
//
// Level:       Defines a game level and the hazards within it 
//
//---------------------------------------------------------------------

namespace OCD
{
    partial class Level : IDisposable
    {
        // METHODS

        private void UpdateRetractSpikeTiles(GameTime gameTime)
        {
            // Every retracting spike is updated each frame whether it is on or not, but only a
            // spike whose isOn is set can kill.
            for (int i = 0; i < retractSpikes.Count; i++)
            {
                retractSpikes[i].Update(gameTime);

                // Horizontal and vertical spikes differ only in how the death is built: horizontal
                // ones spin the head and pass the full velocity with type 0, while vertical ones
                // keep only the horizontal part of the velocity.
                if (!retractSpikes[i].isVertical)
                {
                    // Test for hits between the player and any spike tiles.
                    if (retractSpikes[i].BoundingRectangle.Intersects(this.Player.BoundingRectangle)
                            && this.Player.isAlive && retractSpikes[i].isOn)
                    {
                        // Gives the head a spin of 5 before the death is passed on, the same value
                        // UpdateSpikes uses for fixed spikes.
                        player.head.AngularVelocity = 5.0f;
                        // The player's velocity is converted to simulation units before it is
                        // handed to OnPlayerKilled.
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 0);
                        // Only one death is raised per frame, and the break also skips Update for
                        // the remaining spikes in the list during this frame.
                        break;
                    }
                }
                else
                {
                    // Test for hits between the player and any spike tiles.
                    if (retractSpikes[i].BoundingRectangle.Intersects(this.Player.BoundingRectangle)
                            && this.Player.isAlive && retractSpikes[i].isOn)
                    {
                        // There are two outcomes. Type 4 needs both a draw of 0 and a nonzero
                        // horizontal speed. A draw of 1 always gives type 6, and so does a player
                        // standing still (velocity.X == 0), whatever the draw.
                        int random = deathRandom.Next(2);
                        if (random == 0 && player.velocity.X != 0)
                        {
                            // The vertical component is set to zero, so a falling player still
                            // gets a purely horizontal death velocity.
                            OnPlayerKilled(new Vector2(ConvertUnits.ToSimUnits(player.velocity.X), 0), 4);
                        }
                        else
                        {
                            OnPlayerKilled(new Vector2(ConvertUnits.ToSimUnits(player.velocity.X), 0), 6);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Advances the light spark emitter once per frame, then updates only lights that are
        /// flickering or of lightType 2; every other light is left untouched.
        /// </summary>
        private void UpdateCeilingLights(GameTime gameTime, float SecondsPassed)
        {
            lightSparks.Update(SecondsPassed);

            for (int i = 0; i < ceilingLights.Count; i++)
            {
                if (ceilingLights[i].flickering)
                {
                    ceilingLights[i].Update(gameTime);
					// After the light's own Update, a sparkTimer at or below zero fires one spark
					// burst and re-arms the timer, so a flickering light sparks at most once every
					// two seconds here.
					if (ceilingLights[i].sparkTimer <= TimeSpan.Zero)
					{
						// The burst is placed 25 pixels left of and 7 pixels below the light's
						// Position: a light at (400, 100) sparks at (375, 107, 0). Trigger takes
						// the vector by ref, which is why a local is built.
						Vector3 location = new Vector3(ceilingLights[i].Position.X - 25, ceilingLights[i].Position.Y + 7, 0);
						lightSparks.Trigger(ref location);
						ceilingLights[i].sparkTimer = TimeSpan.FromSeconds(2);
					}
                }
                else
                {
                    // Lights of this type are updated but never checked for sparks, because the
                    // spark timer is only read in the flickering branch.
                    if (ceilingLights[i].lightType == 2)//No light
                    {
                        ceilingLights[i].Update(gameTime);
                    }
                }
            }
        }

        private void UpdateLaserParticles(float SecondsPassed)
        {
            // The three shared spark emitters are advanced by the elapsed seconds before any laser
            // adds to them this frame.
            sparkEffect.Update(SecondsPassed);
            baseSpark.Update(SecondsPassed);
            baseSparkFast.Update(SecondsPassed);
            
            // Every laser receives the same three emitters, so all lasers feed shared particle
            // pools instead of owning their own.
            for (int i = 0; i < raycastLasers.Count; i++)
            {
                // Update sparks for when laser reflects and launches spark effect
                raycastLasers[i].UpdateParticles(baseSpark, baseSparkFast, sparkEffect);
            }
        }

        /// <summary>
        /// Updates each laser, then reads its hitPlayer flag to decide whether the player dies this
        /// frame.
        /// </summary>
        private void UpdateRaycastLaserTiles(GameTime gameTime)
        {
            for (int i = 0; i < raycastLasers.Count; i++)
            {
                raycastLasers[i].Update(gameTime);

                if (raycastLasers[i].hitPlayer
                        && player.isAlive)
                {
                    // The achievement block runs only on the first laser death.
                    // SaveComponent.lasersAreRed is set even when the helper is not signed in, so
                    // this code never retries the unlock.
                    if (!SaveComponent.lasersAreRed)
                    {
                        // Unlock the achievement.
                        if (screenManager.helper.signedIn)
                        {
                            screenManager.helper.UnlockAchievement("ACHIEVEMENT_LASERS_ARE_RED_ID");
                        }
                        // Report event.
                        try {
                            // The analytics send sits inside a catch-all, so a tracker failure
                            // cannot stop the death from being processed.
                            if (screenManager.helper.tracker != null)
                            {
                                screenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("ACHIEVEMENT")
                                    .SetLabel("Lasers are Red")
                                    .Build()); 
                            }
                        }   catch { ; }


                        SaveComponent.lasersAreRed = true;
                        // The flag is raised before OnPlayerKilled is called below, so that call
                        // writes the achievement to storage.
                        needToSaveAchievements = true;
                    }

                    // A moving player is cut with type 1, 2 or 3, each a one-in-three draw, and
                    // carried by its own speed. The break that follows skips the explosion path
                    // entirely.
                    if (player.velocity != Vector2.Zero)
                    {
                        int random = deathRandom.Next(3);
                        if (random == 0)
                        {
                            OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 1);
                        }
                        else if (random == 1)
                        {
                            OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 2);
                        }
                        else
                        {
                            OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 3);
                        }
                        break;
                    }

                    // A stationary player explodes instead: isExplosion is raised, the death uses
                    // zero velocity and type 8, and the blast is centred on the player's bounding
                    // rectangle.
                    isExplosion = true;
                    OnPlayerKilled(Vector2.Zero, 8); //Explosion!!!
                    // The rectangle centre is converted to simulation units. The arguments match
                    // the advancing saws (1.35, 0.001, 0.001); enemies use 0.6 or 0.7 with 0.003.
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.X),  
                                                    ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.Y)), 1.35f, 0.001f, 0.001f);
                    break;
                }
            }
        }

        // Detect when player collects a gem and delete it
        private void UpdateGems(GameTime gameTime)
        {
            // A gem is collected when its BoundingCircle meets the player's rectangle; no isAlive
            // test is made.
            for (int i = 0; i < gems.Count; i++)
            {
                if (gems[i].BoundingCircle.Intersects(this.Player.BoundingRectangle))
                {
                    // The burst is raised half a frame height above the gem's Position: a gem at
                    // (300, 500) with a 32-pixel frame bursts at (300, 484).
                    Vector3 location = new Vector3(gems[i].Position.X, gems[i].Position.Y - gems[i].spin.FrameHeight / 2, 0);
                    coinBlingEffect.Trigger(ref location);

                    // The post-decrement keeps i on the slot just vacated. Removing index 2 sets i
                    // to 1, the loop's i++ brings it back to 2, which now holds the next gem, so
                    // no gem is skipped.
                    gems.RemoveAt(i--);
                    // This is called after the removal, so gems.Count already excludes the
                    // collected gem.
                    OnGemCollected();
                }
            }
        }

        private void OnGemCollected()
        {
            // The coin sound plays for every pickup, but the exit logic runs only when the count
            // reaches zero.
            AudioManagerClass.CoinSound();

            // Activate player victory animation
            if (gems.Count == 0)
            {
                // Collecting the last gem completes the level: the player's exit handling, the
                // level's reachedExit and the saved reachedExit flag are all set together.
                this.Player.OnReachedExit();
                reachedExit = true;
                SaveComponent.reachedExit = true;
            }
        }

        // BUZZSAWS -- check for collisions and update blade rotation frames per level and death type
        private void UpdateBuzzsaws(GameTime gameTime)
        {
            // Each saw is updated first, and then the first saw that overlaps a living player
            // kills it.
            for (int i = 0; i < buzzsaws.Count; i++)
            {
                buzzsaws[i].Update(gameTime);

                if (buzzsaws[i].BoundingCircle.Intersects(this.Player.BoundingRectangle)
                        && this.Player.isAlive)
                {
                    // Next(4) gives 0 to 3, which map to death types 1, 2, 3 and 5, each one in
                    // four. The player's own velocity is converted to simulation units for every
                    // type.
                    int random = deathRandom.Next(4);
                    if (random == 0)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 1);
                    }
                    else if (random == 1)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 2);
                    }
                    else if (random == 2)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 3);
                    }
                    else if (random == 3)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 5);
                    }
                    
                    // The saw sound plays after the death has been raised.
                    AudioManagerClass.PlaySound("Buzzsaw");
                    
                    // bloodLevel counts kills on this saw and stops at 2, so repeated deaths leave
                    // it at 2.
                    if (buzzsaws[i].bloodLevel < 2)
                    {
                        buzzsaws[i].bloodLevel++;
                    }
                
                    // Only one kill happens per frame, and saws later in the list skip their
                    // Update for this frame.
                    break;
                }
            }
        }//End UpdateBuzzsaws


        // ROTATING BUZZSAWS -- check for collisions and update blade rotation frames per level and death type
        private void UpdateRotatingBuzzsaws(GameTime gameTime)
        {
            // Unlike static saws, the death velocity here comes from the blade's own motion rather
            // than the player's.
            for (int i = 0; i < rotatingBuzzsaws.Count; i++)
            {
                rotatingBuzzsaws[i].Update(gameTime);

                if (rotatingBuzzsaws[i].BoundingCircle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {

                    Vector2 velocity;
                    // The velocity is the blade's displacement since its previous position,
                    // divided by 1.25: a move of (5, -2.5) gives (4, -2). It is passed on as is,
                    // with no ConvertUnits call.
                    velocity = (rotatingBuzzsaws[i].bladePosition - rotatingBuzzsaws[i].prevPosition);
                    velocity = velocity / 1.25f;

                    // Next(5) covers death types 1 to 5, one in five each.
                    int random = deathRandom.Next(5);
                    if (random == 0)
                    {
                        OnPlayerKilled(velocity, 1);
                    }
                    else if (random == 1)
                    {
                        OnPlayerKilled(velocity, 2);
                    }
                    else if (random == 2)
                    {
                        OnPlayerKilled(velocity, 3);
                    }
                    else if (random == 3)
                    {
                        OnPlayerKilled(velocity, 4);
                    }
                    else if (random == 4)
                    {
                        OnPlayerKilled(velocity, 5);
                    }
                    AudioManagerClass.PlaySound("Buzzsaw");
                
                    if (rotatingBuzzsaws[i].bloodLevel < 2)
                    {
                        rotatingBuzzsaws[i].bloodLevel++;
                    }
                
                    break;
                }
            }
            
        }

        // ROTATING BUZZSAW LARGES -- check for collisions and update blade rotation frames per level and death type
        private void UpdateRotatingBuzzsawsLarge(GameTime gameTime)
        {
            // Large rotating saws follow the same rules as UpdateRotatingBuzzsaws. Here the random
            // draw is taken before the velocity is computed, which does not change the outcome.
            for (int i = 0; i < rotatingBuzzsawsLarge.Count; i++)
            {
                rotatingBuzzsawsLarge[i].Update(gameTime);

                if (rotatingBuzzsawsLarge[i].BoundingCircle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    int random = deathRandom.Next(5);
                    Vector2 velocity;
                    velocity = (rotatingBuzzsawsLarge[i].bladePosition - rotatingBuzzsawsLarge[i].prevPosition);
                    velocity = velocity / 1.25f;

                    if (random == 0)
                    {
                        OnPlayerKilled(velocity, 1);
                    }
                    else if (random == 1)
                    {
                        OnPlayerKilled(velocity, 2);
                    }
                    else if (random == 2)
                    {
                        OnPlayerKilled(velocity, 3);
                    }
                    else if (random == 3)
                    {
                        OnPlayerKilled(velocity, 4);
                    }
                    else if (random == 4)
                    {
                        OnPlayerKilled(velocity, 5);
                    }
                    // Blood is raised before the sound here, the reverse of the other saw loops;
                    // neither step depends on the other.
                    if (rotatingBuzzsawsLarge[i].bloodLevel < 2)
                    {
                        rotatingBuzzsawsLarge[i].bloodLevel++;
                    }
                    AudioManagerClass.PlaySound("Buzzsaw");

                    break;
                }
            }
        }




        // VERTICAL BUZZSAWS -- check for collisions and update blade rotation frames per level and death type
        private void UpdateVerticalBuzzsaws(GameTime gameTime)
        {
            // This uses the same outcome table as UpdateBuzzsaws: types 1, 2, 3 or 5, with the
            // player's velocity converted to simulation units.
            for (int i = 0; i < verticalBuzzsaws.Count; i++)
            {
                verticalBuzzsaws[i].Update(gameTime);

                if (verticalBuzzsaws[i].BoundingCircle.Intersects(this.Player.BoundingRectangle)
                        && this.Player.isAlive)
                {
                    int random = deathRandom.Next(4);
                    if (random == 0)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 1);
                    }
                    else if (random == 1)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 2);
                    }
                    else if (random == 2)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 3);
                    }
                    else if (random == 3)
                    {
                        OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 5);
                    }
                    
                    AudioManagerClass.PlaySound("Buzzsaw");
                    
                    if (verticalBuzzsaws[i].bloodLevel < 2)
                    {
                        verticalBuzzsaws[i].bloodLevel++;
                    }
                
                    break;
                }
            }
        }//End UpdateVerticalBuzzsaws


        /// <summary>
        /// Advancing saws always explode the player rather than picking a death at random.
        /// </summary>
        private void UpdateAdvancingBuzzsaws(GameTime gameTime)
        {
            for (int i = 0; i < advancingBuzzsaws.Count; i++)
            {
                advancingBuzzsaws[i].Update(gameTime);

                if (advancingBuzzsaws[i].BoundingCircle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    // The death velocity is fixed at (2, 0) whatever the player's motion, which
                    // pushes the body toward positive X.
                    OnPlayerKilled(new Vector2(2, 0), 8); //Explosion!!!
                    // The blast X comes from the saw's centre and the Y from 10 pixels below the
                    // player's centre, both converted to simulation units.
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(advancingBuzzsaws[i].BoundingCircle.Center.X),
                                                    ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.Y + 10)), 1.35f, 0.001f, 0.001f);
                    AudioManagerClass.PlaySound("Buzzsaw");
                    
                    if (advancingBuzzsaws[i].bloodLevel < 2)
                    {
                        advancingBuzzsaws[i].bloodLevel++;
                    }
                
                    break;
                }
            }

            // Manually place walls bc they cant get it together
            if (levelIndex == 19 && advancingBuzzsaws.Count > 0)
            {
                // Only on levelIndex 19, the left wall frame follows the first advancing saw. Its
                // X is wallRect.X + 32 pixels and its Y is fixed at 960 - 264 = 696 pixels, both
                // converted: wallRect.X of 100 puts the frame at 132 pixels.
                wallFrameLeft.Position = new Vector2(ConvertUnits.ToSimUnits(advancingBuzzsaws[0].wallRect.X + 32), ConvertUnits.ToSimUnits(960 - 264));
            }
        }

        /// <summary>
        /// Blade animation is advanced here for all three advancing lists, separately from their
        /// Update calls. That keeps it independent of the breaks those loops take after a kill.
        /// </summary>
        private void UpdateAdvancingSawsBlade(GameTime gameTime)
        {
            for (int i = 0; i < advancingBuzzsaws.Count; i++)
            {
                advancingBuzzsaws[i].UpdateSaw(gameTime);
            }
            for (int i = 0; i < advancingBuzzsawsRight.Count; i++)
            {
                advancingBuzzsawsRight[i].UpdateSaw(gameTime);
            }
            for (int i = 0; i < advancingBuzzsawsUp.Count; i++)
            {
                advancingBuzzsawsUp[i].UpdateSaw(gameTime);
            }
        }

        private void UpdateAdvancingBuzzsawsUp(GameTime gameTime)
        {
            for (int i = 0; i < advancingBuzzsawsUp.Count; i++)
            {
                advancingBuzzsawsUp[i].Update(gameTime);
                // This sits inside the loop but always reads index 0, so with several upward saws
                // the wall is set to the same place on each pass. X is fixed at 640 pixels and Y
                // is the first saw's wallRect.Y + 28 pixels, on every level.
                wallFrameLeft.Position = new Vector2(ConvertUnits.ToSimUnits(640), ConvertUnits.ToSimUnits(advancingBuzzsawsUp[0].wallRect.Y + 28));
                
                if (advancingBuzzsawsUp[i].BoundingCircle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    // The death has zero velocity and type 8. The blast is placed at the saw's
                    // centre X and the player's bottom edge.
                    OnPlayerKilled(new Vector2(0, 0), 8); //Explosion!!!
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(advancingBuzzsawsUp[i].BoundingCircle.Center.X),
                                                    ConvertUnits.ToSimUnits(player.BoundingRectangle.Bottom)), 1.35f, 0.001f, 0.001f);
                    AudioManagerClass.PlaySound("Buzzsaw");
                
                    if (advancingBuzzsawsUp[i].bloodLevel < 2)
                    {
                        advancingBuzzsawsUp[i].bloodLevel++;
                    }
                
                    break;
                }
            }
        }

        /// <summary>
        /// Right-moving saws mirror UpdateAdvancingBuzzsaws.
        /// </summary>
        private void UpdateAdvancingBuzzsawsRight(GameTime gameTime)
        {
            for (int i = 0; i < advancingBuzzsawsRight.Count; i++)
            {
                advancingBuzzsawsRight[i].Update(gameTime);
                
                if (advancingBuzzsawsRight[i].BoundingCircle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    // The fixed velocity (-2, 0) pushes the body toward negative X, the opposite
                    // of the left-hand saws.
                    OnPlayerKilled(new Vector2(-2, 0), 8); //Explosion!!!
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(advancingBuzzsawsRight[i].BoundingCircle.Center.X),
                                                    ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.Y + 10)), 1.35f, 0.001f, 0.001f);
                    AudioManagerClass.PlaySound("Buzzsaw");
                
                    if (advancingBuzzsawsRight[i].bloodLevel < 2)
                    {
                        advancingBuzzsawsRight[i].bloodLevel++;
                    }
                
                    break;
                }
            }

            // Manually place walls bc they cant get it together
            if (levelIndex == 19 && advancingBuzzsawsRight.Count > 0)
            {
                // Only on levelIndex 19, the right wall frame follows the first right-moving saw,
                // using the same wallRect.X + 32 and 696-pixel formula as the left one.
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(advancingBuzzsawsRight[0].wallRect.X + 32), ConvertUnits.ToSimUnits(960 - 264));
            }

        }



        /// <summary>
        /// Cameras are only updated; no player collision is tested for them.
        /// </summary>
        private void UpdateCCTV(GameTime gameTime)
        {
            for (int i = 0; i < cctvs.Count; i++)
            {
                cctvs[i].Update(gameTime);
            }
        }



        private void UpdateChaseEnemies(GameTime gameTime)
        {
            for (int i = 0; i < chaseEnemies.Count; i++)
            {
                chaseEnemies[i].Update(gameTime);

                if (chaseEnemies[i].boundingCircle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    // isExplosion is raised before the death.
                    isExplosion = true;
                    // Next(3) picks type 0, type 2 or, through the default case, type 3, always
                    // with zero velocity.
                    int random = deathRandom.Next(3);
                    switch(random)
                    {
                        case 0:
                            OnPlayerKilled(Vector2.Zero, 0);
                            break;
                        case 1:
                            OnPlayerKilled(Vector2.Zero, 2);
                            break;
                        default:
                            OnPlayerKilled(Vector2.Zero, 3);
                            break;
                    }
                    
                    // The blast is centred on the enemy's bounding circle with arguments 0.7,
                    // 0.003 and 0.003.
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(chaseEnemies[i].boundingCircle.Center.X),
                                                ConvertUnits.ToSimUnits(chaseEnemies[i].boundingCircle.Center.Y)), 0.7f, 0.003f, 0.003f);

                    
                    if (chaseEnemies[i].bloodLevel < 2)
                    {
                        chaseEnemies[i].bloodLevel++;
                    }
                    // The achievement is set after OnPlayerKilled has already returned, so that
                    // call's save does not include it; needToSaveAchievements stays true for a
                    // later save.
                    if (!SaveComponent.killedByHunterKiller)
                    {
                        // Unlock the achievement.
                        if (screenManager.helper.signedIn)
                        {
                            screenManager.helper.UnlockAchievement("ACHIEVEMENT_HUNTER_KILLER_ID");
                        }
                        // Report event.
                        try {
                            if (screenManager.helper.tracker != null)
                            {
                                screenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("ACHIEVEMENT")
                                    .SetLabel("Hunter Killer")
                                    .Build()); 
                            }
                        }   catch { ; }
                        SaveComponent.killedByHunterKiller = true;
                        needToSaveAchievements = true;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Every wall enemy is updated, but only one whose IsAlive is true can kill the player.
        /// </summary>
        private void UpdateWallEnemies(GameTime gameTime)
        {
            for (int i = 0; i < wallEnemies.Count; i++)
            {
                wallEnemies[i].Update(gameTime);

                if (wallEnemies[i].IsAlive)
                {
                    if (wallEnemies[i].BoundingRectangle.Intersects(
                        this.Player.BoundingRectangle) && this.Player.isAlive)
                    {
                        // The death rules match UpdateChaseEnemies: isExplosion is raised first,
                        // then type 0, 2 or 3 with zero velocity.
                        isExplosion = true;
                        int random = deathRandom.Next(3);
                        switch (random)
                        {
                            case 0:
                                OnPlayerKilled(Vector2.Zero, 0);
                                break;
                            case 1:
                                OnPlayerKilled(Vector2.Zero, 2);
                                break;
                            default:
                                OnPlayerKilled(Vector2.Zero, 3);
                                break;
                        }

                        // The blast is centred on the enemy's rectangle, using 0.6 where chase
                        // enemies use 0.7.
                        explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(wallEnemies[i].BoundingRectangle.Center.X),
                                   ConvertUnits.ToSimUnits(wallEnemies[i].BoundingRectangle.Center.Y)), 0.6f, 0.003f, 0.003f);
                        
                        if (wallEnemies[i].bloodLevel < 2)
                        {
                            wallEnemies[i].bloodLevel++;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as UpdateWallEnemies, applied to the enemies list.
        /// </summary>
        private void UpdateEnemies(GameTime gameTime)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].Update(gameTime);

                if (enemies[i].IsAlive)
                {
                    if (enemies[i].BoundingRectangle.Intersects(
                       this.Player.BoundingRectangle) && this.Player.isAlive)
                    {
                        isExplosion = true;
                        int random = deathRandom.Next(3);
                        switch (random)
                        {
                            case 0:
                                OnPlayerKilled(Vector2.Zero, 0);
                                break;
                            case 1:
                                OnPlayerKilled(Vector2.Zero, 2);
                                break;
                            default:
                                OnPlayerKilled(Vector2.Zero, 3);
                                break;
                        }
                        
                        explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(enemies[i].BoundingRectangle.Center.X),
                                   ConvertUnits.ToSimUnits(enemies[i].BoundingRectangle.Center.Y)), 0.6f, 0.003f, 0.003f);
                        if (enemies[i].bloodLevel < 2)
                        {
                            enemies[i].bloodLevel++;
                        }

                        break;
                    }
                }
            }
        }

        /// Detect collisions between the player and spikes.
        private void UpdateSpikes(GameTime gameTime)
        {
            // Fixed spikes have no Update and are only tested for overlap.
            for (int i = 0; i < spikes.Count; i++)
            {
                if (spikes[i].BoundingRectangle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    // The first spike death unlocks this achievement. It is flagged before
                    // OnPlayerKilled runs, so that call saves it.
                    if (!SaveComponent.tiltSucks)
                    {
                        // Unlock the achievement.
                        if (screenManager.helper.signedIn)
                        {
                            screenManager.helper.UnlockAchievement("ACHIEVEMENT_TILT_CONTROLS_SUCK_ID");
                        }
                        // Report event.
                        try
                        {
                            if (screenManager.helper.tracker != null)
                            {
                                screenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("ACHIEVEMENT")
                                    .SetLabel("Tilt Controls Suck")
                                    .Build());
                            }
                        }
                        catch { ; }

                        SaveComponent.tiltSucks = true;
                        needToSaveAchievements = true;
                    }
                    // Uses the same head spin and type 0 as horizontal retracting spikes.
                    player.head.AngularVelocity = 5.0f;
                    OnPlayerKilled(ConvertUnits.ToSimUnits(player.velocity), 0);
                    break;
                }
            }
        }

        private void UpdateSpikesRoof(GameTime gameTime)
        {
            for (int i = 0; i < spikesRoof.Count; i++)
            {
                // The first pass marks every touched roof spike that is still clean with
                // bloodLevel 1 before any kill, so all overlapping spikes get blood, not only the
                // one that kills.
                if (spikesRoof[i].BoundingRectangle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive && spikesRoof[i].bloodLevel == 0)
                {
                    spikesRoof[i].bloodLevel = 1;
                }
            }

            for (int i = 0; i < spikesRoof.Count; i++)
            {
                // The second pass kills at the first overlap. Since the first pass already ran,
                // its blood marks are in place before OnPlayerKilled.
                if (spikesRoof[i].BoundingRectangle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    // Same choice as vertical retracting spikes: type 4 only on a draw of 0 with
                    // nonzero horizontal speed, otherwise type 6.
                    int random = deathRandom.Next(2);
                    if (random == 0 && player.velocity.X != 0)
                    {
                        OnPlayerKilled(new Vector2(ConvertUnits.ToSimUnits(player.velocity.X), 0), 4);
                    }
                    else
                    {
                        OnPlayerKilled(new Vector2(ConvertUnits.ToSimUnits(player.velocity.X), 0), 6);
                    }
                    break;
                }
            }
        }

        private void UpdateBounceBlock(GameTime gameTime)
        {
            for (int i = 0; i < bouncingBlocks.Count; i++)
            {
                // A launch is taken only from a block that is not already bouncing. No isAlive
                // test is made here, unlike the animation step below.
                if (bouncingBlocks[i].BoundingRectangle.Intersects(this.Player.BoundingRectangle) && !bouncingBlocks[i].bouncing)
                {
                    bouncingBlocks[i].bouncing = true;
                    // Negative Y points up on screen. This replaces any current vertical velocity
                    // with a launch of 1300.
                    player.velocity.Y = -1300;
                    // Every ground, ramp and jump flag is cleared and airTime is zeroed, leaving
                    // isBouncingLow as the only movement state this method sets.
                    player.isRunning = false;
                    player.isWalking = false;
                    player.isIdle = false;
                    player.isDescending = false;
                    player.isAscending = false;
                    player.isPeakJump = false;
                    player.isOnRamp = false;
                    player.isLanding = false;
                    player.isOnLeadin = false;
                    player.isOnLeadoutLeft = false;
                    player.isOnLeadoutRight = false;
                    player.isOnGround = false;
                    player.airTime = TimeSpan.Zero;
                    player.isBouncingLow = true;
                    AudioManagerClass.SpringSound();
                    // Only a living player switches to the ascending jump animation.
                    if (player.isAlive)
                    {
                        player.sprite.PlayAnimation(player.jumpAscending);
                    }
                    // The return ends the whole method, so blocks after this index are neither
                    // checked nor timed this frame.
                    return;
                }
                else if (bouncingBlocks[i].bouncing)
                {
                    // activeBounce is one timer shared by every block here and by
                    // UpdateBounceHighBlock. It drops once for each bouncing block on each call.
                    activeBounce -= gameTime.ElapsedGameTime;
                }
      
                // Turn off bounce to allow movement again
                if (activeBounce <= TimeSpan.Zero)
                {
                    // When the timer runs out, only the block at the current index is released and
                    // the timer is refilled to 0.2 seconds; at 60 frames per second with one
                    // bouncing block that is about 12 frames.
                    bouncingBlocks[i].bouncing = false;
                    activeBounce = TimeSpan.FromSeconds(0.2f);

                }
            }
        }

        private void UpdateBounceHighBlock(GameTime gameTime)
        {
            for (int i = 0; i < bouncingHighBlocks.Count; i++)
            {
                // The extra isBouncingHigh test stops a relaunch while a high bounce is already
                // active.
                if (bouncingHighBlocks[i].BoundingRectangle.Intersects(this.Player.BoundingRectangle) && !bouncingHighBlocks[i].bouncing && !player.isBouncingHigh)
                {
                    bouncingHighBlocks[i].bouncing = true;
                    // A launch of 1525 upward is stronger than the low block's 1300.
                    player.velocity.Y = -1525;
                    player.isRunning = false;
                    player.isWalking = false;
                    player.isIdle = false;
                    player.isDescending = false;
                    player.isAscending = false;
                    player.isPeakJump = false;
                    player.isOnRamp = false;
                    player.isLanding = false;
                    player.isOnLeadin = false;
                    player.isOnLeadoutLeft = false;
                    player.isOnLeadoutRight = false;
                    player.isOnGround = false;
                    player.airTime = TimeSpan.Zero;
                    // isBouncingHigh is set here and is what the guard above checks.
                    player.isBouncingHigh = true;
                    AudioManagerClass.SpringSound();
                    if (player.isAlive)
                    {
                        player.sprite.PlayAnimation(player.jumpAscending);
                    }
                    // The return skips the remaining high blocks for this frame.
                    return;
                }
                else if (bouncingHighBlocks[i].bouncing)
                {
                    activeBounce -= gameTime.ElapsedGameTime;
                }

                // Turn off bounce to allow movement again
                if (activeBounce <= TimeSpan.Zero)
                {
                    // Uses the same shared activeBounce timer and 0.2-second refill as
                    // UpdateBounceBlock.
                    bouncingHighBlocks[i].bouncing = false;
                    activeBounce = TimeSpan.FromSeconds(0.2f);

                }
            }
        }

        /// <summary>
        /// Each cannon is updated and then its particles are stepped; no player collision is tested
        /// in this method.
        /// </summary>
        private void UpdateCannonLeftTiles(GameTime gameTime)
        {
            for (int i = 0; i < cannonLefts.Count; i++)
            {
                cannonLefts[i].Update(gameTime);
                cannonLefts[i].UpdateParticles(gameTime);
            }
        }

        /// <summary>
        /// Same update-then-particles order as the left cannons.
        /// </summary>
        private void UpdateCannonUpTiles(GameTime gameTime)
        {
            for (int i = 0; i < cannonUps.Count; i++)
            {
                cannonUps[i].Update(gameTime);
                cannonUps[i].UpdateParticles(gameTime);
            }
        }

        /// <summary>
        /// Same update-then-particles order as the left cannons.
        /// </summary>
        private void UpdateCannonDownTiles(GameTime gameTime)
        {
            for (int i = 0; i < cannonDowns.Count; i++)
            {
                cannonDowns[i].Update(gameTime);
                cannonDowns[i].UpdateParticles(gameTime);
            }
        }

        /// <summary>
        /// Same update-then-particles order as the left cannons.
        /// </summary>
        private void UpdateCannonRightTiles(GameTime gameTime)
        {
            for (int i = 0; i < cannonRights.Count; i++)
            {
                cannonRights[i].Update(gameTime);
                cannonRights[i].UpdateParticles(gameTime);
            }
        }

        /// <summary>
        /// Rotating cannons follow the same update-then-particles order as the fixed ones.
        /// </summary>
        private void UpdateRotatingCannonTiles(GameTime gameTime)
        {
            for (int i = 0; i < rotatingCannons.Count; i++)
            {

                rotatingCannons[i].Update(gameTime);
                rotatingCannons[i].UpdateParticles(gameTime);
            }
        }







        /// Called when the player is killed.
        public void OnPlayerKilled(Vector2 deathVelocity, int deathType)
        {
            
            // Sets sleep and counts the death first. The new subject number is saved at once,
            // separately from the achievement save at the end.
            SaveComponent.sleep = true;
            SaveComponent.subjectNumber++;
            SaveComponent.SaveSubjectNumber();
           
            // The shared StringBuilder is cleared in place by setting its Length to zero.
            screenManager.deceasedString.Length = 0;
            screenManager.deceasedString.Append("#");

            // Pads to four digits: 7 becomes "#0007", 42 becomes "#0042" and 999 becomes "#0999".
            // Numbers from 1000 upward are written unpadded, for example "#12345".
            if (SaveComponent.subjectNumber<10)
            {
                screenManager.deceasedString.Append("000");
                screenManager.deceasedString.Append(SaveComponent.subjectNumber);
            }
            else if (SaveComponent.subjectNumber < 100)
            {
                screenManager.deceasedString.Append("00");
                screenManager.deceasedString.Append(SaveComponent.subjectNumber);
            }
            else if (SaveComponent.subjectNumber<1000)
            {
                screenManager.deceasedString.Append("0");
                screenManager.deceasedString.Append(SaveComponent.subjectNumber);
            }
            else
            {
                screenManager.deceasedString.Append(SaveComponent.subjectNumber);
            }

            // The full label reads like "#0042  DECEASED", with two spaces before the word.
            screenManager.deceasedString.Append("  DECEASED");

            // The label is measured once per death with the whiteRabbit font and kept in
            // deceasedStringSize.
            deceasedStringSize = GlobalAssets.whiteRabbit.MeasureString(screenManager.deceasedString.StringBuilder);

            // The velocity and death type from the caller are passed on together with the level's
            // tiles, after the label is ready.
            player.SetPhysicsPosition(deathVelocity, deathType, tiles);

            // Unlock One of Many
            if (!SaveComponent.oneOfMany)
            {
                // Unlock the achievement.
                if (screenManager.helper.signedIn)
                {
                    // The first death of any type earns this achievement. The flag below is set
                    // even when the helper is not signed in.
                    screenManager.helper.UnlockAchievement("ACHIEVEMENT_ONE_OF_MANY_ID");
                }
                // Report event.
                try {
                    if (screenManager.helper.tracker != null)
                    {
                        screenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                            .SetCategory("EVENT")
                            .SetAction("ACHIEVEMENT")
                            .SetLabel("One of Many")
                            .Build()); 
                    }
                }   catch { ; }
                SaveComponent.oneOfMany = true;
                needToSaveAchievements = true;
            }

            // Unlock Magic Trick
            if (!SaveComponent.magicTrick)
            {
                // Detect bisected deaths
                if (deathType == 2 || deathType == 3 || deathType == 4)
                {
                    // Unlock the achievement.
                    if (screenManager.helper.signedIn)
                    {
                        // Only types 2, 3 and 4 qualify. Any other death leaves magicTrick false,
                        // so a later qualifying death can still earn it.
                        screenManager.helper.UnlockAchievement("ACHIEVEMENT_MAGIC_TRICK_ID");
                    }
                    // Report event.
                    try {
                        if (screenManager.helper.tracker != null)
                        {
                            screenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                                .SetCategory("EVENT")
                                .SetAction("ACHIEVEMENT")
                                .SetLabel("Magic Trick")
                                .Build()); 
                        }
                    }   catch { ; }
                    SaveComponent.magicTrick = true;
                    needToSaveAchievements = true;
                }
            }
            // Save the achievements list
            if (needToSaveAchievements)
            {
                // Achievements flagged during this death, and any flagged earlier by the hazard
                // code, are written in one save and the flag is then cleared.
                SaveComponent.SaveAchievements();
                needToSaveAchievements = false;
            }
        }


    }// END OF LEVEL CLASS
}
