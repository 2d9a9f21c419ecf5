using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lorlara.FX
{
    /// <summary>
    /// Keeps a pool of effect objects per FXType; a called effect plays at the position for
    /// effectTime seconds and goes back to its pool.
    /// </summary>
    public class FXPooling : MonoBehaviour
    {
        public static FXPooling instance;

        [SerializeField] private List<FXPool> pools = new List<FXPool>();
        [SerializeField] private float effectTime = 1f;

        private void Awake()
        {
            instance = this;

            foreach (FXPool pool in pools)
            {
                while (pool.unUsed.Count < pool.startingCount)
                {
                    pool.unUsed.Add(NewEffect(pool));
                }
            }
        }

        private GameObject NewEffect(FXPool pool)
        {
            GameObject effect = Instantiate(pool.prefab, transform);
            effect.SetActive(false);
            return effect;
        }

        /// <summary>
        /// An empty pool grows by one rather than dropping the effect.
        /// </summary>
        public void CallEffect(FXType type, Vector3 position)
        {
            FXPool pool = pools.Find(p => p.type == type);

            GameObject effect = pool.unUsed.Count > 0 ? pool.unUsed[0] : NewEffect(pool);
            pool.unUsed.Remove(effect);
            pool.used.Add(effect);

            effect.transform.position = position;
            effect.SetActive(true);
            StartCoroutine(ReturnToPool(pool, effect));
        }

        private IEnumerator ReturnToPool(FXPool pool, GameObject effect)
        {
            yield return new WaitForSeconds(effectTime);
            effect.SetActive(false);
            pool.used.Remove(effect);
            pool.unUsed.Add(effect);
        }
    }
}
