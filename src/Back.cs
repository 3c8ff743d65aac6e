/*
 * Works as a back button: on click it leaves the network rooms and shows an ad when isShowADS is
 * set. It then loads the most recent scene name from a shared static stack, or defScene when the
 * stack is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Back : MonoBehaviour
{
    public static string defScene = "MainMenu";

    public static List<string> scenes_;

    public bool isShowADS = false;

    /// <summary>
    /// The getter creates the list on first use, so callers never get null. Assigning null is
    /// allowed, and the next read replaces it with a new empty list.
    /// </summary>
    public static List<string> scenes
    {
        get
        {
            if (scenes_ == null)
            {
                scenes_ = new List<string>();
            }
            return Back.scenes_;
        }
        set
        {
            if (scenes_ == null)
            {
                scenes_ = new List<string>();
            }
            Back.scenes_ = value;
        }
    }

    void MouseDown()
    {
        Fox.Instance.LeaveRooms();
        if (isShowADS)
        {
            ADS.Instance.Show();
        }
        if (scenes.Count == 0)
        {
            SceneManager.LoadScene(defScene);
        }
        else
        {
            // The last entry is read and removed before loading, so repeated back clicks walk the
            // stack from newest to oldest.
            string scene = scenes[scenes.Count - 1];
            scenes.RemoveAt(scenes.Count - 1);
            SceneManager.LoadScene(scene);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
