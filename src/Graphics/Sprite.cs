using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDare41.Graphics
{
    /// <summary>
    /// One region of an atlas, with where and how it is drawn. The source rectangle is looked up
    /// by sprite id in the atlas of that id, so the atlas must be loaded first.
    /// </summary>
    public class Sprite
    {
        public string AtlasId { get; private set; }
        public Rectangle SourceRect { get; private set; }
        public Rectangle DestinationRect { get; set; }
        public Color DrawColor { get; set; } = Color.White;
        public float Rotation { get; set; }
        /// <summary>
        /// When set, the origin is the middle of the source, so the sprite turns about its centre.
        /// </summary>
        public bool OriginIsCenter { get; set; }
        public Vector2 Origin { get { return OriginIsCenter ? new Vector2(SourceRect.Width / 2f, SourceRect.Height / 2f) : Vector2.Zero; } }
        public SpriteEffects SpriteEffects { get; set; } = SpriteEffects.None;
        public float Layer { get; set; }

        public Sprite(string atlasId, string spriteId)
        {
            AtlasId = atlasId;
            SourceRect = SpriteManager.Instance.GetAtlas(atlasId).GetSprite(spriteId);
        }
    }
}
