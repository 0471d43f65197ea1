namespace OCD
{
    /// <summary>
    /// Controls the collision detection and response behavior of a tile.
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// A passable tile is one which does not hamper forward movement at all. Other
        /// behaviors, such as gravity, may still act upon the entity, but S/he will not
        /// stop running when touching such a tile.
        /// </summary>
        Passable = 0,

        /// <summary>
        /// An impassable tile is one which does not allow an entity to move through
        /// it. Everything that is drawn should also be impassable, so that there is
        /// no question as to why entities cannot pass.
        /// </summary>
        Impassable = 1,

        /// <summary>
        /// A platform tile is one which behaves like a passable tile except when the
        /// entity is above the tile, in which case it will land on the tile, and be
        /// able to continue moving and/or jump.
        /// </summary>
        Platform = 2,

        /// <summary>
        /// A dissapearing tile is one which drops out after a contact point is made with it
        /// </summary>
        Dissapear = 3,

        /// <summary>
        /// A dissapearing tile is one which drops out after a contact point is made with it
        /// </summary>
        DissapearReverse = 4,

        /// <summary>
        /// A reaction tile is one which does something when a contact point is made with it
        /// </summary>
        Reaction = 5,

        /// <summary>
        /// A tile that will make the player slide left off of it
        /// </summary>
        LeftRamp = 6,


        /// <summary>
        /// A tile that will make the player slide right off of it
        /// </summary>
        RightRamp = 7,


        /// <summary>
        /// A tile that has a wedge on top of it
        /// </summary>
        LeftTopRamp = 8,

        /// <summary>
        /// A tile that has a wedge on top of it, mirrored
        /// </summary>
        RightTopRamp = 9,

        /// <summary>
        /// A tile that is longer and shallower than other tiles for better ramping
        /// </summary>
        RampShallowBottomLeft = 10,
        
        /// <summary>
        /// A tile that is longer and shallower than other tiles for better ramping
        /// </summary>
        RampShallowTopLeft = 11,

        /// <summary>
        /// A tile that is longer and shallower than other tiles for better ramping
        /// </summary>
        RampShallowBottomRight = 12,

        /// <summary>
        /// A tile that is longer and shallower than other tiles for better ramping
        /// </summary>
        RampShallowTopRight = 13,

        /// <summary>
        /// A tile that is longer and shallower than other tiles for better ramping
        /// </summary>
       RoofRampShallowTopRight = 14,

       /// <summary>
       /// A tile that is longer and shallower than other tiles for better ramping
       /// </summary>
       RoofRampShallowBottomRight = 15,

       /// <summary>
       /// A tile that is longer and shallower than other tiles for better ramping
       /// </summary>
       RoofRampShallowTopLeft = 16,

       /// <summary>
       /// A tile that is longer and shallower than other tiles for better ramping
       /// </summary>
        RoofRampShallowBottomLeft = 17,
    }
}
