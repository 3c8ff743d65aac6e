/*
 * Caches avatar sprites by login and tracks logins whose photo is being fetched, so a login is not
 * requested again while pending. GetPhoto answers from the cache through OnGetPhoto or asks
 * Fox.Instance to fetch. ImageWWW spawns a loader that downloads the photo or reuses the cached
 * sprite. AddPhoto stores a result, clears its pending mark and announces it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public static class PhotoCache
{

    public static Dictionary<string, Sprite> Photos = new Dictionary<string, Sprite>();

    /// <summary>
    /// Logins with a request in flight. An entry stays until AddPhoto or RemoveQuery clears it, and
    /// while it stays, further requests for that login start nothing.
    /// </summary>
    private static List<string> Query = new List<string>();

    public static Action<Photo> OnGetPhoto = delegate(Photo a){};

    public static void GetPhotoCache(string login)
    {
        // Unlike GetPhoto, a miss here does nothing and starts no fetch.
        if (Photos.ContainsKey(login))
        {
            Sprite sp = Photos[login];
            OnGetPhoto(new Photo(login, sp));
        }
    }

    public static void GetPhoto(string login)
    {
        if (login != null)
        {
            if (Photos.ContainsKey(login))
            {
                Sprite sp = Photos[login];
                OnGetPhoto(new Photo(login, sp));
            }
            else
            {
                if (!Query.Contains(login))
                {
                    Query.Add(login);
                    Fox.Instance.GetPhoto(login);
                }
            }
        }
    }

    public static void AddPhoto(string login, Sprite sp)
    {
        // For a login already cached, the first sprite is kept, yet listeners are still given the
        // newly passed sprite.
        if (!Photos.ContainsKey(login))
        {
            Query.Remove(login);
            Photos.Add(login, sp);
        }
        OnGetPhoto(new Photo(login, sp));
    }

    public static void RemovePhoto(string login)
    {
        if (Photos.ContainsKey(login))
        {
            Photos.Remove(login);
        }
    }

    public static void RemoveQuery(string login)
    {
        if (Query.Contains(login))
        {
            Query.Remove(login);
        }
    }

    public static void ImageWWW(string login, object Sprite2Change, float size = 1, Action<Sprite> action = null)
    {
        if (!Photos.ContainsKey(login))
        {
            // A second call for a pending login does nothing, so its target and callback are never
            // filled by this call.
            if (!Query.Contains(login))//Если запроса на содани нет
            {
                Query.Add(login);
                ImageWWW loader = new GameObject("ImageWWW: " + login).AddComponent<ImageWWW>();
                loader.login = login;
                loader.sprite = Sprite2Change;
                loader.start(size, action);
            }
        }
        else//Если фото найдено в кеше
        {
            // A loader object is created even on a cache hit, because ImageWWW.start with a cached
            // sprite builds the copies.
            ImageWWW loader = new GameObject("ImageWWW: " + login).AddComponent<ImageWWW>();
            loader.login = login;
            loader.sprite = Sprite2Change;
            loader.start(Photos[login], size, action);
        }
    }

    public class Photo
    {
        public string PlayerLogin;
        public Sprite PlayerPhoto;

        public Photo(string login, Sprite sp)
        {
            PlayerLogin = login;
            PlayerPhoto = sp;
        }
    }
}
