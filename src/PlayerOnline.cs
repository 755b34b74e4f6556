/*
 * Moves a networked player from its owner's input, with the server holding the authoritative
 * physics. Each physics step the owner writes its raw and smoothed axis and its spin input into
 * owner-writable network variables. The server turns those into angular and horizontal velocity
 * and publishes position, rotation and velocities, and other instances blend toward that state. A
 * non-host owner also applies its own input locally, so movement responds before the server state
 * arrives.
 */
using Unity.Netcode;
using UnityEngine;
using System.Collections.Generic;

public class PlayerOnline : NetworkBehaviour
{    
    public NetworkVariable<Color> playerColor = new NetworkVariable<Color>(Color.black, default, NetworkVariableWritePermission.Owner);
    
    public string inputAxis;
    public string spinButton;

    public float turnSpeed;
    public float fastTurnSpeed;
    public float speed;

    public List<AudioClip> woodHitSounds;
    public AudioSource audS;
    public AudioSource spinAudS;

    // Hit cooldown extra stuff
    public float cdt;
    /// <summary>
    /// Earliest time the next hit sound may play; each hit moves it cdt seconds ahead.
    /// </summary>
    private float cd;

    // The rest
    private float lastRotation;
    public NetworkVariable<Vector2> cliPosition = new NetworkVariable<Vector2>(new Vector2(0, 0));
    public NetworkVariable<Vector3> cliRotation = new NetworkVariable<Vector3>(new Vector3(0, 0, 0));
    public NetworkVariable<Vector2> cliVelocity = new NetworkVariable<Vector2>(new Vector2(0, 0));
    public NetworkVariable<float> cliAnguVelo = new NetworkVariable<float>(0f);
    /// <summary>
    /// Written by the owner and read by the server in the IsServer branch.
    /// </summary>
    public NetworkVariable<float> cliVeloInpt = new NetworkVariable<float>(0f, default, NetworkVariableWritePermission.Owner);
    public NetworkVariable<float> cliVeloInptRaw = new NetworkVariable<float>(0f, default, NetworkVariableWritePermission.Owner);
    public NetworkVariable<bool> cliBoostInpt = new NetworkVariable<bool>(false, default, NetworkVariableWritePermission.Owner);
    public Vector2 savePos;
    private int soundIndex;
    public GameObject cam;
    float lastVelo;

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
        if (IsOwner)
        {
            cliVeloInptRaw.Value = Input.GetAxisRaw(inputAxis);
            if (!IsHost)
            {
                // A non-host owner scales the smoothed axis by 1.4 for a quicker ramp and falls
                // back to the raw value once that exceeds 1 in size; 0.8 becomes 1.12 and is then
                // replaced.
                cliVeloInpt.Value = Input.GetAxis(inputAxis) * 1.4f;
                if (Mathf.Abs(cliVeloInpt.Value) > 1f)
                    cliVeloInpt.Value = Input.GetAxisRaw(inputAxis);
            }
            else
                cliVeloInpt.Value = Input.GetAxis(inputAxis);
            if (Input.GetButton(spinButton))
                cliBoostInpt.Value = true;
            else
                cliBoostInpt.Value = false;

            // Local prediction for a non-host owner; the host needs none because it also runs the
            // server branch below.
            if (!IsHost)
            {
                if (Input.GetButton(spinButton))
                {
                    rb.angularVelocity = Input.GetAxis(inputAxis) * fastTurnSpeed ;
                    // Spinning cuts the horizontal push to a fifth while turning at fastTurnSpeed.
                    rb.velocity += new Vector2(Input.GetAxis(inputAxis) * speed * Time.deltaTime / 5f, 0);
                }
                else if (Input.GetAxisRaw(inputAxis) != 0)
                { 
                    rb.angularVelocity = Input.GetAxis(inputAxis) * turnSpeed;
                    rb.velocity += new Vector2(Input.GetAxis(inputAxis) * speed * Time.deltaTime, 0);
                }
            }
        }


