using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class LevelTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1.0 / 30);

        readonly GameFixture fixture;

        public LevelTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Puts a GameplayScreen for the level alone on the stack, as the loading screen hands it
        /// over (with the extra assets it loads first), so its LoadContent reads the level files.
        /// Call it inside Run.
        /// </summary>
        GameplayScreen Play(int levelIndex)
        {
            GameplayScreen gameplay = new GameplayScreen(levelIndex - 1);
            fixture.ShowAlone(gameplay);
            return gameplay;
        }

        [Fact]
        public void EveryLevelLoadsWithAStartAndGems()
        {
            fixture.Run(() =>
            {
                for (int i = 0; i < 50; i++)
                {
                    Level level;
                    try
                    {
                        level = Play(i).level;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Level " + i + " does not load", e);
                    }
                    Assert.True(level.Player != null, "Level " + i + " has no start");
                    Assert.True(level.gems.Count > 0, "Level " + i + " has no gem");
                }
            });
        }

        [Fact]
        public void WallEnemiesAndMovingTilesMove()
        {
            fixture.Run(() =>
            {
                SaveComponent.isPlaying = true;

                Level level = Play(6).level;
                Vector2[] enemies = level.wallEnemies.Select(e => e.Position).ToArray();
                Assert.NotEmpty(enemies);
                for (int i = 0; i < 15; i++)
                {
                    fixture.Step(Frame);
                }
                Assert.All(level.wallEnemies, (e, i) => Assert.NotEqual(enemies[i], e.Position));

                level = Play(17).level;
                Vector2[] movers = level.movableTiles.Select(t => t.Position).ToArray();
                Vector2[] rightMovers = level.movableRightTiles.Select(t => t.Position).ToArray();
                Assert.NotEmpty(movers);
                Assert.NotEmpty(rightMovers);
                for (int i = 0; i < 15; i++)
                {
                    fixture.Step(Frame);
                }
                Assert.All(level.movableTiles, (t, i) => Assert.NotEqual(movers[i], t.Position));
                Assert.All(level.movableRightTiles, (t, i) => Assert.NotEqual(rightMovers[i], t.Position));
            });
        }

        [Fact]
        public void ACannonWhoseBulletsFallOutOfTheLevelKeepsFiring()
        {
            fixture.Run(() =>
            {
                SaveComponent.isPlaying = true;

                // Level 22 is 8 tiles of 48 pixels high. A cannon under its floor fires down into
                // open space, where no tile stops a bullet.
                Level level = Play(22).level;
                CannonDown cannon = new CannonDown(level, new Vector2(640, 48 * 9));
                Bullet[] bullets = (Bullet[])typeof(CannonDown).GetField("bullets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cannon);
                TimeSpan total = TimeSpan.Zero;
                for (int i = 0; i < 30 * 30; i++)
                {
                    total += Frame;
                    cannon.Update(new GameTime(total, Frame));
                }
                // A shot every 2 s, each bullet gone 10 s after it was fired.
                Assert.InRange(bullets.Count(b => b.alive), 1, 6);
            });
        }

        [Fact]
        public void TakingTheLastGemCompletesTheLevelAndTheNextOneLoads()
        {
            fixture.Run(() =>
            {
                SaveComponent.isPlaying = true;

                // Level 0: the start on the left, the one gem on the right, a flat floor between.
                GameplayScreen gameplay = Play(0);
                Level level = gameplay.level;
                InputState input = new InputState();
                input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Right);
                for (int i = 0; i < 300 && !level.ReachedExit; i++)
                {
                    // The screen reads the held key in HandleInput and moves the player in the
                    // next Update.
                    gameplay.HandleInput(input);
                    fixture.Step(Frame);
                }
                Assert.Empty(level.gems);
                Assert.True(level.ReachedExit);
                Assert.Equal(0, gameplay.levelIndex);

                // The level ends 2.2 s later and the next one is played.
                for (int i = 0; i < 75; i++)
                {
                    fixture.Step(Frame);
                }
                Assert.Equal(1, gameplay.levelIndex);
                Assert.NotSame(level, gameplay.level);
                Assert.NotEmpty(gameplay.level.gems);
            });
        }
    }
}
