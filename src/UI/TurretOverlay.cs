using System.Collections.Generic;
using System.Linq;
using LudumDare41.Entities;
using LudumDare41.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LudumDare41.UI
{
    /// <summary>
    /// Shows each turret's range as a soft red disc while the range key is held.
    /// </summary>
    public class TurretOverlay
    {
        /// <summary>
        /// Whether or not to show the turret ranges.
        /// </summary>
        private bool showRanges;

        /// <summary>
        /// The input key that is used to show the turret's ranges, can be changed.
        /// </summary>
        public Keys ShowTurretRange = Keys.Tab;

        /// <summary>
        /// The range circles made so far, by radius, so each is made only once.
        /// </summary>
        private readonly Dictionary<int, Texture2D> circleTextures = new Dictionary<int, Texture2D>();

        /// <summary>
        /// Initializes the turret overlay.
        /// </summary>
        public void Initialize()
        {
        }
        /// <summary>
        /// The update loop of the turret overlay. Checks if 'Tab' is pressed to show the turret range.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {
            // Reset every frame so the ranges show only while the key stays down.
            showRanges = false;

            if (Input.GetKey(ShowTurretRange))
            {
                showRanges = true;
            }
        }
        /// <summary>
        /// The draw loop of the turret overlay. Checks if show ranges is true, then instantiates a generated circle at the turret's location with its range.
        /// </summary>
        /// <param name="sb"></param>
        public void Draw(SpriteBatch sb)
        {
            if (showRanges)
            {
                //Iterates through all entities and finds turrets within the game
                var turrets = Entity.AllEntities.Where(x => x is Turret).ToList();

                // ToList never returns null, so this test always passes.
                if (turrets != null)
                {
                    foreach (Turret turret in turrets)
                    {
                        //Generate a circle with the specific color and size for the turret's radius, the first time that radius is shown.
                        var radius = (int)turret.CurrentRange;
                        if (!circleTextures.TryGetValue(radius, out var circleTexture))
                        {
                            circleTexture = GenerateCircleTexture(Game1.Instance.GraphicsDevice, radius, new Color(100, 0, 0, 1), 1.0f);
                            circleTextures.Add(radius, circleTexture);
                        }

                        //Draw the circles to show the range.
                        sb.Draw(circleTexture, turret.Bounds.Center.ToVector2(), null, Color.White, 0f, circleTexture.Bounds.Center.ToVector2(), 1f, SpriteEffects.None, 1.0f);
                    }
                }
            }
        }
        /// <summary>
        /// Generates a circle using distance math between xy coordinates from user inputted values
        /// </summary>
        /// <param name="graphicsDevice">Requests graphics device for generating a circle</param>
        /// <param name="radius">Radius of the generating circle</param>
        /// <param name="color">Color of the circle</param>
        /// <param name="sharpness">How sharp the color edges will be in the circle</param>
        /// <returns></returns>
        public static Texture2D GenerateCircleTexture(GraphicsDevice graphicsDevice, int radius, Color color, float sharpness)
        {
            //Determine the size of the texture needed based on user inputted radius
            int outerRadius = radius * 2;

            //Create new texture that will be used to generate the circle
            Texture2D texture = new Texture2D(graphicsDevice, outerRadius, outerRadius, false, SurfaceFormat.Color);

            //Create the colors that the circle will possess
            Color[] colors = new Color[texture.Width * texture.Height];

            //Create vector using radius so the circle can distance it's length.
            Vector2 radiusVector = new Vector2(radius);

            //Iterate through all X values
            for (int x = 0; x < texture.Width; x++)
            {
                //Iterate through all Y values
                for (int y = 0; y < texture.Height; y++)
                {
                    //Create new vector to get the XY position on the X and Y values
                    Vector2 xyPos = new Vector2(x, y);

                    /* Get the distance between the xy position and the center of the circle.
                     Then divide by the outer radius to separate the texture from the radius.
                     This produces the value used to tell if the current pixel is within the circle and color brightness.*/
                    float xyDistance = Vector2.Distance(radiusVector, xyPos) / outerRadius;

                    //Gets the inner radius based on the outer radius and sharpness to determine how abrupt edges should be.
                    float innerRadius = radius * sharpness / outerRadius;

                    //Gets the outer radius of the circle relative to the texture size.
                    float outerRadiusLocal = (float)radius / outerRadius;

                    //Clamp the xy distance inbetween the inner and outer radius
                    float xyDistClamped = MathHelper.Clamp((xyDistance - innerRadius) / (outerRadiusLocal - innerRadius), 0, 1);

                    //Produces a sharper marginal value, by doing a sharper curve on the x axis.
                    float xyDistanceSmoothStepped = xyDistClamped * xyDistClamped * (3 - 2 * xyDistClamped);

                    //Invert the values and set the color to the specific pixel in the texture.
                    colors[x + y * texture.Width] = color * (1 - xyDistanceSmoothStepped);
                }
            }

            //Sets the texture data to be the colors just created.
            texture.SetData(colors);

            //returns the texture to main.
            return texture;
        }
    }
}
