using System;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace LudumDare41.Graphics
{
    /// <summary>
    /// Global lookup for atlases by name. Each constructor call replaces Instance, so the last
    /// manager built is the one every entity uses.
    /// </summary>
    public class SpriteManager
    {
        public static SpriteManager Instance { get; private set; }
        public readonly Dictionary<string, Atlas> AtlasDictionary;
        private ContentManager _content;


        public SpriteManager(ContentManager contentManager)
        {
            Instance = this;
            AtlasDictionary = new Dictionary<string, Atlas>();            
            _content = contentManager;
        }

        /// <summary>
        /// Adds a new Atlas to the dictionary
        /// </summary>
        /// <param name="name">The name that should be used to find this atlas</param>
        /// <param name="texturePath">The relative path and file name to the texture file from the Content folder</param>
        /// <param name="dataPath">The relative path to the Atlas Data XML doc</param>
        public void AddAtlas(string name, string texturePath, string dataPath)
        {
            if (string.IsNullOrEmpty(dataPath))
            {
                throw new ArgumentException("Invalid data path");
            }

            // dataPath is checked relative to the working directory, while texturePath is resolved
            // by the ContentManager relative to its content root.
            if (!File.Exists(dataPath))
            {
                throw new FileNotFoundException("Unable to find data file at " + dataPath);
            }

            Texture2D texture = _content.Load<Texture2D>(texturePath);

            if (texture == null)
            {
                throw new ContentLoadException("Failed to load atlas texture file." + texturePath);
            }

            var atlas = new Atlas(name, texture, dataPath);
            atlas.LoadAtlasData();
            // Registered only after the XML parses, so a failed load leaves no entry under that
            // name. A duplicate name throws here, after the texture is already loaded.
            AtlasDictionary.Add(name, atlas);
        }

        /// <summary>
        /// Retrieves a specific atlas from the manager
        /// </summary>
        /// <param name="atlasName">The id that the atlas was saved with</param>
        public Atlas GetAtlas(string atlasName)
        {
            // An unknown name throws KeyNotFoundException.
            return AtlasDictionary[atlasName];
        }
    }
}
