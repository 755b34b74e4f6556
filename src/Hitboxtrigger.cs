/*
 * Activates obj whenever any 2D collider enters this trigger; nothing here deactivates it.
 */
using UnityEngine;


public class Hitboxtrigger : MonoBehaviour
{

    public GameObject obj;

    private void OnTriggerEnter2D(Collider2D other)
    {
        obj.SetActive(true);
    }

}
