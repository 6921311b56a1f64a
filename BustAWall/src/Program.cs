/*
 * Entry point: reads KEY=value arguments into GameplayScreen's static settings and then runs the
 * game.
 */
using System;
using BustAWall.Screens;

namespace BustAWall
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                if (args.Length > 0)
                {
                    foreach (string s in args)
                    {
                        // Only the text between the first and second '=' is used as the value.
                        // Names are case-sensitive, so "LEVEL=3" sets level 3 but "level=3" is
                        // ignored.
                        string[] parts = s.Split("=".ToCharArray());
                        if (parts.Length > 1)
                        {
                            string arg = parts[0];
                            string val = parts[1];
                            switch (arg)
                            {
                                case "FILE":
                                    GameplayScreen.ProjectPath = val;
                                    break;
                                case "LEVEL":
                                    // A value that is not a whole number makes Int32.Parse throw
                                    // before the game starts.
                                    GameplayScreen.InitialLevel = Int32.Parse(val);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }    
                }
            
                game.Run();
            }
        }
    }
}
