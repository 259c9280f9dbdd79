/*
 * A crop placed on a map cell. It moves through four sprite stages, each lasting its type's
 * GrowthStageDelay. After the last stage, it spawns an Item of the same kind into
 * Map.Instance.ItemsOnMap and destroys itself. Initialize must run before Update, Draw or Bounds,
 * because the sprites and pixel position are built there from MapLocation. The static seed costs
 * are shared by every plant.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;
using Point = Microsoft.Xna.Framework.Point;

namespace LudumDare41.Entities
{
    public class Plant : Entity
    {
        public static int CornSeedCost = 25;
        public static int WheatSeedCost = 10;
        public static int StrawberrySeedCost = 15;
            

        /// <summary>
        /// Index into Sprites: 0 to 3 are drawn stages, and reaching 4 means fully grown.
        /// </summary>
        private int growthStage = 0;
        private float growthTimer = 0f;
        
        public int PlantType { get; private set; }
        public Point MapLocation { get; set; }
        public float GrowthStageDelay { get; private set; }
        private Sprite[] Sprites { get; set; }
        /// <summary>
        /// False once growthStage reaches 4, so Draw never indexes past the last sprite.
        /// </summary>
        private bool DoDraw => growthStage < 4;
        public override Rectangle Bounds
        {
            get
            {
                // The hit area is the current stage's rectangle, so it can change size as the
                // plant grows.
                if (Sprites[growthStage] != null)
                {
                    return Sprites[growthStage].DestinationRect;
                }
                return new Rectangle();
            }
        }

        public Plant(Point mapLoc, int plantType)
        {
            PlantType = plantType;
            MapLocation = mapLoc;
        }

        public override void Initialize()
        {
            // Throws ArgumentOutOfRangeException for a PlantType outside the InventoryItem values.
            var plantType = IntToPlant(PlantType);
            GrowthStageDelay = GetPlantTypeGrowthDelay(PlantType);

            Sprites = new []
            {
                new Sprite("Plants", "seeded"),
                new Sprite("Plants", $"{plantType}_sprouts"),
                new Sprite("Plants", $"{plantType}_seedling"),
                new Sprite("Plants", $"{plantType}_flowering"),
            };

            for (int i = 0; i < Sprites.Length; i++)
            {
                // Converts the cell to pixels. For example, cell (3,2) with a 16-pixel source and
                // a scale of 2 gives a 32×32 rectangle at (96,64).
                Sprites[i].DestinationRect = new Rectangle(MapLocation.X * (Sprites[i].SourceRect.Width * Game1.GlobalTextureScalarValue),
                MapLocation.Y * (Sprites[i].SourceRect.Height * Game1.GlobalTextureScalarValue),
                Sprites[i].SourceRect.Width * Game1.GlobalTextureScalarValue,
                Sprites[i].SourceRect.Height * Game1.GlobalTextureScalarValue);
            }
                       
            // The position is taken from the stage-0 sprite, and a new Item spawns there.
            Position = new Vector2(MapLocation.X * (Sprites[0].SourceRect.Width * Game1.GlobalTextureScalarValue), 
                MapLocation.Y * (Sprites[0].SourceRect.Height * Game1.GlobalTextureScalarValue));
        }

        private float GetPlantTypeGrowthDelay(int type)
        {
            // This value is per stage, and four stage steps are needed. Corn therefore yields
            // after 80 s, wheat after 40 s and strawberry after 60 s.
            switch (type)
            {
                case (int)InventoryItem.Corn:
                    return 20;
                case (int)InventoryItem.Wheat:
                    return 10;
                case (int)InventoryItem.Strawberry:
                    return 15;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
        private string IntToPlant(int type)
        {
            switch (type)
            {
                case (int)InventoryItem.Corn:
                    return "corn";
                case (int)InventoryItem.Wheat:
                    return "wheat";
                case (int)InventoryItem.Strawberry:
                    return "strawberry";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        public override void Update(float deltaTime)
        {
            if (!IsEnabled)
            {
                return;
            }

            growthTimer += deltaTime;
            
            // The timer is set to 0 rather than reduced, so the time left over from the frame is
            // dropped.
            if (growthTimer >= GrowthStageDelay)
            {
                growthStage++;
                growthTimer = 0;
            }

            // grown checking
            if (growthStage > 3)
            {
                // The item name comes from the same mapping that Item.SetItemValue prices, so the
                // two must stay in step.
                var item = new Item(IntToPlant(PlantType), Position);
                item.Initialize();
                Map.Instance.ItemsOnMap.Add(item);
                // Destroy removes the plant from AllEntities and disables it, so later Updates
                // return early.
                Destroy();
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            if (DoDraw)
            {
                var texture = SpriteManager.Instance.GetAtlas(Sprites[growthStage].AtlasId).TextureAtlas;
                sb.Draw(texture, Sprites[growthStage].DestinationRect, Sprites[growthStage].SourceRect, Sprites[growthStage].DrawColor);
            }
        }
    }
}
