/*
 * A placed defense that picks the first enabled enemy in range from EnemyManager and turns its gun
 * toward it. It damages that enemy every CurrentFireDelay seconds. The target is dropped once it
 * is disabled or leaves range. TurretLevel is static and shared: UpgradeAllTurrets charges the
 * player, upgrades every existing turret, and raises the level. A turret created later replays the
 * missing upgrades in Initialize, so all turrets end with the same stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;
using LudumDare41.UI;
using Point = Microsoft.Xna.Framework.Point;

namespace LudumDare41.Entities
{
    public class Turret : Entity
    {
        public static int TurretUpgradeCost = 100;
        /// <summary>
        /// Counts from 1. Each level above 1 corresponds to one UpgradeTurret call on every turret.
        /// </summary>
        public static int TurretLevel { get; private set; } = 1;
        public static  int MaxTurretLevel { get; private set; } = 3;

        private Vector2 targetLocation;
        private Sprite turretSprite;
        private Sprite baseSprite;
        private Texture2D texture;
        private Enemy targetEntity;
        private float fireTimer;
        public Point MapLocation { get; set; }


        public override Rectangle Bounds
        {
            get
            {
                if (baseSprite == null)
                {
                    return new Rectangle();
                }
                return baseSprite.DestinationRect;
            }
        }

        public float BaseFireDelay = 0.8f;
        public float CurrentFireDelay = 0.8f;
        public float BaseRange = 100.0f;
        public float CurrentRange = 100.0f;
        public int BaseDamage = 10;
        public int CurrentDamage = 10;
        public int Cost = 100;

        public Turret()
        {
        }

        public override void Initialize()
        {
            texture = SpriteManager.Instance.GetAtlas("Turrets").TextureAtlas;

            // Only a starting aim point, replaced as soon as a target exists.
            targetLocation = new Vector2(Position.X, Position.Y -10);
            baseSprite = new Sprite("Turrets", "turret_base");
            turretSprite = new Sprite("Turrets", "turret_gun"){OriginIsCenter = true};
            
            // Converts the cell to pixels from the base sprite's scaled size, in the same way
            // Plant does.
            baseSprite.DestinationRect = new Rectangle(MapLocation.X * (baseSprite.SourceRect.Width * Game1.GlobalTextureScalarValue),
                MapLocation.Y * (baseSprite.SourceRect.Height * Game1.GlobalTextureScalarValue),
                baseSprite.SourceRect.Width * Game1.GlobalTextureScalarValue,
                baseSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);

            // The gun rectangle starts at the base's center. With OriginIsCenter set, the gun
            // rotates about that point.
            turretSprite.DestinationRect = new Rectangle(baseSprite.DestinationRect.Center.X,
                baseSprite.DestinationRect.Center.Y,
                turretSprite.SourceRect.Width * Game1.GlobalTextureScalarValue,
                turretSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);

            Position = new Vector2(MapLocation.X * (baseSprite.SourceRect.Width * Game1.GlobalTextureScalarValue),
                MapLocation.Y * (baseSprite.SourceRect.Height * Game1.GlobalTextureScalarValue));

            // For example, at TurretLevel 3 a new turret calls UpgradeTurret twice.
            if (TurretLevel > 1)
            {
                for (int i = 1; i < TurretLevel; i++)
                {
                    UpgradeTurret();
                }
            }
        }

        public override void Update(float deltaTime)
        {
            if (!Player.Instance.IsAlive)
            {
                return;
            }

            fireTimer += deltaTime;
            // Range and liveness are checked only when the timer has elapsed. Until then, a target
            // that has left range is still tracked.
            if (fireTimer >= CurrentFireDelay && targetEntity != null)
            {
                var dist = Vector2.Distance(baseSprite.DestinationRect.Center.ToVector2(), targetEntity.Bounds.Center.ToVector2());
                if (!targetEntity.IsEnabled || dist > CurrentRange)
                {
                    targetEntity = null;
                }
                else if (dist <= CurrentRange)
                {
                    Fire();
                }
            }

            // The early return means the search below runs only when there is no target.
            if (targetEntity != null)
            {
                targetLocation = targetEntity.Bounds.Center.ToVector2();

                var direction = targetLocation - baseSprite.DestinationRect.Center.ToVector2();
                turretSprite.Rotation = (float) (Math.Atan2(direction.Y, direction.X) + MathHelper.PiOver2);
                return;
            }

            // The first enabled enemy in list order within range is taken. It is hit at once,
            // whatever fireTimer holds.
            foreach (var enemy in EnemyManager.Instance.AllEnemies)
            {
                // take the first enabled enemy in range
                if (!enemy.IsEnabled) continue;
                if (Vector2.Distance(baseSprite.DestinationRect.Center.ToVector2(), enemy.Bounds.Center.ToVector2()) <= CurrentRange)
                {
                    targetEntity = enemy;
                    Fire();
                    return;
                }
            }
        }

        private void Fire()
        {
            // Resetting the timer here restarts the CurrentFireDelay wait for the next shot.
            targetEntity.TakeDamage(CurrentDamage);
            fireTimer = 0;
        }

        public void ResetAllTurrets()
        {
            // The list is copied with ToList, because Destroy also removes from AllEntities and
            // removing while iterating the live list would throw.
            var turrets = Entity.AllEntities.Where(x => x is Turret).ToList();

            foreach (var entity in turrets)
            {
                Entity.AllEntities.Remove(entity);
                entity.Destroy();
            }
        }

        /// <summary>
        /// Upgrades the turrets 
        /// </summary>
        public static void UpgradeAllTurrets()
        {
            var playerpos = Player.Instance.Position.X;
            // At the maximum level, nothing is charged and only a message and sound are played.
            if (TurretLevel >= MaxTurretLevel)
            {
                UIManager.Instance.InstantiateFloatingText("Turrets already at max level!", Color.White, new Vector2(playerpos - Game1.UiFont.MeasureString("Turrets already at max level!").X /2, Player.Instance.Position.Y -10));
                AudioContentManager.Instance.PlayEffect("no_money");
                return;
            }

            // The upgrade happens only if the player has at least TurretUpgradeCost. The cost is
            // subtracted after all turrets are upgraded.
            if (Player.Instance.Money >= TurretUpgradeCost)
            {
                var turrets = Entity.AllEntities.Where(x => x is Turret).ToList();

                foreach (var entity in turrets)
                {
                    (entity as Turret).UpgradeTurret();
                }

                // Raised after the loop, so turrets built later replay exactly this many upgrades.
                TurretLevel++;
                Player.Instance.Money -= TurretUpgradeCost;
                UIManager.Instance.InstantiateFloatingText("Turret stats increased by 10%", Color.White,
                    new Vector2(playerpos - Game1.UiFont.MeasureString("Turret stats increased by 10%").X / 2, Player.Instance.Position.Y - 10));
                AudioContentManager.Instance.PlayEffect("purchased");
            }
            else
            {
                UIManager.Instance.InstantiateFloatingText("Insufficient Funds", Color.White, new Vector2(playerpos - Game1.UiFont.MeasureString("Insufficient Funds").X / 2, Player.Instance.Position.Y -10));
                AudioContentManager.Instance.PlayEffect("no_money");
            }

            
        }

        /// <summary>
        /// Each step is 10% of the base values. Delay 0.8 drops by 0.08, range 100 grows by 10, and
        /// damage grows by 1. At level 3 this gives 0.64 s, range 120 and damage 12.
        /// </summary>
        private void UpgradeTurret()
        {
            CurrentFireDelay -= BaseFireDelay * 0.1f;
            CurrentDamage += 1;
            CurrentRange += BaseRange * 0.1f;
        }

        public override void Draw(SpriteBatch sb)
        {
            // The gun is drawn after the base, rotated by the angle computed in Update.
            sb.Draw(texture, baseSprite.DestinationRect, baseSprite.SourceRect, baseSprite.DrawColor);
            sb.Draw(texture, turretSprite.DestinationRect, turretSprite.SourceRect, turretSprite.DrawColor, turretSprite.Rotation, turretSprite.Origin, turretSprite.SpriteEffects, turretSprite.Layer);
        }
    }
}
