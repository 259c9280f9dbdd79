using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using LudumDare41.Entities;
using LudumDare41.UI;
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
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static Thread thread;
        private static SpriteBatch spriteBatch;
        private static RenderTarget2D screen;
        private static KeyboardState keys;

        public static Game1 Game { get; private set; }

        /// <summary>
        /// While false, each frame starts with the wave countdown at its start, so no wave comes
        /// and the only enemies are those that a test spawns.
        /// </summary>
        public static bool Waves { get; set; }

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
            if (!Waves)
                typeof(EnemyManager).GetField("waveStartTimer", Hidden).SetValue(EnemyManager.Instance, 0f);
            typeof(Input).GetField("_lastKeyboardState", Hidden).SetValue(null, keys);
            keys = new KeyboardState(held);
            typeof(Input).GetField("_keyboardState", Hidden).SetValue(null, keys);
            GameManager.Instance.Update(deltaTime);
            DrawFrame();
        }

        /// <summary>
        /// Frames of an eighth of a second, with these keys held, until seconds have passed.
        /// </summary>
        public static void Wait(float seconds, params Keys[] held)
        {
            for (; seconds > 0.0001f; seconds -= 0.125f)
                Frame(Math.Min(0.125f, seconds), held);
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
        /// Starts each test from a new game: Z, then what Z leaves as it was set back to its start
        /// (seeds, selections, menus, turret level, produce and floating texts), with no waves.
        /// </summary>
        public static void Restart()
        {
            Waves = false;
            Press(Keys.Z);
            var player = Player.Instance;
            player.CornSeeds = player.WheatSeeds = player.StrawberrySeeds = 5;
            player.SelectedSeed = 1;
            typeof(Turret).GetProperty(nameof(Turret.TurretLevel)).SetValue(null, 1);
            var ui = UIManager.Instance;
            ui.SeedSelectMenu.IsActive = false;
            ui.BetweenWaveStore.ShowStore = false;
            typeof(StoreDisplay).GetField("selectedItem", Hidden).SetValue(ui.BetweenWaveStore, 0);
            FloatingTexts().Clear();
            Map.Instance.ItemsOnMap.Clear();
        }

        /// <summary>
        /// The floating texts on screen, UIManager's own list.
        /// </summary>
        public static List<ScrollingText> FloatingTexts()
        {
            return (List<ScrollingText>)typeof(UIManager).GetProperty("ScrollingText", Hidden).GetValue(UIManager.Instance);
        }

        public static bool HasFloatingText(string text)
        {
            return FloatingTexts().Any(t => t.Text == text);
        }

        /// <summary>
        /// Spawns an enemy as a wave does (0 gremlin, 1 ant), then moves it to position.
        /// </summary>
        public static Enemy Spawn(int type, Vector2 position)
        {
            EnemyManager.Instance.SpawnNewEnemy(type);
            var enemy = EnemyManager.Instance.AllEnemies.Last();
            enemy.Position = position;
            return enemy;
        }

        /// <summary>
        /// The tile under the farmer's centre, the one that he digs, plants and builds on.
        /// </summary>
        public static Tile TileUnderFarmer()
        {
            return Map.Instance.GetTileAtLocation(Player.Instance.Bounds.Center);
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

        public static Color Pixel(Color[] pixels, int x, int y)
        {
            return pixels[y * Game.ResolutionX + x];
        }

        /// <summary>
        /// Whether any pixel inside the area has exactly this colour.
        /// </summary>
        public static bool Shows(Color[] pixels, Rectangle area, Color colour)
        {
            for (var y = area.Top; y < area.Bottom; y++)
                for (var x = area.Left; x < area.Right; x++)
                    if (Pixel(pixels, x, y) == colour)
                        return true;
            return false;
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
