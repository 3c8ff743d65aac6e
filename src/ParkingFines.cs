/*
 * Penalty parking spots. Parking moves a fouled player to the first free spot of its side, claims
 * it and tells the other side which spot was used. The reciveID overload applies that choice on
 * the receiving side without sending again. UnParking frees a player's spot and broadcasts that.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// A null player marks the spot as free; sentID is sent to the other side and reciveID is matched
/// on receipt.
/// </summary>
public class ParkingFine : MonoBehaviour {
	public Player.eType type;
	public Player player;
    public string sentID;
    public string reciveID;
}

public class ParkingFines : MonoBehaviour {

	public static ParkingFines Instance;

	public List<ParkingFine> parkings = new List<ParkingFine> ();

	void Awake() {
		Instance = this;
	}

    /// <summary>
    /// Returns the player's own position when no free spot of its type exists or the player is
    /// already teleporting. The break stops at the first matching spot, even if the teleport was
    /// skipped.
    /// </summary>
    public Vector3 Parking(Player player)
    {
        Vector3 pos = player.transform.position;

        foreach (ParkingFine parking in parkings)
        {
            if (parking.player == null && player.type == parking.type)
            {
                if (!player.isAnimTeleportCheck)
                {
                    pos = parking.transform.localPosition;
                    player.GetComponent<Animator>().SetTrigger("teleport");
                    player.isAnimTeleportCheck = true;
                    player.teleportPos = pos;
                    parking.player = player;

                    SFSObject sfs = new SFSObject();
                    sfs.PutUtfString("CMD", "ParkingFine");
                    sfs.PutUtfString("ID", player.GetComponent<NetObject>().SendID);
                    sfs.PutUtfString("ParkinID", parking.sentID);

                    Net.AddSystemData(sfs);
                }

                break;
            }
        }

        return pos;
    }

    public Vector3 Parking(Player player, string reciveID)
    {
        Vector3 pos = player.transform.position;

        foreach (ParkingFine parking in parkings)
        {
            // Also matches the spot id received from the other side, so both sides park the player
            // on the same spot.
            if (parking.player == null && player.type == parking.type && parking.reciveID == reciveID)
            {
                if (!player.isAnimTeleportCheck)
                {
                    pos = parking.transform.localPosition;
                    player.GetComponent<Animator>().SetTrigger("teleport");
                    player.isAnimTeleportCheck = true;
                    player.teleportPos = pos;
                    parking.player = player;
                }

                break;
            }
        }

        return pos;
    }

    /// <summary>
    /// Does nothing for a null player or one that holds no spot; otherwise it frees the first spot
    /// held and sends UnParking.
    /// </summary>
    public void UnParking(Player player)
    {
        if (player != null)
        {
            foreach (ParkingFine parking in parkings)
            {
                if (parking.player == player)
                {

                    SFSObject sfs = new SFSObject();
                    sfs.PutUtfString("CMD", "UnParking");
                    sfs.PutUtfString("ID", player.GetComponent<NetObject>().SendID);

                    Net.AddSystemData(sfs);

                    parking.player = null;
                    break;
                }
            }
        }
    }

}
