using System.Collections.Generic;
using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// A shelf in the shop. It takes finished designs from the sell queue into its stack, up to
    /// the brother's unlocked stock, and shows them until a customer buys them.
    /// </summary>
    public class Display : MonoBehaviour
    {
        // The brother's stock (Speed in Brother.json) at his top level and at his first; CharacterTab
        // sets the unlocked size from his level.
        public int maxStackSize = 16;
        public int unlockedStackSize = 3;

        public List<ActiveDesign> showcasingDesign = new List<ActiveDesign>();

        /// <summary>
        /// One renderer per stack place, maxStackSize of them, bottom first.
        /// </summary>
        [SerializeField] private SpriteRenderer[] stackSprites;

        private void Awake()
        {
            // Registered before any Start, so the time simulation at game start finds the shelf.
            SellStation.RegisterDisplay(this);
            UpdateSprites();
        }

        /// <summary>
        /// Fills the stack from the sell queue while there is room.
        /// </summary>
        public void Interact()
        {
            while (showcasingDesign.Count < unlockedStackSize && SellStation.CanRequestDesignFromQueue())
            {
                showcasingDesign.Add(SellStation.RequestDesignFromQueue());
            }

            UpdateSprites();
        }

        public bool HasDesign()
        {
            return showcasingDesign.Count > 0;
        }

        public int GetDeisgnStackCount()
        {
            return showcasingDesign.Count;
        }

        public ActiveDesign GetFirstDesign()
        {
            return showcasingDesign[0];
        }

        /// <summary>
        /// The customer takes the whole stack; the shelf restocks from the sell queue at once.
        /// </summary>
        public List<ActiveDesign> CustomerChosenDesign()
        {
            List<ActiveDesign> chosen = new List<ActiveDesign>(showcasingDesign);
            showcasingDesign.Clear();
            Interact();
            return chosen;
        }

        public void UpdateSprites()
        {
            for (int i = 0; i < stackSprites.Length; i++)
            {
                bool shown = i < showcasingDesign.Count;
                stackSprites[i].enabled = shown;
                stackSprites[i].sprite = shown ? showcasingDesign[i].Design.Icon : null;
            }
        }

        /// <summary>
        /// Sets the stock the shelf may hold (at most maxStackSize) and fills any new room.
        /// </summary>
        public void SetStackSize(int size)
        {
            unlockedStackSize = size < maxStackSize ? size : maxStackSize;
            Interact();
        }
    }
}
