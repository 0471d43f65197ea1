using FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;

namespace OCD
{
    /// <summary>
    /// Enemy that turns its eye toward the player, opens it and drifts after the player while the
    /// player is inside its chase circle.
    /// </summary>
    class ChaseEnemy
    {
        Level level;
        Vector2 position;

        public Circle chaseRadius;
        public Circle boundingCircle;

        /// <summary>
        /// Used both as the turn limit in radians per update and as the per-update step of the eye
        /// open and close scales.
        /// </summary>
        const float cameraTurnSpeed = 0.05f;

        Texture2D debugCircle;
        private float orientation;
        public int bloodLevel;
        private float speed;
        
        public ChaseEnemy(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;

            LoadContent();
        }
        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position
        {
            get { return position; }
        }

        public void LoadContent()
        {
            boundingCircle = new Circle(new Vector2(position.X, position.Y), 24);
            chaseRadius = new Circle(new Vector2(position.X, position.Y), 350);
        }
        /// <summary>
        /// Starts at pi/2, the eye pointing down in screen coordinates, and turns from there.
        /// </summary>
        private float cameraAngle = (float)Math.PI / 2;
        private bool closed = true;
        private float closedScale = 1.0f;
        private float scale;

        public void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Always turn to face the player.
            if (level.Player.isAlive)
            {
                // Aims at the middle of the live player's bounding box, half its height above
                // Position.
                cameraAngle = TurnToFace(Position, new Vector2(level.Player.Position.X, level.Player.Position.Y - (level.Player.BoundingRectangle.Height / 2)), cameraAngle, cameraTurnSpeed);
            }
            else
            {
                // Once the player is dead, the eye tracks the torsoTop body instead, converted
                // from simulation units to pixels.
                cameraAngle = TurnToFace(Position, new Vector2(ConvertUnits.ToDisplayUnits(level.Player.torsoTop.Position.X), ConvertUnits.ToDisplayUnits(level.Player.torsoTop.Position.Y)), cameraAngle, cameraTurnSpeed);
            }

            // The angle runs from the player's point toward the enemy, so movement subtracts the
            // direction to approach the player.
            orientation = TurnToFace(new Vector2(level.Player.Position.X, level.Player.Position.Y - 50), boundingCircle.Center, orientation, cameraTurnSpeed); 
            if (chaseRadius.Intersects(level.Player.BoundingRectangle) && level.Player.isAlive)
            {
                // Speed ramps by 2 per update up to 150 pixels per second while the player is
                // alive and in range, and falls by 2 per update otherwise.
                if (speed < 150)
                {
                    speed += 2;
                }
                closed = false;
            }
            else if(speed > 0)
            {
                speed -= 2;
            }
                        
            Vector2 direction = new Vector2((float)Math.Cos(orientation), (float)Math.Sin(orientation));
            // Scaled by elapsed seconds: at speed 150 and 1/60 s the enemy moves 2.5 pixels.
            position -= direction * speed * time;

            // Both circles follow the moved position so the next intersection test uses the
            // current location.
            chaseRadius.Center = new Vector2(position.X, position.Y);
            boundingCircle.Center = new Vector2(position.X, position.Y);

            
            // The open eye only grows after the closed eye has shrunk to 0, and on closing the
            // reverse order holds, so at most one of the two sprites is scaling at a time.
            if (!closed)
            { 
                if (closedScale > 0)
                {
                    closedScale -= cameraTurnSpeed;
                }
                else
                {
                    closedScale = 0;
                    if (scale < 1)
                    {
                        scale += cameraTurnSpeed;
                    }
                    else
                    {
                        scale = 1;
                    }
                }

            }
            else
            {
                if (scale > 0)
                {
                    scale -= cameraTurnSpeed;
                }
                else
                {
                    scale = 0;
                    if (closedScale < 1)
                    {
                        closedScale += cameraTurnSpeed;
                    }
                    else
                    {
                        closedScale = 1;
                    }
                }
            }

            // The eye closes again only once the enemy has fully stopped, not as soon as the
            // player leaves range.
            if (speed <= 0)
            {
                speed = 0;
                closed = true;
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // 0 draws the clean body, 1 light blood, and any other value heavy blood.
            if (bloodLevel == 0)
            {
                spriteBatch.Draw(GlobalAssets.chaseEnemy, new Vector2(position.X - GlobalAssets.chaseEnemy.Width / 2, position.Y - GlobalAssets.chaseEnemy.Height / 2), Color.White);
            }
            else if (bloodLevel == 1)
            {
                spriteBatch.Draw(GlobalAssets.chaseEnemyBlood, new Vector2(position.X - GlobalAssets.chaseEnemy.Width / 2, position.Y - GlobalAssets.chaseEnemy.Height / 2), Color.White);
            }
            else
            {
                spriteBatch.Draw(GlobalAssets.chaseEnemyHeavyBlood, new Vector2(position.X - GlobalAssets.chaseEnemy.Width / 2, position.Y - GlobalAssets.chaseEnemy.Height / 2), Color.White);
            }

            // Drawn rotated by cameraAngle about its centre; the closed eye is drawn unrotated.
            spriteBatch.Draw(GlobalAssets.chaseEnemyEye, new Vector2(position.X, position.Y), null, Color.White,
                 cameraAngle, new Vector2(GlobalAssets.chaseEnemyEye.Width /2, GlobalAssets.chaseEnemyEye.Height /2), scale, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(GlobalAssets.chaseEnemyClosedEye, new Vector2(position.X, position.Y), null, Color.White,
                 0f, new Vector2(GlobalAssets.chaseEnemyClosedEye.Width / 2, GlobalAssets.chaseEnemyClosedEye.Height / 2), closedScale, SpriteEffects.None, 0.0f);

        }

        /// <summary>
        /// Turns currentAngle toward the point by at most turnSpeed radians and returns a result in
        /// -pi..pi.
        /// </summary>
        private static float TurnToFace(Vector2 position, Vector2 faceThis,
                                        float currentAngle, float turnSpeed)
        {
            // first, delta x and y represent the components of the vector from position to faceThis
            float dx = faceThis.X - position.X;
            float dy = faceThis.Y - position.Y;
            // then take the atan2 of dy and dx to get the angle we wish we were facing.
            float desiredAngle = (float)Math.Atan2(dy, dx);
            // find the difference between our current angle and the desired angle
            float difference = WrapAngle(desiredAngle - currentAngle);

            // clamp that between -turnSpeed and turnSpeed.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            // so, the closest the npc can get to the correct angle is if it turns turnSpeed 
            // radians. to figure out where it should be facing, just add the difference to the 
            // curre angle.
            return WrapAngle(currentAngle + difference);
        }
        /// <summary>
        /// Takes a radian value and adjusts it so that it goes -pi when it gets larger than pi,
        /// and pi when it goes less than -pi, while the angle it represents stays the same.
        /// </summary>
        /// <param name="radians">The original radian value</param>
        /// <returns>The wrapped value between -pi and pi.</returns>
        static float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }
    }
}
