using System;

namespace HighScoreManagement
{
    /// <summary>
    /// One score in the table.
    /// </summary>
    public class Highscore
    {
        /// <summary>
        /// The player's name.
        /// </summary>
        public string Gamer { get; set; }

        /// <summary>
        /// The points scored.
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// A note kept with the score (the control mode).
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// When the score was made.
        /// </summary>
        public DateTime When { get; set; }
    }
}
