/*
 * Spawns a prompt object and, after the set number of Interact calls, destroys it along with this
 * component.
 */
using UnityEngine;

using Lorlara;
using Lorlara.Sprites;

public class PromptForSteps : MonoBehaviour, IInteractable
{
	GameObject activePrompt;
	int tapsLeft = 5;

	public void Interact()
	{
		tapsLeft--;

		if (tapsLeft <= 0)
		{
			Destroy(activePrompt);
			Destroy(this);
		}
	}

	public void PromptForAnAmountOfTaps(GameObject prompt, int taps, Vector3 promptLocattion)
	{
		activePrompt = Instantiate(prompt, promptLocattion, Quaternion.identity);
		// The prompt's first child must carry a SpriteFloat, whose movement is started here.
		activePrompt.transform.GetChild(0).GetComponent<SpriteFloat>().StartMove();
		tapsLeft = taps;
	}
}
