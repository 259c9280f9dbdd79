/*
 * Checks the store shown between waves and the player's buy methods: T opens the store, Enter buys
 * the selected item, Right and Left move the selection, and an enemy appearing closes it.
 */
using LudumDare41.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LudumDare41.Tests
{
    /// <summary>
    /// The store between waves and the purchases that it makes.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void StoreSellsSeedsHealthAndUpgradesUntilAWaveStarts()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                var store = GameManager.Instance.UiManager.BetweenWaveStore;
                TestGame.Press(Keys.T);
                Assert.True(store.ShowStore);

                // The money gives the prices: two corn seeds cost 25, two wheat 10, two strawberry
                // 15, a heart 100 and a turret upgrade 100.
                TestGame.Press(Keys.Enter);
                Assert.Equal((7, 475), (player.CornSeeds, player.Money));
                TestGame.Press(Keys.Right);
                TestGame.Press(Keys.Enter);
                Assert.Equal((7, 465), (player.WheatSeeds, player.Money));
                TestGame.Press(Keys.Right);
                TestGame.Press(Keys.Enter);
                Assert.Equal((7, 450), (player.StrawberrySeeds, player.Money));
                TestGame.Press(Keys.Right);
                TestGame.Press(Keys.Enter);
                Assert.Equal((6, 350), (player.Health, player.Money));
                TestGame.Press(Keys.Right);
                TestGame.Press(Keys.Enter);
                Assert.Equal((2, 250), (Turret.TurretLevel, player.Money));

                // Right from the fifth item wraps to the first, corn, and Left from it wraps back
                // to the upgrade.
                TestGame.Press(Keys.Right);
                TestGame.Press(Keys.Enter);
                Assert.Equal((9, 225), (player.CornSeeds, player.Money));
                TestGame.Press(Keys.Left);
                TestGame.Press(Keys.Enter);
                Assert.Equal((3, 125), (Turret.TurretLevel, player.Money));

                // Waves are off after Restart, so a spawned enemy stands in for a wave; one frame
                // later the store is hidden.
                TestGame.Spawn(0, new Vector2(20, 20));
                TestGame.Frame(0.01f);
                Assert.False(store.ShowStore);
            });
        }

        [Fact]
        public void SeedsAndHealthAreRefusedWithoutTheMoney()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                player.Money = 9;
                // With 9 money both this BuySeed call and a 100 heart are refused, leaving stock,
                // health and money unchanged, and each refusal adds its own floating text.
                player.BuySeed(1, 2);
                player.BuyHealth();
                Assert.Equal((5, 5, 9), (player.WheatSeeds, player.Health, player.Money));
                Assert.Equal(2, TestGame.FloatingTexts().FindAll(t => t.Text == "Insufficient Funds").Count);
            });
        }
    }
}
