using UnityEngine;
using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// Amounts by resource sprite.
    /// </summary>
    public class ResourceList : Dictionary<Sprite, int>
    {
        /// <summary>
        /// Adds to the amount already held.
        /// </summary>
        public new void Add(Sprite resource, int count)
        {
            int current;
            TryGetValue(resource, out current);
            this[resource] = current + count;
        }
    }
}
