/*
 * Fades a group of sprites and texts in while the local player stands inside this trigger and
 * fades them out after the player leaves, changing every alpha by speed per second. The last
 * text's alpha decides when a fade is finished, and the Animator on the animator object runs only
 * once the group is fully visible.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialText : MonoBehaviour
{
    public float speed;
    public GameObject animator;
    public List<SpriteRenderer> renderers;
    public List<TextMeshPro> texts;

    /// <summary>
    /// Set by the trigger callbacks and read each frame by Update.
    /// </summary>
    private bool pIn;

    void Update()
    {
        if (pIn)
        {
            // Alpha rises by speed times frame time, so the final step can pass 1; with a speed of
            // 2 at 0.02 s per frame, each step adds 0.04.
            if (texts.Last().color.a < 1)
            {
                animator.GetComponent<Animator>().enabled = true;
                animator.GetComponent<Animator>().enabled = false;

                for (int i = 0; i < renderers.Count; i++)
                {
                    Color tempColor = renderers[i].color;
                    tempColor.a += speed * Time.deltaTime;
                    renderers[i].color = tempColor;
                }
                for (int i = 0; i < texts.Count; i++)
                {
                    Color tempColor = texts[i].color;
                    tempColor.a += speed * Time.deltaTime;
                    texts[i].color = tempColor;
                }
            }
            else
            {
                // The animation starts only after the fade-in has completed.
                if (animator.GetComponent<Animator>().enabled == false) { animator.GetComponent<Animator>().enabled = true; }
            }
        }
        // Fading out stops as soon as the last text's alpha reaches zero or below, and the
        // animator stays off in the meantime.
        if (pIn == false && texts.Last().color.a > 0)
        {
            animator.GetComponent<Animator>().enabled = false;
            for (int i = 0; i < renderers.Count; i++)
            {
                Color tempColor = renderers[i].color;
                tempColor.a -= speed * Time.deltaTime;
                renderers[i].color = tempColor;
            }
            for (int i = 0; i < texts.Count; i++)
            {
                Color tempColor = texts[i].color;
                tempColor.a -= speed * Time.deltaTime;
                texts[i].color = tempColor;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<NetworkBehaviour>() != null)
        {
            // For networked objects, only the locally owned, non-trigger collider counts, so other
            // clients' players and the player's own trigger colliders are ignored.
            if (collision.gameObject.GetComponent<NetworkBehaviour>().IsOwner && collision.isTrigger == false)
            {
                pIn = true;
            }
        }
        else if (collision.gameObject.CompareTag("Player"))
        {
            pIn = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<NetworkBehaviour>() != null)
        {
            if (collision.gameObject.GetComponent<NetworkBehaviour>().IsOwner && collision.isTrigger == false)
            {
                pIn = false;
            }
        }
        else if (collision.gameObject.CompareTag("Player"))
        {
            pIn = false;
        }
    }
}
