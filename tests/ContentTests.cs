using Microsoft.Xna.Framework.Content;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class ContentTests
    {
        readonly GameFixture fixture;

        public ContentTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void EveryGlobalAssetSoundAndSongLoads()
        {
            fixture.Run(() =>
            {
                // The sounds and songs load as the game starts; the flag is set only after the
                // last of them, and stays unset if the audio could not load.
                Assert.True(AudioManagerClass.IsInitialized);

                // A content manager of its own reads every file again rather than from the
                // game's cache.
                ContentManager content = new ContentManager(fixture.Game.Services, "Content");
                try
                {
                    GlobalAssets.LoadContent(content);
                    GlobalAssets.LoadExtraContent(content);

                    // The level sets these by name when the shock wave is drawn.
                    foreach (string name in new[] { "xcenter", "ycenter", "width", "magnitude" })
                    {
                        Assert.NotNull(GlobalAssets.shockwave.Parameters[name]);
                    }
                }
                finally
                {
                    // The fields go back to the game's own content before this one is disposed.
                    GlobalAssets.LoadContent(fixture.Game.Content);
                    GlobalAssets.LoadExtraContent(fixture.Game.Content);
                    content.Dispose();
                }
            });
        }
    }
}
