using System.Collections.Generic;
using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// One design on its way through research or production. Every live one is kept in a shared
    /// list until it is researched, sold or deleted.
    /// </summary>
    public class ActiveDesign
    {
        private static List<ActiveDesign> activeDesigns = new List<ActiveDesign>();

        private Design design;
        private StationType currentStation = StationType.None;
        private float qualityBonus;

        /// <summary>
        /// Progress at the current station, written by the station as it counts taps.
        /// </summary>
        public int works;

        /// <summary>
        /// Where the item was last worked on; Vector2.zero means it has no origin to be thrown
        /// from.
        /// </summary>
        public Vector2 worldLocation;

        public ActiveDesign(Design design)
        {
            this.design = design;
            activeDesigns.Add(this);
        }

        public Design Design
        {
            get { return design; }
        }

        /// <summary>
        /// None while the design waits in a queue that no station has taken it from yet.
        /// </summary>
        public StationType CurrentStation
        {
            get { return currentStation; }
        }

        public static List<ActiveDesign> GetActiveDesigns()
        {
            return activeDesigns;
        }

        public static void DeleteAllActiveDesigns()
        {
            activeDesigns.Clear();
        }

        public void Delete()
        {
            activeDesigns.Remove(this);
        }

        /// <summary>
        /// The design is now at this station, starting its work there from nothing.
        /// </summary>
        public void ProgressToStation(StationType stationType)
        {
            currentStation = stationType;
            works = 0;
        }

        public void AddQualityBonus(float bonus)
        {
            qualityBonus += bonus;
        }

        /// <summary>
        /// Research is done: the design is marked researched in GameStats and leaves the list.
        /// </summary>
        public void Researched()
        {
            GameStats.Set("researched_" + design.Id, 1);
            Delete();
        }

        /// <summary>
        /// The item has been sold (or delivered to an order): counts the sale and leaves the list.
        /// </summary>
        public void Sold()
        {
            design.Sold();
            Delete();
        }
    }
}
