/*
 * Checks a score component kept in its own "ScoreTest" container on the global component's storage
 * device. It covers best-first ordering, results capped by the array length, per-player filtering,
 * and scores surviving into a new component on the same container. Whatever the outcome, the
 * finally block constructs a fresh "BustAWall" component on the same storage.
 */
using System.Linq;
using HighScoreManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BustAWall.Tests
{
    /// <summary>
    /// The score tables kept on the storage device.
    /// </summary>
    [Collection("Game")]
    public class HighscoreTests
    {
        private readonly GameFixture _game;

        public HighscoreTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void TablesAreBestFirstPerPlayerOrWorldAndOutliveTheComponent()
        {
            StorageDevice storage = HighscoreComponent.Global.Storage;
            try
            {
                HighscoreComponent scores = new HighscoreComponent(_game.Game, storage, "ScoreTest");
                scores.SetNewScore(PlayerIndex.One, 50, "Normal");
                scores.SetNewScore(PlayerIndex.Two, 80, "Advanced");
                scores.SetNewScore(PlayerIndex.One, 70, "Normal");

                Highscore[] two = new Highscore[2];
                // A two-slot array gets only the two best world scores, 80 then 70; the 50 is left
                // out. Player two's entry carries the name "Guest".
                Assert.Equal(2, scores.GetHighscores(two));
                Assert.Equal(new[] { 80, 70 }, two.Select(s => s.Score));
                Assert.Equal("Guest", two[0].Gamer);

                Highscore[] mine = new Highscore[10];
                // Player one's table holds only its own scores, 70 before 50, under the name
                // NameFromPlayer gives.
                Assert.Equal(2, scores.GetHighscores(mine, PlayerIndex.One));
                Assert.Equal(new[] { 70, 50 }, mine.Take(2).Select(s => s.Score));
                Assert.Equal(HighscoreComponent.NameFromPlayer(PlayerIndex.One), mine[0].Gamer);

                Highscore[] reread = new Highscore[10];
                // A second component on the same container reads all three scores back, including
                // the 50 cut off above. So the scores were stored, not just held by the first
                // component.
                Assert.Equal(3, new HighscoreComponent(_game.Game, storage, "ScoreTest").GetHighscores(reread));
                Assert.Equal(new[] { 80, 70, 50 }, reread.Take(3).Select(s => s.Score));
                Assert.Equal("Advanced", reread[0].Message);
            }
            finally
            {
                new HighscoreComponent(_game.Game, storage, "BustAWall");
            }
        }
    }
}
