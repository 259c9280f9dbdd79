namespace LudumDare41.UI
{
    /// <summary>
    /// Holds only an active flag; every update and draw step is empty.
    /// </summary>
    public class TurretSelectMenu
    {
        /// <summary>
        /// Value that toggles the turret select menu.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Initializes the turret select menu
        /// </summary>
        public void Initialize()
        {

        }
        /// <summary>
        /// The update loop for the turret select menu.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {

        }
        /// <summary>
        /// The draw loop for the turret menu.
        /// </summary>
        /// <param name="sb"></param>
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sb)
        {

        }
    }
}
