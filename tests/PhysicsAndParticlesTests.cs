using System;
using System.Linq;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using ProjectMercury;
using Xunit;

namespace OCD.Tests
{
    /// <summary>
    /// Lasers, the ragdoll, blood and sparks, through levels shipped in Content/Levels. In all of
    /// them the floor is the bottom row, its top at y = 336.
    /// </summary>
    [Collection("Game")]
    public class PhysicsAndParticlesTests
    {
        const int FloorTop = 336;
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);

        readonly GameFixture fixture;
        TimeSpan clock;

        public PhysicsAndParticlesTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Opens the level as the level select does, GameplayScreen(index - 1) behind a loading
        /// screen, and starts play as GetReadyScreen does when its countdown ends.
        /// </summary>
        Level Play(int levelIndex)
        {
            SaveComponent.isPlaying = false;
            SaveComponent.sleep = false;
            LoadingScreen.Load(fixture.ScreenManager, true, PlayerIndex.One, new GameplayScreen(levelIndex - 1));
            for (int i = 0; i < 100; i++)
            {
                GameScreen[] screens = fixture.ScreenManager.GetScreens();
                if (screens.Length == 1 && screens[0] is GameplayScreen gameplay)
                {
                    SaveComponent.isPlaying = true;
                    return gameplay.level;
                }
                fixture.Step(TimeSpan.FromSeconds(0.1));
            }
            throw new Exception("Level " + levelIndex + " never started");
        }

        /// <summary>
        /// Updates the game for the given seconds at 60 updates a second. Nothing read here comes
        /// from drawing, and a frame drawn in software costs about 0.1 s, so none is drawn.
        /// </summary>
        void Run(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
            {
                clock += Frame;
                fixture.ScreenManager.Update(new GameTime(clock, Frame));
            }
        }

        static float Y(Body body)
        {
            return ConvertUnits.ToDisplayUnits(body.Position.Y);
        }

        /// <summary>
        /// Level 30: both spinning lasers in row 1 start with a beam pointing left along y = 72,
        /// and a solid tile (x 512 to 576) stands across it.
        /// </summary>
        [Fact]
        public void LaserBeamKillsThePlayerInItButNotOneBehindATile()
        {
            fixture.Run(() =>
            {
                Level level = Play(30);
                Player player = level.Player;

                // Behind the tile, in line with the beams.
                player.Position = new Vector2(300, 130);
                Run(0.1);
                Assert.True(player.IsAlive);

                // Between the tile and the lasers.
                player.Position = new Vector2(700, 130);
                Run(0.1);
                Assert.False(player.IsAlive);
            });
        }

        /// <summary>
        /// Level 34: the right-hand laser in row 1, lit for the first 1.5 s, casts its beam
        /// straight down to the floor at x = 800. A player standing still in it is blown apart.
        /// </summary>
        [Fact]
        public void BodyOfAPlayerBlownApartByALaserFallsAndComesToRestOnTheFloor()
        {
            fixture.Run(() =>
            {
                Level level = Play(34);
                Player player = level.Player;
                player.Position = new Vector2(800, FloorTop);
                Run(0.1);
                Assert.False(player.IsAlive);
                // Standing still, not cut: the explosion.
                Assert.Equal(8, player.deathType);

                Body[] parts =
                {
                    player.head, player.neckStump, player.torsoTop, player.torsoBottom,
                    player.leftArmTop, player.leftArmBottom, player.leftHand,
                    player.rightArmTop, player.rightArmBottom, player.rightHand,
                    player.leftLegTop, player.leftLegBottom, player.leftFoot,
                    player.rightLegTop, player.rightLegBottom, player.rightFoot
                };
                float highest = FloorTop;
                for (int i = 0; i < 30; i++)
                {
                    Run(0.1);
                    highest = Math.Min(highest, parts.Min(Y));
                }

                // The blast threw parts up; now every one lies still on the floor.
                Assert.True(highest < FloorTop - 150, "highest part " + highest);
                foreach (Body part in parts)
                {
                    Assert.True(part.Enabled, part.UserData + " disabled");
                    Assert.InRange(Y(part), FloorTop - 60, FloorTop);
                    Assert.True(part.LinearVelocity.Length() < 0.05f, part.UserData + " moves at " + part.LinearVelocity);
                }
            });
        }

