/*
 * Checks that the game's assets load through the game's own content manager, and that every sound
 * cue plays through an audio component built on the same game. Both checks run their bodies
 * through the shared fixture's Run. Each assertion passes the asset name as its message, so a
 * failure names the asset that broke.
 */
using System;
using AudioManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BustAWall.Tests
{
    /// <summary>
    /// Every asset the code names, through the game's own content manager and audio component.
    /// </summary>
    [Collection("Game")]
    public class ContentTests
    {
        private readonly GameFixture _game;

        public ContentTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void EveryNamedAssetLoads()
        {
            _game.Run(() =>
            {
                var content = _game.Game.Content;
                foreach (string font in new[] { @"Fonts\MainNormal", @"Fonts\MainLarge" })
                {
                    Assert.True(content.Load<SpriteFont>(font).LineSpacing > 0, font);
                }
                foreach (string texture in new[] { @"Textures\LogoBackground2", @"Textures\GameBox", @"Textures\ControlScheme", @"SpriteManagement\smoke", @"SpriteManagement\explosion" })
                {
                    Assert.True(content.Load<Texture2D>(texture).Width > 0, texture);
                }
                foreach (string theme in GameOptions.Themes)
                {
                    // A theme name becomes a texture name by dropping its spaces, so a theme "Red
                    // Tile" would load "Textures\RedTile". The loaded sheet must be large enough
                    // to contain the gameplay screen's bonus brick rectangle.
                    Texture2D sheet = content.Load<Texture2D>(@"Textures\" + theme.Replace(" ", ""));
                    Assert.True(sheet.Bounds.Contains(Screens.GameplayScreen.BonusBrickRect), theme);
                }
                foreach (string song in new[] { @"Music\StyleFunk", @"Music\Shiny Tech" })
                {
                    Assert.True(content.Load<Song>(song).Duration > TimeSpan.Zero, song);
                }
            });
        }

        [Fact]
        public void EveryCuePlaysThroughTheAudioComponent()
        {
            _game.Run(() =>
            {
                // This test has no assertions. It passes when every cue name is found and played
                // without throwing. Nothing checks what is heard.
                AudioComponent audio = new AudioComponent(_game.Game, "BustAWall", "BustAWall SB", "BustAWall WB");
                foreach (string cue in new[] { "HighScore", "Alarm", "LoseLife", "PaddleHit", "BrickHit", "BrickExplode", "MetalBrickHit", "Bonus", "Congrats" })
                {
                    audio.SoundBank.PlayCue(cue);
                    // The component is updated once per cue, with an empty GameTime, between
                    // plays.
                    audio.Update(new GameTime());
                }
            });
        }
    }
}
