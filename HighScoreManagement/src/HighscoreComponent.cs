using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace HighScoreManagement
{
    /// <summary>
    /// Keeps the score table in a container named after the game on the storage device.
    /// </summary>
    public class HighscoreComponent : GameComponent
    {
        #region Fields

        private const string FileName = "Highscores.xml";
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(List<Highscore>));
        private readonly string _gameName;
        private List<Highscore> _scores = new List<Highscore>();

        #endregion

        #region Properties

        /// <summary>
        /// The newest component.
        /// </summary>
        public static HighscoreComponent Global { get; private set; }

        /// <summary>
        /// The device the table is kept on; null when none was chosen.
        /// </summary>
        public StorageDevice Storage { get; private set; }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the component; with no device given, one is asked for in Initialize.
        /// </summary>
        public HighscoreComponent(Game game, StorageDevice storage, string gameName)
            : base(game)
        {
            _gameName = gameName;
            Global = this;
            if (storage != null)
            {
                Storage = storage;
                Load();
            }
        }

        /// <summary>
        /// Asks the Guide for a storage device when none was given.
        /// </summary>
        public override void Initialize()
        {
            if (Storage == null)
            {
                Guide.BeginShowStorageDeviceSelector(OnStorageSelected, null);
            }
            base.Initialize();
        }

        private void OnStorageSelected(IAsyncResult result)
        {
            Storage = Guide.EndShowStorageDeviceSelector(result);
            if (Storage != null)
            {
                Load();
            }
        }

        #endregion

        #region Scores

        /// <summary>
        /// The gamertag signed in on that controller, else "Guest".
        /// </summary>
        public static string NameFromPlayer(PlayerIndex player)
        {
            return Gamer.SignedInGamers[player]?.Gamertag ?? "Guest";
        }

        /// <summary>
        /// Adds a score for that player, with the message and time, and saves the table.
        /// </summary>
        public void SetNewScore(PlayerIndex player, int score, string message)
        {
            _scores.Add(new Highscore { Gamer = NameFromPlayer(player), Score = score, Message = message, When = DateTime.Now });
            Save();
        }

        /// <summary>
        /// Fills into with that player's best scores, best first; returns how many.
        /// </summary>
        public int GetHighscores(Highscore[] into, PlayerIndex player)
        {
            string name = NameFromPlayer(player);
            return Fill(into, _scores.Where(s => s.Gamer == name));
        }

        /// <summary>
        /// Fills into with everyone's best scores, best first; returns how many.
        /// </summary>
        public int GetHighscores(Highscore[] into)
        {
            return Fill(into, _scores);
        }

        // OrderByDescending is stable, so of equal scores the earlier comes first.
        private static int Fill(Highscore[] into, IEnumerable<Highscore> scores)
        {
            int count = 0;
            foreach (Highscore score in scores.OrderByDescending(s => s.Score).Take(into.Length))
            {
                into[count++] = score;
            }
            return count;
        }

        #endregion

        #region Storage

        // A missing or unreadable file leaves the table empty.
        private void Load()
        {
            _scores = new List<Highscore>();
            try
            {
                using (StorageContainer container = Storage.OpenContainer(_gameName))
                using (FileStream stream = File.OpenRead(Path.Combine(container.Path, FileName)))
                {
                    _scores = (List<Highscore>)_serializer.Deserialize(stream);
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException)
            {
                Trace.WriteLine("High scores not loaded. " + e.Message);
            }
        }

        // Without a device the table lives in memory only.
        private void Save()
        {
            if (Storage == null)
            {
                return;
            }
            using (StorageContainer container = Storage.OpenContainer(_gameName))
            using (FileStream stream = File.Create(Path.Combine(container.Path, FileName)))
            {
                _serializer.Serialize(stream, _scores);
            }
        }

        #endregion
    }
}
