/*
 * Shows a new-item popup with an icon and hides the rest of the UI while the popup is up. Clicking
 * the popup opens the designer. Call does nothing until one second after Awake, so items reported
 * during start-up show no popup. Recall hides the popup, restores the UI and disables its
 * animator.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Lorlara
{
	public class CallNewItem : MonoBehaviour 
	{
		public static CallNewItem instance;
		public GameObject root;
		public Image background;
		public Animator anim;
		public Image iconDisplay;

		WaitForSeconds timer;
		bool show;

		void Awake ()
		{
			// Only the first instance is stored here, and any later one is not reachable through
			// instance.
			if (instance == null)
				instance = this;

			timer = new WaitForSeconds(1f);
			StartCoroutine(Timer());

			root.GetComponent<Button>().onClick.AddListener(()=> 
			{
				GameManager.Instance.GetUserInterface().OpenDesigner();
			});
		}

		public void Call(Sprite icon)
		{
			if(!show)
				return;

			root.SetActive(true);
			GameManager.Instance.GetUserInterface().CloseTabs();
			GameManager.Instance.GetUserInterface().HideAllUI(true);
			anim.enabled = true;
			anim.Play("NewItem");
			iconDisplay.sprite = icon;
		}

		public void Recall()
		{
			root.SetActive(false);
			GameManager.Instance.GetUserInterface().HideAllUI(false);
			anim.enabled = false;
		}

		IEnumerator Timer()
		{
			yield return timer;
			show = true;
		}
	}
}
