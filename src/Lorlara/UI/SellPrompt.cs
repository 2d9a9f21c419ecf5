/*
 * Shows a pile of sprites and a bouncing pointer. Awake creates one hidden SpriteRenderer for each
 * of display.maxStackSize slots. EnablePrompt clears old state, fills the slots with randomly
 * offset and tilted sprites and starts the bounce in Update. DisablePrompt hides everything again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lorlara.UI
{
	public class SellPrompt : MonoBehaviour
	{
		public GameObject root;
		public GameObject pointer;
		public float scaleFactor = 0.7f;
		public float jumpTime = 2f;
		public Display display;
		public float offset;
		public float rot;
		public Transform spriteRoot;
		public Vector3 target;
		public AnimationCurve jumpCurve;
		List<SpriteRenderer> sprites = new List<SpriteRenderer>();
		float range;
		bool running;

		Vector3 startPos;

		public void EnablePrompt(Sprite[] newSprites)
		{
			DisablePrompt();
			range = 0;
			
			for (int i = 0; i < newSprites.Length; i++)
			{
				// More sprites than slots ends the method here, so the shuffle, root activation
				// and running flag are skipped and the prompt stays hidden.
				if (i >= sprites.Count)
					return;

				sprites[i].sprite = newSprites[i];
				sprites[i].enabled = true;
			}
			ShuffleObject(newSprites.Length);
			root.SetActive(true);
			running = true;
		}

		public void DisablePrompt()
		{
			for (int i = 0; i < sprites.Count; i++)
			{
				sprites[i].sprite = null;
				sprites[i].enabled = false;
			}
			root.SetActive(false);
			running = false;
		}

		void Awake()
		{
			for (int i = 0; i < display.maxStackSize; i++)
				AddSprite(i);

			// Every bounce starts from this world position.
			startPos = pointer.transform.position;
		}

		void AddSprite(int i)
		{
			GameObject go = new GameObject("Shop Sprite");
			go.transform.parent = spriteRoot;
			go.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
			SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
			sprites.Add(sr);
			sr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
			sr.sortingLayerName = "UI";
			sr.enabled = false;
		}

		void ShuffleObject(int count)
		{
			for (int i = 0; i < count; i++)
			{
				sprites[i].transform.localPosition = Vector3.zero + new Vector3(Random.Range(-offset, offset), Random.Range(-offset, offset), 0);
				// The tilt is added rather than set, so each enable turns the sprites further.
				sprites[i].transform.eulerAngles += new Vector3(0,0, Random.Range(-rot, rot));
			}
		}

		void Update()
		{
			if (!running)
				return;

			// range climbs from 0 to 1 over jumpTime seconds and then snaps back to 0, and
			// jumpCurve shapes the move along target.
			if (range < 1)
				range += Time.deltaTime / jumpTime;
			else
				range = 0;

			pointer.transform.position = Vector3.Lerp(startPos, startPos + target, jumpCurve.Evaluate(range));
		}
	}
}
