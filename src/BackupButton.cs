/*
 * Lets other code fire a serialized Button's click listeners through Press.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackupButton : MonoBehaviour
{
	[SerializeField]
	private Button button;
	public void Press ()
	{
		button.onClick.Invoke();
	}
}
