/*
 * Shows decorations once the total items sold across all wool ranges reaches each one's
 * levelToLoad, and moves the shown flags to and from the save. Setup sizes the flag array to the
 * decorations. NewGame clears it, LoadDecorationProgress fills it from saved entries, and
 * CheckUnlockCondition adds to it. Each of these then refreshes which decoration roots are active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lorlara.UI;

namespace Lorlara
{
    /// <summary>
    /// Shows each decoration once the items sold over all ranges reach its levelToLoad, and keeps
    /// which ones are shown in the save.
    /// </summary>
    public class DecorationManager : MonoBehaviour
    {
        public static DecorationManager instance;

        [SerializeField] private Decor[] decorations;

        /// <summary>
        /// One flag per decoration, in the same order. It stays null until Setup runs, so the other
        /// public methods need Setup to have run first.
        /// </summary>
        private bool[] unlocked;

        /// <summary>
        /// The saved state of one decoration, by its index in decorations.
        /// </summary>
        [Serializable]
        public class DecLocData
        {
            public int location;
            public bool unlocked;

            public DecLocData(int location, bool unlocked)
            {
                this.location = location;
                this.unlocked = unlocked;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        public void Setup()
        {
            unlocked = new bool[decorations.Length];
            ShowDecorations();
        }

        public void NewGame()
        {
            for (int i = 0; i < unlocked.Length; i++)
            {
                unlocked[i] = false;
            }
            ShowDecorations();
        }

        public void LoadDecorationProgress(List<DecLocData> data)
        {
            foreach (DecLocData d in data)
            {
                // Entries whose location is past the current decorations are skipped, so a save
                // made with a longer list still loads. Decorations with no entry keep their
                // current flag, and a later duplicate location overwrites an earlier one.
                if (d.location < unlocked.Length)
                {
                    unlocked[d.location] = d.unlocked;
                }
            }
            ShowDecorations();
        }

        public void SaveDecorationProgress()
        {
            List<DecLocData> data = new List<DecLocData>();
            for (int i = 0; i < unlocked.Length; i++)
            {
                data.Add(new DecLocData(i, unlocked[i]));
            }
            // This only sets the field on the save object; nothing is written out here.
            GameManager.Instance.Persistence.Save.decorationData = data;
        }

        public void CheckUnlockCondition()
        {
            // Design.Sold counts every sale under "range_" + its WoolType.
            int sold = 0;
            foreach (WoolType type in Enum.GetValues(typeof(WoolType)))
            {
                sold += GameStats.GetInt("range_" + (int)type);
            }

            for (int i = 0; i < decorations.Length; i++)
            {
                // Decorations already unlocked are skipped, so each logs only once. For example,
                // with 4 sold in one range and 3 in another, a decoration with levelToLoad 7
                // unlocks.
                if (!unlocked[i] && sold >= decorations[i].levelToLoad)
                {
                    Debug.Log("Decoration unlocked: " + decorations[i].decorRoot.name);
                    unlocked[i] = true;
                }
            }
            ShowDecorations();
        }

        private void ShowDecorations()
        {
            for (int i = 0; i < decorations.Length; i++)
            {
                decorations[i].decorRoot.SetActive(unlocked[i]);
            }
        }
    }
}
