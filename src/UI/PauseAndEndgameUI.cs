/*
 * Draws the game-over image while the game is in the Ending state and a boxed pause message while
 * it is Paused; Update does nothing.
 */
using LudumDare41.Entities;
using LudumDare41.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDare41.UI
{
    public class PauseAndEndgameUI
    {
        private const string PausedText = "   Paused!   \n 'Z' to restart";

        private Texture2D texture;
        private Sprite gameOverText;

        public void Initialize()
        {
            gameOverText = new Sprite("UI", "UI_game_over");
            texture = SpriteManager.Instance.GetAtlas(gameOverText.AtlasId).TextureAtlas;

            // Centered using the image's source size with no global scale applied, e.g. a 400-wide
            // image on a 1280 screen starts at X 440.
            gameOverText.DestinationRect = new Rectangle(Game1.Instance.ResolutionX / 2 - gameOverText.SourceRect.Width / 2, Game1.Instance.ResolutionY / 2 - gameOverText.SourceRect.Height / 2, gameOverText.SourceRect.Width, gameOverText.SourceRect.Height);
        }

        public void Update(float deltaTime)
        {
        }

        public void Draw(SpriteBatch sb)
        {
            if (GameManager.ActiveGameState == GameState.Ending)
            {
                sb.Draw(texture, gameOverText.DestinationRect, gameOverText.SourceRect, Color.White);
            }

            if (GameManager.ActiveGameState == GameState.Paused)
            {
                // The text is centered by measuring the whole two-line string in the UI font.
                UIManager.DrawTextWithBox(sb, PausedText, Color.Black, new Vector2(Game1.Instance.ResolutionX / 2 - Game1.UiFont.MeasureString(PausedText).X/2, Game1.Instance.ResolutionY / 2 - Game1.UiFont.MeasureString(PausedText).Y/2));
            }      
        }
    }
}
