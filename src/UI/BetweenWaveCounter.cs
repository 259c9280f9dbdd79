/*
 * Shows a centered 3, 2, 1 countdown while no wave is active and EnemyManager reports at most 3
 * seconds until the next wave. A tick sound plays at most once per second. Update picks the digit
 * from NextWaveIn, and Draw shows whichever digit was picked last.
 */
using LudumDare41.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDare41.UI
{
    public class BetweenWaveCounter
    {
        private Texture2D texture;
        private Sprite activeSprite;
        private Sprite one;
        private Sprite two;
        private Sprite three;

        /// <summary>
        /// Advances on every Update, even outside the countdown, so the first tick can sound as
        /// soon as the countdown begins.
        /// </summary>
        private float timer;
        private float playEffectDelay = 1f;

        public void Initialize()
        {
            one = new Sprite("UI", "1");
            two = new Sprite("UI", "2");
            three = new Sprite("UI", "3");
            texture = SpriteManager.Instance.GetAtlas(one.AtlasId).TextureAtlas;
            activeSprite = three;

            // All three digits share this rect, sized from the 3 sprite. For example, a screen
            // width of 1280 and a 64-pixel digit give X 608, at a quarter of the screen height.
            var centerRect = new Rectangle((Game1.Instance.ResolutionX / 2) - (three.SourceRect.Width * Game1.GlobalTextureScalarValue / 2), Game1.Instance.ResolutionY / 4, three.SourceRect.Width * Game1.GlobalTextureScalarValue, three.SourceRect.Height * Game1.GlobalTextureScalarValue);

            three.DestinationRect = one.DestinationRect = two.DestinationRect = centerRect;
        }

        public void Update(float deltaTime)
        {
            timer += deltaTime;

            if (!EnemyManager.Instance.WaveIsActive)
            {
                if (EnemyManager.Instance.NextWaveIn <= 3f)
                {
                    // The bands leave gaps, such as 2.05 or anything below 0.5, where the previous
                    // digit stays shown.
                    if (EnemyManager.Instance.NextWaveIn <= 3 && EnemyManager.Instance.NextWaveIn >= 2.1)
                    {
                        activeSprite = three;
                        PlayEffect();
                    }

                    if (EnemyManager.Instance.NextWaveIn <= 2 && EnemyManager.Instance.NextWaveIn >= 1.1)
                    {
                        activeSprite = two;
                        PlayEffect();
                    }

                    if (EnemyManager.Instance.NextWaveIn <= 1 && EnemyManager.Instance.NextWaveIn >= 0.5)
                    {
                        activeSprite = one;
                        PlayEffect();
                    }
                }
            }
        }

        private void PlayEffect()
        {
            if (timer >= playEffectDelay)
            {
                AudioContentManager.Instance.PlayEffect("counter");
                timer = 0;
            }
        }

        public void Draw(SpriteBatch sb)
        {
            if (!EnemyManager.Instance.WaveIsActive)
            {
                if(EnemyManager.Instance.NextWaveIn <= 3f)
                     sb.Draw(texture, activeSprite.DestinationRect, activeSprite.SourceRect, Color.White);
            }
        }
    }
}
