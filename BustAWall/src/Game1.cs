#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;
using PostProcessManagement;
using BustAWall.Screens;
using BustAWall;
using SpriteManagement;
using HighScoreManagement;
#endregion

namespace BustAWall
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ScreenManager _screenManager;

        SpriteFont _fontNormal;
        SpriteFont _fontLarge;


        GameScreen _backgroundScreen;
        GameScreen _mainMenuScreen;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);

            Content.RootDirectory = "Content";

            // Gamer services must run as a component for the Guide calls made later, such as
            // Guide.IsTrialMode on the title screen and the player names used in high-score
            // tables.
            Components.Add(new GamerServicesComponent(this));

            _screenManager = new ScreenManager(this);
            Components.Add(_screenManager);

            BloomComponent bloom = new BloomComponent(this);
            // FirstOrDefault yields null when no preset is named "Custom", so this relies on that
            // preset name existing.
            bloom.Settings = BloomSettings.PresetSettings.Where(preset => preset.Name == "Custom").FirstOrDefault();
            // Bloom starts hidden and stays that way until code that fetches the BloomComponent
            // service turns Visible on.
            bloom.Visible = false;
            Components.Add(bloom);
            Services.AddService(typeof(BloomComponent), bloom);

            HighscoreComponent highScore = new HighscoreComponent(this, null, "BustAWall");
            Components.Add(highScore);

            // The background and main menu are built once and registered as services, so the title
            // screen pushes these same instances instead of creating new ones.
            _backgroundScreen = new BackgroundScreen("Textures\\LogoBackground2");
            _mainMenuScreen = new MainMenuScreen();
            Services.AddService(typeof(MainMenuScreen), _mainMenuScreen);
            Services.AddService(typeof(BackgroundScreen), _backgroundScreen);

            // Construct our particle system components.
            ExplosionParticleSystem brickExplosionPs = new BrickExplosionParticleSystem(this, 2);
            Components.Add(brickExplosionPs);
            // Registered under the base type ExplosionParticleSystem, so lookups must use that
            // type, not BrickExplosionParticleSystem. The second constructor argument is
            // howManyEffects.
            Services.AddService(typeof(ExplosionParticleSystem), brickExplosionPs);

            ExplosionSmokeParticleSystem brickExplosionSmokePs = new BrickExplosionSmokeParticleSystem(this, 4);
            Components.Add(brickExplosionSmokePs);
            Services.AddService(typeof(ExplosionSmokeParticleSystem), brickExplosionSmokePs);



            BallParticleSystem ballSmokePs = new BallParticleSystem(this, 1);
            Components.Add(ballSmokePs);
            Services.AddService(typeof(BallParticleSystem), ballSmokePs);


        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // With a variable time step, Update runs once per frame and ElapsedGameTime varies;
            // the popups scale their rotation by it.
            IsFixedTimeStep = false;
            // The back buffer is set before base.Initialize, so components and screens that read
            // the viewport's TitleSafeArea see the 1280x720 size.
            InitScreen();

            base.Initialize();

            
            
            // The first screen is added after base.Initialize, so every registered component,
            // including the screen manager, has already been initialized.
            _screenManager.AddScreen(new IntroScreen(), null);
        }

        private void InitScreen()
        {
            graphics.PreferredBackBufferWidth = GameProperties.SCREEN_WIDTH;
            graphics.PreferredBackBufferHeight = GameProperties.SCREEN_HEIGHT;
            graphics.PreferMultiSampling = false;

            graphics.IsFullScreen = true;

            graphics.ApplyChanges();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //Load game fonts
            _fontNormal = Content.Load<SpriteFont>(@"Fonts\MainNormal");
            _fontLarge = Content.Load<SpriteFont>(@"Fonts\MainLarge");
            // Screens read these fonts through ScreenManager.Font and FontLarge;
            // BonusGameplayPopup measures text with MainNormal, which matches only because Font is
            // that same asset.
            _screenManager.Font = _fontNormal;
            _screenManager.FontLarge = _fontLarge;

            // Volume and repeat apply to any song later played through MediaPlayer.
            MediaPlayer.Volume = 0.3f;
            

            MediaPlayer.IsRepeating = true;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        protected override void OnExiting(Object sender, ExitingEventArgs args)
        {
            base.OnExiting(sender, args);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
