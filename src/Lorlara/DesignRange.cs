/*
 * Groups the designs of one range and gives each range an order number from a static counter
 * shared by all instances.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lorlara {
    public class DesignRange {

        private RangesData data;

        private List<Design> designs = new List<Design>();

        /// <summary>
        /// The counter is never reset, so building three ranges a second time gives them orders 3,
        /// 4 and 5.
        /// </summary>
        private static int ranges = 0;
        private int order;

        public DesignRange(RangesData data) {
            this.data = data;

            order = ranges;

            ranges++;
        }

        public string Title {
            get { return data.Title; }
        }

        public string Id {
            get { return data.Id; }
        }

        public int Order {
            get { return order; }
        }

        public List<Design> Designs {
            get { return designs; }
        }

        public void AddDesign(Design design) {
            // A null design is logged and still added.
            if (design == null) {
                Debug.LogError("Design is null.");
            }

            designs.Add(design);
        }
    }
}
