/*
 * Keeps one running value per AchievementValues key and tracks each configured achievement's
 * progress towards its goal. Setup builds both lists and must run before NewGame,
 * LoadAchivementData or UpdatedValues. Running values are saved in GameStats under "achievement_"
 * plus the key, and completions under "achieved_" plus the id. UpdatedValues takes game events: it
 * changes a key's value and unlocks each achievement on that key whose goal is reached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Tracks each AchievementValues and unlocks the achievements they reach through Play Games.
    /// Tracked values and completions live in GameStats, so they are saved with it.
    /// </summary>
    public class AchievementManager : MonoBehaviour
    {
        public static AchievementManager instance;

        [SerializeField] private Achievement[] achievements;
        [SerializeField] private GameObject window;

        [HideInInspector]
        public bool showUI;

        /// <summary>
        /// One entry per AchievementValues key except None; achievements that share a key all read
        /// the same value.
        /// </summary>
        private List<TrackedAchievementData> trackedValues = new List<TrackedAchievementData>();
        private List<TempAchivementData> progress = new List<TempAchivementData>();

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            if (window.activeSelf != showUI)
            {
                window.SetActive(showUI);
            }
        }

        public void Setup()
        {
            trackedValues.Clear();
            foreach (AchievementValues key in System.Enum.GetValues(typeof(AchievementValues)))
            {
                if (key != AchievementValues.None)
                {
                    trackedValues.Add(new TrackedAchievementData { key = key, trackedValue = 0 });
                }
            }

            progress.Clear();
            foreach (Achievement achievement in achievements)
            {
                progress.Add(new TempAchivementData(achievement, false, 0));
            }
        }

        public void NewGame()
        {
            foreach (TrackedAchievementData tracked in trackedValues)
            {
                tracked.trackedValue = 0;
                // Zeroing the saved value as well keeps a later LoadAchivementData from bringing
                // back old progress.
                GameStats.Set("achievement_" + tracked.key, 0f);
            }
            foreach (TempAchivementData a in progress)
            {
                a.completed = false;
                a.curValue = 0;
            }
        }

        /// <summary>
        /// Needs GameStats to be loaded.
        /// </summary>
        public void LoadAchivementData()
        {
            foreach (TrackedAchievementData tracked in trackedValues)
            {
                tracked.trackedValue = GameStats.GetFloat("achievement_" + tracked.key);
            }
            foreach (TempAchivementData a in progress)
            {
                // An achievement counts as completed when its "achieved_" key exists, whatever
                // value that key holds.
                a.completed = GameStats.ContainsInt("achieved_" + a.data.id);
                a.curValue = GameStats.GetFloat("achievement_" + a.data.key);
            }
        }

        /// <summary>
        /// increment adds value; otherwise value is set, but never lowers what was reached, as
        /// Play Games keeps the highest progress.
        /// </summary>
        public void UpdatedValues(AchievementValues key, float value, bool increment = false)
        {
            // Find returns null for None or before Setup has run, so the key must be one of the
            // tracked values.
            TrackedAchievementData tracked = trackedValues.Find(t => t.key == key);
            // For example, with 3 tracked, setting 2 keeps 3, while incrementing by 2 gives 5.
            tracked.trackedValue = increment ? tracked.trackedValue + value : Mathf.Max(tracked.trackedValue, value);
            GameStats.Set("achievement_" + key, tracked.trackedValue);

            foreach (TempAchivementData a in progress)
            {
                // Completed achievements are skipped, so each one is unlocked at most once until
                // NewGame clears completions.
                if (a.data.key != key || a.completed)
                {
                    continue;
                }

                a.curValue = tracked.trackedValue;
                if (a.curValue >= a.data.goal)
                {
                    Debug.Log("Achievement unlocked: " + a.data.id);
                    a.completed = true;
                    GameStats.Set("achieved_" + a.data.id, 1);
                    PlayGames.UnlockAchievement(a.data.id);
                }
            }
        }
    }
}
