/*
 * Flags a player as inside a goal area while its collider overlaps this trigger. Entering sets
 * inVorota plus the left or right flag chosen on this component, and leaving clears them.
 */
using UnityEngine;

public class Vorota : MonoBehaviour {

    public bool leftVorota;
    public bool rightVorota;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.tag == "Player")
        {
            // Any object tagged Player is expected to carry a Player component.
            Player player = collider.GetComponent<Player>();

            player.inVorota = true;

            if (leftVorota)
            {
                player.leftVorota = true;
            }
            if (rightVorota)
            {
                player.rightVorota = true;
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            Player player = collider.GetComponent<Player>();

            // inVorota is cleared on leaving this trigger even if the player still overlaps
            // another goal trigger.
            player.inVorota = false;

            if (leftVorota)
            {
                player.leftVorota = false;
            }
            if (rightVorota)
            {
                player.rightVorota = false;
            }
        }
    }

}
