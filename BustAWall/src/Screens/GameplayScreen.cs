using System;
using System.Collections.Generic;
using System.Linq;

using BustAWall.Screens;

using GameStateManagement;

using HighScoreManagement;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using PostProcessManagement;

using SpriteManagement;

using AudioManagement;


namespace BustAWall.Screens
{
	/// <summary>
	/// This screen implements the actual game logic.
	/// </summary>
	public class GameplayScreen : GameScreen
	{
		private const int STAGE_LENGTH = 5;
		private const int INITIAL_LIVES = 3;
		private const int INITIAL_SCORE = 0;
		private const int INITIAL_CONTINUES = 0;
		private int _currentMaxBallVelocity = INITIAL_BALL_VELOCITY;
		private const int INITIAL_BALL_VELOCITY = 300;
		private const int INITIAL_MAX_BALL_VELOCITY = 375;
		private const int MAX_BALL_VELOCITY = 465;
		private const int MAX_LIVES = 9;
		private const int MAX_TRIAL_LEVELS = 8;
		private const int POINTS_BONUS = 100;
		private const float PAD_ENGLISH = 0.0230f;
		private const float PAD_SPEEDUP = 1.1f;

		PostProcessManagement.BloomComponent postProcess;
		private ExplosionParticleSystem _explosion;
		private ExplosionSmokeParticleSystem _smoke;
		private BallParticleSystem _ballParticles;
		private List<GameplayPopup> _components = new List<GameplayPopup>();
		Random _rand = new Random();
		private LevelData _levelData;
		private int _numBricksHit = 0;
		private bool _gameInitialized = false;

		private List<BrickSprite> _bricks = new List<BrickSprite>();
		private PaddleSprite _spritePaddle = new PaddleSprite();
		private BallSprite _spriteBall = new BallSprite();

		private Texture2D _backTex;



		/// <summary>
		/// Static texture containing all game graphics for this stage.
		/// </summary>
		public static Texture2D GameTexture
		{
			get;
			private set;
		}

		/// <summary>
		/// A traditional normal sized font.
		/// </summary>
		public static SpriteFont FontLarge
		{
			get;
			private set;
		}

		/// <summary>
		/// A traditional normal sized font.
		/// </summary>
		public static SpriteFont FontNormal
		{
			get;
			private set;
		}


		/// <summary>
		/// Whether the (xbox-only) trial has ended.
		/// </summary>
		protected bool TrialEnded { get { return ( Guide.IsTrialMode && Level >= MAX_TRIAL_LEVELS ); } }
		/// <summary>
		/// A path to the Bust-A-Blocks project file to use for this game.
		/// </summary>
		public static string ProjectPath = System.IO.Path.Combine( StorageContainer.TitleLocation, "Levels", "LevelData.bbp" );
		/// <summary>
		/// The level to start on when a new game begins.
		/// </summary>
		public static int InitialLevel = 0;   // For development purposes
		/// <summary>
		/// The name of the current player.
		/// </summary>
		protected string GamerName { get { return HighscoreComponent.NameFromPlayer( this.ControllingPlayer.Value ); } }
		private string _gamerName;
		/// <summary>
		/// The signed in gamer pic.
		/// </summary>
		protected Texture2D GamerPic
		{
			get
			{
				// Don't show the 'Guest' default image
				if( GamerName == "Guest" ) return null;

				return this._gamerPic;
			}
		}
		private Texture2D _gamerPic = null;
		private SignedInGamer _gamer = null;
		/// <summary>
		/// Gets and sets the system wide audio component.
		/// </summary>
		private AudioComponent AudioComponent
		{
			get
			{
				if( this._audioComponent == null )
				{
					_audioComponent = ScreenManager.Game.Services.GetService( typeof( AudioComponent ) ) as AudioComponent;
					if( _audioComponent == null )
					{
						_audioComponent = new AudioComponent( ScreenManager.Game, "BustAWall", "BustAWall SB", "BustAWall WB" );
						this.ScreenManager.Game.Components.Add( _audioComponent );
						this.ScreenManager.Game.Services.AddService( typeof( AudioComponent ), _audioComponent );
					}
				}
				return _audioComponent;
			}
		}
		GameOptions _playerOptions;
		Color _playerInfoColor;
		VibrationManager VibrationManager;
		AudioComponent _audioComponent;
		InputMode _inputMode = InputMode.None;
		/// <summary>
		/// The background song to play for this screen.
		/// </summary>
		private Song BgSong { get; set; }

		/// <summary>
		/// The current level - controls current rule set settings
		/// </summary>
		public int Level
		{
			get{ return this._level; }
			set
			{
				this._level = value;
				this._levelString = ( _level + 1 ).ToString( "0" );

				// set Stage and Wave elements
				Stage = this._level / STAGE_LENGTH;
				Wave = this._level % STAGE_LENGTH;

				if( _gamer != null )
				{
					_gamer.Presence.PresenceMode = GamerPresenceMode.Level;
					_gamer.Presence.PresenceValue = this.Level + 1;
				}
			}
		}
		private int _level;
		private string _levelString = "1";
		/// <summary>
		/// Gets and sets the current wave number (within the current stage).
		/// </summary>
		public int Wave
		{
			get{ return this._wave; }
			set
			{
				if( this._wave != value )
				{
					this._wave = value;
					this._waveString = ( _wave + 1 ).ToString( "0" );
				}
			}
		}
		private int _wave;
		private string _waveString = "1";
		/// <summary>
		/// Gets and sets the current stage number.
		/// </summary>
		public int Stage
		{
			get{ return this._stage; }
			set
			{
				if( _stage != value )
				{
					this._stage = value;
					this._stageString = ( _stage + 1 ).ToString( "0" );
					this._stageChanged = true;
				}
			}
		}
		/// <summary>
		/// Starting at -1 makes the first Level assignment register a stage change, which awards a
		/// continue and queues the opening stage message.
		/// </summary>
		int _stage = -1;
		private string _stageString = "1";
		bool _stageChanged = false;

