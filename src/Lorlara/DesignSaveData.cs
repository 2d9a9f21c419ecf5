/*
 * Holds a design's id with unlocked, researching and researched flags; the struct itself enforces
 * no relation between the flags.
 */
using UnityEngine;

namespace Lorlara {
    [System.Serializable]
    public struct DesignSaveData {
        public string id;
        public bool unlocked;
        public bool researching;
        public bool researched;
    }
}
