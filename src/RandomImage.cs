/*
 * On Awake, gives the attached Image a random sprite from images.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomImage : MonoBehaviour
{
	[SerializeField]
	private Sprite[] images;
	private void Awake()
	{
		GetComponent<Image>().sprite = images[Random.Range(0, images.Length)];
	}
}
