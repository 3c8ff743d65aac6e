/*
 * Puck behaviour. It switches the puck's network sync between rigidbody and position-lerp modes,
 * reports goals to Game or Tutorial when it enters a goal trigger, and plays impact sounds scaled
 * by speed. Player calls SetLerp while holding the puck in front of a piece, and SetRigidBody
 * switches it back.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class Shaiba : MonoBehaviour
{
    public NetObject netObj;

    bool isLerp;

    Rigidbody2D rig;

    void Awake()
    {
        rig = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// isLerp keeps the switch and its network message from repeating while the puck is held across
    /// many frames. The tutorial never switches.
    /// </summary>
    public void SetLerp()
    {
        if (!isLerp && Session.InstanceType != Session.eType.tutorial)
        {
            netObj.isRigidbody = false;
            netObj.isPosLerp = true;

            isLerp = true;

            // ShaibaToLerp is sent only when this client may move and nothing is in motion.
            if (Session.GetTryMove() && !Config.isMotion)
            {
                ISFSObject package = new SFSObject();
                package.PutUtfString("CMD", "ShaibaToLerp");
                Net.AddSystemData(package);
            }
        }
    }

    public void SetRigidBody()
    {
        if(isLerp)
        {
            netObj.isRigidbody = true;
            netObj.isPosLerp = false;

            isLerp = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(Game.Instance != null)
        {
            // Only the client allowed to move reports a goal, and isGoal stops a second report
            // while one is being handled.
            if (!Game.Instance.isGoal && Session.GetTryMove())
            {
                if (collider.tag == "Vorota1" || collider.tag == "Vorota2")
                {
					if (collider.tag == "Vorota1")
					{
						Game.Instance.Goal(false, true);
					}

					if (collider.tag == "Vorota2")
					{
						Game.Instance.Goal(true, false);
					}
                }
            }

            if (collider.tag == "DangerZone")
            {
                Sound.Instance.PlaySound("TimeEnd", 0.3f, false, true);
            }
        }

        // In the tutorial only Vorota2 counts. Tutorial.Goal ignores repeats until its next step
        // starts.
        if(Session.InstanceType == Session.eType.tutorial)
        {
            if(collider.tag == "Vorota2")
            {
                Tutorial.Instance.Goal();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Uses the same volume scale as Player: speed / 10, capped at 1, times 0.7.
        float volume = rig.velocity.magnitude / 10;
        if (volume > 1)
        {
            volume = 1;
        }

        float soundPower = volume * 0.7f;

        if (collision.collider.tag == "Player")
        {
            Sound.Instance.PlaySound("Ball", soundPower, false, true);
        }

        if (collision.collider.tag == "Border")
        {
            Sound.Instance.PlaySound("Board", soundPower, false, true);
        }
    }
}
