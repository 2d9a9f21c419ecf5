using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// The customer at the shop counter: after a sale it leaves, and a new one comes in a moment
    /// later.
    /// </summary>
    public class CustomerManagment : MonoBehaviour
    {
        public static CustomerManagment instance;

        [SerializeField] private GameObject customer;
        [SerializeField] private float timeUntilNextCustomer = 2f;

        private void Awake()
        {
            instance = this;
        }

        public void MarkCustomerForLeaving()
        {
            customer.SetActive(false);
            Invoke("NextCustomer", timeUntilNextCustomer);
        }

        private void NextCustomer()
        {
            customer.SetActive(true);
            AudioManager.instance.PlaySound(FxClips.CustomerEnter);
        }
    }
}
