using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Entities;
using LudumDare41.Graphics;

namespace LudumDare41.UI
{
    /// <summary>
    /// Draws a health bar over each enemy that has taken damage; enemies at full health get no bar.
    /// </summary>
    public class EnemyOverlay
    {
        /// <summary>
        /// The texture that the ui uses, from the 'UI' atlas.
        /// </summary>
        Texture2D texture;
        
        /// <summary>
        /// The progress bar which draws behind the progress bar to show how much health is left.
        /// </summary>
        Sprite progressBarBackground;


        /// <summary>
        /// The progress bar that changes width in order to display the health of enemies.
        /// </summary>
        Sprite progressBarFiller;

        /// <summary>
        /// Initializes the enemy overlay.
        /// </summary>
        public void Initialize()
        {//Instantiates the enemy overlay with sprites and textures.
            progressBarBackground = new Sprite("UI", "ui_progressbar_bg");
            progressBarFiller = new Sprite("UI", "ui_progressbar_fill");

            // Both bars are cut from this one atlas texture, so it must be the "UI" atlas the two
            // sprites were built from.
            texture = SpriteManager.Instance.GetAtlas("UI").TextureAtlas;
        }
        /// <summary>
        /// The update loop for the enemy overlay.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {

        }
        /// <summary>
        /// The draw loop for the enemy overlay. Iterates through all enemies in an enemy manager; and for all enemies, checks if the enemy's health is not max. If it's not max, it draws the enemy's progressbar above them.
        /// </summary>
        /// <param name="sb"></param>
        public void Draw(SpriteBatch sb)
        {
            //Iterate through the enemy manager and check every instance of enemy to see if they're at max health.
            foreach (Enemy enemy in EnemyManager.Instance.AllEnemies)
            {
                // Uses inequality rather than less-than, so an enemy whose health rose above its
                // maximum would also get a bar.
                if (enemy.Health != enemy.MaxHealth)
                {
                    // The bar is 32 pixels wide and sits 10 pixels above the enemy's position;
                    // only its height follows the global texture scale.
                    Rectangle progressBarBgBounds = new Rectangle((int)enemy.Position.X, (int)enemy.Position.Y - 10, 32, 4 * Game1.GlobalTextureScalarValue);
                    // The float cast keeps the ratio from truncating to zero; for example 3 of 4
                    // health gives 0.75 * 32 = 24 pixels of fill.
                    int progessBarFillVal = (int)(((float)enemy.Health / enemy.MaxHealth) * progressBarBgBounds.Width);
                    Rectangle progressBarFillBounds = new Rectangle(progressBarBgBounds.X, progressBarBgBounds.Y, progessBarFillVal, progressBarBgBounds.Height);

                    //Draw the enemy's progressbar above their sprite based on how much health they have.
                    sb.Draw(texture, progressBarBgBounds, progressBarBackground.SourceRect, Color.White);
                    // Drawn after the background so the fill covers it from the left edge.
                    sb.Draw(texture, progressBarFillBounds, progressBarFiller.SourceRect, Color.White);
                }

            }
        }
    }
}
