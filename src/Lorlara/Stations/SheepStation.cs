/*
 * Component holding a SheepManager reference; SheepShawn does nothing and GrowTime returns 0 for
 * every wool type.
 */
using UnityEngine;

namespace Lorlara.Stations
{
    public class SheepStation : MonoBehaviour
    {
        public SheepManager manager;

        public SheepStation()
        {

        }

        public void SheepShawn()
        {
         
        }

        public float GrowTime(WoolType woolType)
        {
            return 0;
        }

    }
}
