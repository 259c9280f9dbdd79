/*
 * Holds the player's movement, facing, map clamping, health, money and seed stock, plus the dig,
 * plant, buy and turret actions. Each Update runs HandleInput, which sums movement into
 * positionChanges and fires one-press actions. Update then adds that sum to Position and clamps
 * the result with BindPlayerToMap. Initialize must follow the Map's creation, since it centers the
 * player on MapBounds and builds the facing sprites that Bounds and Draw read. Other code reaches
 * the player through the static Instance.
 */
using System;
using LudumDare41.Entities;
using LudumDare41.Graphics;
using LudumDare41.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LudumDare41
{
    public class Player
    {
        /// <summary>
        /// Set by the constructor, so the most recently constructed Player is the one static
        /// callers reach.
        /// </summary>
        public static Player Instance { get; private set; }
        public bool IsAlive { get; private set; }

        private Sprite[] Sprites;
        /// <summary>
        /// Sprites index set by the last movement key handled: 0 down, 1 up, 2 left, 3 right. It
        /// picks the drawn sprite and the size Bounds uses.
        /// </summary>
        private int facing;

        //public variables
        public float Speed = 200f;
        public Vector2 Position = Vector2.Zero;

        /// <summary>
        /// The top-left corner is Position. The size is the facing sprite's source size times the
        /// global scale, e.g. a 16x12 source at scale 4 gives 64x48. The rectangle is rebuilt on
        /// every read, which BindPlayerToMap relies on after each clamp.
        /// </summary>
        public Rectangle Bounds { get { return new Rectangle((int)Position.X, (int)Position.Y, Sprites[facing].SourceRect.Width * Game1.GlobalTextureScalarValue, Sprites[facing].SourceRect.Height * Game1.GlobalTextureScalarValue); } }

        //Player stats
        public int Money = 500;
        public int Health = 5;
        public static int HealthCost = 100;
        public int Kills;

        //Player Hotkeys
        private Keys up = Keys.W;
        private Keys down = Keys.S;
        private Keys left = Keys.A;
        private Keys right = Keys.D;
        private Keys dig = Keys.Space;
        private Keys plant = Keys.F;
        private Keys buildTurret = Keys.Q;
        private Keys TestFunction = Keys.B;

        //Player Seeds
        private int selectedSeed = 1;

        /// <summary>
        /// Wraps over 1 to 3: any value above 3 becomes 1 and any below 1 becomes 3, so callers can
        /// step it either way without checks. Its value goes to PlantSeed as the seed type.
        /// </summary>
        public int SelectedSeed
        {
            get { return selectedSeed; }
            set
            {
                if (value > 3)
                {
                    selectedSeed = 1;
                    return;
                }

                if (value < 1)
                {
                    selectedSeed = 3;
                    return;
                }

                selectedSeed = value;
            }
        }

        /// <summary>
        /// Seed stock per crop: PlantSeed spends one, and ReceiveItem and BuySeed add to it. Reset
        /// does not touch these.
        /// </summary>
        public int CornSeeds = 5;
        public int StrawberrySeeds = 5;
        public int WheatSeeds = 5;

        public Player()
        {
            IsAlive = true;
            Instance = this;
        }

        /// <summary>
        /// Reads Map.Instance, so the map must exist first. Draw replaces the DestinationRect set
        /// here on every frame, so it only matters before the first Draw.
        /// </summary>
        public void Initialize()
        {
            Position = Map.Instance.MapBounds.Center.ToVector2();

            // Sprites
            // 0 - Front (facing south)
            // 1 - Back  (facing north)
            // 2 - Left  (facing west)
            // 3 - Right (facing east)
            Sprites = new[]
            {
                new Sprite("Player", "Farmer_front"),
                new Sprite("Player", "Farmer_back"),
                new Sprite("Player", "Farmer_left"),
                new Sprite("Player", "Farmer_right"),
            };

            Sprites[facing].DestinationRect = new Rectangle((int)Position.X * (Sprites[facing].SourceRect.Width * Game1.GlobalTextureScalarValue), (int)Position.Y * (Sprites[facing].SourceRect.Height * Game1.GlobalTextureScalarValue), Sprites[facing].SourceRect.Width * Game1.GlobalTextureScalarValue, Sprites[facing].SourceRect.Height * Game1.GlobalTextureScalarValue);
        }

        /// <summary>
        /// Movement for the current Update only: it is added to Position and then zeroed, so
        /// nothing carries into the next frame.
        /// </summary>
        private Vector2 positionChanges = new Vector2();

        /// <summary>
        /// Restores position, facing, money, health and kills to their start values; seeds, Speed
        /// and sprites are kept.
        /// </summary>
        internal void Reset()
        {
            positionChanges = new Vector2();
            IsAlive = true;
            Position = Map.Instance.MapBounds.Center.ToVector2();
            facing = 0;
            Money = 500;
            Health = 5;
            Kills = 0;
        }

        /// <summary>
        /// Input comes first, then the position step, then clamping; this order keeps the player
        /// from ending a frame outside MapBounds.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!IsAlive)
                return;

            HandleInput(deltaTime);

            Position += positionChanges;
            positionChanges = new Vector2();

            BindPlayerToMap();
        }


        /// <summary>
        /// Later checks win for facing: holding W and D moves up and right by Speed*deltaTime each
        /// and leaves facing 3. At Speed 200 and a 0.016 s frame that is 3.2 pixels per axis.
        /// Movement keys act on every held frame, while dig, plant and build act once per press.
        /// </summary>
        private void HandleInput(float deltaTime)
        {
            if (Input.GetKey(up))
            {
                positionChanges.Y -= Speed * deltaTime;
                facing = 1;
            }

            if (Input.GetKey(down))
            {
                positionChanges.Y += Speed * deltaTime;
                facing = 0;
            }

            if (Input.GetKey(left))
            {
                positionChanges.X -= Speed * deltaTime;
                facing = 2;
            }

            if (Input.GetKey(right))
            {
                positionChanges.X += Speed * deltaTime;
                facing = 3;
            }

            if (Input.GetKeyDown(dig))
                Dig();

            if (Input.GetKeyDown(plant))
                PlantSeed(SelectedSeed);

            if (Input.GetKeyDown(buildTurret))
                BuildTurret();

            Input.GetKeyDown(TestFunction);
        }

        /// <summary>
        /// Turns the tile under the player's center into Dirt only when no entity is on it, so
        /// plants and turrets are never dug over. Tile.Update later regrows the dirt.
        /// </summary>
        private void Dig()
        {
            if (Map.Instance.GetTileAtLocation(Bounds.Center).EntityOnTile == null)
            {
                Map.Instance.ChangeTileTypeAtPosition(Bounds.Center, (int)TileType.Dirt);
                AudioContentManager.Instance.PlayEffect("dig");
            }
        }

        /// <summary>
        /// Money is added and the sound played before the name is checked, so an unknown ItemName
        /// still pays out before the exception is thrown.
        /// </summary>
        public void ReceiveItem(Item item)
        {
            Money += item.Value;

            AudioContentManager.Instance.PlayEffect("pickup");

            switch (item.ItemName)
            {
                case "corn":
                    CornSeeds ++;
                    break;
                case "wheat":
                    WheatSeeds ++;
                    break;
                case "strawberry":
                    StrawberrySeeds ++;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("ItemName");
            }
        }

        /// <summary>
        /// Each call removes one health. At 1 health a hit reaches 0, marks the player dead and
        /// switches the game to Ending, after which Update ignores input.
        /// </summary>
        public void TakeDamage()
        {
            Health--;
            FloatText("- <3", Color.Red);
            AudioContentManager.Instance.PlayEffect("hurt");

            if (Health <= 0)
            {
                IsAlive = false;
                GameManager.ActiveGameState = GameState.Ending; 
                return;
            }
        }

        /// <summary>
        /// Acts only on an empty Dirt tile under the player's center; elsewhere nothing happens,
        /// even for an unknown seedType. A seed is spent only while stock remains, and with none
        /// left the press does nothing and gives no feedback.
        /// </summary>
        private void PlantSeed(int seedType)
        {
            var currentTile = Map.Instance.GetTileAtLocation(Bounds.Center);

            if(currentTile.TileType == (int)TileType.Dirt && currentTile.EntityOnTile == null)
            {
                switch (seedType)
                {
                    case (int)InventoryItem.Corn:
                        if (CornSeeds > 0)
                        {
                            currentTile.EntityOnTile = new Plant(new Point(currentTile.X, currentTile.Y), seedType);
                            currentTile.EntityOnTile.Initialize();

                            CornSeeds -= 1;
                        }
                        break;
                    case (int)InventoryItem.Wheat:
                        if (WheatSeeds > 0)
                        {
                            currentTile.EntityOnTile = new Plant(new Point(currentTile.X, currentTile.Y), seedType);
                            currentTile.EntityOnTile.Initialize();

                            WheatSeeds -= 1;
                        }
                        break;
                    case (int)InventoryItem.Strawberry:
                        if (StrawberrySeeds > 0)
                        {
                            currentTile.EntityOnTile = new Plant(new Point(currentTile.X, currentTile.Y), seedType);
                            currentTile.EntityOnTile.Initialize();

                            StrawberrySeeds -= 1;
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("SelectedSeed");
                }
            }
        }

        /// <summary>
        /// Money is checked twice: an early refusal at zero or less, then a check against the
        /// turret's own Cost. Placement needs an existing tile with no entity on it. The turret's
        /// Position is the player's top-left corner, while MapLocation is the tile's grid cell.
        /// </summary>
        private void BuildTurret()
        {
            if (Money <= 0)
            {
                FloatText("Insufficient Funds", Color.White);
                AudioContentManager.Instance.PlayEffect("no_money");
                return;
            }

            var currentTile = Map.Instance.GetTileAtLocation(Bounds.Center);

            if(currentTile != null && currentTile.EntityOnTile == null)
            {
                var turret = new Turret
                {
                    Position = Position,
                    MapLocation = new Point(currentTile.X, currentTile.Y)
                };

                // A turret that costs more than Money is built but then destroyed without being
                // placed, so that it leaves Entity.AllEntities again.
                if (Money >= turret.Cost)
                {
                    Money -= turret.Cost;
                    currentTile.EntityOnTile = turret;
                    currentTile.EntityOnTile.Initialize();
                    AudioContentManager.Instance.PlayEffect("turret_placed");

                    return;
                }

                turret.Destroy();
                FloatText("Insufficient Funds", Color.White);
                AudioContentManager.Instance.PlayEffect("no_money");
            }
        }

        private void FloatText(string text, Color color)
        {
            UIManager.Instance.InstantiateFloatingText(text, color, new Vector2(Position.X, Position.Y - 10));
        }

        /// <summary>
        /// seed is the store slot: 0 corn, 1 wheat, 2 strawberry, and any other value throws. The
        /// price is charged once whatever quantity is, so quantity 2 adds two corn seeds for one
        /// CornSeedCost.
        /// </summary>
        public void BuySeed(int seed, int quantity)
        {
            switch (seed)
            {
                case 0:
                    if (Money >= Plant.CornSeedCost)
                    {
                        CornSeeds += quantity;
                        Money -= Plant.CornSeedCost;
                        FloatText(string.Format("+{0} Corn seeds, -${1}", quantity, Plant.CornSeedCost), Color.White);
                        AudioContentManager.Instance.PlayEffect("purchased");
                        return;
                    }

                    FloatText("Insufficient Funds", Color.White);
                    AudioContentManager.Instance.PlayEffect("no_money");
                    break;
                case 1:
                    if (Money >= Plant.WheatSeedCost)
                    {
                        WheatSeeds += quantity;
                        Money -= Plant.WheatSeedCost;
                        FloatText(string.Format("+{0} Wheat seeds, -${1}", quantity, Plant.WheatSeedCost), Color.White);
                        AudioContentManager.Instance.PlayEffect("purchased");
                        return;
                    }

                    FloatText("Insufficient Funds", Color.White);
                    AudioContentManager.Instance.PlayEffect("no_money");
                    break;
                case 2:
                    if (Money >= Plant.StrawberrySeedCost)
                    {
                        StrawberrySeeds += quantity;
                        Money -= Plant.StrawberrySeedCost;
                        FloatText(string.Format("+{0} Strawberry seeds, -${1}", quantity, Plant.StrawberrySeedCost), Color.White);
                        AudioContentManager.Instance.PlayEffect("purchased");
                        return;
                    }

                    FloatText("Insufficient Funds", Color.White);
                    AudioContentManager.Instance.PlayEffect("no_money");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("seed");
            }
        }

        public void BuyHealth()
        {
            if (Money >= Player.HealthCost)
            {
                Health++;
                Money -= Player.HealthCost;
                AudioContentManager.Instance.PlayEffect("purchased");
                return;
            }

            FloatText("Insufficient Funds", Color.White);
            AudioContentManager.Instance.PlayEffect("no_money");
        }

        /// <summary>
        /// Each check reads Bounds again from the updated Position. With the map's right edge at
        /// 1000 and a width of 64, X 950 gives Right 1014, so X becomes 936. For a player wider
        /// than the map, the right check runs last and wins.
        /// </summary>
        private void BindPlayerToMap()
        {
            if (Bounds.Left < Map.Instance.MapBounds.Left)
                Position.X = Map.Instance.MapBounds.Left;

            if (Bounds.Top < Map.Instance.MapBounds.Top)
                Position.Y = Map.Instance.MapBounds.Top;

            if (Bounds.Right > Map.Instance.MapBounds.Right)
                Position.X = Map.Instance.MapBounds.Right - Bounds.Width;

            if (Bounds.Bottom > Map.Instance.MapBounds.Bottom)
                Position.Y = Map.Instance.MapBounds.Bottom - Bounds.Height;
        }

        /// <summary>
        /// Rebuilds the destination from Position on every frame, then draws the facing sprite from
        /// its atlas texture.
        /// </summary>
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sb)
        {
            var texture = SpriteManager.Instance.GetAtlas(Sprites[facing].AtlasId).TextureAtlas;

            Sprites[facing].DestinationRect = new Rectangle((int)Position.X, (int)Position.Y, Sprites[facing].SourceRect.Width * Game1.GlobalTextureScalarValue, Sprites[facing].SourceRect.Height * Game1.GlobalTextureScalarValue);

            sb.Draw(texture, Sprites[facing].DestinationRect, Sprites[facing].SourceRect, Sprites[facing].DrawColor);
        }
    }
}
