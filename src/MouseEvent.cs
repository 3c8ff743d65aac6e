/*
 * Tracks which 2D colliders are under the mouse by raycasting each frame, and fires enter, stay,
 * exit and click events for them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MouseEvent : MonoBehaviour
{
    public static MouseEvent Instance_;
    public static MouseEvent Instance
    {
        get
        {
            if (Instance_ == null)
            {
                // A hidden access creates its own GameObject when none exists; OnDestroy clears
                // the field so the next access makes a new one.
                Instance_ = new GameObject("MouseEvent").AddComponent<MouseEvent>().GetComponent<MouseEvent>();
            }
            return Instance_;
        }
    }

    public Dictionary<Collider2D, bool> colliders = new Dictionary<Collider2D, bool>();

    /// <summary>
    /// Empty default delegates let the events be called without any subscribers and without null
    /// checks.
    /// </summary>
    public Action<Collider2D> OnMouseStay2D = delegate { };
    public Action<Collider2D> OnMouseEnter2D = delegate { };
    public Action<Collider2D> OnMouseExit2D = delegate { };
    public Action<Collider2D> OnMouseDown2D = delegate { };

    void OnDestroy()
    {
        if (Instance_ == this)
            Instance_ = null;
    }

    void Update()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector3.forward);
        // Every tracked collider is marked false, hits mark theirs true, and any still false
        // afterwards gets an exit event and is dropped. The key lists are copied because changing
        // the dictionary while enumerating its Keys throws.
        foreach (var col in new List<Collider2D>(colliders.Keys))
        {
            colliders[col] = false;
        }
        foreach (var hit in hits)
        {
            if (hit.collider != null)
            {
                if (colliders.ContainsKey(hit.collider))
                {
                    colliders[hit.collider] = true;
                    OnMouseStay2D(hit.collider);
                }
                else
                {
                    colliders.Add(hit.collider, true);
                    OnMouseEnter2D(hit.collider);
                }
            }
            // This check sits inside the hit loop, so one click fires OnMouseDown2D once for each
            // collider under the cursor.
            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown2D(hit.collider);
            }
        }
        foreach (var col in new List<Collider2D>(colliders.Keys))
        {
            if (!colliders[col])
            {
                OnMouseExit2D(col);
                colliders.Remove(col);
            }
        }
    }
}
