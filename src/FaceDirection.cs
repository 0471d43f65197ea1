/*
 * Facing direction stored as a sign: Left is -1, Right is 1.
 */
using FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    enum FaceDirection
    {
        Left = -1,
        Right = 1,
    }
}
