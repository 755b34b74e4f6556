/*
 * When a player's solid collider enters this pot, it is counted in gameManager.currentFullPot,
 * parked and has its control script disabled. GameManager is then asked whether every player is
 * in.
 */
using Unity.Netcode;
using UnityEngine;

public class potEndController : MonoBehaviour
{
    public GameObject placeholder;
    public GameManager gameManager;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if( other.CompareTag("Player") || other.CompareTag("OnlinePlayer"))
        {
            if (!other.isTrigger)
            {
                gameManager.currentFullPot++;

                // A networked player is hidden and replaced by the placeholder in its colour. A
                // local one is parented here and frozen in place.
                if (other.GetComponent<NetworkObject>() != null)
                {
                    placeholder.GetComponent<SpriteRenderer>().color = other.GetComponent<SpriteRenderer>().color;
                    placeholder.SetActive(true);
                    other.gameObject.SetActive(false);

                }
                else
                {
                    other.transform.parent = transform;
                    other.GetComponent<Rigidbody2D>().isKinematic = true;
                    other.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    other.GetComponent<Rigidbody2D>().angularVelocity = 0f;
                }

                // Anything without Player is assumed to carry PlayerOnlineNoP.
                if (other.GetComponent<Player>() == null) { other.GetComponent<PlayerOnlineNoP>().enabled = false; }
                else { other.GetComponent<Player>().enabled = false; }

                gameManager.checkIfTheGameEnds();
            }

        }
    }
}
