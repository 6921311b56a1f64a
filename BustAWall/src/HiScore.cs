using System;

namespace BustAWall
{
    /// <summary>
    /// Container for game hi score data
    /// </summary>
    [Serializable]
    public class HiScore
    {
        #region Accessors

        /// <summary>
        /// Player name
        /// </summary>
        public string Player { get; set; }

        /// <summary>
        /// Score
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// Date achieved
        /// </summary>
        public DateTime Date { get; set; }
        #endregion

        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public HiScore()
        {
            // A non-null default name, so an unfilled entry still shows text; Score and Date keep
            // their defaults of 0 and DateTime.MinValue.
            this.Player = "None";
        }
        #endregion
    } //End class
} //End namespace
