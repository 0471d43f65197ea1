using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    /// <summary>
    /// A camera that turns a little each frame toward the player, or toward the torso once the
    /// player is dead.
    /// </summary>
    class CCTV
    {
        public Vector2 Position
        {
            get { return position; }
        }

        private Vector2 position;
        private Vector2 Origin = new Vector2();

        private Rectangle cameraTexture;
        private Rectangle cameraBehind;

        /// <summary>
        /// The camera starts at π/2, pointing down, since Y points down on screen.
        /// </summary>
        private float cameraAngle = (float)Math.PI / 2;
        private const float cameraTurnSpeed = 0.025f;
        Rectangle localBounds;

        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - 100) + localBounds.X;
                int top = (int)Math.Round(Position.Y - 100) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        int cameraType;

        Level level;
        public Level Level
        {
            get { return level; }
        }

        public CCTV(Level level, Vector2 position, int cameraType)
        {
            this.level = level;
            this.position = position;
            this.cameraType = cameraType;

            LoadContent();
        }

        public void LoadContent()
        {
            cameraTexture = new Rectangle(447, 463, 64, 48);

            // A cameraType other than 0, 1 or 2 leaves cameraBehind empty, so the backing is drawn
            // with the whole texture.
            if (cameraType == 0)
            {
                 cameraBehind = new Rectangle(252, 463, 64, 48);
            }
            else if (cameraType == 1)
            {
                cameraBehind = new Rectangle(317, 463, 64, 48);
            }
            else if (cameraType == 2)
            {
                cameraBehind = new Rectangle(382, 463, 64, 48);
            }

            //------ B O D Y   S E T U P ------
            const int width = (int)(64 * 1);            
            const int height = (int)(48 * 1);

            // Center the bounding rectangle horizontally.
            int left = (64 - width) / 2;

            // Bottom of camera sprite
            int top = 48 - height;

            localBounds = new Rectangle(left, top, width, height);

            Origin.X = cameraTexture.Width / 2;
            Origin.Y = cameraTexture.Height / 2;
        }

        public void Update(GameTime gameTime)
        {
            if (level.Player.isAlive)
            {
                // The target is half the player's height above Position, aiming the camera at the
                // middle of the body.
                cameraAngle = TurnToFace(Position, new Vector2(level.Player.Position.X, level.Player.Position.Y - (level.Player.BoundingRectangle.Height) / 2), cameraAngle, cameraTurnSpeed);
            }
            else if (!level.Player.isAlive)
            {
                // The torso body is in simulation units, so it is converted to display units
                // before comparing with Position.
                cameraAngle = TurnToFace(Position, new Vector2(ConvertUnits.ToDisplayUnits(level.Player.torsoTop.Position.X),
                                                         ConvertUnits.ToDisplayUnits(level.Player.torsoTop.Position.Y)), cameraAngle, cameraTurnSpeed);
            }
        }   
        
        // Helper for Update method - rotate to face
        private static float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            //Below: Calculate the direction that the AI needs to go by using the Arctan and the angle required.
            var desiredAngle = (float)Math.Atan2(y, x);

            //Below: We could just set the angle as the desired angle, but aligns perfectly and seems unnatural.
            //So we need to smooth out the rotation. This calculates the next degree's angle required to be added on.
            //We use WrapAngle to lock it in between not a full 0-360 degrees (3.14) or it goes crazy and spins.
            float difference = WrapAngle(desiredAngle - currentAngle);            
            // Turning at most 0.025 rad a frame means a half turn (π) takes about 126 frames.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            //Object will rotate every frame this method is used.
            return WrapAngle(currentAngle + difference);
        }
        
        // Helper for TurnToFace method
        private static float WrapAngle(float radians)
        {
            // Loops instead of one step, so any size of input still ends in [-π, π].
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

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The backing is drawn first with no rotation, so the turning camera is drawn over it.
            spriteBatch.Draw(GlobalAssets.sawSheet, Position, cameraBehind, Color.White, 0.0f, Origin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(GlobalAssets.sawSheet, Position, cameraTexture, Color.White, cameraAngle, Origin, 1.0f, SpriteEffects.None, 0);
        }
    }
}
