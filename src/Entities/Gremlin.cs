/*
 * An enemy that chases the player's position and hits the player when their bounds overlap once
 * AttackDelay has elapsed. attackTimer keeps running between contacts, so the first touch after a
 * long chase can hit at once.
 */
using Microsoft.Xna.Framework;
using LudumDare41.Graphics;

namespace LudumDare41.Entities
{
    public class Gremlin : Enemy
    {
        public override void Initialize()
        {
            base.Initialize();
            Sprite = new Sprite("Enemy", "enemy_left");
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            if (!IsEnabled || !Player.Instance.IsAlive)
            {
                return;
            }

            // The timer is not reset here. It resets only inside Attack, so without contact it
            // keeps growing past AttackDelay.
            attackTimer += deltaTime;
            if (attackTimer >= AttackDelay)
            {
                if (Player.Instance.Bounds.Intersects(Bounds))
                {
                    Attack();
                }
            }

            desiredPosition = Player.Instance.Position;
            if (Vector2.Distance(Position, desiredPosition) >= threshHold)
            {
                var dirVector = desiredPosition - Position;
                dirVector.Normalize();
                Position += dirVector * speed * deltaTime;
            }
        }

        protected override void Attack()
        {
            // Attack is skipped for a dead player, and in that case the timer is not reset.
            if (Player.Instance.IsAlive == false) return;

            Player.Instance.TakeDamage();
            attackTimer = 0;
        }
    }
}
