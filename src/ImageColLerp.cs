/*
 * Every frame, blends the attached Image's colour back and forth between two colours.
 */
using UnityEngine;
using Lorlara;
using Lorlara.UI;
using UnityEngine.UI;

public class ImageColLerp : MonoBehaviour
{
	Image image;
	public Color lerpColor = Color.white;
	public Color lerpColor2 = new Color(0.9f,0.1f,0.2f,1f);
	public float time = 1f;

	void Awake()
	{
		image = GetComponent<Image>();
	}

	void Update () {
		// PingPong moves the factor from 0 up to time and back down, and Lerp clamps anything
		// above 1. With time 1, one sweep takes one second.
		image.color = Color.Lerp(lerpColor2, lerpColor, Mathf.PingPong(Time.time,time));
	}
}
