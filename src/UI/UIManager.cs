/*
 * Owns the in-game UI panels and the floating texts, creating and initializing them in Initialize
 * and driving them each frame through Update and Draw. The constructor publishes itself as the
 * static Instance, through which other code reaches the panels and spawns floating text. Both
 * loops do nothing before Initialize or while there is no Player.Instance; the panels run only
 * while the game is Running, whereas the pause/end-game UI and the floating texts run in every
 * state. Static helpers draw text over a nine-slice box.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LudumDare41.Graphics;

namespace LudumDare41.UI
{
    public class UIManager
    {
        /// <summary>
        /// E toggles the seed bar and T the store; they are read only while the game is Running.
        /// </summary>
        Keys openPlantMenu = Keys.E;
        Keys showStoreKey = Keys.T;

        bool isInitialized = false;

        //Instance and accessible properties
        public static UIManager Instance { get; private set; }
        public SeedSelectMenu SeedSelectMenu { get; private set; }
        public UpperRightHud UpperRightHud { get; private set; }
        public UpperLeftBar UpperLeftBar { get; private set; }
        public TurretOverlay TurretOverlay { get; private set; }
        public EnemyOverlay EnemyOverlay { get; private set; }
        public StoreDisplay BetweenWaveStore { get; private set; }
        public BetweenWaveCounter BetweenWaveCounter { get; private set; }
        public PauseAndEndgameUI PauseAndEndgame { get; private set; }
        /// <summary>
        /// Live floating texts. The property shares its name with its type: new ScrollingText(...)
        /// below still names the class, while ScrollingText.Add names this list.
        /// </summary>
        private List<ScrollingText> ScrollingText { get; set; }
        /// <summary>
        /// Holds texts to drop after the update pass, since removing from a list while a foreach
        /// walks it throws.
        /// </summary>
        private List<ScrollingText> scrollersToRemove { get; set; }

        public UIManager()
        {
            // Each construction overwrites the static Instance, so the newest manager is the one
            // other code reaches.
            Instance = this;
            ScrollingText = new List<ScrollingText>();
            scrollersToRemove = new List<ScrollingText>();
        }

        /// <summary>
        /// Needs the sprite atlases loaded already, since panels such as SeedSelectMenu fetch atlas
        /// textures while initializing.
        /// </summary>
        public void Initialize()
        {
            SeedSelectMenu = new SeedSelectMenu();
            SeedSelectMenu.Initialize();
            UpperRightHud = new UpperRightHud();
            UpperRightHud.Initialize();
            UpperLeftBar = new UpperLeftBar();
            UpperLeftBar.Initialize();
            TurretOverlay = new TurretOverlay();
            TurretOverlay.Initialize();
            EnemyOverlay = new EnemyOverlay();
            EnemyOverlay.Initialize();
            BetweenWaveStore = new StoreDisplay();
            BetweenWaveStore.Initialize();
            BetweenWaveCounter = new BetweenWaveCounter();
            BetweenWaveCounter.Initialize();
            PauseAndEndgame = new PauseAndEndgameUI();
            PauseAndEndgame.Initialize();

            isInitialized = true;
        }

        public void Update(float deltaTime)
        {
            if (Player.Instance == null || !isInitialized)
                return;

            if (GameManager.ActiveGameState == GameState.Running)
            {
                // Input is handled before SeedSelectMenu.Update, so a menu opened with E this
                // frame already reads arrow keys and starts its bob in the same frame.
                HandleInput();
                SeedSelectMenu.Update(deltaTime);
                UpperRightHud.Update(deltaTime);
                UpperLeftBar.Update(deltaTime);
                TurretOverlay.Update(deltaTime);
                EnemyOverlay.Update(deltaTime);
                BetweenWaveStore.Update(deltaTime);
                BetweenWaveCounter.Update(deltaTime);
            }
            PauseAndEndgame.Update(deltaTime);

            // A text disables itself inside its own Update once its lifespan passes; it is
            // collected here on the following frame, and Draw skips it in between.
            foreach (ScrollingText scroller in ScrollingText)
            {
                if (!scroller.IsEnabled)
                {
                    scrollersToRemove.Add(scroller);
                    continue;
                }
                scroller.Update(deltaTime);
            }

            foreach (ScrollingText scroller in scrollersToRemove)
            {
                ScrollingText.Remove(scroller);
            }
            // Emptied so the buffer starts clean on the next frame.
            scrollersToRemove.Clear();
        }

        private void HandleInput()
        {
            if (Input.GetKeyDown(openPlantMenu))
            {
                SeedSelectMenu.IsActive = !SeedSelectMenu.IsActive;
            }
            if (Input.GetKeyDown(showStoreKey))
            {
                BetweenWaveStore.ShowStore = !BetweenWaveStore.ShowStore;
            }
        }

        /// <summary>
        /// Position is in screen space; the text rises from it and is dropped after its lifespan.
        /// </summary>
        public void InstantiateFloatingText(string text, Color textColor, Vector2 position)
        {
            ScrollingText.Add(new ScrollingText(text,textColor,position));
        }

        public void Draw(SpriteBatch sb)
        {
            if (Player.Instance == null || !isInitialized)
                return;

            if (GameManager.ActiveGameState == GameState.Running)
            {
                UpperRightHud.Draw(sb);
                SeedSelectMenu.Draw(sb);
                TurretOverlay.Draw(sb);
                UpperLeftBar.Draw(sb);
                EnemyOverlay.Draw(sb);
                BetweenWaveStore.Draw(sb);
                BetweenWaveCounter.Draw(sb);
            }

            // Drawn after the Running-only panels in every game state, with the floating texts
            // issued last.
            PauseAndEndgame.Draw(sb);

            foreach (ScrollingText scroller in ScrollingText)
            {
                if (scroller.IsEnabled)
                    scroller.Draw(sb);
            }
        }

        public static void DrawTextWithBox(SpriteBatch sb, string text, Color textColor, Vector2 position)
        {
            // Padding applies left, right and top but only once in height, so the box bottom meets
            // the text bottom: text 100x20 at (20,30) gives box (14,24,112,26), whose bottom 50
            // equals 30 + 20.
            int padding = 6;//amount of space between the text and the border box

            Vector2 textSize = Game1.UiFont.MeasureString(text);

            Rectangle boxLoc = new Rectangle((int)position.X - padding, (int)position.Y - padding, (int)textSize.X + (padding * 2), (int)textSize.Y + padding);

            DrawBox(sb, "UI_boxbg", "UI", boxLoc, 5, Color.White);

            sb.DrawString(Game1.UiFont, text, position, textColor);
        }

        /// <summary>
        /// Nine-slice drawing: the four corners keep their cornerSize pixels unscaled, the top and
        /// bottom edges stretch only in width, the left and right edges only in height, and the
        /// middle in both. Destination and source must each be at least 2 * cornerSize on both
        /// sides, or the edge and middle sizes go negative. For a 16x16 source with corner 5, the
        /// 6x6 middle is stretched to the destination size minus 10 each way.
        /// </summary>
        public static void DrawBox(SpriteBatch sb, string spriteId, string atlasId, Rectangle destinationBounds, int cornerSize, Color color)
        {
            // GetSprite gives the source rectangle within the atlas texture that the nine slices
            // are cut from.
            Atlas uiAtlas = SpriteManager.Instance.GetAtlas(atlasId);
            Rectangle boxSprSize = uiAtlas.GetSprite(spriteId);
            Texture2D BoxTexture = uiAtlas.TextureAtlas;
            
            //top left
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Left, destinationBounds.Top, cornerSize, cornerSize),
                new Rectangle(boxSprSize.X, boxSprSize.Y, cornerSize, cornerSize), color);
            
            //top right
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Right - cornerSize, destinationBounds.Top, cornerSize, cornerSize),
                new Rectangle(boxSprSize.X + boxSprSize.Width - cornerSize, boxSprSize.Y, cornerSize, cornerSize), color);

            //bottom left
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Left, destinationBounds.Bottom - cornerSize, cornerSize, cornerSize),
                new Rectangle(boxSprSize.X, boxSprSize.Y + boxSprSize.Height - cornerSize, cornerSize, cornerSize), color);

            //bottom right
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Right - cornerSize, destinationBounds.Bottom - cornerSize, cornerSize, cornerSize),
                new Rectangle(boxSprSize.X + boxSprSize.Width - cornerSize, boxSprSize.Y + boxSprSize.Height - cornerSize, cornerSize, cornerSize), color);
            
            //middle
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Left + cornerSize, destinationBounds.Top + cornerSize,
                destinationBounds.Width - cornerSize * 2, destinationBounds.Height - cornerSize * 2),
                new Rectangle(boxSprSize.X + cornerSize, boxSprSize.Y + cornerSize, boxSprSize.Width - cornerSize * 2, boxSprSize.Height - cornerSize * 2), color);

            //top
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Left + cornerSize, destinationBounds.Top,
                destinationBounds.Width - cornerSize * 2, cornerSize),
                new Rectangle(boxSprSize.X + cornerSize, boxSprSize.Y, boxSprSize.Width - cornerSize * 2, cornerSize), color);

            //bottom
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Left + cornerSize, destinationBounds.Bottom - cornerSize,
                destinationBounds.Width - cornerSize * 2, cornerSize),
                new Rectangle(boxSprSize.X + cornerSize, boxSprSize.Y + boxSprSize.Height - cornerSize, boxSprSize.Width - cornerSize * 2, cornerSize), color);

            //left
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Left, destinationBounds.Top + cornerSize,
                cornerSize, destinationBounds.Height - cornerSize * 2),
                new Rectangle(boxSprSize.X, boxSprSize.Y + cornerSize, cornerSize, boxSprSize.Height - cornerSize * 2), color);

            //right
            sb.Draw(BoxTexture, new Rectangle(destinationBounds.Right - cornerSize, destinationBounds.Top + cornerSize,
                cornerSize, destinationBounds.Height - cornerSize * 2),
                new Rectangle(boxSprSize.X + boxSprSize.Width - cornerSize, boxSprSize.Y + cornerSize, cornerSize, boxSprSize.Height - cornerSize * 2), color);
        }
    }
}
