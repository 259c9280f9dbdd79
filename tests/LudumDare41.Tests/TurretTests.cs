/*
 * Checks turrets built with Q on the tile under the farmer: what they cost, how they shoot enemies
 * in range, the range drawn while Tab is held, and the shared level that UpgradeAllTurrets raises.
 * Turret.TurretLevel is static, so an upgrade reaches turrets already built and those built later,
 * and Restart sets it back to 1. Waves stay off after Restart, so the only enemies are those
 * placed with TestGame.Spawn.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using LudumDare41.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LudumDare41.Tests
{
    /// <summary>
    /// Building turrets, their fire, their ranges and their upgrades.
    /// </summary>
    public class TurretTests
    {
        /// <summary>
        /// The grass sprite's flat colour, to tell a range overlay from plain ground.
        /// </summary>
        private static readonly Color Grass = new Color(60, 160, 60);
        private static readonly Color HealthBarFill = new Color(0, 220, 0);

        [Fact]
        public void TurretCosts100AndIsRefusedWithoutTheMoney()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                TestGame.Press(Keys.Q);
                Assert.IsType<Turret>(TestGame.TileUnderFarmer().EntityOnTile);
                // The turret took 100 of the 500 starting money.
                Assert.Equal(400, player.Money);

                // A quarter second of D moves 50 px, more than one 32 px tile, so the refused
                // build is tried on an empty tile.
                TestGame.Wait(0.25f, Keys.D);
                player.Money = 50;
                TestGame.Press(Keys.Q);
                Assert.Null(TestGame.TileUnderFarmer().EntityOnTile);
                Assert.Equal(50, player.Money);
                Assert.True(TestGame.HasFloatingText("Insufficient Funds"));
                Assert.Single(Entity.AllEntities.OfType<Turret>());
            });
        }

        [Fact]
        public void TurretShootsAnEnemyInRangeUntilItDies()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                TestGame.Press(Keys.Q);
                var turret = (Turret)TestGame.TileUnderFarmer().EntityOnTile;
                // An ant with no plant to go for stands still, 70 px from the turret.
                var ant = TestGame.Spawn(1, turret.Bounds.Center.ToVector2() + new Vector2(40, -60));
                TestGame.Frame(0.01f);
                Assert.Equal(30, ant.MaxHealth);

                // The second frame brings the first shot: 10 damage takes the ant from 30 to 20,
                // and its health bar is drawn 10 px above its position.
                TestGame.Frame(0.01f);
                Assert.Equal(20, ant.Health);
                var bar = new Rectangle((int)ant.Position.X, (int)ant.Position.Y - 10, 32, 8);
                Assert.True(TestGame.Shows(TestGame.Screen(), bar, HealthBarFill));

                // No second shot comes within 0.75 s, so the delay between shots is longer than
                // that; within 1.75 s the ant is dead, counted as a kill and dropped from the
                // enemy list.
                TestGame.Wait(0.75f);
                Assert.Equal(20, ant.Health);
                TestGame.Wait(1f);
                Assert.False(ant.IsEnabled);
                Assert.Equal(1, Player.Instance.Kills);
                Assert.DoesNotContain(ant, EnemyManager.Instance.AllEnemies);
            });
        }

        [Fact]
        public void TurretLeavesAnEnemyOutOfRange()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                TestGame.Press(Keys.Q);
                var turret = (Turret)TestGame.TileUnderFarmer().EntityOnTile;
                // 100 px right of the turret's centre, at the level-1 range of 100, the ant is
                // never hit.
                var ant = TestGame.Spawn(1, turret.Bounds.Center.ToVector2() + new Vector2(100, 0));
                TestGame.Wait(1f);
                Assert.Equal(ant.MaxHealth, ant.Health);
            });
        }

        [Fact]
        public void HoldingTabDrawsEachTurretsRange()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                TestGame.Press(Keys.Q);
                var centre = TestGame.TileUnderFarmer().EntityOnTile.Bounds.Center;
                TestGame.Wait(0.5f, Keys.W);
                // Half a second of W moves the farmer 100 px up, off the pixel 60 px right of the
                // turret, which then shows grass.
                Assert.Equal(Grass, TestGame.Pixel(TestGame.Screen(), centre.X + 60, centre.Y));

                TestGame.Frame(0.01f, Keys.Tab);
                var screen = TestGame.Screen();
                // With Tab held, that pixel inside the range of 100 turns redder, while one 110 px
                // out stays grass.
                Assert.True(TestGame.Pixel(screen, centre.X + 60, centre.Y).R > Grass.R + 50);
                Assert.Equal(Grass, TestGame.Pixel(screen, centre.X + 110, centre.Y));

                // Keeping Tab held makes no new texture each frame: the device's list of its
                // resources stays as it was.
                var resources = (ICollection)typeof(GraphicsDevice)
                    .GetField("_resources", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(TestGame.Game.GraphicsDevice);
                // The count is taken after Tab's first frame, so only frames that keep Tab held
                // are compared.
                var count = resources.Count;
                TestGame.Wait(0.5f, Keys.Tab);
                Assert.Equal(count, resources.Count);
            });
        }

        [Fact]
        public void UpgradeRaisesEveryTurretToLevel3AndNewTurretsCatchUp()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                TestGame.Press(Keys.Q);
                var first = (Turret)TestGame.TileUnderFarmer().EntityOnTile;
                // Level 2 raises the range from 100 to 110, and a turret already built takes it at
                // once.
                Turret.UpgradeAllTurrets();
                Assert.Equal(2, Turret.TurretLevel);
                Assert.Equal(110f, first.CurrentRange, 3);

                TestGame.Wait(0.25f, Keys.D);
                TestGame.Press(Keys.Q);
                var second = (Turret)TestGame.TileUnderFarmer().EntityOnTile;
                // A turret built after the upgrade starts at the current level, with damage 11
                // against level 1's 10.
                Assert.Equal(110f, second.CurrentRange, 3);
                Assert.Equal(11, second.CurrentDamage);

                Turret.UpgradeAllTurrets();
                Assert.Equal(3, Turret.TurretLevel);
                Assert.Equal(120f, first.CurrentRange, 3);
                // At level 3 the range is 120 and the delay between shots 0.64 s.
                Assert.Equal(0.64f, second.CurrentFireDelay, 3);
                // 500, less two turrets and two upgrades at 100 each, leaves 100.
                Assert.Equal(100, player.Money);

                // Level 3 is the top: another upgrade changes nothing, charges nothing and shows a
                // message.
                Turret.UpgradeAllTurrets();
                Assert.Equal(3, Turret.TurretLevel);
                Assert.Equal(120f, first.CurrentRange, 3);
                Assert.Equal(100, player.Money);
                Assert.True(TestGame.HasFloatingText("Turrets already at max level!"));
            });
        }

        [Fact]
        public void UpgradeIsRefusedWithoutTheMoney()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                TestGame.Press(Keys.Q);
                var turret = (Turret)TestGame.TileUnderFarmer().EntityOnTile;
                // 99 is one short of the 100 an upgrade costs, so the refusal keeps level, range
                // and money as they were.
                Player.Instance.Money = 99;
                Turret.UpgradeAllTurrets();
                Assert.Equal(1, Turret.TurretLevel);
                Assert.Equal(100f, turret.CurrentRange);
                Assert.Equal(99, Player.Instance.Money);
                Assert.True(TestGame.HasFloatingText("Insufficient Funds"));
            });
        }
    }
}
