/*
 * Boots a fresh game, checks the login screen's version label, and expects the opening to be
 * marked viewed after eleven seconds of waiting.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void BootShowsTheLoginAndTheOpeningEndsByItself()
    {
        using (Game game = new Game())
        {
            Assert.Contains("UI001_Login/Version: Ver 1.0.0", game.Run("show"));
            Assert.False(GameMain.saveData.IsOPViewed);

            game.Run("wait 11");

            Assert.True(GameMain.saveData.IsOPViewed);
        }
    }
}
