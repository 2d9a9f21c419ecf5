/*
 * Player progress that GamePersistence serializes whole with BinaryFormatter, together with
 * SavedBoost, one timed boost entry. Only coins, version, buttons and exp feed the checksum.
 */
using System;
using System.Collections.Generic;

namespace Lorlara
{
    [Serializable]
    public class ProgressSave
    {
        #region saved json vars
        public string version;
        public string time;
        public string checksum;

        public int coins;
        public int buttons;

        public int wool;
        public int fineWool;
        public int superFineWool;
        public int silk;

        public int exp;

        public StatObject stats;

        public bool x2Coins;

        public float totalGameTime;

        public List<string> inventory = new List<string>();

        #region data generation
        public List<int> purchasedPacks = new List<int>();
        /// <summary>
        /// 24 × 60 × 60 = 86400 seconds.
        /// </summary>
        public float timeLeftToBuyLtiap = 24 * 60 * 60; // 24 hours in seconds

        public float remainingDoubleCoinsBoostTime = 0;
        public List<SavedBoost> activeBoosts = new List<SavedBoost>();

        public DateTime dateTime;

        /// <summary>
        /// Written by Orders.SaveGame and restored by Orders.DelayedLoad; it is null when no order
        /// exists.
        /// </summary>
        public Order activeOrder;

        /// <summary>
        /// Orders restores the countdown from this field only when it is above zero, so the default
        /// 0 leaves a freshly drawn countdown in place.
        /// </summary>
        public float timeUntilNextOrder = 0;

        public ProgressionData progressSave;

        public int adBank = -1;

        public List<DecorationManager.DecLocData> decorationData = new List<DecorationManager.DecLocData>();
        #endregion

        #endregion
    }

    [Serializable]
    public struct SavedBoost
    {
        public CharacterType characterType;
        public string boost;
        public float timeToEnd;

        /// <summary>
        /// Sets all three fields directly.
        /// </summary>
        public SavedBoost(CharacterType characterType, string boost, float timeToEnd)
        {
            this.characterType = characterType;
            this.boost = boost;
            this.timeToEnd = timeToEnd;
        }
    }
}
