/*
 * Builds the level's 64×48 pixel tiles: each one records its sprite-sheet rectangle, its collision
 * kind and, optionally, Farseer physics bodies and small pixel rectangles laid along a slope. The
 * first constructor makes a tile with no physics at all. The second adds a box body whose size and
 * place depend on an integer code, so that one body can cover two tiles. The third builds a ramp
 * outline and its eight-or-so stepped rectangles from the collision kind. Bodies are created in
 * the passed World when the tile is constructed and only leave it through Dispose.
 */
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace OCD
{
	/// <summary>
	/// Because Tile is a struct, copies share the same Body, List&lt;Rectangle&gt; and
	/// List&lt;Vertices&gt; references. Disposing or clearing through any copy affects every copy.
	/// A default(Tile) has every reference null and every flag false.
	/// </summary>
	public struct Tile
	{

		/// <summary>
		/// Region of the tile sheet that is drawn for this tile. It is also the input for the
		/// isBlank test in every constructor.
		/// </summary>
		public Rectangle drawRectangle;
		/// <summary>
		/// Float form of Width and Height, for Vector2 arithmetic.
		/// </summary>
		public static readonly Vector2 Size = new Vector2(64.0f, 48.0f);
		/// <summary>
		/// Chooses which ramp outline the third constructor builds. The other constructors only
		/// store it.
		/// </summary>
		public TileCollision Collision;

		/// <summary>
		/// Every physics offset below is written in these pixels and goes through
		/// ConvertUnits.ToSimUnits before it reaches Farseer.
		/// </summary>
		public const int Width = 64;
		public const int Height = 48;
		/// <summary>
		/// Pixel-space rectangles stepped along a ramp's surface. Only the third constructor
		/// creates the list, so it is null on tiles from the other two.
		/// </summary>
		public List<Rectangle> particleHillCollisions;
		/// <summary>
		/// Main physics body. It stays null for the first constructor, for physics codes outside
		/// 1–5, and for ramp kinds the third constructor does not handle.
		/// </summary>
		public Body polygonShape;
		/// <summary>
		/// Second box, set only by physics code 3.
		/// </summary>
		public Body polygonShape1;
		/// <summary>
		/// Top-left pixel position of the tile in the level. The first constructor leaves it as an
		/// empty rectangle at 0,0.
		/// </summary>
		public Rectangle Position;
		/// <summary>
		/// Ramp outline in simulation units, one Vertices per fixture; here it always holds exactly
		/// one. Dispose clears it.
		/// </summary>
		public List<Vertices> verts;
		/// <summary>
		/// True for every tile from the third constructor, even when its collision kind matched no
		/// branch and it has no body.
		/// </summary>
		public bool isRamp;
		/// <summary>
		/// True only for the six ceiling-slope kinds handled in the third constructor.
		/// </summary>
		public bool isRoofRamp;
		/// <summary>
		/// True when the source rectangle starts at pixel (64, 48) of the sheet, meaning the second
		/// column and the second row.
		/// </summary>
		public bool isBlank;

		/// <summary>
		/// Tile that is only drawn. It gets no physics body and no ramp rectangles, and its
		/// Position is empty.
		/// </summary>
		public Tile(TileCollision collision, Rectangle sourceRectangle)
		{
			drawRectangle = sourceRectangle;
			Collision = collision;
			this.particleHillCollisions = null;

			this.polygonShape = null;
			this.polygonShape1 = null;
			this.verts = null;
			this.Position = new Rectangle(0, 0, 0, 0);
			this.isRamp = false;
			this.isRoofRamp = false;
			// Only the rectangle's X and Y are compared; its width and height play no part in the
			// blank test.
			if (sourceRectangle.X == Width && sourceRectangle.Y == Height)
			{
				this.isBlank = true;
			}
			else
			{
				this.isBlank = false;
			}
		}

		/// <summary>
		/// Tile with a box body chosen by physicsType. Boxes are centred on their body, so the
		/// Position set after each CreateRectangle is the box's centre in pixels, converted to sim
		/// units. Any physicsType other than 1–5 leaves both bodies null.
		/// </summary>
		public Tile(TileCollision collision, Rectangle sourceRectangle, World world, Rectangle position, int physicsType)
		{
			drawRectangle = sourceRectangle;
			Collision = collision;
			this.particleHillCollisions = null;
			this.verts = null;
			this.polygonShape = null;
			this.polygonShape1 = null;
			this.Position = position;
			this.isRamp = false;
			this.isRoofRamp = false;
			if (sourceRectangle.X == Width && sourceRectangle.Y == Height)
			{
				this.isBlank = true;
			}
			else
			{
				this.isBlank = false;
			}
			// Code 1: the box is 128×48 pixels centred at (X+64, Y+24), so it spans X to X+128.
			// That covers this tile and the one to its right.
			if (physicsType == 1)
			{
				// Density 0.1 is passed to every body built in this file.
				this.polygonShape = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(Width * 2), ConvertUnits.ToSimUnits(Height), 0.1f);
				this.polygonShape.Position = new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + 24));
				// The tile goes in Category.Cat4 and accepts contacts only with Cat5 fixtures.
				// Farseer makes contact only when each side's mask includes the other's category,
				// so other fixtures pass through.
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				// Continuous collision is switched off against Cat5, so fast Cat5 bodies are only
				// tested at discrete steps against this tile.
				this.polygonShape.IgnoreCCDWith = Category.Cat5;
			}
			else if (physicsType == 2)
			{
				// Code 2: a 64×96 box centred at (X+32, Y+48), spanning Y to Y+96, which covers
				// this tile and the one below it.
				this.polygonShape = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(Width), ConvertUnits.ToSimUnits(Height * 2), 0.1f);
				// Width / 2 is integer division, giving 32.
				this.polygonShape.Position = new Vector2(ConvertUnits.ToSimUnits(position.X + (Width / 2)), ConvertUnits.ToSimUnits(position.Y + Height));
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;
			}

			else if (physicsType == 3)
			{
				// Code 3: the same horizontal 128×48 box as code 1.
				this.polygonShape = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(Width * 2), ConvertUnits.ToSimUnits(Height), 0.1f);
				this.polygonShape.Position = new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + 24));
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// The second box matches code 2 and is kept in polygonShape1, so one tile covers
				// an L of three tiles: itself, the tile to the right and the tile below.
				this.polygonShape1 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(Width), ConvertUnits.ToSimUnits(Height * 2), 0.1f);
				this.polygonShape1.Position = new Vector2(ConvertUnits.ToSimUnits(position.X + (Width / 2)), ConvertUnits.ToSimUnits(position.Y + Height));
				this.polygonShape1.CollisionCategories = Category.Cat4;
				this.polygonShape1.CollidesWith = Category.Cat5;
				this.polygonShape1.IgnoreCCDWith = Category.Cat5;
			}
			// This starts a fresh if rather than continuing the else-if chain. Since physicsType
			// holds one value, at most one branch runs either way.
			if (physicsType == 4)
			{
				this.polygonShape = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(Width * 2), ConvertUnits.ToSimUnits(Height), 0.1f);
				// Code 4: the centre is at X rather than X+64, so the 128-pixel box spans X−64 to
				// X+64, covering the tile to the left and this one.
				this.polygonShape.Position = new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + 24));
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;
			}
			else if (physicsType == 5)
			{
				// Code 5: a single 64×48 box exactly over this tile, centred at (X+32, Y+24).
				this.polygonShape = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(Width), ConvertUnits.ToSimUnits(Height), 0.1f);
				this.polygonShape.Position = new Vector2(ConvertUnits.ToSimUnits(position.X + 32), ConvertUnits.ToSimUnits(position.Y + 24));
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;
			}
		}
		/// <summary>
		/// Ramp tile. Each branch builds one outline from pixel offsets off position, converts it
		/// to sim units, turns it into a body, and fills particleHillCollisions. No Body.Position
		/// is set afterwards, so the outline's coordinates place it in the world. A collision kind
		/// with no branch still yields isRamp true, with an empty list, null verts and no body.
		/// </summary>
		public Tile(TileCollision collision, Rectangle sourceRectangle, Rectangle position, World world)
		{
			this.drawRectangle = sourceRectangle;
			this.Collision = collision;
			this.particleHillCollisions = new List<Rectangle>();

			this.polygonShape = null;
			this.polygonShape1 = null;
			this.verts = null;
			this.Position = position;
			// isBlank is forced false here without checking the sheet rectangle.
			this.isRamp = true;
			this.isBlank = false;
			this.isRoofRamp = false;

			// Steep floor ramp: the sloped edge runs from (X, Y+48) up to (X+64, Y). A flat top
			// then continues to X+88, so the outline reaches 24 pixels into the next tile, and it
			// closes at the tile's bottom.
			if (collision == TileCollision.LeftRamp)
			{
				// The number passed is only the list's starting capacity; the Add calls set the
				// point count.
				Vertices vertices = new Vertices(4);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y + Height)));

				// CreateCompoundPolygon takes a list of outlines, so the single outline is wrapped
				// in a one-item list and kept in verts.
				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Eight 8×16 rectangles, one per 8-pixel column, each 6 pixels higher than the
				// last (offsets 48, 42, … 6). This matches the slope of 48 pixels over 64, which
				// is 6 per 8. The first one starts at the tile's bottom edge.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + Height, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 42, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 36, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 30, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 24, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 18, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 12, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 6, 8, 16));
			}
			else if (collision == TileCollision.RightRamp)
			{
				// Mirror of LeftRamp: the slope runs from (X, Y) down to (X+64, Y+48), and the
				// extra points lie 24 pixels to the left at X−24, so the outline reaches into the
				// previous tile.
				Vertices vertices = new Vertices(4);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y + Height)));
				
				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets climb 6 per column from Y+6 to Y+48, so the last rectangle sits at the
				// tile's bottom edge.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + 6, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 12, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 18, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 24, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 30, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 36, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 42, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + Height, 8, 16));
			}

			else if (collision == TileCollision.RampShallowBottomLeft)
			{
				// Gentle slope rising 24 pixels over 64: from (X, Y+48) to (X+64, Y+24). Height /
				// 2 is 24. The points reach down to Y+76, which is 28 pixels below the tile, and
				// right to X+88.
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				// 76 is 48 + 28, so the solid part extends 28 pixels into the tile below.
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + 76)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + 76)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y + 76)));

				verts = new List<Vertices>(1);
				verts.Add(vertices);
				
				polygonShape = BodyFactory.CreateCompoundPolygon(world, verts, 0.1f);
				polygonShape.CollisionCategories = Category.Cat4;
				polygonShape.CollidesWith = Category.Cat5;
				polygonShape.IgnoreCCDWith = Category.Cat5;

				// Steps of 3 pixels per 8-pixel column (24 over 64): 48, 45, … 27, following the
				// shallow slope from the bottom.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + Height, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 45, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 42, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 39, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 36, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 33, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 30, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 27, 8, 16));
			}

			else if (collision == TileCollision.RampShallowTopLeft)
			{
				// Upper half of the shallow slope: from (X, Y+24) up to (X+64, Y). The points span
				// Y to Y+48 and reach right to X+88.
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y + Height)));

				verts = new List<Vertices>(1);
				verts.Add(vertices);
				
				polygonShape = BodyFactory.CreateCompoundPolygon(world, verts, 0.1f);
				polygonShape.CollisionCategories = Category.Cat4;
				polygonShape.CollidesWith = Category.Cat5;
				polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets 24, 21, … 3, continuing from where the bottom-left kind ends at 27 one
				// tile further along.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + Height / 2, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 21, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 18, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 15, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 12, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 9, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 6, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 3, 8, 16));
			}

			else if (collision == TileCollision.RampShallowBottomRight)
			{
				// Mirror of RampShallowBottomLeft: the slope falls from (X, Y+24) to (X+64, Y+48),
				// the points reach down to Y+76 and left to X−24.
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + 76)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + 76)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y + 76)));
				
				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets 27, 30, … 45, then the tile's bottom edge at Y+48, three pixels per
				// column.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + 27, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 30, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 33, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 36, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 39, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 42, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 45, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + Height, 8, 16));
			}
			else if (collision == TileCollision.RampShallowTopRight)
			{
				// Mirror of RampShallowTopLeft: the slope falls from (X, Y) to (X+64, Y+24), and
				// the points span Y to Y+48 and reach left to X−24.
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y + Height)));

				verts = new List<Vertices>(1);
				verts.Add(vertices);
				
				polygonShape = BodyFactory.CreateCompoundPolygon(world, verts, 0.1f);
				polygonShape.CollisionCategories = Category.Cat4;
				polygonShape.CollidesWith = Category.Cat5;
				polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets 3, 6, … 24 in steps of 3.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + 3, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 6, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 9, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 12, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 15, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 18, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 21, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 24, 8, 16));
			}

			else if (collision == TileCollision.LeftTopRamp)
			{
				// Ceiling slopes start here: the solid part is above the sloped edge rather than
				// below it, and isRoofRamp marks this.
				this.isRoofRamp = true;

				Vertices vertices = new Vertices(4);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y)));

				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Only seven rectangles here. The first is a 56×6 strip along the tile's top from
				// X+8, and the second is 8×12. From X+24 on, 8×16 rectangles drop 6 pixels per
				// column (2, 8, … 26).
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y, 56, 6));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y, 8, 12));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 2, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 8, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 14, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 20, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 26, 8, 16));
			}

			else if (collision == TileCollision.RightTopRamp)
			{
				// Mirror of LeftTopRamp: the edge runs from (X, Y+48) up to (X+64, Y), and the
				// points reach left to X−24.
				this.isRoofRamp = true;
				Vertices vertices = new Vertices(4);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y)));
				
				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + 26, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 20, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 14, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 8, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 2, 8, 16));
				// The wide top strip spans X to X+56 here and is added after the stepped
				// rectangles, so the list order differs from LeftTopRamp.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y, 56, 6));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y, 8, 12));
			}

			else if (collision == TileCollision.RoofRampShallowBottomRight)
			{
				// Shallow ceiling kind: the sloped edge goes from (X, Y+24) up to (X+64, Y). The
				// points reach up to Y−28, into the tile above, and left to X−24.
				this.isRoofRamp = true;
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y)));
				// Y−28 is 28 pixels above the tile's top edge, the mirror of the +76 used by the
				// shallow floor kinds.
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y - 28)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y - 28)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y - 28)));

				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets 5, 2, −1, … −16 fall 3 pixels per column, so from X+16 on the rectangles
				// start above the tile's top edge.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + 5, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 2, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y - 1, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y - 4, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y - 7, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y - 10, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y - 13, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y - 16, 8, 16));
			}

			else if (collision == TileCollision.RoofRampShallowTopRight)
			{
				// Shallow ceiling edge from (X, Y+48) up to (X+64, Y+24). The points span Y to
				// Y+48 and reach left to X−24.
				this.isRoofRamp = true;
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X - 24), ConvertUnits.ToSimUnits(position.Y)));

				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets 29, 26, … 8, decreasing 3 pixels per column.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + 29, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 26, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 23, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 20, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 17, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 14, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 11, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 8, 8, 16));
			}

			else if (collision == TileCollision.RoofRampShallowBottomLeft)
			{
				// Shallow ceiling edge from (X, Y) down to (X+64, Y+24). The points reach up to
				// Y−28 and right to X+88.
				this.isRoofRamp = true;
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y - 28)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y - 28)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y - 28)));

				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets −16, −13, … 5 rise 3 per column, the reverse of
				// RoofRampShallowBottomRight.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y - 16, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y - 13, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y - 10, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y - 7, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y - 4, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y - 1, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 2, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 5, 8, 16));
			}

			else if (collision == TileCollision.RoofRampShallowTopLeft)
			{
				// Shallow ceiling edge from (X, Y+24) down to (X+64, Y+48). The points span Y to
				// Y+48 and reach right to X+88.
				this.isRoofRamp = true;
				Vertices vertices = new Vertices(6);
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y + Height / 2)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + Width), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y + Height)));
				vertices.Add(new Vector2(ConvertUnits.ToSimUnits(position.X + 88), ConvertUnits.ToSimUnits(position.Y)));

				this.verts = new List<Vertices>(1);
				this.verts.Add(vertices);

				this.polygonShape = BodyFactory.CreateCompoundPolygon(world, this.verts, 0.1f);
				this.polygonShape.CollisionCategories = Category.Cat4;
				this.polygonShape.CollidesWith = Category.Cat5;
				this.polygonShape.IgnoreCCDWith = Category.Cat5;

				// Offsets 8, 11, … 29, the reverse of RoofRampShallowTopRight.
				this.particleHillCollisions.Add(new Rectangle(position.X, position.Y + 8, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 8, position.Y + 11, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 16, position.Y + 14, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 24, position.Y + 17, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 32, position.Y + 20, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 40, position.Y + 23, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 48, position.Y + 26, 8, 16));
				this.particleHillCollisions.Add(new Rectangle(position.X + 56, position.Y + 29, 8, 16));
			}
		}

		/// <summary>
		/// This releases the tile's physics bodies. Body.Dispose removes each from its World. The
		/// outline list is cleared only when a body was present, and the fields themselves are left
		/// as they are rather than set to null.
		/// </summary>
		public void Dispose()
		{
			// Tiles without a main body, such as those from the first constructor, skip this whole
			// block.
			if (this.polygonShape != null)
			{
				this.polygonShape.Dispose();
				// verts is null on box tiles, so this check is needed even when a body exists.
				if (this.verts != null)
				{
					this.verts.Clear();
				}
			}
			// polygonShape1 exists only for physics code 3, and it is disposed on its own,
			// independent of polygonShape.
			if (this.polygonShape1 != null)
			{
				this.polygonShape1.Dispose();
			}
		}
	}
}
