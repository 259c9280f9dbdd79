/*
 * Maps sprite ids to source rectangles within one texture. The rectangles are read from an XML
 * file whose spriteatlas/sprite nodes each hold id, x, y, width and height children. LoadAtlasData
 * must run before GetSprite, and SpriteManager.AddAtlas does this right after construction.
 */
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LudumDare41.Graphics
{
    public class Atlas
    {
        public string AtlasName { get; set; }
        protected string DataFilePath;
        protected XmlDocument AtlasData { get; set; }
        public Texture2D TextureAtlas { get; protected set; }
        private readonly Dictionary<string, Rectangle> _spriteRectangles;

        public Atlas(string name, Texture2D textureAtlas, string dataFilePath)
        {
            AtlasName = name;
            _spriteRectangles = new Dictionary<string, Rectangle>();
            AtlasData = new XmlDocument();
            DataFilePath = dataFilePath;
            TextureAtlas = textureAtlas;
        }

        /// <summary>
        /// Loads a set of Atlas data to be used in game.
        /// </summary>
        public virtual void LoadAtlasData()
        {
            AtlasData.Load(DataFilePath);
            var nodes = AtlasData.SelectNodes("spriteatlas/sprite");
            // SelectNodes with a non-matching path returns an empty list rather than null. A file
            // without sprite nodes therefore loads with no rectangles.
            if (nodes == null)
            {
                throw new NullReferenceException("Atlas Data file must contain node data!");
            }

            foreach (XmlNode atlasNode in nodes)
            {
                var idNode = atlasNode.SelectSingleNode("id");
                // A node missing any of the five children is skipped. Each check runs before that
                // child's value is parsed.
                if (idNode == null) continue;
                var id = idNode.InnerText;

                var xNode = atlasNode.SelectSingleNode("x");
                if (xNode == null) continue;
                // Convert.ToInt32 throws a FormatException on non-numeric text, which stops the
                // load.
                var x = Convert.ToInt32(xNode.InnerText);

                var yNode = atlasNode.SelectSingleNode("y");
                if (yNode == null) continue;
                var y = Convert.ToInt32(yNode.InnerText);

                var widthNode = atlasNode.SelectSingleNode("width");
                if (widthNode == null) continue;
                var width = Convert.ToInt32(widthNode.InnerText);

                var heightNode = atlasNode.SelectSingleNode("height");
                if (heightNode == null) continue;
                var height = Convert.ToInt32(heightNode.InnerText);

                var rect = new Rectangle(x, y, width, height);
                // Dictionary.Add throws an ArgumentException on a duplicate id.
                _spriteRectangles.Add(id, rect);
            }
        }

        /// <summary>
        /// Retrieves a sprite rectangle from the atlas data 
        /// </summary>
        /// <param name="spriteId">The id of the sprite</param>
        public Rectangle GetSprite(string spriteId)
        {
            // An id that was not loaded throws a KeyNotFoundException.
            return _spriteRectangles[spriteId];
        }

        public void Dispose()
        {
            // Only the references are cleared. The rectangle dictionary remains, so GetSprite
            // still answers afterward.
            TextureAtlas = null;
            AtlasData = null;
            DataFilePath = "";
        }
    }
}
