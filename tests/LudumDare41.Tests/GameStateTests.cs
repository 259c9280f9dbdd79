/*
 * Checks the switches between GameManager's running, paused and ending states: Escape pauses and
 * resumes, health falling to zero ends the game, and Z starts a new one. State is read from
 * GameManager.ActiveGameState and from MediaPlayer, whose music follows the game's state.
 */
using System.Linq;
using LudumDare41.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace LudumDare41.Tests
{
    /// <summary>
    /// Pause, reset and game over.
    /// </summary>
    public class GameStateTests
    {
        private static readonly Color BoxBackground = new Color(240, 230, 200);
        private static readonly Color GameOverImage = new Color(120, 0, 0);

        [Fact]
        public void EscapePausesTheWorldWithABoxAndReturns()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                var start = player.Position;
                TestGame.Press(Keys.Escape);
                Assert.Equal(GameState.Paused, GameManager.ActiveGameState);
                // While paused, half a second of D moves the farmer not at all, yet the frames
                // still draw the pause box.
                TestGame.Wait(0.5f, Keys.D);
                Assert.Equal(start, player.Position);
                Assert.True(TestGame.Shows(TestGame.Screen(), new Rectangle(250, 210, 140, 60), BoxBackground));

                TestGame.Press(Keys.Escape);
                Assert.Equal(GameState.Running, GameManager.ActiveGameState);
                // After the second Escape the same half second moves him the usual 100 px.
                TestGame.Wait(0.5f, Keys.D);
                Assert.Equal(start + new Vector2(100, 0), player.Position);
            });
        }

        [Fact]
        public void ResetAfterGameOverRunsANewGameWithoutWhatStoodOnTheMap()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                // A plant, then a turret one step right, leave things on the map for Z to clear.
                TestGame.Press(Keys.Space);
                TestGame.Press(Keys.F);
                TestGame.Wait(0.25f, Keys.D);
                TestGame.Press(Keys.Q);
                player.Kills = 3;
                // Five hits take the five starting hearts to zero, which switches to Ending.
                for (var i = 0; i < 5; i++)
                    player.TakeDamage();
                Assert.Equal(GameState.Ending, GameManager.ActiveGameState);

                TestGame.Press(Keys.Z);
                Assert.Equal(GameState.Running, GameManager.ActiveGameState);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                // Z alone puts these back, so Restart does not need to set them.
                Assert.Equal((5, 500, 0), (player.Health, player.Money, player.Kills));
                Assert.Equal(Map.Instance.MapBounds.Center.ToVector2(), player.Position);
                Assert.DoesNotContain(Entity.AllEntities, e => e is Plant || e is Turret);
                Assert.All(Map.Instance.TileMap.Cast<Tile>(), t => Assert.Null(t.EntityOnTile));
                Assert.All(Map.Instance.TileMap.Cast<Tile>(), t => Assert.Equal((int)TileType.Grass, t.TileType));

                // The new game takes input again: 100 px right of the map's centre after half a
                // second.
                TestGame.Wait(0.5f, Keys.D);
                Assert.Equal(Map.Instance.MapBounds.Center.X + 100, player.Position.X);
            });
        }

        [Fact]
        public void GameEndsAtNoHeartsWithTheMusicStoppedAndTheGameOverImage()
        {
            TestGame.Run(() =>
            {
                TestGame.Restart();
                var player = Player.Instance;
                player.Health = 1;
                // A gremlin spawned on the farmer reaches him within 2 s and takes his last heart.
                TestGame.Spawn(0, player.Position);
                TestGame.Wait(2f);
                Assert.Equal(0, player.Health);
                Assert.False(player.IsAlive);
                Assert.Equal(GameState.Ending, GameManager.ActiveGameState);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                // 320, 240 is the middle of the 640 by 480 screen, which the game-over image
                // covers.
                Assert.Equal(GameOverImage, TestGame.Pixel(TestGame.Screen(), 320, 240));
            });
        }
    }
}
