/*
 * Pairs a level number with the root object of its decor, marked Serializable for Unity.
 */
using UnityEngine;

namespace Lorlara.UI {
    [System.Serializable]
    public struct Decor {
        public int levelToLoad;

        public GameObject decorRoot;
    }
}
