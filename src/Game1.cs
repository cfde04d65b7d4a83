using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace SeminarPraha_1_vzor
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Sprite jet = new Sprite();
        List<Sprite> bonuses = new List<Sprite>();
        List<AsteroidSprite> asteroids = new List<AsteroidSprite>();
        Texture2D background;
        Texture2D asteroidTexture;

        Random rnd = new Random();
        float asteroidTime = 0;
        float maxAsteroidTime = 10000; //10s

        SpriteFont scoreFont;

        AccelerometerInput accInput = new AccelerometerInput();

        int score = 0;
        string userName = "";

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.IsFullScreen = true;
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 480;
            // Only landscape is offered, matching the fixed 800x480 layout the spawn and bonus
            // positions assume.
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft;
            Window.OrientationChanged += Window_OrientationChanged;

            Content.RootDirectory = "Content";
            
            //30fps
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            //cas neaktivi
            InactiveSleepTime = TimeSpan.FromSeconds(1);
        }

        void Window_OrientationChanged(object sender, EventArgs e)
        {
            if (GraphicsDevice.PresentationParameters.DisplayOrientation == DisplayOrientation.Portrait)
            {
                graphics.PreferredBackBufferWidth = 800;
                graphics.PreferredBackBufferHeight = 480;
            }
            else
            {
                graphics.PreferredBackBufferWidth = 480;
                graphics.PreferredBackBufferHeight = 800;

            }
            graphics.ApplyChanges();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            jet.Position = new Vector2(10, 200);
            for (int i = 0; i < 6; i++)
            {
                Sprite s = new Sprite();
                // Bonuses are placed at x 100..799 to keep them away from the jet at x = 10, and y
                // 0..479; their size is only set later in LoadContent.
                s.Position = new Vector2(rnd.Next(100, 800), rnd.Next(0, 480));
                bonuses.Add(s);
            }
            accInput.StartReading();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            background = Content.Load<Texture2D>("pozadi");
            jet.LoadContent("jet", Content);
            foreach (Sprite s in bonuses)
                s.LoadContent("bonus", Content);
            asteroidTexture = Content.Load<Texture2D>("asteroid");
            // Must run after asteroidTexture is loaded, since GenerateAsteroid reads its width and
            // height.
            GenerateAsteroid();
            scoreFont = Content.Load<SpriteFont>("ScoreFont");
            // Runs after the font load so the stored name is ready before the first Draw.
            LoadState();
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "Player", "Your name:", userName, OnEndShowKeyboardInput, null);
        }

        private void GenerateAsteroid()
        {
            AsteroidSprite a = new AsteroidSprite();
            // New asteroids start at x = 800, just past the right edge of the 800 px wide back
            // buffer.
            a.Position = new Vector2(800, rnd.Next(0, 480));
            a.Texture = asteroidTexture;
            // Size is taken from the texture here because this sprite skips LoadContent, which
            // would otherwise set it.
            a.Size = new Vector2(asteroidTexture.Width, asteroidTexture.Height);

            asteroids.Add(a);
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
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Maps the accelerometer X reading from roughly -1..1 to 0..1, so -1 puts the jet at
            // the top, 0 at mid-screen (0.5) and 1 at the bottom edge. Readings beyond ±1 from a
            // hard shake push the jet partly off screen, since nothing clamps the value.
            float relativeY = (accInput.RawValue.X + 1) / 2;
            // Subtracting the jet height keeps its bottom edge on screen at relativeY = 1; with a 480
            // high viewport and a 64 px jet the range is 0..416.
            jet.Position.Y = relativeY * (GraphicsDevice.Viewport.Height - jet.Size.Y);
            

            MouseState mouse = Mouse.GetState();
            if (mouse.LeftButton == ButtonState.Pressed)
            {
                for (int i = 0; i < bonuses.Count; i++)
                {
                    // Index is stepped back after RemoveAt so the element that slid into slot i is
                    // still tested.
                    if (bonuses[i].Rect.Contains(mouse.X, mouse.Y))
                        bonuses.RemoveAt(i--);
                }
            }

            TouchCollection tc = TouchPanel.GetState();
            foreach(TouchLocation location in tc)
            {
                if (location.State == TouchLocationState.Pressed)
                {
                    for (int i = 0; i < asteroids.Count; i++)
                    {
                        if (asteroids[i].Rect.Contains((int)location.Position.X, (int)location.Position.Y))
                        {
                            asteroids[i].Hit++;
                            // Removal happens once Hit reaches TotalHit, so with TotalHit 3 an
                            // asteroid takes three taps, the last when its tint is full red.
                            if (asteroids[i].Hit >= asteroids[i].TotalHit)
                            {
                                // Stepping i back keeps the loop from skipping the next asteroid
                                // after a removal; score rises once per destroyed asteroid.
                                asteroids.RemoveAt(i--);
                                score++;
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < asteroids.Count; i++)
            {
                // Speed is in pixels per millisecond, so 0.05 moves 50 px per second regardless of
                // frame rate.
                asteroids[i].Position.X -= asteroids[i].Speed * deltaTime;
                // An asteroid is dropped only once its right edge has passed x = 0, so it leaves
                // the screen fully before disappearing.
                if (asteroids[i].Position.X + asteroids[i].Size.X < 0)
                    asteroids.RemoveAt(i--);
            }

            asteroidTime += deltaTime;

            if (asteroidTime > maxAsteroidTime)
            {
                // Subtracting instead of resetting to zero carries the overshoot into the next
                // interval, keeping spawns every 10 s on average even with uneven frames.
                asteroidTime -= maxAsteroidTime;
                GenerateAsteroid();
            }

            base.Update(gameTime);
        }

        private void OnEndShowKeyboardInput(IAsyncResult result)
        {
            string str = Guide.EndShowKeyboardInput(result);

            // A null result is returned when the keyboard input is cancelled; the previous name
            // and saved value are kept.
            if (str == null)
                return;
            userName = str;
            SaveState();

        }

        private void SaveState()
        {
            IsolatedStorageSettings s = IsolatedStorageSettings.ApplicationSettings;

            string key = "user";
            // The indexer replaces an existing key while Add would fail on a duplicate, hence the
            // branch.
            if (s.Contains(key))
                s[key] = userName;
            else
                s.Add(key, userName);

            // Save writes the settings to isolated storage; without it the change would be lost if
            // the app is closed.
            s.Save();
        }
        private void LoadState()
        {
            IsolatedStorageSettings s = IsolatedStorageSettings.ApplicationSettings;

            string key = "user";

            // On first run no name is stored, so userName stays empty and the score line shows ":
            // 0".
            if (!s.Contains(key))
                return;

            userName = (string)s[key];
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();
            spriteBatch.Draw(background, Vector2.Zero, Color.White);
            jet.Draw(spriteBatch, gameTime);
            foreach (Sprite s in bonuses)
                s.Draw(spriteBatch, gameTime);
            foreach (AsteroidSprite a in asteroids)
                a.Draw(spriteBatch, gameTime);

            spriteBatch.DrawString(scoreFont, userName + ": " + score.ToString(), new Vector2(10, 10), Color.White);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }

}
