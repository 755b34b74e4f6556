/*
 * A trigger zone that halts players inside it. Speed drops to 0 on entry and is set to firstspeed
 * on exit, for whichever of the three player components is present.
 */
using Unity.Netcode;
using UnityEngine;

public class MoveSpeedAlterArea : MonoBehaviour
{

    public float firstspeed;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Players tagged Player always qualify. An OnlinePlayer qualifies only if this client owns
        // it, so each client changes only its own avatar.
        if (collision.CompareTag("Player") || (collision.GetComponent<NetworkBehaviour>() != null && collision.GetComponent<NetworkBehaviour>().IsOwner && collision.CompareTag("OnlinePlayer")))
        {
            if (collision.GetComponent<Player>() != null) { collision.GetComponent<Player>().speed = 0f; }
            if (collision.GetComponent<PlayerOnline>() != null) { collision.GetComponent<PlayerOnline>().speed = 0f; }
            if (collision.GetComponent<PlayerOnlineNoP>() != null) { collision.GetComponent<PlayerOnlineNoP>().speed = 0f; }
        }
    }


    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") || (collision.GetComponent<NetworkBehaviour>() != null && collision.GetComponent<NetworkBehaviour>().IsOwner && collision.CompareTag("OnlinePlayer")))
        {
            // Exit sets firstspeed rather than restoring the speed held before entry.
            if (collision.GetComponent<Player>() != null) { collision.GetComponent<Player>().speed = firstspeed; }
            if (collision.GetComponent<PlayerOnline>() != null) { collision.GetComponent<PlayerOnline>().speed = firstspeed; }
            if (collision.GetComponent<PlayerOnlineNoP>() != null) { collision.GetComponent<PlayerOnlineNoP>().speed = firstspeed; }
        }
    }
}
