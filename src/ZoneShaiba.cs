/*
 * Tracks colliders overlapping a trigger zone and reports whether a puck lies free in it.
 * OnTriggerStay2D adds each collider except the assigned player, OnTriggerExit2D removes it, and
 * IsShaibaInZone checks the list. Show and Hide fire animator triggers only when isShow changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZoneShaiba : MonoBehaviour
{

    public Animator anim;
    public GameObject player;
    public bool isShow;

    public List<Collider2D> colliders = new List<Collider2D>();

    void OnTriggerStay2D(Collider2D collider)
    {
        // Stay fires every physics step, so the Contains check keeps each collider listed once.
        if (collider.gameObject != player && !colliders.Contains(collider))
        {
            colliders.Add(collider);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (colliders.Contains(collider))
        {
            colliders.Remove(collider);
        }
    }

    public bool IsShaibaInZone()
    {
        bool isPlayerNear = false;
        bool isBlocked = false;
        bool hasShaiba = false;
        bool isInZone = false;
        foreach (Collider2D c in colliders)
        {
            // Any border or goal collider in the zone makes the result false, whatever else is
            // present.
            if (c.tag == "Border" || c.tag == "Vorota1" || c.tag == "Vorota2")
            {
                isBlocked = true;
            }
        }
        if (!isBlocked)
        {
            foreach (Collider2D c in colliders)
            {
                // Only a Player under 1.4 units from this zone's position blocks the result. For
                // example, a puck in the zone with another player 2 units away and no border gives
                // true.
                if (c.tag == "Player" && Vector2.Distance(transform.position, c.transform.position) < 1.4f)
                {
                    isPlayerNear = true;
                }
                if (c.tag == "Shaiba")
                {
                    hasShaiba = true;
                }
            }
            if (!isPlayerNear && hasShaiba)
            {
                isInZone = true;
            }
        }

        return isInZone;
    }

    public void Show()
    {
        if (!isShow)
        {
            // The isShow check means repeated Show calls set the trigger only once.
            anim.SetTrigger("Show");
            isShow = true;
        }
    }

    public void Hide()
    {
        if (isShow)
        {
            anim.SetTrigger("Idle");
            isShow = false;
        }
    }

    public void Clear()
    {
        // Colliders still overlapping are added back on the next stay step.
        colliders.Clear();
    }
}
