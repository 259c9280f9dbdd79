/*
 * Builds the map, enemy manager, player and UI, and drives them once per frame. Update handles the
 * Z reset and Escape pause keys, advances the world only in the Running state, and updates the UI
 * in every state. Draw renders the map, enemies, player and UI in that order, so each is painted
 * over the ones before it. The game state is static, and its setter runs OnGameStateChanged on
 * every assignment. Initialize needs the "MapTiles" atlas and the audio manager to exist already,
 * since it generates the map and starts "music".
 */
using System;
using LudumDare41.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LudumDare41
{
    public class GameManager
    {
        private static GameState activeGameState;
        /// <summary>
        /// The field is written before OnGameStateChanged runs, so the new state is visible even if
        /// the handler throws. Assigning the same state again still runs the handler.
        /// </summary>
        public static GameState ActiveGameState { get { return activeGameState; } set { activeGameState = value; OnGameStateChanged(value);} }
        public static GameManager Instance { get; private set; }

        public Player Player { get; private set; }
        public Map Map { get; private set; }
        public EnemyManager EnemyManager { get; private set; }

        public UIManager UiManager { get; private set; }

        /// <summary>
        /// The state that Escape returns to when unpausing. For example, Running, then Escape, sets
        /// this to Running and the state to Paused; Escape again restores Running.
        /// </summary>
        private GameState previousGameState;

        public GameManager()
        {
            Instance = this;
        }

        public void Initialize()
        {
            Map = new Map();
            EnemyManager = new EnemyManager();
            Player = new Player();
            UiManager = new UI.UIManager();

            Map.GenerateMap();
            Player.Initialize();

            UiManager.Initialize();

            AudioContentManager.Instance.PlayMusic("music");
        }

        public void Update(float deltaTime)
        {
            // Z resets in any state, including while paused or after the game has ended, and the
            // game then runs again from its start.
            if (Input.GetKeyDown(Keys.Z))
                ResetGame();

            if (Input.GetKeyDown(Keys.Escape))
            {
                if (ActiveGameState != GameState.Paused)
                {
                    previousGameState = ActiveGameState;
                    ActiveGameState = GameState.Paused;
                }
                else
                {
                    ActiveGameState = previousGameState;
                }
            }

            // In Paused, MainMenu or Ending, the map, enemies and player are frozen.
            if (ActiveGameState == GameState.Running)
            {
                Map.Update(deltaTime);
                EnemyManager.Update(deltaTime);
                Player.Update(deltaTime);
            }

            UiManager.Update(deltaTime);
        }

        public void ResetGame()
        {
            Map.Reset();
            EnemyManager.Reset();
            Player.Reset();
            // Setting Running runs no side effect in OnGameStateChanged, so the music is restarted
            // explicitly after an Ending stopped it.
            ActiveGameState = GameState.Running;
            AudioContentManager.Instance.PlayMusic("music");
        }

        private static void OnGameStateChanged(GameState value)
        {
            switch (value)
            {
                case GameState.Running:
                    break;
                case GameState.Paused:
                    break;
                case GameState.MainMenu:
                    break;
                case GameState.Ending:
                    AudioContentManager.Instance.StopMusic();
                    AudioContentManager.Instance.PlayEffect("game_over");
                    break;
                default:
                    // Any GameState value other than the four cases throws.
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        public void Draw(SpriteBatch sb)
        {
            Map.Draw(sb);
            EnemyManager.Draw(sb);
            Player.Draw(sb);
            UiManager.Draw(sb);
        }
    }
}
