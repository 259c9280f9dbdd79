/*
 * Drives farming through TestGame's frames: each test restarts a new game, presses or holds keys,
 * then checks the player's stock, the tiles, the entities and, through the screen's pixels, which
 * placeholder sprite is drawn in an area. Times and distances follow from Wait's frames of an
 * eighth of a second and Press's two frames of 0.01 s. Space digs, F plants the selected seed, E
 * opens the seed menu and Q builds a turret, each acting on the tile under the farmer's centre.
 */
using System.Linq;
using LudumDare41.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LudumDare41.Tests
{
    /// <summary>
    /// Moving, digging, planting, harvesting and choosing seeds. The colours are the placeholder
    /// art's, one flat colour a sprite.
    /// </summary>
    public class FarmingTests
    {
        /// <summary>
        /// Each colour is one sprite's flat fill, so Shows finds a sprite by finding its colour
        /// inside an area.
        /// </summary>
        private static readonly Color FarmerFront = new Color(30, 80, 220);
        private static readonly Color FarmerBack = new Color(20, 30, 120);
        private static readonly Color FarmerLeft = new Color(150, 60, 200);
        private static readonly Color FarmerRight = new Color(40, 200, 220);
        private static readonly Color Seeded = new Color(100, 70, 30);
        private static readonly Color CornSprouts = new Color(170, 230, 120);
        private static readonly Color CornSeedling = new Color(120, 200, 60);
        private static readonly Color CornFlowering = new Color(240, 220, 40);
        private static readonly Color Corn = new Color(255, 230, 0);
        private static readonly Color Strawberry = new Color(220, 20, 50);
        private static readonly Color DownArrow = new Color(255, 255, 0);

        [Fact]
        public void MoveWalksAt200PixelsASecondFacingTheKeyAndStaysOnTheMap()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                var start = player.Position;

                // Half a second at 200 px a second is four frames of 0.125 s at 25 px each, 100 px
                // right of the centre.
                TestGame.Wait(0.5f, Keys.D);
                Assert.Equal(start + new Vector2(100, 0), player.Position);
                Assert.True(TestGame.Shows(TestGame.Screen(), player.Bounds, FarmerRight));

                // A quarter second of W moves 50 px up.
                TestGame.Wait(0.25f, Keys.W);
                Assert.Equal(start + new Vector2(100, -50), player.Position);
                Assert.True(TestGame.Shows(TestGame.Screen(), player.Bounds, FarmerBack));

                // Four seconds of A would be 800 px, far more than the 420 px to the left edge, so
                // X ends clamped at 0.
                TestGame.Wait(4f, Keys.A);
                Assert.Equal(0, player.Position.X);
                Assert.True(TestGame.Shows(TestGame.Screen(), player.Bounds, FarmerLeft));

                TestGame.Wait(2f, Keys.S);
                // Two seconds of S would take Y from 190 to 590, so the farmer stops with his
                // bottom edge on the 480 px edge of the map.
                Assert.Equal(480 - player.Bounds.Height, player.Position.Y);
                Assert.True(TestGame.Shows(TestGame.Screen(), player.Bounds, FarmerFront));
            });
        }

        [Fact]
        public void DigTurnsGrassToDirtThatTurnsBackAfter30Seconds()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                // A tile that no other test digs, so its regrowth starts from nothing.
                TestGame.Wait(0.5f, Keys.W);
                TestGame.Press(Keys.Space);
                var tile = TestGame.TileUnderFarmer();
                Assert.Equal((int)TileType.Dirt, tile.TileType);

                // Counting the 0.01 s frame after the dig, the tile is still dirt at 29.76 s and
                // grass again at 30.01 s.
                TestGame.Wait(29.75f);
                Assert.Equal((int)TileType.Dirt, tile.TileType);
                TestGame.Wait(0.25f);
                Assert.Equal((int)TileType.Grass, tile.TileType);
            });
        }

        [Fact]
        public void PlantGrowsThroughFourStagesAndLeavesItsProduce()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                // Restart leaves seed 1 selected, so F plants corn and spends one of the five corn
                // seeds.
                TestGame.Press(Keys.Space);
                TestGame.Press(Keys.F);
                var tile = TestGame.TileUnderFarmer();
                var plant = Assert.IsType<Plant>(tile.EntityOnTile);
                Assert.Equal(4, Player.Instance.CornSeeds);
                var area = plant.Bounds;

                // The farmer steps off, or he would pick the produce up at once.
                TestGame.Wait(0.5f, Keys.W);
                // The area is the plant's bounds taken before stepping off, so the farmer's sprite
                // is no longer drawn over it.
                Assert.True(TestGame.Shows(TestGame.Screen(), area, Seeded));
                // Every 20 s the plant shows its next stage, sprouts, then seedling, then
                // flowering.
                foreach (var stage in new[] { CornSprouts, CornSeedling, CornFlowering })
                {
                    TestGame.Wait(20f);
                    Assert.True(TestGame.Shows(TestGame.Screen(), area, stage));
                }

                // A fourth 20 s ripens it: the plant leaves its tile and the entity list, and one
                // corn item lies where it stood.
                TestGame.Wait(20f);
                var corn = Assert.Single(Map.Instance.ItemsOnMap);
                Assert.Equal("corn", corn.ItemName);
                Assert.Null(tile.EntityOnTile);
                Assert.DoesNotContain(plant, Entity.AllEntities);
                Assert.True(TestGame.Shows(TestGame.Screen(), area, Corn));
            });
        }

        [Fact]
        public void HarvestPaysTheProduceValueAndGivesASeed()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                player.SelectedSeed = (int)InventoryItem.Wheat;
                TestGame.Press(Keys.Space);
                TestGame.Press(Keys.F);
                Assert.Equal(4, player.WheatSeeds);

                // The farmer stays on the tile, so the wheat ripening within 40.5 s is picked up
                // at once: money goes from 500 to 510, one seed comes back and no item is left on
                // the map.
                TestGame.Wait(40.5f);
                Assert.Equal(510, player.Money);
                Assert.Equal(5, player.WheatSeeds);
                Assert.Empty(Map.Instance.ItemsOnMap);
                Assert.True(TestGame.HasFloatingText("+$10"));
            });
        }

        [Fact]
        public void SeedMenuOpensAndCyclesTheSelectedSeedWithWrapping()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var menu = GameManager.Instance.UiManager.SeedSelectMenu;
                var player = Player.Instance;
                TestGame.Press(Keys.E);
                Assert.True(menu.IsActive);

                // Seeds are numbered 1 to 3 and the selection wraps: Right from 1 gives 2, two
                // more give 3 then 1, and Left from 1 gives 3.
                TestGame.Press(Keys.Right);
                Assert.Equal(2, player.SelectedSeed);
                TestGame.Press(Keys.Right);
                TestGame.Press(Keys.Right);
                Assert.Equal(1, player.SelectedSeed);
                TestGame.Press(Keys.Left);
                Assert.Equal(3, player.SelectedSeed);

                // The arrow bobs over the third bag; the upper-right bag holds a strawberry.
                var screen = TestGame.Screen();
                // Areas are pixels of the 640 by 480 screen; the arrow must show above x 126 to
                // 174 and nowhere to its left.
                Assert.True(TestGame.Shows(screen, new Rectangle(126, 390, 48, 32), DownArrow));
                Assert.False(TestGame.Shows(screen, new Rectangle(0, 390, 126, 32), DownArrow));
                Assert.True(TestGame.Shows(screen, new Rectangle(560, 0, 80, 120), Strawberry));

                TestGame.Press(Keys.E);
                Assert.False(menu.IsActive);
            });
        }

        [Fact]
        public void PlantingNeedsEmptyDirtAndASeedInStock()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                // F on undug grass plants nothing.
                TestGame.Press(Keys.F);
                Assert.Null(TestGame.TileUnderFarmer().EntityOnTile);

                TestGame.Press(Keys.Space);
                // Dug dirt but no corn seeds: F again plants nothing.
                player.CornSeeds = 0;
                TestGame.Press(Keys.F);
                Assert.Null(TestGame.TileUnderFarmer().EntityOnTile);

                player.CornSeeds = 2;
                TestGame.Press(Keys.F);
                var plant = TestGame.TileUnderFarmer().EntityOnTile;
                Assert.IsType<Plant>(plant);
                // A second F on the occupied tile neither replaces the plant nor spends a seed, so
                // two seeds become one and there is one plant in all.
                TestGame.Press(Keys.F);
                Assert.Same(plant, TestGame.TileUnderFarmer().EntityOnTile);
                Assert.Equal(1, player.CornSeeds);
                Assert.Single(Entity.AllEntities.OfType<Plant>());
            });
        }

        [Fact]
        public void DiggingLeavesATileThatHoldsSomething()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                // The turret is built first, so Space after it leaves the tile grass: a tile
                // holding an entity is not dug.
                TestGame.Press(Keys.Q);
                TestGame.Press(Keys.Space);
                var tile = TestGame.TileUnderFarmer();
                Assert.Equal((int)TileType.Grass, tile.TileType);
                Assert.IsType<Turret>(tile.EntityOnTile);
            });
        }

        [Fact]
        public void DirtWithAPlantOnItDoesNotRegrow()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                TestGame.Press(Keys.Space);
                TestGame.Press(Keys.F);
                // 31 s is past the 30 s after which bare dirt turns back, yet the planted tile
                // stays dirt.
                TestGame.Wait(31f);
                var tile = TestGame.TileUnderFarmer();
                Assert.Equal((int)TileType.Dirt, tile.TileType);
                Assert.IsType<Plant>(tile.EntityOnTile);
            });
        }
    }
}
