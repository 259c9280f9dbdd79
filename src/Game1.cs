using LudumDare41.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDare41
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public static Game1 Instance { get; private set; }
        public static SpriteFont UiFont { get; private set; }

        /// <summary>
        /// Sprites are drawn at twice their atlas size; Map uses this to turn pixel positions into
        /// tile indices.
        /// </summary>
        public static int GlobalTextureScalarValue = 2;

        private Input input;

        public int ResolutionX { get; set; } = 640;
        public int ResolutionY { get; set; } = 480;

        private SpriteManager spriteManager;
        private AudioContentManager audioManager;

        private GameManager gameManager;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Instance = this;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            IsMouseVisible = true;
            graphics.PreferredBackBufferWidth = ResolutionX;
            graphics.PreferredBackBufferHeight = ResolutionY;
            // Centres the window on the desktop using the preferred back buffer size, before
            // ApplyChanges resizes the window.
            Window.Position = new Point(GraphicsDevice.DisplayMode.Width / 2 - graphics.PreferredBackBufferWidth / 2, GraphicsDevice.DisplayMode.Height / 2 - graphics.PreferredBackBufferHeight / 2);
            graphics.ApplyChanges();

            // Input is registered as a component, so base.Update refreshes its states after
            // GameManager.Update. The game logic therefore reads states captured one frame
            // earlier, and that is consistent for edge detection.
            input = new Input(this);
            Components.Add(input);

            // GameManager is only constructed here; its Initialize waits until LoadContent,
            // because the map and player need the atlases and the audio manager loaded first.
            gameManager = new GameManager();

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

            spriteManager = new SpriteManager(Content);
            // Creating the audio manager sets AudioContentManager.Instance, which
            // GameManager.Initialize uses to start the music.
            audioManager = new AudioContentManager(Content, true);

            #region sprite atlases
            //set up our sprite map atlas
            spriteManager.AddAtlas("MapTiles", "MapTiles", Content.RootDirectory + "/MapTiles.xml");
            spriteManager.AddAtlas("Player", "Player", Content.RootDirectory + "/Player.xml");
            spriteManager.AddAtlas("Turrets", "Turrets", Content.RootDirectory + "/Turrets.xml");
            spriteManager.AddAtlas("Plants", "Plants", Content.RootDirectory + "/Plants.xml");
            spriteManager.AddAtlas("Items", "Items", Content.RootDirectory + "/Items.xml");
            spriteManager.AddAtlas("Enemy", "Enemy", Content.RootDirectory + "/Enemy.xml");
            spriteManager.AddAtlas("UI", "UI", Content.RootDirectory + "/UI.xml");
            #endregion
            #region sound effect imports
            audioManager.ImportEffect("turret_placed", "Turret_placed");
            audioManager.ImportEffect("no_money", "no_money");
            audioManager.ImportEffect("turret_fire", "turret_fire");
            audioManager.ImportEffect("dig", "dig");
            audioManager.ImportEffect("hurt", "hurt");
            audioManager.ImportEffect("menu_change", "menu_change");
            audioManager.ImportEffect("purchased", "purchased");
            audioManager.ImportEffect("pickup", "pickup");
            audioManager.ImportEffect("mobdead", "mobdead");
            audioManager.ImportEffect("game_over", "game_over");
            audioManager.ImportEffect("counter", "counter");
            #endregion
            #region music imports
            audioManager.ImportSong("music", "music");
            #endregion

            UiFont = Content.Load<SpriteFont>("UiFont");

            // This must come after all atlas, sound and font loading, since it generates the map
            // and starts the "music" song.
            gameManager.Initialize();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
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
            float deltaTime = (float) gameTime.ElapsedGameTime.TotalSeconds;

            gameManager.Update(deltaTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);


            // PointClamp keeps the upscaled pixel art sharp, without smoothing between texels.
            spriteBatch.Begin(SpriteSortMode.Deferred,BlendState.AlphaBlend,SamplerState.PointClamp);

            gameManager.Draw(spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
