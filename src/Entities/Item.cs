/*
 * Produce dropped by a grown Plant that waits startDelay seconds and then bobs up and down around
 * its spawn point. Its pickup area stays at the spawn point. When that area overlaps the player's
 * bounds, it hands itself to Player.ReceiveItem, shows its Value as floating text, and destroys
 * itself. Value is derived from ItemName in Initialize, which must run before Update or Draw
 * because the Sprite is created there.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;
using LudumDare41.UI;

namespace LudumDare41.Entities
{
    public class Item : Entity
    {
        private Vector2 newPosition;
        /// <summary>
        /// The fixed anchor of the bobbing motion, set once in Initialize.
        /// </summary>
        private Vector2 oldPosition;
        private float oscilationSpeed = 5f;
        private float oscilationAmount = 5f;
        private float timeTracker;
        private float startDelay = 0.5f;
        private float delayTimer;
        private bool HasStartedOscilating;
        public string ItemName { get; set; }
        public int Value { get; private set; }
        /// <summary>
        /// Built from oldPosition rather than Position, so the pickup rectangle does not bob with
        /// the sprite.
        /// </summary>
        public override Rectangle Bounds => new Rectangle((int)oldPosition.X, (int)oldPosition.Y,
                Sprite.SourceRect.Width * Game1.GlobalTextureScalarValue, Sprite.SourceRect.Height * Game1.GlobalTextureScalarValue);

        public Item(string itemName, Vector2 position)
        {
            ItemName = itemName;
            Position = position;
        }

        public override void Initialize()
        {
            oldPosition = Position;
            newPosition = Position;
            Sprite = new Sprite("Items", ItemName);

            SetItemValue(ItemName);
        }

        private void SetItemValue(string itemName)
        {
            // Only the three names Plant.IntToPlant produces are priced. Any other name throws
            // ArgumentOutOfRangeException.
            switch (itemName)
            {
                case "corn":
                    Value = 25;
                    break;
                case "wheat":
                    Value = 10;
                    break;
                case "strawberry":
                    Value = 18;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(itemName));
            }
        }

        public override void Update(float deltaTime)
        {
            // The delay is checked before deltaTime is added. Bobbing therefore begins on the
            // frame after delayTimer first reaches 0.5.
            if (!HasStartedOscilating && delayTimer >= startDelay)
            {
                HasStartedOscilating = true;
            }
            delayTimer += deltaTime;

            // we wanna be able to check the delay first before modifying the time tracker
            timeTracker += deltaTime;
            if (HasStartedOscilating)
            {
                // The offset is sin × 5, which stays within ±5 units of the anchor. One cycle
                // takes 2π/5 ≈ 1.26 s. Because timeTracker counts from spawn, the first bob starts
                // at whatever phase 0.5 s gives.
                newPosition.Y = (float)(oldPosition.Y + Math.Sin(timeTracker * oscilationSpeed) * oscilationAmount);

                this.Position = newPosition;
            }

            if (Bounds.Intersects(Player.Instance.Bounds))
            {
                OnPickup();
            }
        }

        public void OnPickup()
        {
            Player.Instance.ReceiveItem(this);

            // For a corn item the text reads "+$25". It is placed 10 units above the player's Y.
            UIManager.Instance.InstantiateFloatingText($"+${Value}", Color.White, new Vector2(Position.X, Player.Instance.Position.Y -10));
            Destroy();
        }
        public override void Draw(SpriteBatch sb)
        {
            // Nothing is drawn after Destroy has cleared IsEnabled.
            if (IsEnabled)
            {
                var texture = SpriteManager.Instance.GetAtlas(Sprite.AtlasId).TextureAtlas;

                Sprite.DestinationRect = new Rectangle((int)Position.X, (int)Position.Y, 
                    Sprite.SourceRect.Width * Game1.GlobalTextureScalarValue, Sprite.SourceRect.Height * Game1.GlobalTextureScalarValue);
                                             
                sb.Draw(
                    texture,
                    Sprite.DestinationRect,
                    Sprite.SourceRect,
                    Sprite.DrawColor);
            }
        }
    }
}
