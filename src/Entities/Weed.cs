/*
 * A weed bound to a map cell. Initialize loads its "weed" sprite and that sprite's atlas texture,
 * and each Update adds the frame time to timer. Its Draw renders nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;
using Point = Microsoft.Xna.Framework.Point;

namespace LudumDare41.Entities
{
    public class Weed : Entity
    {
        private Point MapPosition;
        private float timer;
        private Texture2D texture;
        private float spreadDelay = 45.0f;

        public Weed(Point mapPosition)
        {
            MapPosition = mapPosition;
        }

        public override void Initialize()
        {
            Sprite = new Sprite("Plants", "weed");
            texture = SpriteManager.Instance.GetAtlas(Sprite.AtlasId).TextureAtlas;
        }

        public override void Update(float deltaTime)
        {
            // The timer only accumulates, growing by the frame time on every call.
            timer += deltaTime;
        }

        public override void Draw(SpriteBatch sb)
        {
        }
    }
}
