/*
 * Bundles amounts of five goods with a pack name and a price kept as text, marked Serializable so
 * Unity can store it.
 */
using UnityEngine;

namespace Lorlara {
    [System.Serializable]
    public struct Pack {
        public string packName;

        public int coins;

        public int buttons;

        public int chocolateBars;

        public int coffee;

        public int bananas;

        public string price;
    }
}
