using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LudumDare41.Graphics;
using System.Collections.Generic;

namespace LudumDare41.Entities
{
    /// <summary>
    /// Base for every game object. The constructor registers it in AllEntities and Destroy removes
    /// it.
    /// </summary>
    public class  Entity
    {
        private static List<Entity> allEntities;
        public static List<Entity> AllEntities
        {
            get
            {
                // Created lazily so that constructing an entity before any setup still has a list
                // to join.
                if (allEntities == null)
                {
                    allEntities = new List<Entity>();
                }
                return allEntities;
            }
            set { allEntities = value; }
        }
        /// <summary>
        /// A unique ID for the entity
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The name of the entity
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Is this entity updating?
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// The position of the entity
        /// </summary>
        public Vector2 Position { get; set; }

        public Sprite Sprite { get; set; }

        /// <summary>
        /// Returns an empty rectangle until Sprite is set in Initialize, and an empty rectangle
        /// intersects nothing.
        /// </summary>
        public virtual Rectangle Bounds => Sprite?.DestinationRect ?? new Rectangle();

        public Entity()
        {
            Id = Guid.NewGuid().ToString();
            IsEnabled = true;
            // Registered during construction, before Initialize, so other code can see this entity
            // while Sprite is still null.
            AllEntities.Add(this);
        }

        /// <summary>
        /// Called right before the first update.
        /// </summary>
        public virtual void Initialize()
        {

        }

        public virtual void Update(float deltaTime)
        {

        }

        public virtual void Draw(SpriteBatch sb)
        {

        }

        public virtual void Destroy()
        {
            // Leaves Id empty and IsEnabled false. Code that calls this while looping over
            // AllEntities must loop over a copy, because Remove changes the list.
            Id = string.Empty;
            IsEnabled = false;
            AllEntities.Remove(this);
        }
    }
}
