/*
 * Spawns a copy of trial at the object's pose every delay seconds and removes each copy 0.8 s
 * later.
 */
using UnityEngine;

public class TrailEffect : MonoBehaviour
{
    private float timer_;
    public float delay;
    public GameObject trial;

    private void Update()
    {
        if (Time.time > timer_)
        {
            Destroy(Instantiate(trial, transform.position, transform.rotation),0.8f);
            timer_ = Time.time + delay;
        }
    }
}
