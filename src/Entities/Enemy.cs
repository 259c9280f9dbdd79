/*
 * Base for enemies: it holds health, the movement and attack tuning that subclasses read and
 * write, damage handling, and rotated drawing. Subclasses override Initialize, Update and Attack.
 * TakeDamage subtracts health and shows the loss as floating text. At zero or below, it counts a
 * kill, plays a sound and calls Destroy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;
using LudumDare41.UI;

namespace LudumDare41.Entities
{
    public class Enemy : Entity
    {
        public int Health { get; set; } = 100;

        public int MaxHealth { get; set; } = 100;
        /// <summary>
        /// The point a subclass steers toward. Initialize starts it at the spawn position.
        /// </summary>
        protected Vector2 desiredPosition;

        /// <summary>
        /// Distance in units per second; movement multiplies it by deltaTime.
        /// </summary>
        protected float speed = 75.0f;
        protected float threshHold = 5f;
        protected float attackTimer = 0f;
        protected float AttackDelay = 1.5f;

        public Enemy()
        {
        }

        public override void Initialize()
        {
            desiredPosition = Position;
        }

        public override void Update(float deltaTime)
        {
            if (!Player.Instance.IsAlive)
            {
                return;
            }
        }

        protected virtual void Attack()
        {
        }

        public virtual void TakeDamage(int damage)
        {
            // Health is not clamped, so an overkill leaves it negative. Any value of zero or below
            // triggers the death path.
            Health -= damage;
            
            UIManager.Instance.InstantiateFloatingText($"-{damage} hp", Color.PaleVioletRed, Position);
            if (Health <= 0)
            {
                Player.Instance.Kills++;
                AudioContentManager.Instance.PlayEffect("mobdead");
                Destroy();
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            var texture = SpriteManager.Instance.GetAtlas(Sprite.AtlasId).TextureAtlas;

            // Position is used as the rectangle's corner, and the size is the source rectangle
            // scaled by GlobalTextureScalarValue.
            Sprite.DestinationRect = new Rectangle((int)Position.X, (int)Position.Y,
                Sprite.SourceRect.Width * Game1.GlobalTextureScalarValue,
                Sprite.SourceRect.Height * Game1.GlobalTextureScalarValue);

            sb.Draw(
                texture,
                Sprite.DestinationRect,
                Sprite.SourceRect,
                Sprite.DrawColor,
                Sprite.Rotation,
                Sprite.Origin,
                Sprite.SpriteEffects,
                Sprite.Layer);
        }
    }
}
