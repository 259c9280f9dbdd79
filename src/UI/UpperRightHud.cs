using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Entities;
using LudumDare41.Graphics;

namespace LudumDare41.UI
{
    /// <summary>
    /// Top-right panel with the selected seed's bag and count, plus money, kills and turret level.
    /// </summary>
    public class UpperRightHud
    {
        Sprite BagSprite;
        Sprite CornIcon;
        Sprite WheatIcon;
        Sprite StrawberryIcon;

        /// <summary>
        /// Filled in Update; Draw needs Update to have run once with a valid seed, because
        /// SelectedSeedSprite starts out null.
        /// </summary>
        string SelectedSeedText = "";

        Texture2D uiTexture;
        Texture2D itemTexture;

        bool isInitialized;
        Sprite SelectedSeedSprite;

        /// <summary>
        /// Initializes the upper right ui.
        /// </summary>
        public void Initialize()
        {//Sets up the sprite and then texture for the upper right ui.
            BagSprite = new Sprite("UI", "UI_seedbag");
            CornIcon = new Sprite("Items", "corn");
            WheatIcon = new Sprite("Items", "wheat");
            StrawberryIcon = new Sprite("Items", "strawberry");
            uiTexture = SpriteManager.Instance.GetAtlas(BagSprite.AtlasId).TextureAtlas;
            itemTexture = SpriteManager.Instance.GetAtlas(CornIcon.AtlasId).TextureAtlas;
            isInitialized = true;
        }
        /// <summary>
        /// The update loop for the upper right ui.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {
            if (isInitialized)
            {
            //Switch that changes the selected seed by the player.
                switch (Player.Instance.SelectedSeed)
                {
                    //If error don't continue just return.
                    default:
                        // An unknown seed index keeps the previous sprite and count rather than
                        // throwing.
                        return;
                //change the selected seed to corn and the corn seeds.
                    case (int)InventoryItem.Corn:
                        SelectedSeedSprite = CornIcon;
                        SelectedSeedText = Player.Instance.CornSeeds.ToString();
                        break;
                    //change the selected seed to wheat and the wheat seeds.
                    case (int)InventoryItem.Wheat:
                        SelectedSeedSprite = WheatIcon;
                        SelectedSeedText = Player.Instance.WheatSeeds.ToString();
                        break;
                    //change the selected seed to strawberry and the strawberry seeds.
                    case (int)InventoryItem.Strawberry:
                        SelectedSeedSprite = StrawberryIcon;
                        SelectedSeedText = Player.Instance.StrawberrySeeds.ToString();
                        break;
                }
            }
        }
        /// <summary>
        /// The draw loop for the upper right ui. Draws a seed bag, the seeds, and text for money number, kill number and turret level.
        /// </summary>
        /// <param name="sb"></param>
        public void Draw(SpriteBatch sb)
        {
            if (isInitialized)
            {
            //Will draw the seed's icon to show what is selected.
                DrawIcon(sb);

            //Writes the player's money number with a box behind it.
                string moneyText = $"Money: ${Player.Instance.Money}";
                // Right-aligned 10 pixels from the screen edge using the text's measured width.
                UIManager.DrawTextWithBox(sb, moneyText, Color.Black,
                    new Vector2(Game1.Instance.ResolutionX - Game1.UiFont.MeasureString(moneyText).X - 10, 10));

            //Writes the player's kill number with a box behind it.
                string killText = $"Kills: {Player.Instance.Kills}";
                // Kills and turret level are stacked under the bag, so DrawIcon must run first to
                // set its rectangle.
                UIManager.DrawTextWithBox(sb, killText, Color.Black,
                    new Vector2(Game1.Instance.ResolutionX - Game1.UiFont.MeasureString(killText).X - 10, BagSprite.DestinationRect.Bottom + 10));
                
            //Writes the turret level with a box behind it.
                string turretText = $"Turret Lvl: {Turret.TurretLevel}/{Turret.MaxTurretLevel}";
                UIManager.DrawTextWithBox(sb, turretText, Color.Black,
                    new Vector2(Game1.Instance.ResolutionX - Game1.UiFont.MeasureString(turretText).X - 10, BagSprite.DestinationRect.Bottom + 40f));
            }
        }

        void DrawIcon(SpriteBatch sb)
        {
            string moneyText = $"Money: ${Player.Instance.Money}";
            // The bag sits one money-text height plus 20 pixels from the top, so it lies below the
            // money box.
            BagSprite.DestinationRect = new Rectangle(Game1.Instance.ResolutionX - BagSprite.SourceRect.Width * Game1.GlobalTextureScalarValue - 10,
                20 + (int)(Game1.UiFont.MeasureString(moneyText).Y), BagSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);
            SelectedSeedSprite.DestinationRect = new Rectangle(BagSprite.DestinationRect.Center.X - SelectedSeedSprite.SourceRect.Width * Game1.GlobalTextureScalarValue / 2,
                BagSprite.DestinationRect.Center.Y - SelectedSeedSprite.SourceRect.Height * Game1.GlobalTextureScalarValue / 2,
                SelectedSeedSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, SelectedSeedSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);

            sb.Draw(uiTexture, BagSprite.DestinationRect, BagSprite.SourceRect, BagSprite.DrawColor);
            sb.Draw(itemTexture, SelectedSeedSprite.DestinationRect, SelectedSeedSprite.SourceRect, SelectedSeedSprite.DrawColor);

            sb.DrawString(Game1.UiFont, SelectedSeedText, new Vector2(BagSprite.DestinationRect.Center.X - Game1.UiFont.MeasureString(SelectedSeedText).X / 2,
                BagSprite.DestinationRect.Bottom - Game1.UiFont.MeasureString(SelectedSeedText).Y), Color.White);
        }
    }
}
