/*
 * These xUnit tests start Game1 in a real window and check its private fields, read by reflection,
 * after one or more frames. They drive input by sending X events with xdotool, set the tilt
 * through the ACCELEROMETER variable and answer the name dialog by replacing console input.
 * Parallel runs are off because the tests share the console, the environment, the X pointer and
 * keyboard, and the settings store. A test calls RunOneFrame for single frames, or Run for a
 * scripted sequence that ends on its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeminarPraha_1_vzor.Tests
{
    // Game1 as Program runs it, with each Update given the test's own elapsed time and, with Run, a script of
    // actions taken one a frame before the game's Update; the game exits once the script is done. Games are
    // kept, neither disposed nor finalized: SDL quit and started again in one process crashes Mesa's GLX.
    class TestGame : Game1
    {
        static List<TestGame> kept = new List<TestGame>();
        /// <summary>
        /// Given in milliseconds, it is 0 unless a test sets it, so by default a frame moves
        /// nothing over time; IsFixedTimeStep is turned off so every Update gets exactly this
        /// value.
        /// </summary>
        public float Elapsed;
        public List<Action> Script = new List<Action>();
        /// <summary>
        /// Counts every Update, including the one that calls Exit, so a script of N actions ends on
        /// frame N.
        /// </summary>
        public int Frame;

        public TestGame(string input = "")
        {
            // The Guide stub reads the name from standard input; an empty string gives end of
            // input at once.
            Console.SetIn(new StringReader(input));
            IsFixedTimeStep = false;
            kept.Add(this);
        }

        /// <summary>
        /// Looks up a non-public instance field declared on Game1; a misspelt name gives a null
        /// FieldInfo and a NullReferenceException.
        /// </summary>
        public T Get<T>(string name)
        {
            return (T)typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        protected override void Update(GameTime gameTime)
        {
            // The action for this frame runs before base.Update of the same frame; with an empty
            // script Exit is never called, which is what RunOneFrame relies on.
            if (Frame < Script.Count)
                Script[Frame]();
            else if (Script.Count > 0)
                Exit();
            Frame++;
            // Total time is kept and only the elapsed time is replaced by Elapsed.
            base.Update(new GameTime(gameTime.TotalGameTime, TimeSpan.FromMilliseconds(Elapsed)));
        }
    }

    public class GameTests
    {
        /// <summary>
        /// A module initializer runs before any test code in this assembly, so no game or store is
        /// created before the variable is set.
        /// </summary>
        [ModuleInitializer]
        internal static void KeepStoreAway()
        {
            // The settings store lies under XDG_DATA_HOME: keep the user's own out of the tests.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
        }

        /// <summary>
        /// It waits for xdotool to exit, so the event has been sent before the script action
        /// returns; it needs xdotool and an X display.
        /// </summary>
        static void Xdo(string args)
        {
            Process.Start("xdotool", args).WaitForExit();
        }

        [Fact]
        public void GameStartsWithEveryAssetLoaded()
        {
            TestGame game = new TestGame();
            game.RunOneFrame();
            Assert.NotNull(game.Get<Texture2D>("background"));
            Assert.NotNull(game.Get<SpriteFont>("scoreFont"));
            Sprite jet = game.Get<Sprite>("jet");
            Assert.Equal(10, jet.Position.X);
            Assert.NotNull(jet.Texture);
            List<Sprite> bonuses = game.Get<List<Sprite>>("bonuses");
            Assert.Equal(6, bonuses.Count);
            Assert.All(bonuses, b => Assert.Equal(new Vector2(32, 32), b.Size));
            // This fails unless there is exactly one asteroid, and then returns it.
            AsteroidSprite asteroid = Assert.Single(game.Get<List<AsteroidSprite>>("asteroids"));
            Assert.Equal(800, asteroid.Position.X);
            Assert.Equal(new Vector2(64, 64), asteroid.Size);
        }

        [Theory]
        [InlineData("1,0,0", 416)]
        [InlineData("-1,0,0", 0)]
        [InlineData(null, 208)]
        public void TiltSteersTheJet(string tilt, float y)
        {
            // A null value removes the variable, so Accelerometer.IsSupported is false and the jet
            // stays at 208.
            Environment.SetEnvironmentVariable("ACCELEROMETER", tilt);
            try
            {
                TestGame game = new TestGame();
                game.RunOneFrame();
                // The reading comes in off the game's thread, as from the sensor.
                SpinWait.SpinUntil(() => tilt == null || game.Get<AccelerometerInput>("accInput").RawValue != Vector3.Zero, 5000);
                // The reading lands between frames, so a second frame is needed to act on it.
                game.RunOneFrame();
                Assert.Equal(y, game.Get<Sprite>("jet").Position.Y);
            }
            finally
            {
                // Cleared even on failure, so later games start without a sensor.
                Environment.SetEnvironmentVariable("ACCELEROMETER", null);
            }
        }

        [Fact]
        public void ClickRemovesTheBonusUnderIt()
        {
            TestGame game = new TestGame();
            List<Sprite> bonuses = game.Get<List<Sprite>>("bonuses");
            Sprite clicked = null;
            game.Script.Add(() =>
            {
                // The bonuses are 32 wide and sit 50 apart; the third is at x 200, so 216,316 is
                // its centre.
                for (int i = 0; i < bonuses.Count; i++)
                    bonuses[i].Position = new Vector2(100 + 50 * i, 300);
                clicked = bonuses[2];
                Xdo("mousemove 216 316 mousedown 1");
            });
            // An empty frame in which the button stays down.
            game.Script.Add(() => { });
            game.Script.Add(() => Xdo("mouseup 1"));
            // Frames 0 to 2 run the script, and frame 3 calls Exit, which lets Run return.
            game.Run();
            Assert.Equal(5, bonuses.Count);
            Assert.DoesNotContain(clicked, bonuses);
        }

        [Fact]
        public void ThreeTapsDestroyAnAsteroid()
        {
            TestGame game = new TestGame();
            List<AsteroidSprite> asteroids = game.Get<List<AsteroidSprite>>("asteroids");
            AsteroidSprite asteroid = null;
            List<(int, bool)> taps = new List<(int, bool)>();
            game.Script.Add(() =>
            {
                asteroid = asteroids[0];
                // With a size of 64, the point 432,232 is the centre of the asteroid.
                asteroid.Position = new Vector2(400, 200);
                Xdo("mousemove 432 232");
            });
            for (int tap = 0; tap < 3; tap++)
            {
                // The button is held across three frames, then let go.
                game.Script.Add(() => Xdo("mousedown 1"));
                game.Script.Add(() => { });
                game.Script.Add(() => { });
                game.Script.Add(() => Xdo("mouseup 1"));
                // After each tap this records the hit count and whether the asteroid is still
                // listed.
                game.Script.Add(() => taps.Add((asteroid.Hit, asteroids.Contains(asteroid))));
            }
            game.Run();
            Assert.Equal(new[] { (1, true), (2, true), (3, false) }, taps);
            Assert.Equal(1, game.Get<int>("score"));
        }

        [Fact]
        public void AsteroidsDriftLeftAndComeEveryTenSeconds()
        {
            TestGame game = new TestGame();
            game.RunOneFrame();
            List<AsteroidSprite> asteroids = game.Get<List<AsteroidSprite>>("asteroids");
            // Over 10.001 s a second asteroid comes at 800; the test expects the first to have
            // moved 500.05 from 800, which is 50 px per second.
            game.Elapsed = 10001;
            game.RunOneFrame();
            Assert.Equal(2, asteroids.Count);
            Assert.Equal(299.95f, asteroids[0].Position.X, 0.01f);
            Assert.Equal(800, asteroids[1].Position.X);

            // Gone once its right edge has passed x 0, not before.
            game.Elapsed = 0;
            // At -64 the right edge is exactly at 0, so it stays; at -65 it has passed 0 and is
            // removed. Elapsed is 0, so neither moves first.
            asteroids[0].Position.X = -64;
            asteroids[1].Position.X = -65;
            game.RunOneFrame();
            Assert.Equal(-64, Assert.Single(asteroids).Position.X);
        }

        [Fact]
        public void EscapeEndsTheGame()
        {
            TestGame game = new TestGame();
            // The GamePad stub reports Back for as long as Escape is held.
            game.Script.Add(() => Xdo("keydown Escape"));
            // Frames the game has to see the key; Back should end it within them.
            for (int i = 0; i < 50; i++)
                game.Script.Add(() => Thread.Sleep(10));
            try
            {
                game.Run();
            }
            finally
            {
                // Released even on failure so that Escape does not stay held for later tests.
                Xdo("keyup Escape");
            }
            // If Back never ended the game, the script would run out, and Exit would come on frame
            // 50, leaving Frame at 51.
            Assert.True(game.Frame < 50);
        }

        [Fact]
        public void NameIsAskedAtStartAndKept()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            TestGame game = new TestGame("Ann\n");
            game.RunOneFrame();
            // The name comes in through a background callback, so it is polled for up to 5 s.
            Assert.True(SpinWait.SpinUntil(() => game.Get<string>("userName") == "Ann", 5000));
            SpinWait.SpinUntil(() => settings.Contains("user"), 5000);
            Assert.Equal("Ann", settings["user"]);

            // A cancelled dialog (end of input) and an empty line both keep the stored name.
            foreach (string input in new[] { "", "\n" })
            {
                game = new TestGame(input);
                game.RunOneFrame();
                // There is no change to wait for here, so a fixed pause gives the background read
                // time to finish.
                Thread.Sleep(300);
                Assert.Equal("Ann", game.Get<string>("userName"));
                Assert.Equal("Ann", settings["user"]);
            }
        }
    }
}
