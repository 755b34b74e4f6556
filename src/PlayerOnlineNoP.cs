/*
 * Drives a networked player from a CustomInputManager, with the owner's color as the only state
 * this class syncs. Only the owner applies turning and a horizontal force; every instance updates
 * the spin sound and color each physics step and plays hit and jumper sounds. Jumper collisions
 * rebuild the velocity from the vector stored on the previous step.
 */
using Unity.Netcode;
using UnityEngine;
using System.Collections.Generic;

public class PlayerOnlineNoP : NetworkBehaviour
{
    public CustomInputManager inputM;
    public NetworkVariable<Color> playerColor = new NetworkVariable<Color>(Color.black, default, NetworkVariableWritePermission.Owner);
    public string inputAxis;
    public string spinButton;

    public float turnSpeed;
    public float fastTurnSpeed;
    public float speed;

    public List<AudioClip> woodHitSounds;
    public AudioClip jumperSound;
    public AudioSource audS;
    public AudioSource spinAudS;

    // Hit cooldown extra stuff
    public float cdt;
    private float cd;

    // The rest
    private float lastRotation;
    private int soundIndex;
    public GameObject cam;
    Vector2 lastVelo;

    // Player physics
    Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        audS = GetComponent<AudioSource>();
        if (IsOwner)
        {
            cam = GameObject.FindWithTag("MainCamera");
            cam.GetComponent<CamOnline>().target = gameObject;
            playerColor.Value = GameObject.FindWithTag("Network").GetComponent<PlayerCustomize>().playerColor;
        }
        gameObject.GetComponent<SpriteRenderer>().color = playerColor.Value;
    }

    private void FixedUpdate()
    {
        // This is owner logic, Owners are the actual bosses, and dictate the movement of the
        // protagonists
        if (IsOwner && inputM.GetAxisRaw(inputAxis) != 0)
        {
            // The spin button counts as held only when its axis reads exactly 1.
            if (inputM.GetAxisRaw(spinButton) == 1)
            {
                rb.angularVelocity = inputM.GetAxis(inputAxis) * fastTurnSpeed;
                rb.AddForce(new Vector2(inputM.GetAxis(inputAxis) * speed, 0));
            }
            else
            {
                rb.angularVelocity = inputM.GetAxis(inputAxis) * turnSpeed;
                // Without spin, the push is four times the spinning push.
                rb.AddForce(new Vector2(inputM.GetAxis(inputAxis) * speed * 4, 0));
            }
        }

        // Sounds
        float spinDif;

        // Update the sound reacording to the change in rotation
        spinDif = Mathf.DeltaAngle(transform.rotation.eulerAngles.z, lastRotation);
        spinAudS.pitch = Mathf.Abs(rb.angularVelocity / (fastTurnSpeed * 1.2f));
        // Pow(x, 0) is 1 for any x, so the volume reduces to |angularVelocity| / (10 ×
        // fastTurnSpeed).
        spinAudS.volume = Mathf.Abs(Mathf.Pow(Mathf.Abs(spinDif), 0) * 10f * rb.angularVelocity / (fastTurnSpeed * 100f));

        lastRotation = transform.rotation.eulerAngles.z;

        // The full vector is kept for the bounce below, which needs its component along the
        // contact normal.
        lastVelo = rb.velocity;

        //// Change based on color setting
        // Main color
        if (gameObject.GetComponent<SpriteRenderer>().color != playerColor.Value)
        {
            gameObject.GetComponent<SpriteRenderer>().color = playerColor.Value;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Other triggers are ignored, and both branches restart the cdt cooldown.
        if (cd < Time.time && !collision.isTrigger)
        {
            if (!collision.gameObject.CompareTag("Jumper"))
            {
                soundIndex = (int)Mathf.Floor(Random.Range(0, woodHitSounds.Count));
                audS.pitch = Random.Range(1.25f, 1.4f);
                audS.PlayOneShot(woodHitSounds[soundIndex]);
                cd = Time.time + cdt;
            }
            else
            {
                audS.pitch = Random.Range(0.9f, 1.1f);
                audS.PlayOneShot(jumperSound);
                cd = Time.time + cdt;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Jumper"))
        {
            // With n the normal, v = lastVelo and p the part of v along n (projecting on -n gives
            // the same p): moving into the surface yields n + v − 2p, a mirror bounce plus one
            // unit of push, and otherwise n + v + 0.1p. For v = (3,−4) and n = (0,1), p = (0,−4)
            // and the result is (3,5).
            if ((Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal).normalized != collision.contacts[0].normal)
                rb.velocity = (collision.contacts[0].normal + lastVelo - (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal * -1) * 0.9f + (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal) * -1.1f);
            else
                rb.velocity = (collision.contacts[0].normal + lastVelo - (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal * -1) * 0.9f + (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal) * 1f);
        }
    }

}
