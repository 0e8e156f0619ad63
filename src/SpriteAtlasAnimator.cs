/*
 * Cycles a SpriteRenderer and/or UI Image through atlas sprites named by a base string plus a
 * zero-padded index. It advances one frame every frameRate seconds or one per rendered frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.U2D;
using UnityEngine.UI;

public class SpriteAtlasAnimator : MonoBehaviour
{
	public SpriteAtlas atlas;
	[SerializeField] string spriteBaseStr=string.Empty;
	[SerializeField] string formatString="000";
	[SerializeField] float frameRate=1.0f;   
	[SerializeField] bool playAnim=true;
	[SerializeField] bool loop=true;
	[SerializeField] SpriteRenderer spriteRenderer;
	[SerializeField] Image spriteImg;
	[SerializeField] bool matchFrameRate;

	Sprite[] sprites;
	int[] canonicalOrder;

	/// <summary>
	/// With base "fish_" and format "000", index 7 gives "fish_007".
	/// </summary>
	string CraftString(int index)
	{
		return spriteBaseStr + index.ToString (formatString);
	}

	void GetCanonicalOrder()
	{
		// Expects sprites numbered 0 to spriteCount-1, and this lookup order is the playback
		// order.
		for (int i = 0; i < atlas.spriteCount; i++) {
			string spriteStr = CraftString (i);
			sprites [i] = atlas.GetSprite (spriteStr);
		}
	}

	IEnumerator Start()
	{
		sprites = new Sprite[atlas.spriteCount];
		GetCanonicalOrder ();
		int spriteIndex = 0;

		while (true) {

			if (playAnim) {
				
				if (spriteRenderer) {
					spriteRenderer.sprite = sprites [spriteIndex];
				}
				if (spriteImg) {
					spriteImg.sprite = sprites [spriteIndex];
				}


				spriteIndex = (spriteIndex + 1) % atlas.spriteCount;

				// Without looping, the coroutine ends after the last frame is shown, leaving it on
				// screen.
				if (!loop && spriteIndex == 0) {
					break;
				}

                if (matchFrameRate)
                    yield return null;
                else
				    yield return new WaitForSeconds (frameRate);
			} else {
                    // While paused, it waits a frame without advancing spriteIndex.
                    yield return null;
            }
		}
	}
}
