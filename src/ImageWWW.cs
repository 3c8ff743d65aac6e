/*
 * Puts a player's avatar into a SpriteRenderer or UI Image and optionally passes it to a callback.
 * The first start overload downloads the login's PNG from the Avatars folder for Fox.Instance's
 * server and zone. The second reuses a sprite that is already cached. PhotoCache creates these
 * objects and sets login and sprite before calling start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using UnityEngine.UI;

public class ImageWWW : MonoBehaviour {

    public string login;
    /// <summary>
    /// Held as object so one field can carry either a SpriteRenderer or an Image. The casts below
    /// pick whichever applies, and any other type is left alone.
    /// </summary>
    public object sprite;
    public void start(float size = 1, Action<Sprite> action = null)
    {
        string folder = "http://" + Fox.Instance.server + ":8080" + "/Avatars/" + Fox.Instance.zone + "/";
        string url = folder + login + ".png";
        StartCoroutine(LoadSprite(url, login, sprite, size, action));
    }

    public void start(Sprite spriteCache, float size = 1, Action<Sprite> action = null)
    {
        if (spriteCache != null)
        {
            // Each target and the callback get their own sprite, built from a fresh PNG encoding
            // of the cached texture, not the cached sprite itself.
            if (sprite as SpriteRenderer)
            {
                (sprite as SpriteRenderer).sprite = Tools.CreateSprite(spriteCache.texture.EncodeToPNG(), size, "Avatar_" + login);
            }
            if (sprite as Image)
            {
                (sprite as Image).sprite = Tools.CreateSprite(spriteCache.texture.EncodeToPNG(), size, "Avatar_" + login);
            }
            if(action != null)
            {
                action(Tools.CreateSprite(spriteCache.texture.EncodeToPNG(), size, "Avatar_" + login));
            }
        }
    }


    IEnumerator LoadSprite(string url, string login, object Sprite2Change, float size = 1, Action<Sprite> action = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            // On a download error the callback never runs, but the pending mark is cleared and the
            // object is still destroyed.
            if (www.error == string.Empty || www.error == null)
            {
                // The pending mark in PhotoCache is cleared on both success and error, so a later
                // request for this login can start a new download.
                PhotoCache.RemoveQuery(login);
                // An image whose PNG encoding is 1024 bytes or less counts as no avatar: nothing
                // is cached, no target changes and the callback receives null.
                if (www.texture.EncodeToPNG().Length > 1024)
                {
                    // Caching through AddPhoto also raises PhotoCache.OnGetPhoto for this login.
                    PhotoCache.AddPhoto(login, Tools.CreateSprite(www.texture.EncodeToPNG(), size, "Avatar_" + login));
                    if(Sprite2Change as SpriteRenderer)
                    {
                        (Sprite2Change as SpriteRenderer).sprite = Tools.CreateSprite(www.texture.EncodeToPNG(), size, "Avatar_" + login);
                    }
                    if (Sprite2Change as Image)
                    {
                        (Sprite2Change as Image).sprite = Tools.CreateSprite(www.texture.EncodeToPNG(), size, "Avatar_" + login);
                    }
                    if (action != null)
                    {
                        action(Tools.CreateSprite(www.texture.EncodeToPNG(), size, "Avatar_" + login));
                    }
                }
                else
                {
                    if (action != null)
                    {
                        action(null);
                    }
                }
            }
            else
            {
                PhotoCache.RemoveQuery(login);
            }
            // Runs after any finished download, so each loader object serves a single request.
            Destroy(gameObject);
        }
    }
}
