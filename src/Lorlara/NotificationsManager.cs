/*
 * Keeps a single manager that spawns notification cards from a prefab under its own transform and
 * stacks them. Each frame SortCards gives live card i the target direction × cardHeightOffset × i
 * and sends decaying cards to their off-screen position, so when a card leaves the list the cards
 * after it move up a slot. Cards are suppressed for the first allowNotifcationsAfter seconds and
 * while PlayerProgression disallows notifications. Each card's own decay timer calls
 * RemoveNotification, which drops the card and destroys its object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara
{
    public class NotificationsManager : MonoBehaviour
    {

        public static NotificationsManager instance;

        public GameObject notificationPrefab;
        public float cardHeightOffset = 60.0f, allowNotifcationsAfter = 1.0f;
        public Vector3 direction;

        private List<NotificationCard> cards = new List<NotificationCard>();
        private bool allowNotifcations;
        private Vector3 scaleFactor;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A later instance destroys its own object and leaves the first one as instance.
                Destroy(gameObject);
            }

            scaleFactor = new Vector3(1, 1, 1);

            StartCoroutine(Allow());
        }

        IEnumerator Allow()
        {
            yield return new WaitForSeconds(allowNotifcationsAfter);
            allowNotifcations = true;
        }

        void Update()
        {
            SortCards();
        }

        void SortCards()
        {
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i].IsDecay() == false)
                {
                    // Example: direction (0, -1, 0), offset 60 and i = 2 give (0, -120, 0).
                    cards[i].UpdateTarget(direction * cardHeightOffset * i);
                }
                else
                {
                    cards[i].UpdateTarget(cards[i].offScreenPos);
                }
            }
        }

        public Button CallNotification(Sprite icon, string message)
        {
            GameObject cardObject = Instantiate(notificationPrefab);
            // Setting parent this way keeps the world transform, so the scale is set back to one
            // afterwards.
            cardObject.transform.parent = this.transform;
            cardObject.transform.localScale = scaleFactor;

            NotificationCard card = cardObject.GetComponent<NotificationCard>();
            // The card starts off screen, so its first SortCards target makes it slide in.
            card.SetUpCard(icon, message, card.offScreenPos);

            cards.Add(card);

            // A suppressed card is still created and its decay coroutine still runs. Only its
            // button is destroyed, and the card is dropped from sorting and kept off screen.
            if(allowNotifcations == false || PlayerProgression.instance.AllowNotifications == false)
            {
                Destroy(card.button.gameObject);
                cards.Remove(card);
                card.UpdateTarget(card.offScreenPos);
            }

            if(allowNotifcations && message.Contains("Researched"))
            {
                // Remove(0, 10) drops the first ten characters, the length of "Researched", before
                // the rest is reported.
                Analytics.DesignResearched(message.Remove(0, 10));
            }

            return card.button;
        }

        public void RemoveNotification(NotificationCard cardToRemove)
        {
            // The list entry is removed before the null check, so a card whose object is already
            // gone still leaves the list.
            cards.Remove(cardToRemove);
            if (cardToRemove != null)
            {
                Destroy(cardToRemove.gameObject);
            }
        }
    }
}
