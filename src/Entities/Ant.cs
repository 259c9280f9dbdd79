/*
 * An enemy that seeks the nearest Plant, walks toward it, and, while its bounds overlap the
 * plant's, attacks on a timer. Each attack destroys the plant and damages the player. targetPlant
 * is shared between Update, FindTarget and Attack. Once the target is disabled or missing, the
 * next Update searches Entity.AllEntities again instead of moving.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using LudumDare41.Graphics;
using LudumDare41.UI;

namespace LudumDare41.Entities
{
    public class Ant : Enemy
    {
        /// <summary>
        /// Set only by FindTarget. It is kept until the plant stops being enabled, which Attack
        /// causes through Destroy.
        /// </summary>
        private Plant targetPlant;
        private Vector2 targetPosition;

        public override void Initialize()
        {
            base.Initialize();
            Sprite = new Sprite("Enemy", "enemy_ant") {OriginIsCenter = true};
            MaxHealth = 30;
            Health = MaxHealth;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            if (!IsEnabled)
            {
                return;
            }

            // if already has a target
            if (targetPlant != null && targetPlant.IsEnabled)
            {
                // target is already in reach
                if (targetPlant.Bounds.Intersects(Bounds))
                {
                    desiredPosition = Position;
                    // The timer grows only while the bounds overlap and is reset after each
                    // attack. With AttackDelay at 1.5, roughly 90 frames at 60 fps pass between
                    // attacks.
                    attackTimer += deltaTime;
                    if (attackTimer >= AttackDelay)
                    {
                        Attack();
                        attackTimer = 0;
                    }
                }

                targetPosition = targetPlant.Bounds.Center.ToVector2();
                var direction = targetPosition - Position;
                // Atan2 measures from +X, so a quarter turn is added for a sprite that faces up.
                // For example, direction (0,-1) gives -π/2 + π/2 = 0, which means no rotation.
                Sprite.Rotation = (float) (Math.Atan2(direction.Y, direction.X) + MathHelper.PiOver2);
                desiredPosition = targetPlant.Position;
                // Inside threshHold the ant stops, so it does not jitter around the target point.
                // Because the distance is at least threshHold here, the vector passed to Normalize
                // is never zero.
                if (Vector2.Distance(Position, desiredPosition) >= threshHold)
                {
                    var dirVector = desiredPosition - Position;
                    dirVector.Normalize();
                    Position += dirVector * speed * deltaTime;
                }

                if (targetPlant.Bounds.Intersects(Bounds))
                {
                    desiredPosition = Position;
                }
            }
            else
            {
                FindTarget();
            }
        }

        private void FindTarget()
        {
            // ToList never yields null. On an empty list, the old targetPlant stays as it is and
            // the search repeats next frame.
            var plants = Entity.AllEntities.Where(x => x is Plant).ToList();
            if (plants == null || plants.Count <= 0)
            {
                return;
            }

            Plant closestPlant = null;
            foreach (var entity in plants)
            {
                if (closestPlant == null)
                {
                    closestPlant = entity as Plant;
                    continue;
                }

                // The strict comparison means that on equal distances the plant earlier in
                // AllEntities wins.
                if (Vector2.Distance(Position, entity.Position) < Vector2.Distance(Position, closestPlant.Position))
                {
                    closestPlant = entity as Plant;
                }
            }

            targetPlant = closestPlant;
        }

        protected override void Attack()
        {
            // Destroy clears IsEnabled, so on the next Update the ant falls into FindTarget.
            targetPlant.Destroy();
            Player.Instance.TakeDamage();

        }
    }
}
