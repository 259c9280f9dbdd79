/*
 * Checks how Atlas reads sprite rectangles from its XML data: each test wraps sprite elements in a
 * spriteatlas root, writes them to a temporary file, loads it and looks sprites up by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LudumDare41.Graphics;
using Microsoft.Xna.Framework;
using Xunit;

namespace LudumDare41.Tests
{
    public class AtlasTests
    {
        private static Atlas Load(string sprites)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<spriteatlas>" + sprites + "</spriteatlas>");
            var atlas = new Atlas("test", null, path);
            try
            {
                atlas.LoadAtlasData();
            }
            finally
            {
                // The file is removed even when loading throws, which happens in
                // RepeatedSpriteIdThrows.
                File.Delete(path);
            }
            return atlas;
        }

        [Fact]
        public void SpriteLackingAnElementIsSkipped()
        {
            var atlas = Load("<sprite><id>a</id><x>1</x><y>2</y><width>3</width><height>4</height></sprite>"
                + "<sprite><id>b</id><x>0</x><y>0</y><width>3</width></sprite>");
            Assert.Equal(new Rectangle(1, 2, 3, 4), atlas.GetSprite("a"));
            // Sprite b has no height element, so it is never added and looking it up fails as a
            // missing key.
            Assert.Throws<KeyNotFoundException>(() => atlas.GetSprite("b"));
        }

        [Fact]
        public void RepeatedSpriteIdThrows()
        {
            var sprite = "<sprite><id>a</id><x>0</x><y>0</y><width>1</width><height>1</height></sprite>";
            // The second sprite with the same id makes LoadAtlasData itself throw, before any
            // lookup.
            Assert.Throws<ArgumentException>(() => Load(sprite + sprite));
        }
    }
}