		/// <summary>
		/// Awards a continue, sets the maximum ball speed and shows the new stage message.
		/// </summary>
		private void OnStageChanged()
		{
			string message = string.Empty;

			string speed = "Highest";

			// A continue is earned each time a new stage is entered, including the first one.
			Continues++;

			// These specific messages only match when a stage is entered at its first wave (Level
			// equals Stage times 5).
			if( Stage == 0 && Level == 0 )
			{
				message =
					"Training Stage\n\n" +
					"- Hit the special bricks\n" +
					"  for extra lives.\n\n" +
					"- Hit bricks in combination\n" +
					"  for bonus points.";

				_currentMaxBallVelocity = 405;
				speed = "Steady.";
			}
			else if( Stage == 1 && Level == 5 )
			{
				message =
					"Enough training already...\n\n" +
					"...speeding up!";

				_currentMaxBallVelocity = 435;
				speed = "Mid range.";
			}
			else if( Stage == 2 && Level == 10 )
			{
				message =
					"Moving up to Stage " + _stageString + "\n\n" +
					"Speed increasing again...Good Luck!!";

				_currentMaxBallVelocity = MAX_BALL_VELOCITY;
				speed = "Highest.";
			}
			else
			{
				message =
					"Moving up to stage " + _stageString;

				_currentMaxBallVelocity = MAX_BALL_VELOCITY;
				speed = "Highest";
			}

			if( !string.IsNullOrEmpty( message ) )
			{
				message += string.Format(
					"\n\nOne continue earned (total: {0}).\n\n" +
					"Maximum speed: {1}",
					_continues, speed );

				MessageBoxScreen messageBoxScreen = new MessageBoxScreen(
					"Stage: " + _stageString,
					message,
					MessageBoxButton.OnlyOk, TimeSpan.FromSeconds( 60 ) );

				messageBoxScreen.IsPopup = false;
				ScreenManager.AddScreen( messageBoxScreen, ControllingPlayer );
			}
			this._stageChanged = false;
		}

		/// <summary>
		/// Gets and sets the score.
		/// </summary>
		public int Score
		{
			get{ return this._score; }
			set
			{
				// The sound and colour change fire only on the update that crosses a record, from
				// at or below it to above it, so they do not repeat on later points. The world
				// record colour takes precedence over yellow.
				if( ( _score <= this.HiScore && value > this.HiScore ) ||
					( _score <= this.HiScoreGlobal && value > this.HiScoreGlobal ) )
				{
					// send global high score notification
					AudioComponent.SoundBank.PlayCue( "HighScore" );
					_playerInfoColor = value > this.HiScore ? Color.Yellow : _playerInfoColor;
					_playerInfoColor = value > this.HiScoreGlobal ? Color.LimeGreen : _playerInfoColor;

					if( _gamer != null )
					{
						_gamer.Presence.PresenceMode = GamerPresenceMode.TryingForRecord;
					}
				}
				_score = value;
				this._scoreString = this._score.ToString( "0000" );
			}
		}
		int _score;
		private string _scoreString = "0";


		public long HiScore
		{
			get{ return this._hiScore; }
			set
			{
				if( _hiScore != value )
				{
					_hiScore = value;
					this._hiScoreString = this._hiScore.ToString( "0000" );
				}
			}
		}
		long _hiScore;
		private string _hiScoreString = "0";


		public long HiScoreGlobal
		{
			get{ return this._hiScoreGlobal; }
			set
			{
				if( _hiScoreGlobal != value )
				{
					_hiScoreGlobal = value;
					this._hiScoreGlobalString = this._hiScoreGlobal.ToString( "0000" );
				}
			}
		}
		long _hiScoreGlobal;
		private string _hiScoreGlobalString = "0";


		/// <summary>
		/// Gets and sets the number of lives left.
		/// </summary>
		public int Lives
		{
			get{ return this._lives; }
			set
			{
				if( _lives != value )
				{
					_lives = value;
					this._livesString = this._lives.ToString( "0" );
				}
			}
		}
		int _lives;
		private string _livesString = "1";


		/// <summary>
		/// Gets and sets the number of continues left.
		/// </summary>
		public int Continues
		{
			get{ return this._continues; }
			private set
			{
				this._continues = value;
				if( _gamer != null )
				{
					_gamer.Presence.PresenceMode = GamerPresenceMode.StartingGame;
				}
			}
		}
		int _continues;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GameplayScreen( GameOptions playerOptions )
		{
			_playerOptions = playerOptions;
		}

		/// <summary>
		/// Initialize the single gameplay screen.
		/// </summary>
		public override void Initialize()
		{
			postProcess = ScreenManager.Game.Services.GetService( typeof( BloomComponent ) ) as BloomComponent;

			LevelManager.LoadProject( ProjectPath );

			this._gamerName = HighscoreComponent.NameFromPlayer( this.ControllingPlayer.Value );

			_gamer = Gamer.SignedInGamers[ this.ControllingPlayer.Value ];
			if( _gamer != null )
				_gamerPic = _gamer.GetProfile().GamerPicture;

			InitializeGame();
			base.Initialize();
		}



		/// <summary>
		/// Initialize the game.
		/// </summary>
		protected void InitializeGame()
		{
			// Resetting _stage before setting Level, and _gameInitialized, makes a restarted game
			// raise the Get Ready and stage messages and its continue again.
			_stage = -1;
			_gameInitialized = false;
			this.Level = InitialLevel;
			this.Continues = INITIAL_CONTINUES;
			// Continues is set before ContinueGame, but Update later adds one for the first stage,
			// so a fresh game effectively starts with one continue.
			ContinueGame();
		}

		/// <summary>
		/// Continue the game again.
		/// </summary>
		private void ContinueGame()
		{
			_components.Clear();
			Lives = INITIAL_LIVES;
			Score = INITIAL_SCORE;
			_playerInfoColor = Color.White;
			LoadHiScore();
			ResetBallSpeed();
			InitializeLevel();
		}

		/// <summary>
		/// Start the next level.
		/// </summary>
		private void StartNewLevel( object sender, EventArgs e )
		{
			// Level must advance before InitializeLevel so the new wave's bricks load, and the
			// setter flags _stageChanged, which is checked below.
			this.Level++;
			InitializeLevel();

			OnPlayerReady( TimeSpan.FromSeconds( 4 ) );

			if( this._stageChanged ) this.OnStageChanged();
		}

