/*
 * Holds a fixed 20 by 15 grid of tiles and a list of loose items, and turns world pixel positions
 * into tile cells. A cell's pixel size is the "Grass" sprite size from the MapTiles atlas
 * multiplied by Game1.GlobalTextureScalarValue. GenerateMap has to run before anything that reads
 * the tile size, MapBounds or the grid, because it loads the atlas and creates every tile. Update
 * ticks every tile and enabled item, then drops disabled items. Draw renders the tiles and then
 * the items.
 */
using System;
using System.Collections.Generic;
using LudumDare41.Entities;
using LudumDare41.Graphics;
using LudumDare41.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LudumDare41
{
    public class Map
    {
        public static Map Instance { get; private set; }
        public int MapWidth { get; private set; }
        public int MapHeight { get; private set; }

        public Tile[,] TileMap { get; private set; }

        public Atlas MapAtlas { get; private set; }

        //sprite size at world scale
        private int tileSpriteWidth { get { return MapAtlas.GetSprite("Grass").Width * Game1.GlobalTextureScalarValue; }}
        /// <summary>
        /// Read from the atlas on every access, so it throws NullReferenceException while MapAtlas
        /// is still unset before GenerateMap.
        /// </summary>
        private int tileSpriteHeight { get { return MapAtlas.GetSprite("Grass").Height * Game1.GlobalTextureScalarValue; } }
        #region Items
        public List<Item> ItemsOnMap { get; private set; }
        private List<Item> itemsToRemove { get; set; }
        #endregion

        /// <summary>
        /// The map's pixel size; with 32-pixel tiles this is 640 by 480. EnemyManager reads it to
        /// pick spawn points along the edges.
        /// </summary>
        public Rectangle MapBounds { get { return new Rectangle(0,0, MapWidth * tileSpriteWidth, MapHeight * tileSpriteHeight);} }

        public Map()
        {
            //base grid size
            MapWidth = 20;
            MapHeight = 15;

            // Indexed as [x, y], column first, which is the order every lookup below uses.
            TileMap = new Tile[MapWidth, MapHeight];

            #region Init Item Containers
            ItemsOnMap = new List<Item>();
            itemsToRemove = new List<Item>();
            #endregion

            Instance = this;
        }
        public void GenerateMap()
        {
            // The atlas must already be registered; Game1 adds "MapTiles" to the SpriteManager
            // before GameManager.Initialize calls this.
            MapAtlas = SpriteManager.Instance.GetAtlas("MapTiles");

            for (var y = 0; y < MapHeight; y++)
            {
                for (var x = 0; x < MapWidth; x++)
                {
                    // Every cell starts as grass, with its grid coordinates passed so the tile
                    // knows where it sits.
                    TileMap[x,y] = Tile.CreateNewTile((int)TileType.Grass,x,y);
                }
            }
        }

        public void ChangeTileTypeAtPosition(Point position, int newType)
        {
            // Integer division maps a pixel to its cell; for example, (70, 40) with 32-pixel tiles
            // gives cell (2, 1).
            var posx = position.X / tileSpriteWidth;
            var posy = position.Y / tileSpriteHeight;

            // Positions outside the map are ignored here, while GetTileAtLocation throws for them.
            // The sign is checked on the position, as division truncates -31 to -1 to index 0.
            if (position.X < 0 || posx > MapWidth - 1 || position.Y < 0 || posy > MapHeight - 1)
                return;

            TileMap[posx, posy].ChangeTileType(newType);
        }

        public Tile GetTileAtLocation(Point position)
        {
            var posx = position.X / tileSpriteWidth;
            var posy = position.Y / tileSpriteHeight;

            if (position.X < 0 || posx > MapWidth - 1 || position.Y < 0 || posy > MapHeight - 1)
                throw new ArgumentOutOfRangeException("position");

            return TileMap[posx, posy];
        }

        public void Reset()
        {
            for (var y = 0; y < MapHeight; y++)
            {
                for (var x = 0; x < MapWidth; x++)
                {
                    // Anything placed on a tile is destroyed, which takes it out of play, and
                    // dropped; the tile is then set back to type 1, the type GenerateMap uses.
                    TileMap[x, y].EntityOnTile?.Destroy();
                    // Cleared after Destroy so the tile no longer refers to the removed entity.
                    TileMap[x, y].EntityOnTile = null;
                    TileMap[x, y].ChangeTileType((int)TileType.Grass);
                }
            }
        }

        public void Update(float deltaTime)
        {
            for (var y = 0; y < MapHeight; y++)
            {
                for (var x = 0; x < MapWidth; x++)
                {
                    TileMap[x,y].Update(deltaTime);
                }
            }

            #region Item updates
            // Disabled items are collected and removed after the loop, because removing from a
            // List during foreach throws InvalidOperationException.
            foreach (var item in ItemsOnMap)
            {
                if (!item.IsEnabled)
                {
                    itemsToRemove.Add(item);
                    continue;
                }

                item.Update(deltaTime);
            }

            foreach (var item in itemsToRemove)
            {
                ItemsOnMap.Remove(item);
            }

            itemsToRemove.Clear();
            #endregion
        }

        public void Draw(SpriteBatch sb)
        {
            for (var y = 0; y < MapHeight; y++)
            {
                for (var x = 0; x < MapWidth; x++)
                {
                    TileMap[x, y].Draw(sb);
                }
            }

            #region Item draws
            // Items are drawn after all tiles, and the sprite batch draws in call order, so items
            // appear on top of the ground.
            foreach (var item in ItemsOnMap)
                item.Draw(sb);
            #endregion
        }
    }
}
