/*
 * Loads an image from a URL into a RawImage or an Image. The constructor shows the default at
 * once. It then runs a coroutine on the target component that waits for the WWW request and swaps
 * in the texture, or a sprite built from it. A failed request or a response with no texture throws
 * inside the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WWWTexture {

	public WWWTexture(RawImage image, string uri, Texture2D def = null)
	{
		image.texture = def;
		// The coroutine runs on the image's component, so it stops if that object is destroyed or
		// deactivated.
		image.StartCoroutine(LoadRoutine(image, uri));
	}

	public WWWTexture(Image image, string uri, Sprite def = null)
	{
		image.sprite = def;
		image.StartCoroutine(LoadRoutine(image, uri));
	}

	IEnumerator LoadRoutine (RawImage image, string uri) 
	{
		// Do request
		WWW www = new WWW(uri);
		yield return www;

		//Update texture
		if (www.isDone && string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			image.texture = www.texture;        
			
		}
		else throw new System.Exception("can not load from this url or content is not a texture");

		yield return new WaitForEndOfFrame();
	}

	IEnumerator LoadRoutine (Image image, string uri) 
	{
		// Do request
		WWW www = new WWW(uri);
		yield return www;
		
		//Update texture
		if (www.isDone && string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			image.sprite = SpriteFromTexture(www.texture);
		}
		else throw new System.Exception("can not load from this url or content is not a texture");

		
		yield return new WaitForEndOfFrame();
	}

	Sprite SpriteFromTexture(Texture2D texture){
		// The sprite covers the whole texture, with its pivot at the centre and 100 pixels per
		// unit.
		return Sprite.Create(texture, new Rect(0,0,texture.width,texture.height),Vector2.one/2,100);
	}






}
