/*
 * On Awake, shows the bolt object when PlayerProgression's AllowSkipping flag is set and hides it
 * otherwise.
 */
using UnityEngine;

public class Lightingbolt : MonoBehaviour
{
	[SerializeField]
	private GameObject bolt;
	void Awake()
	{
		if (Lorlara.PlayerProgression.instance.AllowSkipping)
		{
			bolt.SetActive(true);
		}
		else
		{
			bolt.SetActive(false);
		}
	}
}
