using System;
using System.Collections.Generic;

namespace BustAWall
{
    /// <summary>
    /// One level, read from one line of a level file: the brick width and height, then for each
    /// brick the four fields <see cref="Brick.ToString"/> writes (X|Y|HitsToClear|BrickType|),
    /// all separated by '|'. X and Y are offsets inside the playfield.
    /// </summary>
    public class LevelData
    {
        #region Properties

        /// <summary>
        /// Width of every brick in this level, in pixels.
        /// </summary>
        public int BrickWidth { get; set; }

        /// <summary>
        /// Height of every brick in this level, in pixels.
        /// </summary>
        public int BrickHeight { get; set; }

        /// <summary>
        /// The level's bricks.
        /// </summary>
        public List<Brick> Bricks { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Parses a level line; a malformed line throws.
        /// </summary>
        public LevelData(string line)
        {
            string[] fields = line.TrimEnd('|').Split('|');
            BrickWidth = int.Parse(fields[0]);
            BrickHeight = int.Parse(fields[1]);
            Bricks = new List<Brick>();
            for (int i = 2; i < fields.Length; i += 4)
            {
                Bricks.Add(new Brick()
                {
                    X = int.Parse(fields[i]),
                    Y = int.Parse(fields[i + 1]),
                    HitsToClear = int.Parse(fields[i + 2]),
                    BrickType = (BrickType)Enum.Parse(typeof(BrickType), fields[i + 3]),
                    Changed = false
                });
            }
        }

        #endregion
    }
}
