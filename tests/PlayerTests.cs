using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace OCD.Tests
{
    /// <summary>
    /// Level 1: the start on the left, the floor's top at y = 336, spikes in columns 7 and 12
    /// (the first from x = 448) and the gem on the right.
    /// </summary>
    [Collection("Game")]
    public class PlayerTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1.0 / 30);

        readonly GameFixture fixture;
        TimeSpan clock;

        public PlayerTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Level 1 alone on the stack, as the loading screen hands it over, played from the end
        /// of the countdown, and its player past the spawn animation that ignores input.
        /// </summary>
        GameplayScreen PlayLevel1()
        {
            GameplayScreen gameplay = new GameplayScreen(0);
            fixture.ShowAlone(gameplay);
            SaveComponent.isPlaying = true;
            SaveComponent.sleep = false;
            Hold(gameplay, Keys.None, 2.5);
            return gameplay;
        }

        /// <summary>
        /// Updates the screens for the given seconds, the key held: the screen reads it in
        /// HandleInput and the player acts on it in the next Update.
        /// </summary>
        void Hold(GameplayScreen gameplay, Keys key, double seconds, Func<bool> until = null)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            for (int i = 0; i < Math.Round(seconds * 30) && (until == null || !until()); i++)
            {
                gameplay.HandleInput(input);
                clock += Frame;
                fixture.ScreenManager.Update(new GameTime(clock, Frame));
            }
        }

        [Fact]
        public void SpaceJumpsUpAndBackOntoTheFloorAndLeftWalksLeft()
        {
            fixture.Run(() =>
            {
                GameplayScreen gameplay = PlayLevel1();
                Player player = gameplay.level.Player;
                Vector2 start = player.Position;
                Assert.True(player.IsOnGround);

                float highest = start.Y;
                for (int i = 0; i < 15; i++)
                {
                    Hold(gameplay, Keys.Space, 1.0 / 30);
                    highest = Math.Min(highest, player.Position.Y);
                }
                Hold(gameplay, Keys.None, 1.5);
                Assert.True(highest < start.Y - 48, "rose to " + highest);
                Assert.Equal(start, player.Position);
                Assert.True(player.IsOnGround);

                Hold(gameplay, Keys.Left, 0.5);
                Assert.True(player.Position.X < start.X - 20, "walked to " + player.Position.X);
            });
        }

        [Fact]
        public void RunningIntoSpikesKillsCountsAndSavesTheDeathAndBackRestartsAtTheStart()
        {
            fixture.Run(() =>
            {
                using (TempSaveFolder folder = new TempSaveFolder())
                {
                    SaveComponent.subjectNumber = 6;
                    GameplayScreen gameplay = PlayLevel1();
                    Level level = gameplay.level;
                    Vector2 start = level.Player.Position;

                    Hold(gameplay, Keys.Right, 5, () => !level.Player.IsAlive);
                    Assert.False(level.Player.IsAlive);
                    Assert.InRange(level.Player.BoundingRectangle.Right, 448, 512);
                    Assert.Equal(7, SaveComponent.subjectNumber);

                    // The stage clock stands still while the player is dead.
                    TimeSpan stageTime = gameplay.stageTime;
                    Hold(gameplay, Keys.None, 0.5);
                    Assert.Equal(stageTime, gameplay.stageTime);

                    // Back (Escape) plays the level again from the start.
                    Hold(gameplay, Keys.Escape, 1.0 / 30);
                    Assert.NotSame(level, gameplay.level);
                    Assert.Equal(1, gameplay.levelIndex);
                    Assert.True(gameplay.level.Player.IsAlive);
                    Assert.Equal(start, gameplay.level.Player.Position);

                    // The next start reads the count back.
                    folder.Load(fixture.Game);
                    Assert.Equal(7, SaveComponent.subjectNumber);
                }
            });
        }
    }
}
