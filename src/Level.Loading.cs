/*
 * Builds a level's cell grids from text maps, where each line of a stream is one row and each
 * character is one cell. LoadTiles fills tiles and LoadBackground fills bgtiles, and both pass
 * every character through the same LoadTile table. Terrain characters come back as Tiles holding a
 * collision kind and a source rectangle, some also given the cell bounds and world. Entity
 * characters add an object (enemy, saw, spike, platform, light, cannon, the player) to one of the
 * level's lists and leave a placeholder tile in the grid. Ramp and lead cells also append
 * collision rectangles to shared lists, and cells are visited row by row, left to right, so later
 * cells overwrite anything earlier ones stored in single-value fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    partial class Level : IDisposable
    {
        /// <summary>
        /// Returns the player built by LoadStartTile when a '1' cell is read.
        /// </summary>
        public Player Player
        {
            get { return player; }
        }

        public bool ReachedExit
        {
            get { return reachedExit; }
        }

        public TimeSpan DeathTimer
        {
            get { return deathTimer; }
        }

        public TimeSpan ActiveBounce
        {
            get { return activeBounce; }
        }

        public TimeSpan CompletedTimer
        {
            get { return completedTimer; }
        }

        #region Functions
        /// <summary>
        /// Reads the whole stream before building anything, so a ragged map fails before any tile
        /// or entity is created. The first line fixes the width; an empty stream makes the first
        /// ReadLine return null, so reading its Length throws. Disposing the reader also closes the
        /// caller's stream.
        /// </summary>
        private void LoadTiles(Stream fileStream)
        {
            // Load the level and ensure all of the lines are the same length.
            int width;
            List<string> lines = new List<string>();
            using (StreamReader reader = new StreamReader(fileStream))
            {
                string line = reader.ReadLine();
                width = line.Length;
                while (line != null)
                {
                    lines.Add(line);
                    if (line.Length != width)
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    line = reader.ReadLine();
                }
            }

            // Allocate the tile grid.
            tiles = new Tile[width, lines.Count];

            // Loop over every tile position,
            for (int y = 0; y < Height; ++y)
            {
                // Rows run outer and columns inner, so LoadTile sees cells in reading order; the
                // start cell and the random background picks depend on that order. Width and
                // Height must agree with the grid just allocated, or lines[y][x] goes out of
                // range.
                for (int x = 0; x < Width; ++x)
                {
                    // to load each tile.
                    char tileType = lines[y][x];
                    // Text is indexed row first as lines[y][x], while the grid is stored column
                    // first as tiles[x, y]; entity characters still store a placeholder tile here.
                    tiles[x, y] = LoadTile(tileType, x, y);
                }
            }
        }

        /// <summary>
        /// Same parsing and line-length check as LoadTiles, but the result goes into bgtiles. Its
        /// loops also run to Width and Height, so the background map needs those dimensions. An
        /// entity character here adds to the same lists as the main map, and a '1' would replace
        /// the player.
        /// </summary>
        private void LoadBackground(Stream backgroundStream)
        {
            // Load the level and ensure all of the lines are the same length.
            int width;
            List<string> lines = new List<string>();
            using (StreamReader reader = new StreamReader(backgroundStream))
            {
                string line = reader.ReadLine();
                width = line.Length;
                while (line != null)
                {
                    lines.Add(line);
                    if (line.Length != width)
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    line = reader.ReadLine();
                }
            }

            // Allocate the tile grid.
            bgtiles = new Tile[width, lines.Count];

            // Loop over every tile position,
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    // to load each tile.
                    char tileType = lines[y][x];
                    bgtiles[x, y] = LoadTile(tileType, x, y);
                }
            }
        }

        /// <summary>
        /// Maps one map character to the Tile stored in a grid cell. Terrain characters return
        /// tiles with their own collision and rectangle. Entity characters create an object as a
        /// side effect and return a blank placeholder. Cases that share a loader differ only in the
        /// type, flip, size or flag values passed on. Any character not listed throws
        /// NotSupportedException naming the character and its x, y cell.
        /// </summary>
        private Tile LoadTile(char tileType, int x, int y)
        {
            switch (tileType)
            {
                // Blank space
                case '.':
                    return new Tile(TileCollision.Passable, BlankTile);

                case '±':
                    // '±' and '\'' both hang a chain, with size 0 and size 1.
                    return LoadChainTile(x, y, 0);

                case '\'':
                    return LoadChainTile(x, y, 1);

                //Saw Rail
                case '«':
                    // Rail pieces only draw: they are passable tiles whose rectangle
                    // LoadVarietyTile picks by name.
                    return LoadVarietyTile("SawRailBottom", 1, TileCollision.Passable);
                case '»':
                    return LoadVarietyTile("SawRailTop", 1, TileCollision.Passable);
                case ')':
                    return LoadVarietyTile("SawRailCenter", 1, TileCollision.Passable);
                case '&':
                    return LoadVarietyTile("SawRailCenterHori", 1, TileCollision.Passable);
                case 'ü':
                    return LoadVarietyTile("SawRailLeft", 1, TileCollision.Passable);
                case 'û':
                    return LoadVarietyTile("SawRailRight", 1, TileCollision.Passable);

                case 'À':
                    // Each pipe character is a (type, flip) pair: 'Â' is type 1 unflipped, 'Á' is
                    // type 0 flipped, and 'Ì' passes flip 2.
                    return LoadPipeTile(x, y, 0, 0);

                case 'Â':
                    return LoadPipeTile(x, y, 1, 0);

                case 'Á':
                    return LoadPipeTile(x, y, 0, 1);

                case 'Ã':
                    return LoadPipeTile(x, y, 2, 0);

                case 'Ä':
                    return LoadPipeTile(x, y, 2, 1);

                case 'È':
                    return LoadPipeTile(x, y, 3, 0);

                case 'Ë':
                    return LoadPipeTile(x, y, 4, 0);

                case 'Ê':
                    return LoadPipeTile(x, y, 5, 0);

                case 'Ì':
                    return LoadPipeTile(x, y, 4, 2);

                case 'Í':
                    return LoadPipeTile(x, y, 6, 0);

                case 'Î':
                    return LoadPipeTile(x, y, 7, 0);

                case 'Ï':
                    return LoadPipeTile(x, y, 7, 1);

                case 'Ô':
                    return LoadPipeTile(x, y, 8, 0);

                case 'Õ':
                    return LoadPipeTile(x, y, 9, 0);

                case 'Ö':
                    return LoadPipeTile(x, y, 9, 1);

                case 'Ù':
                    return LoadPipeTile(x, y, 8, 1);

                case '$':
                    // These characters pass light types 1, 2, 4, 3 and 0 without flicker; only '9'
                    // makes a flickering light, of type 0.
                    return LoadCeilingLightTile(x, y, false, 1);

                case '¤':
                    return LoadCeilingLightTile(x, y, false, 2);

                case '£':
                    return LoadCeilingLightTile(x, y, false, 4);

                case '¢':
                    return LoadCeilingLightTile(x, y, false, 3);

                case ']':
                    return LoadCeilingLightTile(x, y, false, 0);

                case '9':
                    return LoadCeilingLightTile(x, y, true, 0);

                //Gem
                case 'G':
                    return LoadGemTile(x, y, "Gem");

                //FallSpike
                case 'F':
                    return LoadFallSpikeTile(x, y, TileCollision.Passable);

                //FallSpike Long
                case 'L':
                    // 'L' and '5' build the same long falling spike, '5' with isFaulty true; '#'
                    // builds the medium one, never faulty here.
                    return LoadFallSpikeLongTile(x, y, TileCollision.Passable, false);

                //FallSpike Med
                case '#':
                    return LoadFallSpikeMedTile(x, y, TileCollision.Passable, false);

                case '5':
                    return LoadFallSpikeLongTile(x, y, TileCollision.Passable, true);

                //Retract Spike
                case '=':
                    // The four retracting spikes cover both flags: '=' neither, '+' reversed, '!'
                    // vertical, '/' reversed and vertical.
                    return LoadRetractSpikeTile(x, y, false, false);

                case '+':
                    return LoadRetractSpikeTile(x, y, true, false);

                case '!':
                    return LoadRetractSpikeTile(x, y, false, true);

                case '/':
                    return LoadRetractSpikeTile(x, y, true, true);

                case 'D':
                    // Lasers come in pairs for each type 0 to 8, and the second character of a
                    // pair sets isReverse; 'D' is type 0 and '?' is its reversed twin.
                    return LoadRaycastLaserTile(x, y, 0, false);

                case '?':
                    return LoadRaycastLaserTile(x, y, 0, true);

                case ',':
                    return LoadRaycastLaserTile(x, y, 1, false);

                case 'C':
                    return LoadRaycastLaserTile(x, y, 1, true);

                case 'ý':
                    return LoadRaycastLaserTile(x, y, 2, false);

                case 'ÿ':
                    return LoadRaycastLaserTile(x, y, 2, true);

                case 'é':
                    return LoadRaycastLaserTile(x, y, 8, false);

                case 'ê':
                    return LoadRaycastLaserTile(x, y, 8, true);

                case 'e':
                    return LoadRaycastLaserTile(x, y, 4, false);

                case 'g':
                    return LoadRaycastLaserTile(x, y, 4, true);

                case 'ó':
                    return LoadRaycastLaserTile(x, y, 5, false);

                case 'ò':
                    return LoadRaycastLaserTile(x, y, 5, true);

                case 'H':
                    return LoadRaycastLaserTile(x, y, 3, false);

                case 'I':
                    return LoadRaycastLaserTile(x, y, 3, true);

                case 'õ':
                    return LoadRaycastLaserTile(x, y, 6, false);

                case 'ö':
                    return LoadRaycastLaserTile(x, y, 6, true);

                case 'ë':
                    return LoadRaycastLaserTile(x, y, 7, false);

                case 'ô':
                    return LoadRaycastLaserTile(x, y, 7, true);

                //Buzzsaws
                case 'W':
                    // 'W'/'J' and 'k'/'2' are the normal and reversed forms of the small and large
                    // rotating saws.
                    return LoadRotatingBuzzsawTile(x, y, false);

                case 'J':
                    return LoadRotatingBuzzsawTile(x, y, true);

                case 'k':
                    return LoadRotatingBuzzsawLargeTile(x, y, false);

                case '2':
                    return LoadRotatingBuzzsawLargeTile(x, y, true);

                case 'Z':
                    return LoadBuzzsawTile(x, y);

                case 'z':
                    return LoadVerticalBuzzsawTile(x, y, false);

                case '(':
                    return LoadVerticalBuzzsawTile(x, y, true);

                case 'm':
                    return LoadAdvancingBuzzsawTile(x, y);

                case '4':
                    return LoadAdvancingBuzzsawUpTile(x, y);

                case 'N':
                    return LoadAdvancingBuzzsawRightTile(x, y);

                //Physics Tile
                case '-':
                    // Physics tiles keep their collision and also get the world and the cell
                    // bounds, with the last argument passed on as the type. '-', 'Y' and 'Ñ' are
                    // platform tiles of types 0, 1 and 5; 'K', 'X' and 'h' are solid Floor0 tiles
                    // of types 1, 2 and 3.
                    return LoadPhysicsTile(TileCollision.Platform, Platform0, x, y, 0);

                case 'Y':
                    return LoadPhysicsTile(TileCollision.Platform, Platform0, x, y, 1);

                case 'Ñ':
                    return LoadPhysicsTile(TileCollision.Platform, Platform0, x, y, 5);

                case 'K':
                    return LoadPhysicsTile(TileCollision.Impassable, Floor0, x, y, 1);

                case 'X':
                    return LoadPhysicsTile(TileCollision.Impassable, Floor0, x, y, 2);

                case 'h':
                    return LoadPhysicsTile(TileCollision.Impassable, Floor0, x, y, 3);

                //Chase Enemy
                case 'i':
                    return LoadChaseEnemyTile(x, y);

                case 'p':
                    return LoadWallEnemyTile(x, y, false);

                case 'f':
                    return LoadWallEnemyTile(x, y, true);

                //Enemy
                case 'A':
                    // 'A' and 'B' place the same enemy, 'B' with isReverse set.
                    return LoadEnemyTile(x, y, false);

                case 'B':
                    return LoadEnemyTile(x, y, true);

                //Spikes
                case 'S':
                    return LoadSpikeTile(x, y, "Spike");

                case 'n':
                    return LoadSpikeRoofTile(x, y, "Spike");

                //Bounced Blocks
                case 'u':
                    // 'u' and 'U' both build a BounceBlock; the integer passed is 1 for the low
                    // block and 0 for the high one.
                    return LoadBouncingBlockTile(x, y, "BounceLow");

                case 'U':
                    return LoadBouncingHighBlockTile(x, y, "BounceHigh");

                //Start
                case '1':
                    // Creates the player; see LoadStartTile for what happens when a map has more
                    // than one start cell.
                    return LoadStartTile(x, y);

                //Basic Tilesets
                case 'E':
                    // 'E' and '[' share the Floor0 rectangle and differ only in collision, so '['
                    // draws as floor but is Passable.
                    return LoadTile(TileCollision.Impassable, Floor0);

                case '[':
                    return LoadTile(TileCollision.Passable, Floor0);

                case '@':
                    return LoadVarietyTile("SawPin", 1, TileCollision.Passable);

                //Basic Ramp
                case 's':
                    // Ramps use the overload that also records a ramp collision box for floor
                    // ramps. '8' and 'x' reuse the steep ramp rectangles with top-ramp collisions,
                    // and the last four cases here reuse the shallow rectangles with roof
                    // collisions; none of those six adds a box.
                    return LoadTile(TileCollision.LeftRamp, x, y, RampLeft);

                case 'O':
                    return LoadTile(TileCollision.RightRamp, x, y, RampRight);

                case '^':
                    return LoadTile(TileCollision.RampShallowBottomLeft, x, y, RampShallowLeftBottom);

                case '_':
                    return LoadTile(TileCollision.RampShallowTopLeft, x, y, RampShallowLeftTop);

                case '"':
                    return LoadTile(TileCollision.RampShallowBottomRight, x, y, RampShallowRightBottom);

                case 'b':
                    return LoadTile(TileCollision.RampShallowTopRight, x, y, RampShallowRightTop);

                case '8':
                    return LoadTile(TileCollision.LeftTopRamp, x, y, RampLeft);

                case 'x':
                    return LoadTile(TileCollision.RightTopRamp, x, y, RampRight);

                case 'Å':
                    return LoadTile(TileCollision.RoofRampShallowBottomRight, x, y, RampShallowRightBottom);

                case 'j':
                    return LoadTile(TileCollision.RoofRampShallowTopRight, x, y, RampShallowRightTop);

                case 'á':
                    return LoadTile(TileCollision.RoofRampShallowBottomLeft, x, y, RampShallowLeftBottom);

                case 'â':
                    return LoadTile(TileCollision.RoofRampShallowTopLeft, x, y, RampShallowLeftTop);

                //Lead Ramp
                case '3':
                    // Lead cells are solid Floor0 tiles. leadType picks the box list (1 in, 2
                    // out-left, 3 out-right), and the last argument is the physics type, so ':' is
                    // a lead-in of type 1 and '3' a lead-in of type 4.
                    return LoadTile(TileCollision.Impassable, x, y, 1, Floor0, 4);

                case ':':
                    return LoadTile(TileCollision.Impassable, x, y, 1, Floor0, 1);

                case '7':
                    return LoadTile(TileCollision.Impassable, x, y, 2, Floor0, 1);

                case '~':
                    return LoadTile(TileCollision.Impassable, x, y, 3, Floor0, 4);

                //Background
                case '0':
                    // Picks one of three background rectangles per cell. random.Next(3) returns 0,
                    // 1 or 2, and the fixed seed gives a map the same picks on every load.
                    int bg = random.Next(3);
                    return bg == 0 ? LoadTile(TileCollision.Passable, Background0)
                         : bg == 1 ? LoadTile(TileCollision.Passable, Background1)
                                   : LoadTile(TileCollision.Passable, Background2);

                //Movables
                case 'M':
                    // 'M' makes a moving horizontal platform. The vertical platforms differ by
                    // flags: '*' still, 'V' moving, '`' reversed but not moving.
                    return LoadMovableTile(x, y, TileCollision.Platform, true);

                case '*':
                    return LoadMovableVerticalTile(x, y, TileCollision.Platform, false, false);
                
                case '{':
                    return LoadMovableRightTile(x, y, TileCollision.Platform);

                case 'V':
                    return LoadMovableVerticalTile(x, y, TileCollision.Platform, true, false);

                case '`':
                    return LoadMovableVerticalTile(x, y, TileCollision.Platform, false, true);

                //Falling Tile
                case 'v':
                    // The falling platform objects carry Platform collision, while their grid
                    // cells stay passable.
                    return LoadFallingTile(x, y, TileCollision.Platform, "MovableFalling");

                case '}':
                    return LoadFallingTileLarge(x, y, TileCollision.Platform, "MovableFallingLarge");

                //Travelators
                case 'd':
                    // Left-moving and right-moving travelators each have middle, left-end and
                    // right-end characters in two sprite sets. Each kind goes to its own list.
                    return LoadTravelatorLeftTile(x, y, TileCollision.Impassable, "TravelatorBC");

                case 'l':
                    return LoadTravelatorLeftEndLeftTile(x, y, TileCollision.Impassable, "TravelatorBL");

                case 'y':
                    return LoadTravelatorLeftEndRightTile(x, y, TileCollision.Impassable, "TravelatorBR");

                case 'T':
                    return LoadTravelatorLeftTile(x, y, TileCollision.Impassable, "TravelatorC");

                case '<':
                    return LoadTravelatorLeftEndLeftTile(x, y, TileCollision.Impassable, "TravelatorL");

                case '%':
                    return LoadTravelatorLeftEndRightTile(x, y, TileCollision.Impassable, "TravelatorR");

                case 'R':
                    return LoadTravelatorRightTile(x, y, TileCollision.Impassable, "TravelatorC");

                case 'P':
                    return LoadTravelatorRightEndLeftTile(x, y, TileCollision.Impassable, "TravelatorL");

                case '>':
                    return LoadTravelatorRightEndRightTile(x, y, TileCollision.Impassable, "TravelatorR");

                case 'É':
                    return LoadTravelatorRightTile(x, y, TileCollision.Impassable, "TravelatorBC");

                case 'Ò':
                    return LoadTravelatorRightEndLeftTile(x, y, TileCollision.Impassable, "TravelatorBL");

                case 'Ó':
                    return LoadTravelatorRightEndRightTile(x, y, TileCollision.Impassable, "TravelatorBR");

                //Reaction Block
                case 'r':
                    return LoadReactionBlockTile(x, y);

                //Cannons
                case 'c':
                    // Four fixed cannons, one per direction, plus '6' for the rotating cannon.
                    return LoadCannonLeftTile(x, y);

                case 'q':
                    return LoadCannonUpTile(x, y);

                case 'Q':
                    return LoadCannonDownTile(x, y);

                case 'a':
                    return LoadCannonRightTile(x, y);

                case '6':
                    return LoadRotatingCannonTile(x, y);

                //CCTVs
                case 't':
                    // CCTV cells pass type 0 for 't', 1 for 'w' and 2 for 'o'.
                    return LoadCCTVTile(x, y, 0);

                case 'o':
                    return LoadCCTVTile(x, y, 2);

                case 'w':
                    return LoadCCTVTile(x, y, 1);

                default:
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
        }

        /// <summary>
        /// Anchors the platform at the cell center. Rectangle.Center is an integer Point, so the
        /// Vector2 has whole-pixel coordinates. The cell is left passable, so the grid adds no
        /// collision of its own under the object.
        /// </summary>
        private Tile LoadMovableTile(int x, int y, TileCollision collision, bool isMoving)
        {
            // Create a new tile.
            Point center = GetBounds(x, y).Center;
            movableTiles.Add(new MovableTile(this, new Vector2(center.X, center.Y), collision, isMoving));

            // Return a blank tile.
            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadMovableRightTile(int x, int y, TileCollision collision)
        {
            // Create a new tile.
            Point center = GetBounds(x, y).Center;
            movableRightTiles.Add(new MovableRightTile(this, new Vector2(center.X, center.Y), collision));

            // Return a blank tile.
            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadMovableVerticalTile(int x, int y, TileCollision collision, bool isMoving, bool isReverse)
        {
            // Create a new tile.
            Point center = GetBounds(x, y).Center;
            // Unlike the horizontal kinds, the vertical platform also receives world.
            movableVerticalTiles.Add(new MovableVertical(this, new Vector2(center.X, center.Y), collision, isReverse, world, isMoving));

            // Return a blank tile.
            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadFallingTile(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new tile.
            Point center = GetBounds(x, y).Center;
            // Passes world, unlike LoadFallingTileLarge below.
            fallingTiles.Add(new FallingTile(this, new Vector2(center.X, center.Y), collision, world));

            // Return a blank tile.
            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadFallingTileLarge(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new tile.
            Point center = GetBounds(x, y).Center;
            fallingTilesLarge.Add(new FallingTileLarge(this, new Vector2(center.X, center.Y), collision));

            // Return a blank tile.
            return new Tile(TileCollision.Passable, BlankTile);
        }

        /// <summary>
        /// Travelators anchor at the bottom center of the cell. Unlike most entity placeholders,
        /// they return an Impassable blank tile, so the grid cell itself blocks movement.
        /// </summary>
        private Tile LoadTravelatorLeftTile(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new travelator.
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            travelatorLeftTiles.Add(new TravelatorLeft(world, this, bottomCenter, collision, spriteSet));

            // Return a blank tile.
            return new Tile(TileCollision.Impassable, BlankTile);
        }

        private Tile LoadTravelatorLeftEndLeftTile(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new travelator.
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            // Same as LoadTravelatorLeftTile except for the target list, which keeps left-end
            // pieces apart from middle pieces.
            travelatorLeftEndLeftTiles.Add(new TravelatorLeft(world, this, bottomCenter, collision, spriteSet));

            // Return a blank tile.
            return new Tile(TileCollision.Impassable, BlankTile);
        }

        private Tile LoadTravelatorLeftEndRightTile(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new travelator.
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            // Same construction again, collected in the right-end list.
            travelatorLeftEndRightTiles.Add(new TravelatorLeft(world, this, bottomCenter, collision, spriteSet));

            // Return a blank tile.
            return new Tile(TileCollision.Impassable, BlankTile);
        }

        private Tile LoadTravelatorRightTile(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new travelator.
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            // Right-moving counterpart of LoadTravelatorLeftTile, with its own TravelatorRight
            // list and the same Impassable placeholder.
            travelatorRightTiles.Add(new TravelatorRight(world, this, bottomCenter, collision, spriteSet));

            // Return a blank tile.
            return new Tile(TileCollision.Impassable, BlankTile);
        }

        private Tile LoadTravelatorRightEndRightTile(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new travelator.
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            travelatorRightEndRightTiles.Add(new TravelatorRight(world, this, bottomCenter, collision, spriteSet));

            // Return a blank tile.
            return new Tile(TileCollision.Impassable, BlankTile);
        }

        private Tile LoadTravelatorRightEndLeftTile(int x, int y, TileCollision collision, string spriteSet)
        {
            // Create a new travelator.
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            travelatorRightEndLeftTiles.Add(new TravelatorRight(world, this, bottomCenter, collision, spriteSet));

            // Return a blank tile.
            return new Tile(TileCollision.Impassable, BlankTile);
        }

        /// <summary>
        /// Plain terrain overload: it has no bounds or world, so the tile carries only the
        /// collision and the source rectangle.
        /// </summary>
        private Tile LoadTile(TileCollision collision, Rectangle rectangle)
        {
            return new Tile(collision, rectangle);
        }

        /// <summary>
        /// Gives the tile its cell rectangle from GetBounds plus the world; type is passed through
        /// unchanged.
        /// </summary>
        private Tile LoadPhysicsTile(TileCollision collision, Rectangle rectangle, int x, int y, int type)
        {
            Rectangle bounds = GetBounds(x, y);
            return new Tile(collision, rectangle, world, bounds, type);
        }

        /// <summary>
        /// Builds a ramp tile and records a collision box for the six floor ramp kinds only. Top
        /// and roof ramps get the tile but no box.
        /// </summary>
        private Tile LoadTile(TileCollision collision, int x, int y, Rectangle rectangle)
        {
            Rectangle bounds = GetBounds(x, y);

            if (collision != TileCollision.LeftTopRamp && collision != TileCollision.RightTopRamp && collision != TileCollision.RoofRampShallowBottomRight && collision != TileCollision.RoofRampShallowTopRight && collision != TileCollision.RoofRampShallowBottomLeft && collision != TileCollision.RoofRampShallowTopLeft)
            {
                // The box starts 25 pixels left of and above the cell and is 114 by 98. For a cell
                // at (128, 96) it spans x 103 to 217 and y 71 to 169.
                RampCollisionBoxes.Add(new Rectangle(bounds.X - 25, bounds.Y - 25, 114, 98));
            }

            // This Tile constructor takes bounds before world, which is the reverse of the physics
            // overload.
            return new Tile(collision, rectangle, bounds, world);
        }

        /// <summary>
        /// Any leadType other than 1, 2 or 3 adds no box but still builds the tile with the given
        /// physics type.
        /// </summary>
        private Tile LoadTile(TileCollision collision, int x, int y, int leadType, Rectangle rectangle, int physicsType)
        {
            Rectangle bounds = GetBounds(x, y);

            if (leadType == 1)
            {
                // Lead boxes start 10 pixels left of and 48 pixels above the cell and are 84 by
                // 96. A cell at (64, 48) gives x 54 to 138 and y 0 to 96.
                LeadInCollisionBoxes.Add(new Rectangle(bounds.X - 10, bounds.Y - 48, 84, 96));
            }
            else if (leadType == 2)
            {
                LeadOutLeftCollisionBoxes.Add(new Rectangle(bounds.X - 10, bounds.Y - 48, 84, 96));
            }
            else if (leadType == 3)
            {
                LeadOutRightCollisionBoxes.Add(new Rectangle(bounds.X - 10, bounds.Y - 48, 84, 96));
            }
            return new Tile(collision, rectangle, world, bounds, physicsType);
        }

        /// <summary>
        /// Compares baseName with each known rail or pin name using C# string equality, which is
        /// ordinal and case-sensitive. A name that matches none falls through to BlankTile with the
        /// requested collision.
        /// </summary>
        private Tile LoadVarietyTile(string baseName, int variationCount, TileCollision collision)
        {
            if (baseName == "SawPin")
            {
                return LoadTile(collision, SawPin);
            }
            else if (baseName == "SawRailTop")
            {
                return LoadTile(collision, SawRailTop);
            }
            else if (baseName == "SawRailBottom")
            {
                return LoadTile(collision, SawRailBottom);
            }
            else if (baseName == "SawRailCenter")
            {
                return LoadTile(collision, SawRailCenter);
            }
            else if (baseName == "SawRailCenterHori")
            {
                return LoadTile(collision, SawRailCenterHori);
            }
            else if (baseName == "SawRailLeft")
            {
                return LoadTile(collision, SawRailLeft);
            }
            else if (baseName == "SawRailRight")
            {
                return LoadTile(collision, SawRailRight);
            }

            return LoadTile(collision, BlankTile);
        }

        /// <summary>
        /// Stores the start position and builds the player there with the world. Cells are read in
        /// reading order, so if a map has several '1' cells the last one wins and earlier players
        /// are replaced; LoadBackground also reaches this method.
        /// </summary>
        private Tile LoadStartTile(int x, int y)
        {
            start = GetBounds(x, y).GetBottomCenter();
            player = new Player(this, start, world);

            return new Tile(TileCollision.Passable, BlankTile);
        }

        //Chase Enemy
        private Tile LoadChaseEnemyTile(int x, int y)
        {
            Point position = GetBounds(x, y).Center;
            chaseEnemies.Add(new ChaseEnemy(this, new Vector2(position.X, position.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadWallEnemyTile(int x, int y, bool isReverse)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // The wall enemy is raised 40 pixels above the cell's bottom center; a bottom at y 96
            // places it at y 56.
            wallEnemies.Add(new WallEnemy(this, new Vector2(position.X, position.Y - 40), isReverse));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadEnemyTile(int x, int y, bool isReverse)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // GetBottomCenter already returns a Vector2, and the new Vector2 copies its X and Y
            // unchanged.
            enemies.Add(new Enemy(this, new Vector2(position.X, position.Y), isReverse));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        //Bouncing block
        private Tile LoadBouncingBlockTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // Low and high bounce blocks share the BounceBlock class and the world; only the
            // integer argument differs.
            bouncingBlocks.Add(new BounceBlock(this, new Vector2(position.X, position.Y), 1, world));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadBouncingHighBlockTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            bouncingHighBlocks.Add(new BounceBlock(this, new Vector2(position.X, position.Y), 0, world));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadReactionBlockTile(int x, int y)
        {
            Point position = GetBounds(x, y).Center;
            reactionBlocks.Add(new ReactionBlock(this, new Vector2(position.X, position.Y)));

            // The cell is tagged with Reaction collision rather than Passable, while the block
            // object sits at the cell's center.
            return new Tile(TileCollision.Reaction, BlankTile);
        }

        //Spikes
        private Tile LoadSpikeTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // Floor spikes anchor at the cell's bottom center.
            spikes.Add(new Spike(this, new Vector2(position.X, position.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadSpikeRoofTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // Roof spikes also anchor at the bottom center, the same as floor spikes; any shift is
            // left to SpikeRoof.
            spikesRoof.Add(new SpikeRoof(this, new Vector2(position.X, position.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadGemTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // Gems anchor at the bottom center like spikes.
            gems.Add(new Gem(this, new Vector2(position.X, position.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }


        private Tile LoadCeilingLightTile(int x, int y, bool flicker, int lightType)
        {
            Point position = GetBounds(x, y).Center;
            // Lights get the world as well as the flicker flag and light type from the character
            // table.
            ceilingLights.Add(new CeilingLight(this, world, new Vector2(position.X, position.Y), flicker, lightType));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadPipeTile(int x, int y, int type, int flip)
        {
            Point position = GetBounds(x, y).Center;
            // The pipe is placed 32 pixels left of and 24 pixels above the cell center; a center
            // of (96, 72) gives (64, 48).
            pipeTiles.Add(new PipeTile(this, new Vector2(position.X - 32, position.Y - 24), type, flip));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadChainTile(int x, int y, int size)
        {
            Point position = GetBounds(x, y).Center;
            // Chains hang from the cell center and receive the world.
            hangingChains.Add(new HangingChain(this, world, new Vector2(position.X, position.Y), size));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadFallSpikeTile(int x, int y, TileCollision collision)
        {
            Point position = GetBounds(x, y).Center;
            fallspikes.Add(new FallSpike(this, new Vector2(position.X, position.Y), collision));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadFallSpikeMedTile(int x, int y, TileCollision collision, bool isFaulty)
        {
            Point position = GetBounds(x, y).Center;
            // The medium spike is the only falling spike shifted, 24 pixels up; the short and long
            // ones sit at the center.
            fallSpikeMeds.Add(new FallSpikeMed(this, new Vector2(position.X, position.Y - 24), collision, isFaulty));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadFallSpikeLongTile(int x, int y, TileCollision collision, bool isFaulty)
        {
            Point position = GetBounds(x, y).Center;
            fallSpikeLongs.Add(new FallSpikeLong(this, new Vector2(position.X, position.Y), collision, isFaulty));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadRetractSpikeTile(int x, int y, bool isReverse, bool isVertical)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // RetractSpike takes the world before the level and anchors at the bottom center.
            retractSpikes.Add(new RetractSpike(world, this, new Vector2(position.X, position.Y), isReverse, isVertical));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadRaycastLaserTile(int x, int y, int type, bool isReverse)
        {
            Point position = GetBounds(x, y).Center;
            // Lasers start at the cell center with the world, the type and the reverse flag from
            // the table.
            raycastLasers.Add(new RaycastLaser(this, new Vector2(position.X, position.Y), world, type, isReverse));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadBuzzsawTile(int x, int y)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // This saw anchors at the bottom center, while the rotating, vertical and advancing
            // saws use the cell center.
            buzzsaws.Add(new Buzzsaw(this, new Vector2(position.X, position.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadRotatingBuzzsawTile(int x, int y, bool reverse)
        {
            Point position = GetBounds(x, y).Center;
            rotatingBuzzsaws.Add(new RotatingBuzzsaw(this, new Vector2(position.X, position.Y), reverse));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadRotatingBuzzsawLargeTile(int x, int y, bool reverse)
        {
            Point position = GetBounds(x, y).Center;
            rotatingBuzzsawsLarge.Add(new RotatingBuzzsawLarge(this, new Vector2(position.X, position.Y), reverse));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadVerticalBuzzsawTile(int x, int y, bool isReverse)
        {
            Point position = GetBounds(x, y).Center;
            // The vertical saw is always given Passable collision, whatever the map character.
            verticalBuzzsaws.Add(new VerticalBuzzsaw(this, new Vector2(position.X, position.Y), TileCollision.Passable, isReverse));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadAdvancingBuzzsawTile(int x, int y)
        {
            Point position = GetBounds(x, y).Center;
            // The three advancing saw kinds differ only in class and list; all are created at the
            // center with Passable collision.
            advancingBuzzsaws.Add(new AdvancingBuzzsaw(this, new Vector2(position.X, position.Y), TileCollision.Passable));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadAdvancingBuzzsawUpTile(int x, int y)
        {
            Point position = GetBounds(x, y).Center;
            advancingBuzzsawsUp.Add(new AdvancingBuzzsawUp(this, new Vector2(position.X, position.Y), TileCollision.Passable));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadAdvancingBuzzsawRightTile(int x, int y)
        {
            Point position = GetBounds(x, y).Center;
            advancingBuzzsawsRight.Add(new AdvancingBuzzsawRight(this, new Vector2(position.X, position.Y), TileCollision.Passable));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadCannonLeftTile(int x, int y)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // Cannons anchor at the bottom center of their cell.
            cannonLefts.Add(new CannonLeft(this, new Vector2(position.X, position.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        private Tile LoadCannonUpTile(int x, int y)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            cannonUps.Add(new CannonUp(this, new Vector2(position.X, position.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }
        #endregion
    }
}
