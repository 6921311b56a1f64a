/*
 * Loads levels from a text file, one LevelData per line, and hands them out by number with
 * wraparound.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BustAWall
{
    public static class LevelManager
    {
        private static List<LevelData> _levels = new List<LevelData>();
        public static int LevelCount { get { return _levels.Count; } }

        public static LevelData GetLevel(int number)
        {
            // Needs at least one loaded level; with 35 levels, 37 gives index 2 and -3 gives index
            // 3.
            return _levels[Math.Abs(number) % _levels.Count];
        }

        public static void LoadProject(string path)
        {
            if (string.IsNullOrEmpty(path)) return;

            if (File.Exists(path))
            {
                try
                {
                    string line = null;
                    // Old levels are dropped only once the file exists. A read error after this
                    // leaves just the lines read so far, and the empty catch hides the error.
                    _levels.Clear();
                    using (StreamReader sr = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
                    {
                        while ((line = sr.ReadLine()) != null)
                        {
                            _levels.Add(new LevelData(line));
                        }
                        sr.Close();
                    }


                }
                catch
                {
                }
            }
        }
    }
}
