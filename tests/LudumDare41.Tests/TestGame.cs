using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("LudumDare41.Tests.StartFirst", "LudumDare41.Tests")]

namespace LudumDare41.Tests
{
    /// <summary>
    /// The one Game1 of the test run, on a thread of its own, since its graphics device belongs
    /// to the thread that made it. Frames run as the game runs them: keys into Input's states,
    /// GameManager's Update, then its Draw.
    /// </summary>
    public static class TestGame
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static SpriteBatch spriteBatch;
        private static RenderTarget2D screen;
        private static KeyboardState keys;
        private static Thread thread;

        public static Game1 Game { get; private set; }

        /// <summary>
        /// Runs the action on the game's thread and rethrows what it throws.
        /// </summary>
        public static void Run(Action action)
        {
            lock (work)
            {
                if (thread == null)
                {
                    thread = new Thread(() => { foreach (var next in work.GetConsumingEnumerable()) next(); }) { IsBackground = true };
                    thread.Start();
                    work.Add(Start);
                }
            }

            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        private static void Start()
        {
            // The atlas data files are looked up from the working directory.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Game = new Game1();
            Game.RunOneFrame();
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            screen = new RenderTarget2D(Game.GraphicsDevice, Game.ResolutionX, Game.ResolutionY);
        }

        /// <summary>
        /// One frame of deltaTime seconds with these keys held; keys not held in the frame before
        /// count as pressed in this one.
        /// </summary>
        public static void Frame(float deltaTime, params Keys[] held)
        {
            SetField("_lastKeyboardState", keys);
            keys = new KeyboardState(held);
            SetField("_keyboardState", keys);
            GameManager.Instance.Update(deltaTime);
            DrawFrame();
        }

        /// <summary>
        /// Frames of at most a tenth of a second, with no keys held, until seconds have passed.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (; seconds > 0.0001f; seconds -= 0.1f)
                Frame(Math.Min(0.1f, seconds));
        }

        /// <summary>
        /// Presses and releases one key.
        /// </summary>
        public static void Press(Keys key)
        {
            Frame(0.01f, key);
            Frame(0.01f);
        }

        /// <summary>
        /// Starts each test from a new game: Z, with the farmer's seeds and selection as at start.
        /// </summary>
        public static void Restart()
        {
            Press(Keys.Z);
            var player = Player.Instance;
            player.CornSeeds = player.WheatSeeds = player.StrawberrySeeds = 5;
            player.SelectedSeed = 1;
        }

        /// <summary>
        /// Draws the game and returns the screen's pixels.
        /// </summary>
        public static Color[] Screen()
        {
            DrawFrame();
            var pixels = new Color[screen.Width * screen.Height];
            screen.GetData(pixels);
            return pixels;
        }

        public static Color Pixel(Color[] pixels, Point at)
        {
            return pixels[at.Y * Game.ResolutionX + at.X];
        }

        /// <summary>
        /// Draws the game as Game1.Draw does, into a texture of the window's size.
        /// </summary>
        private static void DrawFrame()
        {
            var device = Game.GraphicsDevice;
            device.SetRenderTarget(screen);
            device.Clear(Color.CornflowerBlue);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);
            GameManager.Instance.Draw(spriteBatch);
            spriteBatch.End();
            device.SetRenderTarget(null);
        }

        private static void SetField(string name, KeyboardState state)
        {
            typeof(Input).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, state);
        }
    }

    /// <summary>
    /// Runs the start test's collection before the others, while the game is as it started.
    /// </summary>
    public class StartFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.EndsWith(nameof(StartTests)) ? 0 : 1);
        }
    }
}
