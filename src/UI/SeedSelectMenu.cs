/*
 * Shows the seed bar at the bottom left: three seed bags for corn, wheat and strawberry with the
 * player's counts, plus a bobbing arrow over the selected seed, or a help box while the bar is
 * closed. Update steps Player.Instance.SelectedSeed with Left and Right, then places the arrow
 * from the rectangles the previous Draw wrote into the sprites, so the arrow follows the layout
 * one frame late. Nothing is drawn or moved until Initialize has run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LudumDare41.UI
{
    public class SeedSelectMenu
    {
        /// <summary>
        /// One bag sprite serves all three slots; DrawIcon rewrites its destination rectangle for
        /// each slot, so after Draw it holds the strawberry slot's bounds.
        /// </summary>
        Sprite BagSprite;
        Sprite CornIcon;
        Sprite WheatIcon;
        Sprite StrawberryIcon;
        Sprite DownArrowSprite;

        /// <summary>
        /// Seconds the menu has been open; it drives the arrow's sine bob and is reset to zero
        /// while the menu is closed, so each opening starts the bob from its base height.
        /// </summary>
        float downArrowOscilationTimer = 0f;
        /// <summary>
        /// Radians per second and peak offset in pixels: the arrow moves up to 5 px either way, one
        /// cycle taking 2π/5 ≈ 1.26 s.
        /// </summary>
        float oscilationSpeed = 5f;
        float oscilationAmount = 5f;

        Texture2D uiTexture;
        Texture2D itemTexture;

        /// <summary>
        /// Set only by Initialize; until then Draw draws nothing and Update only zeroes the timer.
        /// </summary>
        public bool IsInitialized { get; set; }
        /// <summary>
        /// Toggled by UIManager on its plant-menu key; false shows the help box instead of the bar.
        /// </summary>
        public bool IsActive { get; set; }

        public Vector2 Position { get; set; }
        public Vector2 Size { get; set; }

        public void Initialize()
        {
            BagSprite = new Sprite("UI", "UI_seedbag");
            DownArrowSprite = new Sprite("UI", "UI_downarrow");
            CornIcon = new Sprite("Items", "corn");
            WheatIcon = new Sprite("Items", "wheat");
            StrawberryIcon = new Sprite("Items", "strawberry");
            uiTexture = SpriteManager.Instance.GetAtlas(BagSprite.AtlasId).TextureAtlas;
            itemTexture = SpriteManager.Instance.GetAtlas(CornIcon.AtlasId).TextureAtlas;

            IsInitialized = true;
        }

        public void Update(float deltaTime)
        {
            if (IsInitialized && IsActive)
            {
                downArrowOscilationTimer += deltaTime;

                HandleInput();

                // Base arrow height puts its bottom 4 px above the bags as laid out by the last
                // Draw; X is filled in by the switch.
                Point arrowLoc = new Point(0, BagSprite.DestinationRect.Y - DownArrowSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 4);

                // The SelectedSeed setter wraps past the first or last seed, so the default
                // branch is not reached from HandleInput.
                switch (Player.Instance.SelectedSeed)
                {
                    case (int)InventoryItem.Corn:
                        // Centers the arrow over the icon, e.g. icon center X 100, arrow source 8
                        // px wide and scale 2 give X = 100 - 16 / 2 = 92.
                        arrowLoc.X = CornIcon.DestinationRect.Center.X - DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue / 2;
                        break;
                    case (int)InventoryItem.Wheat:
                        arrowLoc.X = WheatIcon.DestinationRect.Center.X - DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue / 2;
                        break;
                    case (int)InventoryItem.Strawberry:
                        arrowLoc.X = StrawberryIcon.DestinationRect.Center.X - DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue / 2;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("SelectedSeed");
                }

                // Adds the bob offset, e.g. timer 0.314 s gives sin(1.57) ≈ 1, moving the arrow 5
                // px down; the sum is truncated to int.
                arrowLoc.Y = (int)(arrowLoc.Y + Math.Sin((downArrowOscilationTimer * oscilationSpeed)) * oscilationAmount);
                DownArrowSprite.DestinationRect = new Rectangle(arrowLoc.X, arrowLoc.Y,
                    DownArrowSprite.SourceRect.Width * Game1.GlobalTextureScalarValue,
                    DownArrowSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);

            }
            else
                downArrowOscilationTimer = 0f;
        }

        private void HandleInput()
        {
            // Each key steps the selection by one and plays the change sound; pressing both in one
            // frame lands on the same seed but plays the sound twice.
            if (Input.GetKeyDown(Keys.Left))
            {
                Player.Instance.SelectedSeed--;
                AudioContentManager.Instance.PlayEffect("menu_change");
            }
            if (Input.GetKeyDown(Keys.Right))
            {
                Player.Instance.SelectedSeed++;
                AudioContentManager.Instance.PlayEffect("menu_change");
            }
        }

        public void Draw(SpriteBatch sb)
        {
            // The three calls below depend on their order: corn sits at a fixed spot, and wheat
            // and strawberry each go 10 px right of the bag rectangle the previous call left in
            // BagSprite.
            if (IsInitialized && IsActive)
            {
                //Item 1
                //Corn Seeds
                DrawIcon(sb, CornIcon, new Vector2(10, Game1.Instance.ResolutionY - BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 10), Player.Instance.CornSeeds.ToString(), Color.White);

                //Item 2
                //Wheat Seeds
                DrawIcon(sb, WheatIcon, new Vector2(BagSprite.DestinationRect.Right + 10, Game1.Instance.ResolutionY - BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 10), Player.Instance.WheatSeeds.ToString(), Color.White);

                //Item 3
                //Strawberry Seeds
                DrawIcon(sb, StrawberryIcon, new Vector2(BagSprite.DestinationRect.Right + 10, Game1.Instance.ResolutionY - BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue - 10), Player.Instance.StrawberrySeeds.ToString(), Color.White);

                sb.Draw(uiTexture, DownArrowSprite.DestinationRect, DownArrowSprite.SourceRect, DownArrowSprite.DrawColor);
            }
            else if (IsInitialized && !IsActive)
            {
                string helpText = "Press 'E' to select seeds.";
                // Placed 20 px from the left, its top the text height plus 15 px above the bottom
                // of the screen.
                UIManager.DrawTextWithBox(sb, helpText, Color.Black, new Vector2(20, Game1.Instance.ResolutionY - Game1.UiFont.MeasureString(helpText).Y - 15f));
            }
        }

        void DrawIcon(SpriteBatch sb, Sprite itemIcon, Vector2 bagLoc, string text, Color textColor)
        {
            // Rewrites the shared bag rectangle at the global texture scale; the next slot and the
            // arrow read it.
            BagSprite.DestinationRect = new Rectangle((int)bagLoc.X, (int)bagLoc.Y, BagSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, BagSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);
            // Centers the icon in the bag by offsetting half its scaled size from the bag's
            // center.
            itemIcon.DestinationRect = new Rectangle(BagSprite.DestinationRect.Center.X - itemIcon.SourceRect.Width * Game1.GlobalTextureScalarValue / 2,
                BagSprite.DestinationRect.Center.Y - itemIcon.SourceRect.Height * Game1.GlobalTextureScalarValue / 2,
                itemIcon.SourceRect.Width * Game1.GlobalTextureScalarValue, itemIcon.SourceRect.Height * Game1.GlobalTextureScalarValue);

            sb.Draw(uiTexture, BagSprite.DestinationRect, BagSprite.SourceRect, BagSprite.DrawColor);
            sb.Draw(itemTexture, itemIcon.DestinationRect, itemIcon.SourceRect, itemIcon.DrawColor);

            // The count is centered horizontally, its bottom lined up with the bag's bottom edge.
            sb.DrawString(Game1.UiFont, text, new Vector2(BagSprite.DestinationRect.Center.X - Game1.UiFont.MeasureString(text).X / 2,
                BagSprite.DestinationRect.Bottom - Game1.UiFont.MeasureString(text).Y), Color.White);
        }
    }
}
