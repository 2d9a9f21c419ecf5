/*
 * Holds the game's tuning values in one asset: starting balances, timings in seconds, coin text
 * colours and references to the range, design and level tables.
 */
using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Game-wide tuning values and the tables they point at. Times are in seconds.
    /// </summary>
    public class GameSettings : ScriptableObject
    {
        [Header("New game")]
        public int StartingCoins;
        public int StartingButtons;
        public int StartingWool;
        public int CoinsPerButton;
        public int DesignsPerLevel;

        [Header("Timing")]
        public float CharacterTapCooldown;
        public float ItemThrowTime;
        public float StationFreeCheckDelay;
        public float StationAnimationPlayTime;
        public float GrandpaYieldBetweenWork;
        public float CameraAutoMoveSpeed;
        public float CoinLoadTime;
        public float ProgressSliderProgressSpeed;
        public float SpeechBubbleAnimateSpeed;

        [Header("Coin text")]
        public Color PositiveCoinTextColour;
        public Color NegativeCoinTextColour;
        public Color DefualtCoinTextColour;

        /// <summary>
        /// Ranges has one row per WoolType in enum order, and each design's Range indexes it;
        /// Levels row i is the total xp needed for level i.
        /// </summary>
        [Header("Tables")]
        public Ranges Ranges;
        public Designs Designs;
        public Levels Levels;
    }
}
