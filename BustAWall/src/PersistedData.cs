/*
 * Saves and loads a per-player XML file holding game options inside a storage container. Load and
 * Save build the same path from the container path, the player's name and a fixed suffix. Load
 * returns null for a null container, a missing file or any read failure. Save overwrites the file
 * and reports success as a bool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using HighScoreManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace BustAWall
{
    [Serializable]
    public class PersistedData
    {
        /// <summary>
        /// Suffix added to the player's name, so a name X gives the file X_UserData.xml.
        /// </summary>
        private const string FILE_NAME = "_UserData.xml";

        public string FilePath {get;set;}
    
        /// <summary>
        /// A new instance starts with default options; deserializing replaces them with the stored
        /// ones when the file has them.
        /// </summary>
        public GameOptions GameOptions = new GameOptions();

        public static PersistedData Load(StorageContainer sc, PlayerIndex playerIndex)
        {
            if (sc == null) return null;

            // One file per player, named after that player's profile.
            string fn = Path.Combine(sc.Path, HighscoreComponent.NameFromPlayer(playerIndex) + FILE_NAME);

            if (string.IsNullOrEmpty(fn) || !File.Exists(fn)) return null;

            try
            {
                using (FileStream fs = new FileStream(fn, FileMode.Open))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(PersistedData));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Without a resolver, external references in the file are not fetched.
                    settings.XmlResolver = null;
                    PersistedData pd;
                    using (XmlReader reader = XmlReader.Create(fs, settings))
                    {
                        // Malformed or mismatched XML makes Deserialize throw, and the empty catch
                        // below turns that into a null result.
                        pd = (PersistedData)xs.Deserialize(reader);
                    }
                    fs.Close();
                    return pd;
                }
            }
            catch
            {
            }

            return null;
        }

        public bool Save(StorageContainer sc, PlayerIndex playerIndex)
        {
            string fn = Path.Combine(sc.Path, HighscoreComponent.NameFromPlayer(playerIndex) + FILE_NAME);
            // Writes the per-player file that Load reads.
            try
            {
                // FileMode.Create truncates an existing file, so an earlier save is fully
                // replaced.
                using (FileStream fs = new FileStream(fn, FileMode.Create))
                {
                    XmlSerializer xs = new XmlSerializer(this.GetType());
                    xs.Serialize(fs, this);
                    fs.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                // A failure is logged and returned as false rather than thrown.
                Trace.WriteLine("Unable to save preferences. " + ex.Message);
                return false;
            }
        }
    }
}
