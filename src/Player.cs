/*
 * Drives a physics-based player body from custom input axes, plays spin and hit sounds, awards two
 * achievements, and bounces the body off objects tagged Jumper. FixedUpdate applies turning and
 * force, records rotation and velocity, and handles a toggled teleport mode. The collision
 * callbacks use the velocity recorded in the last physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour //Player's sound and input controller
{
    public CustomInputManager inputM;
    public string inputAxis;
    public string spinButton; 
    private Rigidbody2D rb; //Player's rigid body
    public float turnSpeed, fastTurnSpeed, speed;
    public List<AudioClip> woodHitSounds;
    public AudioClip jumperSound;
    public AudioSource audS, spinAudS;
    private Vector2 lastVelo;
    private int soundIndex;
    public float cdt;
    private float cd, lastRotation;
    public Vector2 lastColPos;
    public Achivements ach;
    public float lastTouchTime;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.centerOfMass = new Vector2(0, 0);
        rb.inertia = 0.3206938f;
        audS = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        float rot = transform.rotation.eulerAngles.z % 360f;
        if (Input.anyKey)
        {
            lastTouchTime = Time.time;
        }

        // A near-vertical rotation, within one degree of 90 or 270, with no key held for over 5
        // seconds, triggers achievement 4.
        if ((rot < 91 && rot > 89) || (rot > 269 && rot < 271))
        {
            if (lastTouchTime + 5 < Time.time)
            {
                ach.Ach("ACHIEVEMENT_4");
            }
        }
        
        if (inputM.GetAxisRaw(inputAxis) != 0) //Moves the player left or right slow according t othe input
        {
            // Holding the spin button raises the turn rate but applies a quarter of the normal
            // sideways force.
            if (inputM.GetAxisRaw(spinButton) == 1) //Move faster if the player is pressing a button
            {
                rb.angularVelocity = inputM.GetAxis(inputAxis) * fastTurnSpeed;
                rb.AddForce(new Vector2(inputM.GetAxis(inputAxis) * speed,0));
            }
            else
            {
                rb.angularVelocity = inputM.GetAxis(inputAxis) * turnSpeed;
                rb.AddForce(new Vector2(inputM.GetAxis(inputAxis) * (speed * 4),0));
            } //Spining mecanic is a try
        }
        
        float spinDif = Mathf.DeltaAngle(transform.rotation.eulerAngles.z, lastRotation);
        // Pitch scales with spin speed: at an angular velocity equal to fastTurnSpeed it is about
        // 0.83.
        spinAudS.pitch = Mathf.Abs(rb.angularVelocity / (fastTurnSpeed * 1.2f));
        // The power of 0 makes that factor 1, so the volume is |angularVelocity| / (10 ×
        // fastTurnSpeed), which is 0.1 at fastTurnSpeed.
        spinAudS.volume = Mathf.Abs(Mathf.Pow(Mathf.Abs(spinDif), 0) * 10 * rb.angularVelocity / (fastTurnSpeed * 100));

        lastRotation = transform.rotation.eulerAngles.z;

        // Saved every step so that a Jumper collision can use the velocity from before the
        // contact.
        lastVelo = rb.velocity;
        // Teleport state is static, so every Player shares it. I, K, J and L move the body one
        // unit while held, V saves and C restores position and rotation, and each of these zeroes
        // velocity.
        if (teleport)
        {
            if (Input.GetKey(KeyCode.I))
            {
                transform.position += new Vector3(0, 1, 0);
                rb.velocity = Vector2.zero;
            }
            if (Input.GetKey(KeyCode.K))
            {
                transform.position += new Vector3(0, -1, 0);
                rb.velocity = Vector2.zero;
            }
            if (Input.GetKey(KeyCode.J))
            {
                transform.position += new Vector3(-1, 0, 0);
                rb.velocity = Vector2.zero;
            }
            if (Input.GetKey(KeyCode.L))
            {
                transform.position += new Vector3(1, 0, 0);
                rb.velocity = Vector2.zero;
            }

            if (Input.GetKey(KeyCode.C))
            {
                rb.velocity = Vector2.zero;
                transform.position = savedPos;
                transform.rotation = savedRot;
            }
            if (Input.GetKey(KeyCode.V))
            {
                rb.velocity = Vector2.zero;
                savedPos = transform.position;
                savedRot = transform.rotation;
            }
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            teleport = !teleport;
        }
    }
    
    private void OnTriggerEnter2D(Collider2D collision) //Play a random pin sound when hit
    {
        // cdt sets the minimum gap between hit sounds; only non-trigger colliders play one.
        if (cd < Time.time)
        {
            if (collision.isTrigger != true)
            {
                if (collision.gameObject.CompareTag("Jumper"))
                {
                    audS.pitch = Random.Range(0.9f, 1.1f);
                    audS.PlayOneShot(jumperSound);
                    cd = Time.time + cdt;
                }
                else
                {
                    // The integer overload excludes the upper bound, giving an index from 0 to
                    // Count - 1.
                    soundIndex = (int)Mathf.Floor(Random.Range(0, woodHitSounds.Count));
                    audS.pitch = Random.Range(1.25f, 1.4f);
                    audS.PlayOneShot(woodHitSounds[soundIndex]);
                    cd = Time.time + cdt;
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A drop of more than 50 units between successive collisions awards achievement 3.
        if (lastColPos.y - transform.position.y > 50)
        {
            ach.Ach("ACHIEVEMENT_3");
        }

        lastColPos = transform.position;
        
        if (collision.gameObject.CompareTag("Jumper"))
        {
            // Projecting onto the contact normal splits the pre-impact velocity; this branch runs
            // unless that part already points along the normal.
            if ((Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal).normalized !=
                collision.contacts[0].normal)
            {
                // Projecting on -normal equals projecting on normal, so the result is the normal
                // plus the reflected velocity. For example, lastVelo (0,-10) on normal (0,1) gives
                // (0,1)+(0,11)+(0,-1) = (0,11).
                rb.velocity = collision.contacts[0].normal +
                              (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal) * -1.1f +
                              (lastVelo - (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal * -1.0f) * 0.9f);


            }

            else
            {
                // When the body is moving away from the surface, the normal part grows by a tenth:
                // lastVelo (0,5) gives (0,1)+(0,5)+(0,0.5) = (0,6.5).
                rb.velocity = collision.contacts[0].normal + (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal) +
                              (lastVelo - (Vector2)Vector3.Project(lastVelo, collision.contacts[0].normal * -1.0f) * 0.9f);
            }
        }
    }

    private static bool teleport = false;
    private static Vector3 savedPos = new Vector3();
    private static Quaternion savedRot = new Quaternion();
    void OnGUI()
    {
        if (teleport)
        {
            GUI.Label(new Rect(0, 0, 100, 100), "Teleport");
        }
        
    }
}