		/// <summary>
		/// Initialize the new level.
		/// </summary>
		protected void InitializeLevel()
		{
			this._levelData = LevelManager.GetLevel( Level );
			_bricks.Clear();
			foreach( Brick b in this._levelData.Bricks )
			{
				BrickSprite sprite = new BrickSprite();
				sprite.Brick = b;
				_bricks.Add( sprite );
			}
			InitializePaddle();
		}

		/// <summary>
		/// Initialize player info.
		/// </summary>
		protected void InitializePaddle()
		{
			_spritePaddle.Location = new Vector2(
				PlayableRect.Center.X - _spritePaddle.TextureRect.Width / 2,
				PlayableRect.Bottom - 50
				);

			_spriteBall.Location = new Vector2(
				PlayableRect.Center.X - _spriteBall.TextureRect.Width / 2,
				_spritePaddle.Location.Y - _spriteBall.TextureRect.Height
				);

			// The launch gets a random horizontal speed in [-60, 60) and always an upward vertical
			// speed, keeping the magnitude left by the previous motion.
			_spriteBall.SetMovement( (float)_rand.Next( 120 ) - 60, -Math.Abs( _spriteBall.Movement.Y ) );

			_spriteBall.Active = true;

			_numBricksHit = 0;
		}

		/// <summary>
		/// Screen to show player getting ready before continuing game.
		/// </summary>
		private void OnPlayerReady( TimeSpan showFor )
		{
			if( this.TrialEnded ) return;

			MessageBoxScreen msg = new MessageBoxScreen(
				"",
				string.Format(
					"{0}: Get Ready!\n\n" +
					"Stage: {1}\n" +
					"Wave:   {2}",
					this.GamerName, this._stageString, this._waveString ),
				MessageBoxButton.OnlyOk,
				showFor );
			msg.IsPopup = false;
			msg.Closed += ( s, e ) => { AudioComponent.SoundBank.PlayCue( "Alarm" ); };
			ScreenManager.AddScreen( msg, ControllingPlayer );
		}

