/*
 * Serializable pool entry for one effect type: prefab, starting count, and lists of idle and
 * in-use instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorlara.FX {
    [System.Serializable]
    public class FXPool {

        public FXType type;
        public GameObject prefab;
        public int startingCount;
        public List<GameObject> unUsed = new List<GameObject>();
        [HideInInspector]
        public List<GameObject> used = new List<GameObject>();

    }
}
