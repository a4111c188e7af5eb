// The jobs of the game, each driven from the virtual pad on the one running game; the tests run in
// the order of their names, and each starts from the Title screen's PRESS START.
using I_Want_It;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

[TestCaseOrderer("ByName", "Tests")]
public class JobTests : IClassFixture<GameFixture>
{
    readonly GameFixture game;

    public JobTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void Job01_StartShowsUpsellThenSplashThenTitle()
    {
        Assert.Equal(new[] { "Load", "Splash", "Title" }, game.Seen.Select(s => s.State).Take(3));
        int splashFrames = game.Seen[2].Frame - game.Seen[1].Frame;
        Assert.InRange(splashFrames, 120, 160);

        foreach (var field in typeof(Game1).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
        {
            if (field.FieldType == typeof(Texture2D) || field.FieldType == typeof(SpriteFont))
                Assert.True(field.GetValue(game.Game) != null, field.Name);
        }
        foreach (var clips in new[] { "clipBoy", "clipMomSnap", "clipMomWin", "image_candy", "image_kid", "image_woman" })
            Assert.All(game.Get<Array>(clips).Cast<object>(), Assert.NotNull);
        Assert.Equal("title", game.Get<Cue>("Music").Name);
        Assert.True(game.Get<bool>("Press_Start"));
    }
}