		/// <summary>
		/// Loads the resources used by the screen.
		/// </summary>
		public override void LoadContent()
		{
			#region Prep resources

			_explosion = ScreenManager.Game.Services.GetService( typeof( ExplosionParticleSystem ) ) as ExplosionParticleSystem;
			_smoke = ScreenManager.Game.Services.GetService( typeof( ExplosionSmokeParticleSystem ) ) as ExplosionSmokeParticleSystem;
			_ballParticles = ScreenManager.Game.Services.GetService( typeof( BallParticleSystem ) ) as BallParticleSystem;

			EnableEffects( true );

			// load graphics
			string themeAssetName = this._playerOptions.Theme.Replace( " ", "" );
			GameTexture = ScreenManager.Game.Content.Load<Texture2D>( @"Textures\" + themeAssetName );

			// Generate opaque data
			PaddleOpaqueData = PixelPerfectHelper.GetOpaqueData( _spritePaddle );
			BallOpaqueData = PixelPerfectHelper.GetOpaqueData( _spriteBall );
			BrickOpaqueData = PixelPerfectHelper.GetOpaqueData( new BrickSprite() );
			MetalBrickOpaqueData = PixelPerfectHelper.GetOpaqueData( new BrickSprite( BrickType.Metal ) );
			BonusBrickOpaqueData = PixelPerfectHelper.GetOpaqueData( new BrickSprite( BrickType.Bonus ) );

			// Load fonts
			FontLarge = ScreenManager.Game.Content.Load<SpriteFont>( @"Fonts\MainLarge" );
			FontNormal = ScreenManager.Game.Content.Load<SpriteFont>( @"Fonts\MainNormal" );
			#endregion

			#region Load screen sounds
			// Load music
			BgSong = ScreenManager.Game.Content.Load<Song>( @"Music\Shiny Tech" );
			MediaPlayer.Play( BgSong );
			#endregion

			// Vibrations
			VibrationManager = new VibrationManager( ScreenManager.Game, ControllingPlayer.Value );
			ScreenManager.Game.Components.Add( VibrationManager );

			base.LoadContent();
		}

		/// <summary>
		/// Make on screen resrouces recyclable.
		/// </summary>
		public override void UnloadContent()
		{
			ScreenManager.Game.Components.Remove( VibrationManager );
			base.UnloadContent();
		}

		/// <summary>
		/// Handles input for quitting the game.
		/// </summary>
		public override void HandleInput( GameTime gameTime, InputState input )
		{
			double delta = gameTime.ElapsedGameTime.TotalSeconds;

			GamePadState currentGamePadState = input.CurrentGamePadStates[ (int)ControllingPlayer ];

			KeyboardState currentKeyboardState = input.CurrentKeyboardStates[ (int)ControllingPlayer ];

			if( !currentGamePadState.IsConnected )
			{
				if( input.GamePadWasConnected[ (int)ControllingPlayer ] )
				{
					this.ShowPauseWindow();
				}
			}

			if( input.IsPauseGame( ControllingPlayer ) )
			{
				this.ShowPauseWindow();
			}

			if( input.IsBackGame( ControllingPlayer ) )
			{
				this.InitializePaddle();
				this.OnPlayerReady( TimeSpan.FromSeconds( 1 ) );
			}


			Vector2 paddleLocation = _spritePaddle.Location;
			float direction = 0f;
			// Both thumbsticks and the triggers add together into one value. A non-zero reading
			// switches to analogue mode, and digital input overrides it for the current frame.
			float stick = ( currentGamePadState.ThumbSticks.Right.X + currentGamePadState.ThumbSticks.Left.X - currentGamePadState.Triggers.Left + currentGamePadState.Triggers.Right );
			// Paddle speed follows the ball, at 1.5 times its current speed.
			float speed = _spriteBall.Movement.Length() * 1.5f;

			if( stick != 0f )
				_inputMode = InputMode.Analogue;

			if( currentGamePadState.DPad.Left == ButtonState.Pressed
			|| currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed )
			{
				_inputMode = InputMode.Digital;
				direction = -1f;
			}
			else if( currentGamePadState.DPad.Right == ButtonState.Pressed
			|| currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed )
			{
				_inputMode = InputMode.Digital;
				direction = 1f;
			}
			// Look for keyboad override
			else if( currentKeyboardState.IsKeyDown( Keys.Left ) )
			{
				_inputMode = InputMode.Digital;
				direction = -1f;
			}
			else if( currentKeyboardState.IsKeyDown( Keys.Right ) )
			{
				_inputMode = InputMode.Digital;
				direction = 1f;
			}
			else if( _inputMode == InputMode.Analogue )
			{
				// Use this option for alternative paddle movement
				if( _playerOptions.AnalogueMode == GameOptions.AnalogueModes[1] )
				{
					var halfW = PlayableRect.Width / 2;
					var xMid = PlayableRect.X + halfW;
					var halfP = this._spritePaddle.TextureRect.Width / 2;

					// Absolute mode maps a stick value from -1 to 1 across the playable width,
					// with 0 placing the paddle at the centre.
					paddleLocation.X = xMid - halfP + stick * ( halfW - halfP );
				}
				// Use this option for alternative paddle responses
				else if( _playerOptions.AnalogueMode == GameOptions.AnalogueModes[0] )
					direction = stick;
			}

			paddleLocation.X += (float)( speed * direction * delta );
			// Clamping keeps the whole paddle inside PlayableRect, so its X range runs from Left
			// to Right minus the paddle width.
			if( paddleLocation.X < PlayableRect.Left )
			{
				paddleLocation.X = PlayableRect.Left;
			}
			else
				if( paddleLocation.X > PlayableRect.Right - _spritePaddle.TextureRect.Width )
			{
				paddleLocation.X = PlayableRect.Right - _spritePaddle.TextureRect.Width;
			}
			_spritePaddle.Location = paddleLocation;

			base.HandleInput( gameTime, input );
		}


		private void ShowPauseWindow()
		{
			MediaPlayer.Pause();
			this.EnableEffects( false );


			MessageBoxScreen pause = new MessageBoxScreen(
				"Game Paused",
				"Game Paused!\n\n" +
				"Return to Main Menu?" );

			pause.Cancelled += ( s, e ) => { MediaPlayer.Resume(); this.EnableEffects( true ); };
			pause.Accepted += ( s, e ) =>
				{
					MessageBoxScreen quit = new MessageBoxScreen(
						"Are You Sure?",
						"Are you sure you wish to\n" +
						"return to the main menu?" );

					quit.Cancelled += ( s1, e1 ) => { MediaPlayer.Resume(); this.EnableEffects( true ); };
					quit.Accepted += ( s1, e1 ) =>
					{
						// Effects are switched back on before leaving, because the pause window
						// turned them off and the particle systems are shared services.
						this.EnableEffects( true );
						this.SavePlayerScore();
						this.ReturnToMainMenu();
						this.ShowAnyCongratulations( true );
					};

					ScreenManager.AddScreen( quit, ControllingPlayer );
				};

			ScreenManager.AddScreen( pause, ControllingPlayer );

		}

		private void EnableEffects( bool enabled )
		{
			this._explosion.Enabled = this._smoke.Enabled = this._ballParticles.Enabled = enabled;
		}

		/// <summary>
		/// Returns to the main menu screens from gameplay.
		/// </summary>
		private void ReturnToMainMenu()
		{
			// return to main menu
			MainMenuScreen menu = ScreenManager.Game.Services.GetService( typeof( MainMenuScreen ) )
				as MainMenuScreen;

			BackgroundScreen backScreen = ScreenManager.Game.Services.GetService( typeof( BackgroundScreen ) )
				as BackgroundScreen;

			// The background screen is added first so the menu is layered over it.
			ScreenManager.AddScreen( backScreen, null );
			ScreenManager.AddScreen( menu, ControllingPlayer );
			ExitScreen();
		}

		/// <summary>
		/// Loads the high score for the screen.
		/// </summary>
		private void LoadHiScore()
		{
			if( HighscoreComponent.Global == null ) return;

			// A one-element buffer returns only the top entry: first the player's own best, then
			// the world best.
			Highscore[] hs = new Highscore[1];
			HighscoreComponent.Global.GetHighscores( hs, ControllingPlayer.Value );
			if( hs[ 0 ] != null )
				this.HiScore = hs[ 0 ].Score;

			HighscoreComponent.Global.GetHighscores( hs );
			if( hs[ 0 ] != null )
				HiScoreGlobal = hs[ 0 ].Score;
		}

		/// <summary>
		/// Saves hi score data.
		/// </summary>
		private void SavePlayerScore()
		{
			// Scores are never saved in trial mode.
			if( !Guide.IsTrialMode )
				if( HighscoreComponent.Global != null )
					HighscoreComponent.Global.SetNewScore( ControllingPlayer.Value, this.Score, this._playerOptions.AnalogueMode );
		}

		/// <summary>
		/// Updates the state of the screen.
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="otherScreenHasFocus"></param>
		/// <param name="coveredByOtherScreen"></param>
		public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
		{
			if( otherScreenHasFocus ) return;

			// The first Get Ready and stage message wait until the screen has fully transitioned
			// in (TransitionPosition 0).
			if( !_gameInitialized && this.TransitionPosition == 0f )
			{
				this.OnPlayerReady( TimeSpan.FromSeconds( 4 ) );
				if( this._stageChanged ) this.OnStageChanged();
				_gameInitialized = true;
			}

			// This runs on every update while the trial has ended, not just once, for as long as
			// the screen keeps updating.
			if( this.TrialEnded )
			{
				this.ReturnToMainMenu();
				this.ShowTrialOver();
				this.ShowAnyCongratulations( false );
			}
			double elapsed = gameTime.ElapsedGameTime.TotalSeconds;

			if( _spriteBall.Active )
			{
				if( _spriteBall.Update( elapsed ) )
				{
					CheckForBallBrickCollision( elapsed );
					CheckForBallPaddleCollision( elapsed );
				}
				else
				{
					_spriteBall.Active = false;
					WaitForLastComponent( this.ProcessOutOfBounds );
				}

				// Check for end of level by discovering no more unbroken bricks
				if( !ScreenHasBricks() )
				{
					_spriteBall.Active = false;
					WaitForLastComponent( this.StartNewLevel );
				}

				this._ballParticles.AddParticles( new Vector2( this._spriteBall.Location.X + BallRect.Width / 2, this._spriteBall.Location.Y + BallRect.Height / 2 ) );
			}

			// c-- after RemoveAt keeps the index on the item that slid into the removed slot, so
			// no popup is skipped.
			for( int c = 0; c < this._components.Count; c++ )
			{
				this._components[ c ].Update( gameTime );
				if( !this._components[ c ].Enabled )
				{
					this._components[ c ].Dispose();
					this._components.RemoveAt( c-- );
				}
			}

			base.Update( gameTime, otherScreenHasFocus, coveredByOtherScreen );
		}

		/// <summary>
		/// Evaluates a list of components to find if there are any that are active and
		/// runs a specified event when all components are dead.
		/// </summary>
		/// <param name="eventHandler">The event to run when all components are dead.</param>
		private void WaitForLastComponent( EventHandler<EventArgs> eventHandler )
		{
			// When no popups are left, the handler runs at once; otherwise it is attached to the
			// popup with the lowest Amount and runs when that popup's Enabled changes.
			if( this._components.Count == 0 )
			{
				eventHandler.Invoke( null, null );
				return;
			}
			IOrderedEnumerable<GameplayPopup> componentsByAmount = this._components.OrderBy( c => c.Amount );
			componentsByAmount.FirstOrDefault().EnabledChanged += eventHandler;
		}


		/// <summary>
		/// Processes destruction of ball and the loss of a life
		/// </summary>
		private void ProcessOutOfBounds( object sender, EventArgs args )
		{
			AudioComponent.SoundBank.PlayCue( "LoseLife" );

			// if no lives left game over!
			if( --this.Lives <= 0 )
			{
				this.SavePlayerScore();
				if( this.Continues <= 0 )
				{
					MessageBoxScreen loser = new MessageBoxScreen(
						"Game Over",
						"Game Over!\n\n" +
						"Start over again?" );
					loser.Accepted += ( s, e ) => this.InitializeGame();
					loser.Cancelled += ( s, e ) => this.ReturnToMainMenu();
					ScreenManager.AddScreen( loser, ControllingPlayer );
					this.ShowAnyCongratulations( true );
				}
				else
				{
					MessageBoxScreen loser = new MessageBoxScreen(
						"Game Over - Continue?",
						string.Format(
							"Game Over!\n\n" +
							"Continue? ({0} left)", this._continues ) );
					// Spending a continue resets lives, score and ball speed but keeps the current
					// level.
					loser.Accepted += ( s, e ) => { this.Continues--; this.ContinueGame(); };
					loser.Cancelled += ( s, e ) => this.ReturnToMainMenu();
					ScreenManager.AddScreen( loser, ControllingPlayer );
					this.ShowAnyCongratulations( true );
				}
			}
			else
			{
				this.ResetBallSpeed();
				this.InitializePaddle();
				this.OnPlayerReady( TimeSpan.FromSeconds( 1 ) );
			}
		}


		/// <summary>
		/// Show trial has come to an end message.
		/// </summary>
		private void ShowTrialOver()
		{
			NagScreen nag = new NagScreen();
			nag.IsPopup = false;
			nag.Title = "Trial Over";
			nag.AcceptText = "Unlock game...";
			nag.Accepted += nag.UnlockGame;
			ScreenManager.AddScreen( nag, ControllingPlayer );
		}

		/// <summary>
		/// Shows global/personal best achievement if applicable.
		/// </summary>
		private void ShowAnyCongratulations( bool promptToUnlock )
		{
			if( HighscoreComponent.Global == null ) return;

			string message = string.Format( "Congratulations, {0}!\n\nScore: {1}\n\n", this.GamerName, this._scoreString );

			bool showMessageBox = false;
			int pos = -1;
			Highscore[] hs = new Highscore[ 10 ];
			int count = 0;

			count = HighscoreComponent.Global.GetHighscores( hs );
			for( int c = 0; c < count; c++ )
			{
				if( hs[ c ].Score <= Score )
				{
					pos = c;
					break;
				}
			}
			// If couldn't get spot then might be bottom of the list or empty!
			if( pos == -1 )
				if( count < 10 )
					pos = count;

			// New personal best?
			if( pos > -1 )
			{
				if( Guide.IsTrialMode ) message += "You know what? It's a shame you've\nnot unlocked this game yet because...\n\n";

				if( pos == 0 ) message += "You just got the\nBEST SCORE IN THE WORLD!\n\n";
				else if( pos < 10 ) message += string.Format( "You placed in position {0}\nin the world rankings.\n\n", pos + 1 );
				showMessageBox = true;
			}

			// Only check for personal best if being played by signed in player
			if( !Guide.IsTrialMode )
			{
				pos = -1;
				count = HighscoreComponent.Global.GetHighscores( hs, this.ControllingPlayer.Value );
				for( int c = 0; c < count; c++ )
				{
					if( hs[ c ].Score <= Score )
					{
						pos = c;
						break;
					}
				}
				// If couldn't get spot then might be bottom of the list or empty!
				if( pos == -1 )
					if( count < 10 )
						pos = count;

				// New personal best?
				if( pos > -1 )
				{
					if( pos == 0 ) message += "You just got your\nPERSONAL BEST score!\n\n";
					else if( pos < 10 ) message += string.Format( "You placed in position {0}\nin your personal best.\n\n", pos + 1 );
					showMessageBox = true;
				}
			}

			if( showMessageBox )
			{
				MessageBoxScreen win = new MessageBoxScreen(
					"Congratulations!!",
					message );
				win.IsPopup = false;
				if( promptToUnlock && Guide.IsTrialMode )
				{
					win.AcceptText = "Unlock Game...";
					win.Accepted += ( s, e ) =>
						{
							NagScreen nag = new NagScreen();
							nag.AcceptText = "Continue...";
							nag.Accepted += nag.UnlockGame;
							ScreenManager.AddScreen( nag, ControllingPlayer );
						};
				}
				ScreenManager.AddScreen( win, ControllingPlayer );
				AudioComponent.SoundBank.PlayCue( "Congrats" );
			}
		}

		/// <summary>
		/// Reset ball speed to match level.
		/// </summary>
		private void ResetBallSpeed()
		{
			_spriteBall.SetMovement( 0f, -INITIAL_BALL_VELOCITY );
		}

		/// <summary>
		/// Interrogates bricks collection to find if screen object have any unbroken bricks.
		/// </summary>
		private bool ScreenHasBricks()
		{
			bool active = false;
			foreach( BrickSprite sprite in _bricks )
			{
				if( sprite.Brick.BrickType != BrickType.Metal )
					active |= sprite.Active;
				if( active ) break;
			}
			return active;
		}

		/// <summary>
		/// Checks for collision between ball and paddle + adjusts ball position.
		/// </summary>
		private void CheckForBallPaddleCollision( double elapsed )
		{
			float xCenter = _spriteBall.Location.X + _spriteBall.TextureRect.Width / 2;

			// Only hit paddles on downward bounces! Else the ball might get stuck inside the paddle
			bool hit = _spriteBall.Movement.Y > 0 &&
						PixelPerfectHelper.DetectCollision( _spriteBall, _spritePaddle );

			if( hit )
			{
				// English: the offset from the paddle centre, times the current vertical speed,
				// sets the new horizontal speed. Example: 20 px right of centre at Y = 300 gives x
				// = 20 * 0.023 * 300 = 138.
				float xPad = _spritePaddle.Location.X + _spritePaddle.TextureRect.Width / 2;
				// English will override any bounce off brick
				float x = ( xCenter - xPad ) * PAD_ENGLISH * _spriteBall.Movement.Y;
				// The ball speeds up by 10% on each paddle hit, and Math.Max on negatives caps the
				// upward speed at _currentMaxBallVelocity. Example: 400 becomes -440, then is
				// clamped to -435 in stage 2.
				float y = Math.Max( -PAD_SPEEDUP * _spriteBall.Movement.Y, -_currentMaxBallVelocity );
				_spriteBall.SetMovement( x, y );

				AudioComponent.SoundBank.PlayCue( "PaddleHit" );
				this.VibrationManager.SetVibration( 0f, 0.5f, TimeSpan.FromSeconds( 0.2 ) );
				this.Score++;
				this._numBricksHit = 0;
			}
		}

		/// <summary>
		/// Retrieves brick located at specified point in game world.
		/// </summary>
		private Brick FindBrickAtPosition( int x, int y )
		{
			return this._bricks
				.Where( b => b.Brick.X == x && b.Brick.Y == y )
				.Select( b => b.Brick )
				.FirstOrDefault();
		}

		/// <summary>
		/// Checks for collision between ball and any visible/active brick + adjusts ball position.
		/// </summary>
		private void CheckForBallBrickCollision( double elapsed )
		{
			bool hit = false;
			bool hitMetal = false;
			bool hitExplosion = false;

			Vector2 ballCenter = Vector2.Zero;
			ballCenter.X = _spriteBall.Location.X + _spriteBall.TextureRect.Width / 2;
			ballCenter.Y = _spriteBall.Location.Y + _spriteBall.TextureRect.Height / 2;

			float x = _spriteBall.Movement.X;
			float y = _spriteBall.Movement.Y;
			float lx = _spriteBall.Location.X;
			float ly = _spriteBall.Location.Y;

			// define rectangles - will use these over and over
			Rectangle brickRect = new Rectangle(
				0, 0,
				this._levelData.BrickWidth,
				this._levelData.BrickHeight
				);
			Rectangle ballDest = new Rectangle(
				(int)_spriteBall.Location.X,
				(int)_spriteBall.Location.Y,
				_spriteBall.TextureRect.Width,
				_spriteBall.TextureRect.Height
				);

			foreach( BrickSprite sprite in _bricks )
			{
				// The brick rectangle is reused across the loop with only its position changed,
				// avoiding a new allocation per brick.
				brickRect.X = (int)sprite.Location.X;
				brickRect.Y = (int)sprite.Location.Y;

				bool intersects = false;
				if( sprite.Active )
				{
					ballDest.Intersects( ref brickRect, out intersects );
				}

				if( intersects )
				{
					/**
					 * To simplify collision detection, the ball bounces
					 * will be evaluated as if they were off of basic
					 * Top, Left, Bottom, Right surfaces of the brick.
					 * 
					 * This will also match the typical expectation of
					 * how the ball should travel when striking a surface
					 * as well.
					 * 
					 * So, for now, the following conditions are checked
					 * in order to settle for the brick surface that was
					 * hit and calculate the results of the ball if it
					 * perfectly bounced off of that surface:
					 * 1. If the player hits the edge of a surface at an
					 *     object
					 * 2. If the player strikes the top of a brick and
					 *    an object is there.
					 * 3. If the player strikes the bottom of a brick
					 *    and an object is there.
					 * 4. If the player strikes the left edge of a horizontal
					 *    row
					 * 5. If the player strikes the right edge of a
					 *    horizontal row
					 */
					float ballWidth = _spriteBall.TextureRect.Width;
					float ballHeight = _spriteBall.TextureRect.Height;
					float right, left, top, bottom, width;
					left = sprite.Location.X;
					top = sprite.Location.Y;
					bottom = top + this._levelData.BrickHeight;
					width = this._levelData.BrickWidth;
					right = left + width;

					// Evaluate adjacent sprites
					Brick above = FindBrickAtPosition( sprite.Brick.X, sprite.Brick.Y - this._levelData.BrickHeight );
					Brick below = FindBrickAtPosition( sprite.Brick.X, sprite.Brick.Y + this._levelData.BrickHeight );
					Brick left1 = FindBrickAtPosition( sprite.Brick.X - this._levelData.BrickWidth, sprite.Brick.Y );
					Brick right1 = FindBrickAtPosition( sprite.Brick.X + this._levelData.BrickWidth, sprite.Brick.Y );

					Direction dir = Direction.None;
					// First pass: a ball centre outside the brick's left or right edge with that
					// side open is a clean side hit; top and bottom are judged against the brick's
					// vertical centre.
					if( !( left1 != null && left1.Active ) && ballCenter.X < left ) dir = Direction.Left; // side left
					else if( !( right1 != null && right1.Active ) && ballCenter.X > right ) dir = Direction.Right; // side right
					else if( !( above != null && above.Active ) && ballCenter.Y < brickRect.Center.Y ) dir = Direction.Up; // top
					else if( !( below != null && below.Active ) && ballCenter.Y > brickRect.Center.Y ) dir = Direction.Down; // bottom
					else
					{
						// Fallback when the ball centre is inside the brick's span: each open side
						// is tested against the brick centre in turn, and a later match overwrites
						// an earlier one, so Down wins over Up, Up over Right, Right over Left.
						Direction allowed = Direction.None;
						if( left1 == null || !left1.Active ) allowed |= Direction.Left;
						if( right1 == null || !right1.Active ) allowed |= Direction.Right;
						if( above == null || !above.Active ) allowed |= Direction.Up;
						if( below == null || !below.Active ) allowed |= Direction.Down;

						if( ( allowed & Direction.Left ) > 0 && ballCenter.X < brickRect.Center.X ) dir = Direction.Left; // side left
						if( ( allowed & Direction.Right ) > 0 && ballCenter.X > brickRect.Center.X ) dir = Direction.Right; // side right
						if( ( allowed & Direction.Up ) > 0 && ballCenter.Y < brickRect.Center.Y ) dir = Direction.Up; // top
						if( ( allowed & Direction.Down ) > 0 && ballCenter.Y > brickRect.Center.Y ) dir = Direction.Down; // bottom
					}

					// A side bounce forces horizontal speed to at least half the ball width, so a
					// ball moving almost straight up or down still leaves the side. The ball is
					// also moved flush to the struck face so the same brick is not hit again next
					// frame.
					switch( dir )
					{
						case Direction.Left:
							x = -Math.Max( Math.Abs( x ), ballWidth / 2 );
							lx = left - ballWidth;
							break;
						case Direction.Right:
							x = Math.Max( Math.Abs( x ), ballWidth / 2 );
							lx = right;
							break;
						case Direction.Up:
							y = -Math.Abs( y );
							ly = top - ballHeight;
							break;
						case Direction.Down:
							y = Math.Abs( y );
							ly = bottom;
							break;
					}

					// Direction.None leaves the ball untouched and does not register a hit, which
					// happens when every neighbouring side is blocked.
					if( dir != Direction.None )
					{
						_spriteBall.SetMovement( x, y );
						_spriteBall.SetLocation( lx, ly );

						sprite.Brick.RegisterHit();

						if( sprite.Brick.BrickType == BrickType.Metal )
						{
							hitMetal = true;
						}
						else
						{
							Vector2 center = new Vector2( brickRect.Center.X, brickRect.Center.Y );
							Vector2 popEnd = new Vector2(
								ProfilePosition.Left + _spritePaddle.TextureRect.Width / 2,
								ProfilePosition.Bottom - 20 );

							// Active is read after RegisterHit, so an inactive brick here means
							// this hit broke it; a still-active brick only took damage and plays
							// the ordinary hit sound.
							if( !sprite.Active )
							{
								hitExplosion = true;
								_explosion.AddParticles( center );
								_smoke.AddParticles( center );

								if( sprite.Brick.BrickType == BrickType.Extra )
								{
									ExtraLifeGameplayPopup extraLife = new ExtraLifeGameplayPopup( ScreenManager, center, popEnd );
									extraLife.Initialize();
									// The extra life is granted only when the popup's Enabled
									// state changes, meaning at the end of its flight rather than
									// at the moment the brick breaks.
									extraLife.EnabledChanged += ( s, e ) => Lives++;
									_components.Add( extraLife );
									AudioComponent.SoundBank.PlayCue( "Bonus" );
								}
							}
							else
								hit = true;

							// calc bonus score
							this.Score += ( this._numBricksHit + 5 );
							if( _numBricksHit > 0 )
							{
								BonusGameplayPopup bonus = new BonusGameplayPopup(
									ScreenManager,
									"+ " + _numBricksHit, center, popEnd
								);
								bonus.Initialize();
								_components.Add( bonus );
							}
							_numBricksHit++;
						}
					}
				}
			}

			// Sounds are played once after the loop, so breaking several bricks in one frame plays
			// each cue only once.
			if( hit ) AudioComponent.SoundBank.PlayCue( "BrickHit" );
			if( hitExplosion ) AudioComponent.SoundBank.PlayCue( "BrickExplode" );
			if( hitMetal ) AudioComponent.SoundBank.PlayCue( "MetalBrickHit" );
		}


		/// <summary>
		/// Draws the gameplay screen.
		/// </summary>
		public override void Draw( GameTime gameTime )
		{
			SpriteBatch sb = this.ScreenManager.SpriteBatch;
			sb.Begin();

			DrawBackground( sb );
			DrawBricks( sb );
			DrawPaddle( sb );
			DrawBall( sb );
			DrawProfile( sb, this._gamer );
			DrawHud( sb, HudRect.Left, HudRect.Top, Color.White );

			foreach( DrawableGameComponent comp in this._components ) comp.Draw( gameTime );

			sb.End();

			base.Draw( gameTime );
		}

		/// <summary>
		/// Create and cache background texture for better performance.
		/// </summary>
		private void CreateBackTex()
		{
			GraphicsDevice device = this.ScreenManager.GraphicsDevice;
			// The render target is created at the display mode format and full background size;
			// the target itself keeps the drawn result as _backTex.
			RenderTarget2D backScreen = new RenderTarget2D( device, BackgroundRect.Width, BackgroundRect.Height, false, device.DisplayMode.Format, DepthFormat.None );
			device.SetRenderTarget( backScreen );

			SpriteBatch sb = this.ScreenManager.SpriteBatch;
			sb.Begin();
			DrawBackground( sb );
			sb.End();

			device.SetRenderTarget( null );
			this._backTex = backScreen;       // texture to use in sprite batch
		}

		/// <summary>
		/// Generic draw sprite from static textre.
		/// </summary>
		private void DrawSprite( SpriteBatch sb, IPixelPerfectSprite sprite )
		{
			if( sprite.Active )
				sb.Draw(
					sprite.TextureData,
					sprite.Location,
					sprite.TextureRect,
					sprite.Tint
				);

		}

		/// <summary>
		/// Show player info
		/// </summary>
		private void DrawProfile( SpriteBatch sb, SignedInGamer gamer )
		{
			string text = this.GamerName + "\n" + this._scoreString;

			int y;

			// draw profile
			y = ProfilePosition.Top;
			if( GamerPic != null )
			{
				sb.Draw( GamerPic, new Vector2( ProfilePosition.Left, y ), Color.White );
				y += GamerPic.Height + 10;
			}
			else
				y += 74;

			TextManager.DrawShadowText( sb, FontNormal, text, new Vector2( ProfilePosition.Left, y ), _playerInfoColor, Color.Black, 2f );
			y += FontNormal.LineSpacing * 2;

			sb.Draw(
				_spritePaddle.TextureData,
				new Vector2( ProfilePosition.Left, y ),
				_spritePaddle.TextureRect,
				Color.White
				);
			TextManager.DrawShadowText(
				sb,
				FontNormal,
				" X " + _livesString,
				new Vector2( ProfilePosition.Left + _spritePaddle.TextureRect.Width, y ),
				Color.White, Color.Black, 2f
				);
		}

		/// <summary>
		/// Draw HUD information
		/// </summary>
		private void DrawHud( SpriteBatch sb, int x, int y, Color tint )
		{
			int yy = y;
			string[] col1 = { "Stage:", "Wave:" };
			string[] col2 = { _stageString, _waveString };

			TextManager.DrawColumns( sb, FontNormal, new Vector2( HudRect.X, yy ), Color.White, ColumnOption.Down, new Vector2( 0, 10 ), col1, col2 );

			// POINTS_BONUS (100) is used here only as the vertical gap under the stage and wave
			// columns.
			yy += POINTS_BONUS;
			TextManager.DrawShadowText( sb, FontNormal, "High Scores:", new Vector2( x, yy ), tint, Color.Black, 2f );
			yy += FontNormal.LineSpacing * 2;

			string[] col3 = { "Local:", "World:" };
			string[] col4 = { _hiScoreString, _hiScoreGlobalString };

			TextManager.DrawColumns( sb, FontNormal, new Vector2( x, yy ), tint, ColumnOption.Down, new Vector2( 0, 10 ), col3, col4 );
		}

		/// <summary>
		/// Draw ball using sprite batch
		/// </summary>
		private void DrawBall( SpriteBatch sb )
		{
			DrawSprite( sb, _spriteBall );
		}

		/// <summary>
		/// Draw paddle using sprite batch
		/// </summary>
		private void DrawPaddle( SpriteBatch sb )
		{
			DrawSprite( sb, _spritePaddle );
		}

		/// <summary>
		/// Draw bricks using sprite batch because of rotation
		/// </summary>
		private void DrawBricks( SpriteBatch sb )
		{
			Rectangle brickRect = new Rectangle(
				0, 0,
				this._levelData.BrickWidth,
				this._levelData.BrickHeight );

			foreach( BrickSprite sprite in _bricks )
			{
				if( sprite.Active )
				{
					brickRect.X = (int)sprite.Location.X;
					brickRect.Y = (int)sprite.Location.Y;

					sb.Draw( sprite.TextureData, brickRect, sprite.TextureRect, sprite.Tint );
				}
			}
		}

		/// <summary>
		/// Draw background
		/// </summary>
		private void DrawBackground( SpriteBatch sb )
		{
			sb.Draw( GameTexture, BackgroundRect, BackgroundRect, Color.White );
		}
		/// <summary>
		/// Background rectangle in master texture
		/// </summary>
		public static readonly Rectangle BackgroundRect = new Rectangle( GameProperties.SCREEN_LEFT, GameProperties.SCREEN_TOP, GameProperties.SCREEN_WIDTH, GameProperties.SCREEN_HEIGHT );
		/// <summary>
		/// Ball, paddle and bricks are all contained within this boundary
		/// </summary>
		public static readonly Rectangle PlayableRect = new Rectangle( GameProperties.GAME_LEFT, GameProperties.GAME_TOP, GameProperties.GAME_WIDTH, GameProperties.GAME_HEIGHT );
		/// <summary>
		/// Where text that tracks levels and scores are shown
		/// </summary>
		public static readonly Rectangle HudRect = new Rectangle( 934, 294, 266, 368 );
		/// <summary>
		/// Where profile pic and player info is displayed
		/// </summary>
		public static readonly Rectangle ProfilePosition = new Rectangle( 970, 84, 258, 146 );
		/// <summary>
		/// Paddle rectangle in master texture
		/// </summary>
		public static readonly Rectangle PaddleRect = new Rectangle( 0, 724, 98, 22 );
		/// <summary>
		/// Ball rectangle in master texture
		/// </summary>
		public static readonly Rectangle BallRect = new Rectangle( 0, 754, 20, 20 );
		/// <summary>
		/// Normal DL brick rectangle in master texture (needs refactoring)
		/// </summary>
		public static readonly Rectangle BrickRect = new Rectangle( 0, 787, 80, 20 );
		/// <summary>
		/// Metallic brick rectangle in master texture
		/// </summary>
		public static readonly Rectangle MetalBrickRect = new Rectangle( BrickRect.Right + 2, BrickRect.Top, 80, 20 );
		/// <summary>
		/// Extra life brick rectangle in master texture
		/// </summary>
		public static readonly Rectangle ExtraBrickRect = new Rectangle( MetalBrickRect.Right + 2, BrickRect.Top, 80, 20 );
		/// <summary>
		/// Bonus brick rectangle in master texture
		/// </summary>
		public static readonly Rectangle BonusBrickRect = new Rectangle( ExtraBrickRect.Right + 2, BrickRect.Top, 80, 20 );
		/// <summary>
		/// Brick opaque data for per pixel collision detection
		/// </summary>
		public static bool[ , ] BrickOpaqueData = null;
		/// <summary>
		/// Metallic brick opaque data for per pixel collision detection
		/// </summary>
		public static bool[ , ] MetalBrickOpaqueData = null;
		/// <summary>
		/// Bonus brick opaque data for per pixel collision detection
		/// </summary>
		public static bool[ , ] BonusBrickOpaqueData = null;
		/// <summary>
		/// Paddle opaque data for per pixel collision detection
		/// </summary>
		public static bool[ , ] PaddleOpaqueData = null;
		/// <summary>
		/// Ball opaque data for per pixel collision detection
		/// </summary>
		public static bool[ , ] BallOpaqueData = null;
	}
}
