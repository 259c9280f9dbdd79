/*
 * Runs the between-wave store: a row of three seed bags, a heart and a turret upgrade, with a
 * bobbing arrow over the selected item. Update and HandleInput work only while ShowStore is set;
 * they move the selection and send purchases to Player.Instance or Turret. When the store is
 * closed between waves, Update instead asks Draw to show the hotkey hint. Draw lays out the row on
 * each frame and closes the store when a wave starts. Update places the arrow from the rects that
 * layout left, so the arrow follows the previous frame's layout.
 */
using System;
using LudumDare41.Entities;
using LudumDare41.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LudumDare41.UI
{
    public class StoreDisplay
    {
        Texture2D uiTexture;
        Texture2D itemTexture;
        Sprite BagSprite;
        Sprite CornIcon;
        Sprite WheatIcon;
        Sprite StrawberryIcon;
        Sprite Heart;
        Sprite GunTurret;
        Sprite DownArrowSprite;
        /// <summary>
        /// The arrow bob is sin(t*5)*5, which shifts it up to 5 pixels either way, with one full
        /// cycle about every 1.26 s.
        /// </summary>
        private float oscilationSpeed = 5f;
        private float oscilationAmount = 5f;
        private float downArrowOscilationTimer;
        /// <summary>
        /// Seeds added per purchase; Player.BuySeed charges its price once for the whole batch.
        /// </summary>
        private int seedQuantity = 2;
        public bool IsInitialized { get; set; }
        public bool ShowStore { get; set; }
        private bool showHotkeyMessage { get; set; }

        private int selectedItem;

        public void Initialize()
        {
            BagSprite = new Sprite("UI", "UI_seedbag");
            DownArrowSprite = new Sprite("UI", "UI_downarrow");
            CornIcon = new Sprite("Items", "corn");
            WheatIcon = new Sprite("Items", "wheat");
            StrawberryIcon = new Sprite("Items", "strawberry");
            Heart = new Sprite("UI", "UI_heart_lg");
            GunTurret = new Sprite("UI", "UI_gunturret");

            uiTexture = SpriteManager.Instance.GetAtlas(BagSprite.AtlasId).TextureAtlas;
            itemTexture = SpriteManager.Instance.GetAtlas(CornIcon.AtlasId).TextureAtlas;
            IsInitialized = true;
        }

        public void Update(float deltaTime)
        {
            // Cleared on every frame and set again only when the store is closed and no wave is
            // active, so the hint disappears as soon as a wave starts or the store opens.
            showHotkeyMessage = false;

            if (!ShowStore)
            {
                if (!EnemyManager.Instance.WaveIsActive)
                {
                    showHotkeyMessage = true;
                }

                // Zeroing the timer restarts the bob from its midpoint each time the store opens.
                downArrowOscilationTimer = 0;
                return;
            }

            downArrowOscilationTimer += deltaTime;

            HandleInput();

            // Sits 4 pixels above the top of BagSprite. All bags share that one sprite, so its
            // rect is the last bag Draw placed, the strawberry bag.
            var downArrowLocation = new Point(0, BagSprite.DestinationRect.Y - DownArrowSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 4);

            // Each case centers the arrow over an item's rect from the last Draw; the indices
            // match HandleInput's 0 to 4 order.
            switch (selectedItem)
            {
                case 0:
                    downArrowLocation.X = CornIcon.DestinationRect.Center.X - (DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue) / 2;
                    break;
                case 1:
                    downArrowLocation.X = WheatIcon.DestinationRect.Center.X - (DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue) / 2;
                    break;
                case 2:
                    downArrowLocation.X = StrawberryIcon.DestinationRect.Center.X - (DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue) / 2;
                    break;
                case 3:
                    downArrowLocation.X = Heart.DestinationRect.Center.X - (DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue) / 2;
                    break;
                case 4:
                    downArrowLocation.X = GunTurret.DestinationRect.Center.X - (DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue) / 2;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("selectedItem");
            }

            downArrowLocation.Y = downArrowLocation.Y + (int)(Math.Sin(downArrowOscilationTimer * oscilationSpeed) * oscilationAmount);

            DownArrowSprite.DestinationRect = new Rectangle(downArrowLocation.X, downArrowLocation.Y, DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, DownArrowSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);
        }

        /// <summary>
        /// Left and Right wrap the selection over 0 to 4, so pressing Left on corn selects the
        /// turret. Enter on 0 to 2 passes the index straight to BuySeed as the seed kind, 3 buys
        /// health and 4 upgrades all turrets.
        /// </summary>
        private void HandleInput()
        {
            if (Input.GetKeyDown(Keys.Left))
            {
                selectedItem--;
                AudioContentManager.Instance.PlayEffect("menu_change");

                if (selectedItem < 0)
                {
                    selectedItem = 4;
                }
            }

            if (Input.GetKeyDown(Keys.Right))
            {
                selectedItem++;
                AudioContentManager.Instance.PlayEffect("menu_change");

                if (selectedItem > 4)
                {
                    selectedItem = 0;
                }
            }

            if(Input.GetKeyDown(Keys.Enter))
            {
                switch (selectedItem)
                {
                    case 0:
                    case 1:
                    case 2:
                        Player.Instance.BuySeed(selectedItem, seedQuantity);
                        break;
                    case 3:
                        Player.Instance.BuyHealth();
                        break;
                    case 4:
                        Turret.UpgradeAllTurrets();
                        break;
                        default:
                        throw new ArgumentOutOfRangeException("selectedItem");

                }
            }
        }

        /// <summary>
        /// ShowStore is cleared here rather than in Update, so a store left open when a wave begins
        /// is closed on the next Draw.
        /// </summary>
        public void Draw(SpriteBatch sb)
        {
            if (EnemyManager.Instance.WaveIsActive)
            {
                ShowStore = false;
            }

            // Baseline for the row: each item's top sits its scaled height plus 10 pixels above
            // it. For example, a 720 screen gives 380, so a 64-pixel bag starts at Y 306.
            int offset = Game1.Instance.ResolutionY / 2 + 20;

            if (showHotkeyMessage)
            {
                UIManager.DrawTextWithBox(sb, "Press 'T' to open the store!" , Color.Black, new Vector2(20, Game1.Instance.ResolutionY / 2 - 60));
            }

            if (ShowStore && !EnemyManager.Instance.WaveIsActive)
            {
                // Order matters: DrawSeedIcon moves the shared BagSprite. Wheat and strawberry are
                // placed at BagSprite's right edge plus 10, so each follows the bag drawn just
                // before it, giving a row with 10-pixel gaps.
                DrawSeedIcon(sb, CornIcon, new Vector2(10, offset - BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 10), Plant.CornSeedCost.ToString(), Color.White);
                DrawSeedIcon(sb, WheatIcon, new Vector2(BagSprite.DestinationRect.Right + 10, offset - BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 10), Plant.WheatSeedCost.ToString(), Color.White);
                DrawSeedIcon(sb, StrawberryIcon, new Vector2(BagSprite.DestinationRect.Right + 10, offset - BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 10), Plant.StrawberrySeedCost.ToString(), Color.White);

                // The heart follows the strawberry bag and takes the bag's scaled size, not its
                // own, with its price drawn bottom-centered inside it.
                Heart.DestinationRect = new Rectangle(BagSprite.DestinationRect.Right + 10, offset - Heart.SourceRect.Height * Game1.GlobalTextureScalarValue - 10, BagSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);
                sb.Draw(uiTexture, Heart.DestinationRect, Heart.SourceRect, Heart.DrawColor);
                sb.DrawString(Game1.UiFont, string.Format("${0}", Player.HealthCost), new Vector2(Heart.DestinationRect.Center.X - Game1.UiFont.MeasureString(string.Format("${0}", Player.HealthCost)).X/2, Heart.DestinationRect.Bottom - Game1.UiFont.MeasureString(string.Format("${0}", Player.HealthCost)).Y), Color.White);

                // The turret icon follows the heart and shows the upgrade price, not a build
                // price.
                GunTurret.DestinationRect = new Rectangle(Heart.DestinationRect.Right + 10, offset - GunTurret.SourceRect.Height * Game1.GlobalTextureScalarValue - 10, GunTurret.SourceRect.Width * Game1.GlobalTextureScalarValue, GunTurret.SourceRect.Height * Game1.GlobalTextureScalarValue);
                sb.Draw(uiTexture, GunTurret.DestinationRect, GunTurret.SourceRect, GunTurret.DrawColor);
                sb.DrawString(Game1.UiFont, string.Format("${0}", Turret.TurretUpgradeCost), new Vector2(GunTurret.DestinationRect.Center.X - Game1.UiFont.MeasureString(string.Format("${0}", Turret.TurretUpgradeCost)).X / 2, GunTurret.DestinationRect.Bottom - Game1.UiFont.MeasureString(string.Format("${0}", Turret.TurretUpgradeCost)).Y), Color.White);

                sb.Draw(uiTexture, DownArrowSprite.DestinationRect, DownArrowSprite.SourceRect, DownArrowSprite.DrawColor);

                UIManager.DrawTextWithBox(sb, "Press 'Enter' to make a purchase!", Color.Black, new Vector2(20, Heart.DestinationRect.Bottom + 10));
            }
        }

        /// <summary>
        /// Draws one bag at bagLoc, centers the item icon on it and puts the '$' price at its
        /// bottom center. It leaves BagSprite.DestinationRect at this bag, which the next call and
        /// Update then read.
        /// </summary>
        private void DrawSeedIcon(SpriteBatch sb, Sprite itemIcon, Vector2 bagLoc, string text, Color textColor)
        {
            text = '$' + text;

            BagSprite.DestinationRect = new Rectangle((int)bagLoc.X, (int)bagLoc.Y, BagSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);
            itemIcon.DestinationRect = new Rectangle(BagSprite.DestinationRect.Center.X - (itemIcon.SourceRect.Width * Game1.GlobalTextureScalarValue) / 2, BagSprite.DestinationRect.Center.Y - (itemIcon.SourceRect.Height * Game1.GlobalTextureScalarValue) / 2, itemIcon.SourceRect.Width * Game1.GlobalTextureScalarValue, itemIcon.SourceRect.Height * Game1.GlobalTextureScalarValue);

            sb.Draw(uiTexture, BagSprite.DestinationRect, BagSprite.SourceRect, BagSprite.DrawColor);
            sb.Draw(itemTexture, itemIcon.DestinationRect, itemIcon.SourceRect, itemIcon.DrawColor);
            sb.DrawString(Game1.UiFont, text, new Vector2(BagSprite.DestinationRect.Center.X - Game1.UiFont.MeasureString(text).X / 2, BagSprite.DestinationRect.Bottom - Game1.UiFont.MeasureString(text).Y), Color.White);
        }
    }
}
