/*
 * Swaps the texture on a set of painting surfaces each time the whole-number step of a driving
 * interpolator changes. The correct texture shows when the step is a multiple of the
 * incorrect-texture count plus one. Any other step takes the next texture from a bucket of
 * incorrect ones, refilled and optionally shuffled when empty. Reaching or leaving the correct
 * step eases a result interpolator toward 1 or 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlippingTextureSwap : MonoBehaviour
{
	public GameObject[] paintingSurfaces;
	public Texture correctTexture;
	public Texture[] incorrectTextures;
	public Interpolator driveInterpolator, resultInterpolator;
	public bool randomiseTextures = false;
	[SerializeField] bool flipOnHalfInterpolator = false;

	List<Texture> textureBucket = new List<Texture>();
	void RefillTextureBucket()
	{
		Texture currentTexture = paintingSurfaces[0].GetComponent<Renderer>().material.mainTexture;

		textureBucket.Clear();
		foreach (Texture t in incorrectTextures)
		{
			textureBucket.Add(t);
		}

		if (randomiseTextures)
		{
			Gnog.TypedUtility<Texture>.FisherYatesShuffle(textureBucket);
		}

		// Swapping the first two entries keeps the texture currently shown from being drawn again
		// right after a refill.
		if (textureBucket[0] == currentTexture)
		{
			Texture temp = textureBucket[0];
			textureBucket[0] = textureBucket[1];
			textureBucket[1] = temp;
		}
	}

	void GetNewTexture()
	{
		Texture texture = null;
		if (onTarget)
		{
			texture = correctTexture;
		}
		else
		{
			if (0 == textureBucket.Count)
			{
				RefillTextureBucket();
			}
			texture = textureBucket[0];
			textureBucket.RemoveAt(0);
		}

		foreach (GameObject g in paintingSurfaces)
		{
			g.GetComponent<Renderer>().material.mainTexture = texture;
		}
	}

	int prevValue;
	bool onTarget;
	void CheckInterpolator()
	{
		int curValue = 0;
		if (flipOnHalfInterpolator)
		{
			// Rounding swaps textures at the halfway point between steps (2.5 becomes 3);
			// truncation swaps only when the next whole value is reached.
			curValue = Mathf.RoundToInt(driveInterpolator.Value);
		}
		else
		{
			curValue = (int)driveInterpolator.Value;
		}

		// Example: with 3 incorrect textures, steps 0, 4 and 8 are on target, while steps 1 to 3
		// draw from the bucket.
		if (0 == curValue % (incorrectTextures.Length + 1))
		{
			if (false == onTarget)
			{
				OnTarget();
			}
		}
		else if (onTarget)
		{
			OffTarget();
		}

		if (prevValue != curValue)
		{
			GetNewTexture();
		}

		prevValue = curValue;
	}

	void OnTarget()
	{
		onTarget = true;
		resultInterpolator.GoTo(new SmoothingData(1, 1.0f), Smoothing.LowPass);
	}

	void OffTarget()
	{
		onTarget = false;
		resultInterpolator.GoTo(new SmoothingData(0, 1.0f), Smoothing.LowPass);
	}


	void Start()
	{
		RefillTextureBucket();

		if (0 != driveInterpolator.Value)
		{
			// Starting partway through removes textures from the bucket. With a value of 5 and 3
			// incorrect textures, 5 % 3 + 2 = 4 are removed, so the bucket is refilled whenever it
			// runs out.
			int amountToPop = ((int)driveInterpolator.Value % incorrectTextures.Length) + 2;
			for (int i = 0; i < amountToPop; i++)
			{
				if (0 == textureBucket.Count)
				{
					RefillTextureBucket();
				}
				textureBucket.RemoveAt(0);
			}
		}

		CheckInterpolator();
	}

	// Update is called once per frame
	void Update()
	{
		CheckInterpolator();
	}
}
