/*
 * Checks the game as first started, before any key has been pressed: StartFirst runs this
 * collection ahead of the others, which is why this test calls no Restart.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace LudumDare41.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsGrassMapFarmerAtCentreAndPlaysMusic()
        {
            TestGame.Run(() =>
            {
                var map = GameManager.Instance.Map;
                // 20 by 15 tiles over a 640 by 480 map make each tile 32 pixels square.
                Assert.Equal(20, map.TileMap.GetLength(0));
                Assert.Equal(15, map.TileMap.GetLength(1));
                foreach (var tile in map.TileMap)
                    Assert.Equal((int)TileType.Grass, tile.TileType);
                Assert.Equal(new Rectangle(0, 0, 640, 480), map.MapBounds);

                var player = GameManager.Instance.Player;
                // The farmer starts at 320, 240.
                Assert.Equal(map.MapBounds.Center.ToVector2(), player.Position);
                Assert.Equal(5, player.Health);
                Assert.Equal(500, player.Money);
                Assert.Equal(5, player.CornSeeds);
                Assert.Equal(0, player.Kills);
                Assert.Equal(GameState.Running, GameManager.ActiveGameState);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.True(MediaPlayer.IsRepeating);
            });
        }
    }
}
