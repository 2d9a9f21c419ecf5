/*
 * On Interact, opens the characters window and loads the character whose id matches this station's
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara
{
	public class OpenCharacterWindow : MonoBehaviour
	{
		public StationType stationType;

		CharacterTab tab;

		void Start()
		{
			// The tab is cached here, so Interact relies on Start having run first.
			tab = GameManager.Instance.GetUserInterface().charTab;
		}

		public void Interact()
		{
			GameManager.Instance.GetUserInterface().OpenCharacters();
			tab.LoadCharacter(CharacterId());
		}

		public int CharacterId()
		{
			// Maps station types to ids 0 to 5; for example, Dye gives 2. Any other type falls
			// back to 0, the same id as QA.
			switch (stationType)
			{
				case StationType.QA:
					return 0;

				case StationType.Spin:
					return 1;

				case StationType.Dye:
					return 2;

				case StationType.Knit:
					return 3;

				case StationType.Sell:
					return 4;

				case StationType.Research:
					return 5;

				default:
					return 0;
			}
		}
	}
}
