/*
 * Groups, for one Direction, a root object with its direction sprites, bag sprites and bag
 * objects; copying the struct shares the same lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lorlara {
    [System.Serializable]
    public struct CustomerDirectionInfo {
        public Direction direction;

        public GameObject root;

        public List<Lorlara.Sprites.AdvancedSprite> directionSprites;

        public List<Lorlara.Sprites.AdvancedSprite> bagSprites;

        public List<GameObject> bagObjects;
    }
}
