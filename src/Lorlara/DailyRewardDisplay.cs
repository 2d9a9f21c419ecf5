/*
 * Handles a login bonus by showing the on-time gift message and picking a random item from the
 * character tab. It adds that item to the inventory and puts its sprite as an icon under
 * rewardIconRoot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara
{
	public class DailyRewardDisplay : MonoBehaviour
	{
		public CharacterTab characterTab;
		public Text rewardTextDisplay;
		public GameObject rewardIconRoot;

		const string earlyMessage = "Back so soon? Always nice to see a familiar face.";
		const string onTimeMessage = "Welcome Back. We got you a gift while you were gone!";
		const string lateMessage = "Welcome Back! We did have a gift for you but you just missed it.";
		const string defualtMessage = "Welcome Back!";
		public void RewardPlayerForLoginBonus()
		{
			rewardTextDisplay.text = onTimeMessage;
			GiveRandomBoost();
		}

		void GiveRandomBoost()
		{
			// Integer Random.Range excludes the upper bound, so the index runs from 0 to Count
			// minus 1. The list needs at least one item.
			InventoryItem item = characterTab.items[Random.Range(0, characterTab.items.Count)];

			Debug.Log("Rewarding the player with the item: " + item.title);

			characterTab.AddItemToInventory(item.id);

			UpdateRewardIcons(new Sprite[] { item.sprite });
		}

		public void UpdateRewardIcons(Sprite[] newIcons)
		{
			// Every call creates new icon objects and never removes earlier ones, so icons build
			// up under the root.
			for (int i = 0; i < newIcons.Length; i++)
			{
				GameObject go = new GameObject("Reward Icon");
				go.transform.parent = rewardIconRoot.transform;
				go.transform.localScale = new Vector3(1,1,1);
				go.AddComponent<Image>().sprite = newIcons[i];
			}
		}
	}
}
