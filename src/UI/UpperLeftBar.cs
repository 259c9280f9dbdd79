using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;

namespace LudumDare41.UI
{
    /// <summary>
    /// Draws a boxed "Health:" label with one heart per point of player health in the top-left
    /// corner.
    /// </summary>
    public class UpperLeftBar
    {
        Sprite heartSprite;

        Texture2D texture;

        /// <summary>
        /// Initializes the upper left bar ui.
        /// </summary>
        public void Initialize()
        {//Initializes the upper left bar with it's specific heart texture.
            heartSprite = new Sprite("UI", "UI_heart");
            texture = SpriteManager.Instance.GetAtlas(heartSprite.AtlasId).TextureAtlas;
        }
        /// <summary>
        /// The update loop for the upper left bar ui.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {

        }
        /// <summary>
        /// The draw loop for the upper left bar ui. 
        /// Draws text on the left side top corner of the screen. 
        /// Draws hearts for player health number of times.
        /// </summary>
        /// <param name="sb"></param>
        public void Draw(SpriteBatch sb)
        {
            //If the player is non existent don't draw the upper left bar.
            if (Player.Instance == null)
                return;

            // The heart row starts 25 pixels past the measured width of this label.
            string healthText = "Health: ";

            //Health bar text's location on screen.
            Vector2 healthTextLoc = new Vector2(20f, 10 + heartSprite.SourceRect.Height * Game1.GlobalTextureScalarValue / 3);
            
            //location of the first heart on the screen.
            Vector2 heartPosition = new Vector2(Game1.UiFont.MeasureString(healthText).X + 25f, 10);
            
            //Draws the health text on the specific location with a box behind it.
            UIManager.DrawTextWithBox(sb, healthText, Color.Black, healthTextLoc);
            // The gap grows by 4 each heart, so the first heart is 4 pixels in and the gaps
            // between hearts are 4 pixels apart.
            int xOffset = 4;

            //Loops the amount of that player's health points and draws the heart ui for each one.
            for (int i = 0; i < Player.Instance.Health; i++)
            {
            //Set the heart sprite to draw based on iterated amount and offsets to draw next to the previous heart.
                heartSprite.DestinationRect = new Rectangle(
                    (int)heartPosition.X + heartSprite.SourceRect.Width * Game1.GlobalTextureScalarValue * i + xOffset,//Sets width offset.
                (int)heartPosition.Y,//Sets height position.
                heartSprite.SourceRect.Width * Game1.GlobalTextureScalarValue,//sets XScale
                    heartSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);//Sets YScale
                // Raised after drawing the rectangle so that heart i is offset by 4*(i+1).
                xOffset += 4;

            //With all the information about the heart, draw the heart on the screen.
                sb.Draw(texture, heartSprite.DestinationRect, heartSprite.SourceRect, heartSprite.DrawColor);
            }
        }
    }
}
