/*
 * On Interact, sends methodName as a message to triggerObject, which calls that method on its
 * components.
 */
using UnityEngine;

namespace Lorlara
{
	public class InteractCol : MonoBehaviour, IInteractable
	{
		public Collider2D trigger;
		public GameObject triggerObject;
		public string methodName;

		public void Interact()
		{
			triggerObject.SendMessage(methodName);
		}
	}
}
