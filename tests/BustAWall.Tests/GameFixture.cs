using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BustAWall.Tests
{
    /// <summary>
    /// One real <see cref="Game1"/> for all tests, owned by its own thread (the one its graphics
    /// context belongs to). Tests run work there and step the screen manager with input put into
    /// its <see cref="InputState"/>.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private TimeSpan _total;

        public Game1 Game { get; private set; }

        public ScreenManager Screens { get; private set; }

        /// <summary>
        /// Where the storage device stand-in keeps its containers.
        /// </summary>
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "bustawall-tests-" + Guid.NewGuid().ToString("N"));

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            _thread = new Thread(() =>
            {
                foreach (Action action in _work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            _thread.Start();
            Run(() =>
            {
                Game = new Game1();
                Game.RunOneFrame();
                Screens = Game.Components.OfType<ScreenManager>().Single();
                Screens.ReadInput = false;
            });
        }

        /// <summary>
        /// Runs work on the game's thread and waits for it.
        /// </summary>
        public T Run<T>(Func<T> work)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { result = work(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public void Run(Action work) => Run(() => { work(); return 0; });

        /// <summary>
        /// One frame of the screen manager, updated and drawn, with these keys held (a key held
        /// in this frame and not in the last is a new press) and this pad state for player one.
        /// </summary>
        public void Step(double seconds = 0.02, GamePadState pad = default(GamePadState), params Keys[] keys)
        {
            Run(() =>
            {
                InputState input = Screens.Input;
                for (int i = 0; i < 4; i++)
                {
                    input.LastKeyboardStates[i] = input.CurrentKeyboardStates[i];
                    input.CurrentKeyboardStates[i] = new KeyboardState(keys);
                    input.LastGamePadStates[i] = input.CurrentGamePadStates[i];
                }
                input.CurrentGamePadStates[0] = pad;
                TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
                _total += elapsed;
                GameTime time = new GameTime(_total, elapsed);
                Screens.Update(time);
                Screens.Draw(time);
            });
        }

        /// <summary>
        /// Presses a key for one frame, then lets it go.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Step(0.02, default(GamePadState), keys);
            Step();
        }

        /// <summary>
        /// Steps the screens for this long, in frames of 0.1 s, so transitions can finish.
        /// </summary>
        public void Settle(double seconds = 1.5)
        {
            for (double t = 0; t < seconds; t += 0.1)
            {
                Step(0.1);
            }
        }

        /// <summary>
        /// Selects the menu entry with this text and lets the screens settle.
        /// </summary>
        public void Choose(MenuScreen menu, string text)
        {
            int index = menu.MenuEntries.FindIndex(e => e.Text == text);
            Assert.True(index >= 0, text);
            Run(() => menu.SelectedEntry = index);
            Press(Keys.Enter);
            Settle();
        }

        /// <summary>
        /// The topmost screen.
        /// </summary>
        public GameScreen Top => Run(() => Screens.GetScreens().Last());

        public T Find<T>() where T : GameScreen => Run(() => Screens.GetScreens().OfType<T>().LastOrDefault());

        /// <summary>
        /// Empties the screen stack and puts these screens on it for player one.
        /// </summary>
        public void Show(params GameScreen[] screens)
        {
            Run(() =>
            {
                foreach (GameScreen screen in Screens.GetScreens())
                {
                    Screens.RemoveScreen(screen);
                }
                foreach (GameScreen screen in screens)
                {
                    Screens.AddScreen(screen, PlayerIndex.One);
                }
            });
            Step();
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            _work.CompleteAdding();
            _thread.Join();
            if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
