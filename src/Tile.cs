/*
 * One map cell: its ground type and sprite, its grid coordinates, and at most one entity standing
 * on it. Update gives the entity priority: an enabled entity is updated, a disabled one is
 * dropped, and only an empty Dirt tile advances the regrowth timer until it becomes Grass.
 * ChangeTileType rebuilds the sprite at the same cell whenever the type changes.
 */
using LudumDare41.Entities;
using LudumDare41.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace LudumDare41
{
    public class Tile
    {
        public int TileType { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public Sprite TileSprite { get; private set; }

        public Entity EntityOnTile { get; set; }

        /// <summary>
        /// Time an empty Dirt tile has spent waiting. It is zeroed only on regrowth, so time
        /// gathered before a plant arrived still counts: 20 s before planting leaves 10 s more once
        /// the plant is gone.
        /// </summary>
        private float regrowthTimer;
        private float regrowthDelay = 30f;

        public Tile()
        {
        }

        /// <summary>
        /// A disabled entity is removed on that frame with no regrowth step, so regrowth resumes on
        /// the next frame. With the 30 s delay, a tile dug and left empty turns back to Grass after
        /// 30 s of Update calls.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (EntityOnTile != null && EntityOnTile.IsEnabled)
            {
                EntityOnTile.Update(deltaTime);
                return;
            }
            else if (EntityOnTile != null && !EntityOnTile.IsEnabled)
            {
                EntityOnTile = null;
                return;
            }

            if (TileType == (int)LudumDare41.TileType.Dirt)
            {
                if (EntityOnTile == null)
                {
                    regrowthTimer += deltaTime;

                    if (regrowthTimer >= regrowthDelay)
                    {
                        regrowthTimer = 0f;
                        ChangeTileType((int)LudumDare41.TileType.Grass);
                    }
                }
            }
        }

        /// <summary>
        /// The destination is the grid cell times the scaled tile size: cell x 3 with a 16-pixel
        /// source at scale 4 starts at pixel 192.
        /// </summary>
        public static Tile CreateNewTile(int tileType, int x, int y)
        {
            var tileSprite = new Sprite("MapTiles", IntTypeToTileName(tileType));

            tileSprite.DestinationRect = new Rectangle(x * (tileSprite.SourceRect.Width * Game1.GlobalTextureScalarValue), y * (tileSprite.SourceRect.Height * Game1.GlobalTextureScalarValue), tileSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, tileSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);

            return new Tile
            {
                TileType = tileType,
                X = x,
                Y = y,
                TileSprite = tileSprite
            };
        }

        public void ChangeTileType(int newType)
        {
            TileType = newType;

            TileSprite = new Sprite("MapTiles", IntTypeToTileName(newType));

            TileSprite.DestinationRect = new Rectangle(X * (TileSprite.SourceRect.Width * Game1.GlobalTextureScalarValue), Y * (TileSprite.SourceRect.Height * Game1.GlobalTextureScalarValue), TileSprite.SourceRect.Width * Game1.GlobalTextureScalarValue, TileSprite.SourceRect.Height * Game1.GlobalTextureScalarValue);
        }

        private static string IntTypeToTileName(int tileType)
        {
            switch (tileType)
            {
                case (int)LudumDare41.TileType.Grass:
                    return "Grass";
                case (int)LudumDare41.TileType.Dirt:
                    return "Dirt";
                case (int)LudumDare41.TileType.Stone:
                    return "Stone";
                case (int)LudumDare41.TileType.Mud:
                    return "Mud";
                default:
                    throw new ArgumentOutOfRangeException("tileType");
            }
        }

        public void Draw(SpriteBatch sb)
        {
            var texture = SpriteManager.Instance.GetAtlas(TileSprite.AtlasId).TextureAtlas;

            sb.Draw(texture, TileSprite.DestinationRect, TileSprite.SourceRect, TileSprite.DrawColor);


            // The entity is drawn after the ground, so it appears on top of the tile.
            if (EntityOnTile != null)
            {
                EntityOnTile.Draw(sb);
            }
        }
    }
}