        // This is server logic, Basically players are only girlfriends supported by the real boss: the server
        if (IsServer)
        {
            // The raw axis gates movement, so the smoothed value that decays after release does
            // not keep pushing.
            if (cliVeloInptRaw.Value != 0)
            {
                if (cliBoostInpt.Value)
                {
                    rb.angularVelocity = cliVeloInpt.Value * fastTurnSpeed;
                    rb.velocity += new Vector2(cliVeloInpt.Value * speed * Time.deltaTime / 5f, 0);
                }
                else
                {
                    rb.angularVelocity = cliVeloInpt.Value * turnSpeed;
                    rb.velocity += new Vector2(cliVeloInpt.Value * speed * Time.deltaTime, 0);
                }
            }
            // Published every step, even without input, so clients also see drift and collisions.
            cliPosition.Value = transform.position;
            cliRotation.Value = transform.eulerAngles;
            cliVelocity.Value = rb.velocity;
            cliAnguVelo.Value = rb.angularVelocity;
        }
        // This is client stuff right there, based on input and stuff
        else
        {
            // The blend weight grows with the error: distance 1.25 gives sqrt(1.25/5) = 0.5,
            // halfway, and 5 or more snaps to the server position.
            float distance = new Vector2(transform.position.x - cliPosition.Value.x, transform.position.y - cliPosition.Value.y).magnitude;
            if (distance > 5)
                distance = 5;

            // The angle gap is folded into 0–180, so 350° against 10° counts as 20°, giving weight
            // sqrt(20/180) ≈ 0.33.
            float rotation = Mathf.Abs(transform.eulerAngles.z - cliRotation.Value.z);
            if (rotation > 180)
                rotation = 360 - rotation;

            float spin = Mathf.Abs(rb.angularVelocity - cliAnguVelo.Value);

            transform.position = Vector3.Lerp(transform.position, cliPosition.Value, Mathf.Sqrt(distance / 5));
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(cliRotation.Value), Mathf.Sqrt(rotation / 180));

            // Linear velocity is copied outright rather than blended.
            rb.velocity = cliVelocity.Value;

            if (Input.GetButton(spinButton))
                rb.angularVelocity = Mathf.Lerp(rb.angularVelocity, cliAnguVelo.Value, Mathf.Sqrt(spin / -fastTurnSpeed));
            else
                rb.angularVelocity = Mathf.Lerp(rb.angularVelocity, cliAnguVelo.Value, Mathf.Sqrt(spin / -turnSpeed));
        }

        // Sounds
        float spinDif;

        // Update the sound reacording to the change in rotation
        spinDif = Mathf.DeltaAngle(transform.rotation.eulerAngles.z, lastRotation);
        // Pitch reaches 1 at 1.5 × fastTurnSpeed; volume scales with both this step's angle change
        // and the angular velocity.
        spinAudS.pitch = Mathf.Abs(rb.angularVelocity / (fastTurnSpeed * 1.5f));
        spinAudS.volume = Mathf.Abs(Mathf.Abs(spinDif) * rb.angularVelocity / (fastTurnSpeed * 100f));
        lastRotation = transform.rotation.eulerAngles.z;

        // Speed from the last physics step, reused by the jumper bounce.
        lastVelo = rb.velocity.magnitude;

        //// Change based on color setting
        // Main color
        if (gameObject.GetComponent<SpriteRenderer>().color != playerColor.Value)
        {
            // Reapplied whenever it differs, since non-owners receive the owner's color through
            // the network variable after Start.
            gameObject.GetComponent<SpriteRenderer>().color = playerColor.Value;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (cd < Time.time)
        {
            // The integer Random.Range excludes its upper bound, giving an index from 0 to
            // Count-1, so the list needs at least one clip.
            soundIndex = (int)Mathf.Floor(Random.Range(0,woodHitSounds.Count));
            audS.PlayOneShot(woodHitSounds[soundIndex]);
            cd = Time.time + cdt;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Jumper"))
        {
            // Sends the body along the contact normal at the last recorded speed: speed 8 against
            // normal (0,1) gives (0,8).
            rb.velocity = collision.contacts[0].normal * lastVelo;
        }
    }

}
