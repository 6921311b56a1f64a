/*
 * Checks the pipe-separated level line format and the static level list that LevelManager loads
 * from a file. A line starts with brick width and height, then four fields per brick, of which the
 * third is hits to clear and the fourth the brick type. LevelManager is static, so the file test
 * reloads the shipped project file in finally for the tests that follow.
 */
using System;
using System.IO;
using System.Linq;
using BustAWall;
using Xunit;

namespace BustAWall.Tests
{
    /// <summary>
    /// The level line format and the level file.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        [Fact]
        public void LevelDataReadsEveryBrickType()
        {
            LevelData level = new LevelData("80|20|0|60|3|N|80|60|1|Metal|160|80|1|Extra|240|100|1|Bonus|");

            Assert.Equal(80, level.BrickWidth);
            Assert.Equal(20, level.BrickHeight);
            Assert.Equal(new[] { "0|60|3|N|", "80|60|1|Metal|", "160|80|1|Extra|", "240|100|1|Bonus|" },
                level.Bricks.Select(b => b.ToString()));
        }

        [Fact]
        public void LoadProjectKeepsTheLevelsBeforeABadLineAndWraps()
        {
            string path = Path.GetTempFileName();
            // The third line has "x" where a number belongs. Loading keeps only the two lines
            // before it, and the valid fourth line is never counted.
            File.WriteAllLines(path, new[] { "80|20|0|0|1|N|", "80|20|80|0|2|N|", "80|20|x|0|1|N|", "80|20|0|0|4|N|" });
            try
            {
                LevelManager.LoadProject(path);

                Assert.Equal(2, LevelManager.LevelCount);
                // Level indices wrap around the count. With two levels, 3 selects level 1 (two
                // hits) and -2 selects level 0 (one hit).
                Assert.Equal(2, LevelManager.GetLevel(3).Bricks[0].HitsToClear);
                Assert.Equal(1, LevelManager.GetLevel(-2).Bricks[0].HitsToClear);
            }
            finally
            {
                File.Delete(path);
                LevelManager.LoadProject(Screens.GameplayScreen.ProjectPath);
            }
        }

        [Fact]
        public void ShippedLevelFileHoldsTenPlayableLevels()
        {
            LevelManager.LoadProject(Screens.GameplayScreen.ProjectPath);

            Assert.Equal(10, LevelManager.LevelCount);
            for (int i = 0; i < 10; i++)
            {
                // Every shipped level needs at least one non-metal brick.
                Assert.Contains(LevelManager.GetLevel(i).Bricks, b => b.BrickType != BrickType.Metal);
            }
        }
    }
}