        /// <summary>
        /// Level 34 has one gem; taking it triggers the coin effect: 15 sparks that live 1.5 s and
        /// 3 flashes that live 0.5 s. The player walks into it from the left: the gem's circle
        /// only counts a touch whose centre lies outside the player's box.
        /// </summary>
        [Fact]
        public void ParticlesOfATakenGemMoveAndExpire()
        {
            fixture.Run(() =>
            {
                Level level = Play(34);
                level.Player.Position = level.gems[0].Position - new Vector2(40, 0);
                Run(1 / 60.0);
                Assert.Empty(level.gems);

                ParticleEffect effect = level.coinBlingEffect;
                Assert.Equal(18, effect.ActiveParticlesCount);
                Func<Vector3[]> live = () => effect.Emitters.SelectMany(e => e.Particles).Where(p => p.isActive).Select(p => p.Position).ToArray();
                Vector3[] released = live();

                Run(0.1);
                Vector3[] moved = live();
                Assert.Equal(18, moved.Length);
                Assert.All(Enumerable.Range(0, 18), i => Assert.NotEqual(released[i], moved[i]));

                Run(1.5);
                Assert.Equal(0, effect.ActiveParticlesCount);
                Assert.Empty(live());
            });
        }

        /// <summary>
        /// A dead player bleeds: blood bursts from the body, falls, and PerformParticleCollision
        /// stops each drop that lands on the floor.
        /// </summary>
        [Fact]
        public void BloodFallingOntoTheFloorStopsOnIt()
        {
            fixture.Run(() =>
            {
                Level level = Play(34);
                level.Player.Position = new Vector2(400, FloorTop);
                level.OnPlayerKilled(Vector2.Zero, 0);
                Run(2);

                Particle[] blood = level.bloodParticles.Emitters.Single().Particles.Where(p => p.isActive).ToArray();
                Assert.Contains(blood, p => p.isStopped);
                foreach (Particle drop in blood)
                {
                    Assert.True(drop.boundingBox.Top < FloorTop, "a drop sank to " + drop.boundingBox);
                    if (drop.isStopped)
                    {
                        Assert.Equal(Vector3.Zero, drop.Velocity);
                        Assert.InRange(drop.boundingBox.Bottom, FloorTop - 2, FloorTop + 2);
                    }
                }
            });
        }

        /// <summary>
        /// Level 8: a falling tile lies in the floor row; only what touches it makes it drop.
        /// </summary>
        [Fact]
        public void FallingTileDropsWhenTheBodyLandsOnIt()
        {
            fixture.Run(() =>
            {
                Level level = Play(8);
                FallingTile tile = level.fallingTiles.Single();
                level.Player.Position = new Vector2(tile.Position.X, 250);
                level.OnPlayerKilled(Vector2.Zero, 0);
                Run(0.2);
                Assert.False(tile.falling);

                // It falls out of the level and is removed.
                Run(1.3);
                Assert.True(tile.falling);
                Assert.Empty(level.fallingTiles);
            });
        }

        /// <summary>
        /// Level 7: a low bounce block stands on the floor at x 384 to 448, its top at y = 305.
        /// A body landing on it is kicked back up from its handler.
        /// </summary>
        [Fact]
        public void BounceBlockKicksTheBodyLandingOnItBackUp()
        {
            fixture.Run(() =>
            {
                Level level = Play(7);
                Player player = level.Player;
                player.Position = new Vector2(416, 200);
                level.OnPlayerKilled(Vector2.Zero, 0);

                float lowest = 0, highestAfter = FloorTop;
                for (int i = 0; i < 90; i++)
                {
                    Run(1 / 60.0);
                    float y = Y(player.torsoTop);
                    if (y > lowest)
                    {
                        lowest = y;
                        highestAfter = y;
                    }
                    highestAfter = Math.Min(highestAfter, y);
                }
                Assert.True(highestAfter < lowest - 100, "fell to " + lowest + ", rose to " + highestAfter);
            });
        }
    }
}
