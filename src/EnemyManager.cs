using System;
using System.Collections.Generic;
using LudumDare41.Entities;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDare41
{
    /// <summary>
    /// Spawns enemies in queued waves and removes disabled ones; a wave starts only after all
    /// enemies are gone and the wave delay has run out.
    /// </summary>
    public class EnemyManager
    {
        private Random random;
        public static EnemyManager Instance { get; private set; }

        public List<Enemy> AllEnemies { get; private set; }
        private List<Enemy> enemiesToRemove { get; set; }

        public int WaveNumber { get; set; }

        public bool WaveIsActive
        {
            get { return AllEnemies.Count != 0; }
        }

        public float NextWaveIn
        {
            // Counts down only while between waves; during a wave waveStartTimer stays at 0, so
            // this reads the full 10 seconds.
            get { return waveDelay - waveStartTimer; }
        }

        //wave spawn info
        private int enemyTypesCount = 2;
        private int baseSpawnCount = 5;
        private float spawnerDelay = 1f; //seconds between spawns
        private float spawnerTimer; //timer to hold on spawner

        private float waveDelay = 10f; //default, 10 seconds
        private float waveStartTimer; //delay to count up for wave start
        private bool betweenWaves;
        private bool canSpawn;

        private Queue<int> waveQueue;

        public EnemyManager()
        {
            AllEnemies = new List<Enemy>();
            enemiesToRemove = new List<Enemy>();

            random = new Random();

            waveQueue = new Queue<int>();

            Instance = this;

        }

        public void Update(float deltaTime)
        {
            // While the player is dead, every timer freezes and nothing spawns.
            if (!Player.Instance.IsAlive)
                return;

            betweenWaves = false;

            // The spawn timer keeps running between waves, so the first enemy of a wave can appear
            // on the very first frame spawning is allowed.
            spawnerTimer += deltaTime;

            //if no enemies spawn, and we are told not to, set the in between waves bool.
            if(AllEnemies.Count == 0 && !canSpawn)
                betweenWaves = true;

            if (betweenWaves)
            {
                //count up to wave delay
                waveStartTimer += deltaTime;

                //if the queue doesn't have a wave in it, increment the wave number and make a new wave
                if (waveQueue.Count == 0)
                {
                    WaveNumber++;
                    GenerateWave();
                }

                //when wave timer complete, tell spawner to start spawning
                if (waveStartTimer >= waveDelay)
                {
                    canSpawn = true;
                    waveStartTimer = 0.0f;
                }
            }
            
            //if we can spawn (no enemies alive, delay reached)
            if (canSpawn)
            {
                //if the wave has more enemies queued
                if (waveQueue.Count > 0)
                {
                    //spawn one enemy every few seconds
                    if (spawnerTimer >= spawnerDelay)
                    {
                        SpawnNewEnemy(waveQueue.Dequeue());
                        spawnerTimer = 0.0f;
                    }
                }
                else
                {
                    //if the queue is empty, stop spawning enemies
                    canSpawn = false;
                }
            }

            // Removal is deferred to a second pass because removing from a List while enumerating
            // it throws.
            foreach (var enemy in AllEnemies)
            {
                if (!enemy.IsEnabled)
                {
                    enemiesToRemove.Add(enemy);
                    continue;
                }

                enemy.Update(deltaTime);
            }

            foreach (var enemy in enemiesToRemove)
            {
                if(AllEnemies.Contains(enemy))
                    AllEnemies.Remove(enemy);
            }

            enemiesToRemove.Clear();
        }

        public void Draw(SpriteBatch sb)
        {
            foreach (var enemy in AllEnemies)
            {
                if(enemy.IsEnabled)
                    enemy.Draw(sb);
            }
        }

        public void SpawnNewEnemy(int type)
        {
            switch (type)
            {
                case 0:
                {
                    var enemy = new Gremlin();
                    enemy.Initialize();
                    enemy.Position = GetRandomSpawnLoc();
                    AllEnemies.Add(enemy);
                    break;
                }
                case 1:
                {
                    var enemy = new Ant();
                    enemy.Initialize();
                    enemy.Position = GetRandomSpawnLoc();
                    AllEnemies.Add(enemy);
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Positions are 20 pixels in from an edge; random.Next's upper bound is exclusive, so x
        /// stays below Right and y below Bottom.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 GetRandomSpawnLoc()
        {
            //spawns at one of the four sides of the map
            var possibleSpawnPositions = new Microsoft.Xna.Framework.Vector2[4];
            possibleSpawnPositions[0] = new Microsoft.Xna.Framework.Vector2(random.Next(Map.Instance.MapBounds.Left,Map.Instance.MapBounds.Right), 20.0f);
            possibleSpawnPositions[1] = new Microsoft.Xna.Framework.Vector2(20.0f, random.Next(Map.Instance.MapBounds.Top, Map.Instance.MapBounds.Bottom));
            possibleSpawnPositions[2] = new Microsoft.Xna.Framework.Vector2(random.Next(Map.Instance.MapBounds.Left, Map.Instance.MapBounds.Right), Map.Instance.MapBounds.Bottom - 20);
            possibleSpawnPositions[3] = new Microsoft.Xna.Framework.Vector2(Map.Instance.MapBounds.Right - 20, random.Next(Map.Instance.MapBounds.Top, Map.Instance.MapBounds.Bottom));

            // Every side is equally likely; all four candidates are built on each call, so Random
            // is advanced each time.
            return possibleSpawnPositions[random.Next(0, possibleSpawnPositions.Length)];
        }

        private void GenerateWave()
        {
            //every round spawn one more than the last round
            for (var i = 0; i < baseSpawnCount + WaveNumber; i++)
                waveQueue.Enqueue(random.Next(0, enemyTypesCount));
        }

        /// <summary>
        /// Timers and the spawner timer are not cleared, so a partly elapsed wave delay carries
        /// over into the new game.
        /// </summary>
        public void Reset()
        {
            WaveNumber = 0;
            waveQueue.Clear();
            AllEnemies.Clear();
            betweenWaves = false;
            canSpawn = false;
        }
    }

}
