/*
 * Each time it is enabled, deactivates its own GameObject unless GameStats contains the
 * researched_de_woolshorts stat.
 */
using UnityEngine;
using UnityEngine.UI;

using Lorlara.UI;
using Lorlara;

public class BoostBackupCheck : MonoBehaviour
{
	void OnEnable ()
	{
		if (!GameStats.ContainsInt("researched_de_woolshorts"))
			gameObject.SetActive(false);
	}
}
