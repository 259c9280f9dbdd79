using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDare41.UI
{
    /// <summary>
    /// A short message that rises at Speed pixels per second until LifeSpan seconds pass, then
    /// disables itself so its owner can drop it.
    /// </summary>
    public class ScrollingText
    {
        /// <summary>
        /// The text that the scrolling ui will hold and display.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The color of the text that is being used for the scrolling ui.
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// The timer that is being used for the lifespan of the ui before disappearing.
        /// </summary>
        private float timer = 0f;

        /// <summary>
        /// The position of the scrolling ui that is relative to the screen and window, not the map.
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// If the scrolling ui is enabled or not, if not it cannot be seen.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// The speed at which the ui will go upwards in the update loop.
        /// </summary>
        public float Speed = 10.0f;

        /// <summary>
        /// The lifespan in seconds of the ui before it is no longer enabled to be seen.
        /// </summary>
        public float LifeSpan { get; set; } = 1.5f;
        /// <summary>
        /// Constructor for the scrolling ui.
        /// </summary>
        /// <param name="text">Takes in text from the ui manager</param>
        /// <param name="color">Takes in a color to be used for the text sprite.</param>
        /// <param name="position">Takes a position relative to the screen from the ui manager.</param>
        public ScrollingText(string text, Color color, Vector2 position)
        {//Sets the scrolling text up with the sent in data.
            // Position is in screen space, so the text does not follow the map camera.
            Text = text;
            TextColor = color;
            Position = position;
            // Starts enabled; the owning list removes it once it turns false.
            IsEnabled = true;
        }
        /// <summary>
        /// The update loop for the scrolling ui.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {
            //Timer for how long the scrollingText should live in seconds.
            timer += deltaTime;
            // Checked before moving, so on the frame it expires the text stays where it was and is
            // no longer drawn.
            if (timer >= LifeSpan)
            {
            //Sets the scrollingText to not be enabled when it reaches the lifespan.
                IsEnabled = false;
                // Returning here freezes the position once expired; the timer keeps nothing else
                // alive.
                return;
            }
            //Updates it's y position based on speed every every update loop.
            Position = new Vector2(Position.X, Position.Y - Speed * deltaTime);
        }
        /// <summary>
        /// The draw loop for the scrolling ui.
        /// </summary>
        /// <param name="sb"></param>
        public void Draw(SpriteBatch sb)
        {//Draws the Scrolling text if it is enabled.
            // Disabled text is skipped even if the caller draws it.
            if (IsEnabled)
            {
            //Draws the string of what ever color it is set to with the specific font.
                sb.DrawString(Game1.UiFont,Text,Position,TextColor);
            }
        }
    }
}
