/*
 * Drives a running game through TestGame to check wave timing and counts, gremlin contact damage
 * and ant plant-eating. Each test runs its body inside TestGame.Run and calls Restart first, then
 * reads shared instances such as Player.Instance and EnemyManager.Instance. Wait advances game
 * time, with an optional held key, so the assertions pin exact timings and break if intervals,
 * speeds or damage rates change.
 */
using System;
using System.Linq;
using LudumDare41.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LudumDare41.Tests
{
    /// <summary>
    /// Waves, and what gremlins and ants do.
    /// </summary>
    public class WaveTests
    {
        /// <summary>
        /// Colour expected in the countdown box when three seconds remain.
        /// </summary>
        private static readonly Color CounterThree = new Color(255, 100, 0);

        [Fact]
        public void WavesComeEvery10SecondsWithACountdownAndOneMoreEnemyEachTime()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                TestGame.Waves = true;
                Player.Instance.Health = 1000;
                var enemies = EnemyManager.Instance;
                Assert.Equal(1, enemies.WaveNumber);

                // After 7.125 s the countdown is at or under 3 s, consistent with a 10 s wave
                // interval.
                TestGame.Wait(7.125f);
                Assert.True(enemies.NextWaveIn <= 3f);
                Assert.True(TestGame.Shows(TestGame.Screen(), new Rectangle(304, 120, 32, 32), CounterThree));
                TestGame.Wait(2.75f);
                Assert.False(enemies.WaveIsActive);

                // Enemies appear one per second: the first about 10 s in, then one more each
                // second up to six.
                for (var count = 1; count <= 6; count++)
                {
                    TestGame.Wait(count == 1 ? 0.125f : 1f);
                    Assert.Equal(count, enemies.AllEnemies.Count);
                    var at = enemies.AllEnemies.Last().Position;
                    var bounds = Map.Instance.MapBounds;
                    // Takes the smallest distance to the left, right, top or bottom edge, so each
                    // newcomer must spawn within 30 pixels of some edge.
                    Assert.True(Math.Min(Math.Min(at.X, bounds.Right - at.X), Math.Min(at.Y, bounds.Bottom - at.Y)) <= 30);
                }
                // Two more seconds with no new arrival shows the wave stops at six.
                TestGame.Wait(2f);
                Assert.Equal(6, enemies.AllEnemies.Count);

                // Loops over a snapshot in case damage changes AllEnemies.
                foreach (var enemy in enemies.AllEnemies.ToList())
                    enemy.TakeDamage(enemy.Health);
                TestGame.Wait(0.25f);
                Assert.Equal(6, Player.Instance.Kills);
                Assert.False(enemies.WaveIsActive);
                Assert.Equal(2, enemies.WaveNumber);
            });
        }

        [Fact]
        public void GremlinChasesTheFarmerAndTakesAHeartEvery1Point5SecondsOfContact()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                var gremlin = TestGame.Spawn(0, player.Position - new Vector2(200, 0));
                TestGame.Wait(2f);
                // After 2 s the gremlin has stopped 50 px short of the player, and health is still
                // 5.
                Assert.Equal(player.Position.X - 50, gremlin.Position.X, 0);
                Assert.Equal(5, player.Health);

                // The first heart goes by 2.75 s and the next 1.5 s later: 4 at 3.75 s, 3 at 4.25
                // s.
                TestGame.Wait(0.75f);
                Assert.Equal(4, player.Health);
                TestGame.Wait(1f);
                Assert.Equal(4, player.Health);
                TestGame.Wait(0.5f);
                Assert.Equal(3, player.Health);
            });
        }

        [Fact]
        public void AntEatsTheNearestPlantAndTheFarmerLosesAHeart()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                TestGame.Press(Keys.Space);
                TestGame.Press(Keys.F);
                // The first plant is the far one; moving right for 0.5 s puts the second plant
                // nearer x 600.
                var far = TestGame.TileUnderFarmer().EntityOnTile;
                TestGame.Wait(0.5f, Keys.D);
                TestGame.Press(Keys.Space);
                TestGame.Press(Keys.F);
                var near = TestGame.TileUnderFarmer().EntityOnTile;
                TestGame.Wait(0.5f, Keys.W);

                // The ant spawns on the near plant's row, so after 5 s only that plant is gone and
                // the player lost one heart.
                TestGame.Spawn(1, new Vector2(600, near.Position.Y));
                TestGame.Wait(5f);
                Assert.False(near.IsEnabled);
                Assert.True(far.IsEnabled);
                Assert.Equal(4, player.Health);
            });
        }
    }
}
