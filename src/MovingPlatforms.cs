/*
 * Drives a Rigidbody2D platform that can spin at turnSpeed. When moving, it travels through
 * destinationPoints in a closed loop and sets its velocity each frame, so it eases in and out of
 * each segment.
 */
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class MovingPlatforms : MonoBehaviour
{
    Rigidbody2D rb;
    public float turnSpeed;
    public float moveSpeed;
    float easeFactor;
    public List<Vector2> destinationPoints;
    public int oldDP;
    /// <summary>
    /// Movement starts toward point 1, so a moving platform needs at least two points.
    /// </summary>
    public int nextDP = 1;
    public bool turning;
    public bool moving;



    // Start is called before the first frame update
    void Start()
    {
        // Point 0 becomes the starting local position, so the loop begins where the platform sits.
        if (moving) { destinationPoints[0] = transform.localPosition; }
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {

        if (turning) { rb.angularVelocity = turnSpeed; }

        if (moving)
        {
            Vector2 position= transform.localPosition;
            if ((destinationPoints[nextDP]-position).magnitude > 0.01f)
            {
                // Ease factor is 0 at either end and 1 at the midpoint; halfway along a segment of
                // length 4, easeFactor = 1 - |2/4 - 0.5| * 2 = 1.
                easeFactor =  1.0f-(Mathf.Abs((((destinationPoints[nextDP] - position).magnitude) / ((destinationPoints[nextDP] - destinationPoints[oldDP]).magnitude)) - 0.5f)) *2;

                // A fixed 0.1 along the segment is added, so the platform still creeps at the ends
                // where ease is 0. For example, moveSpeed 3 at ease 0.5 gives 1.6.
                rb.velocity = (destinationPoints[nextDP] - destinationPoints[oldDP]).normalized * moveSpeed * easeFactor + (destinationPoints[nextDP] - destinationPoints[oldDP]).normalized*0.1f; 
                
                // Ease below 0 means the platform is farther away than the segment is long, so it
                // snaps back to the segment start.
                if(easeFactor < 0) {easeFactor = 0; transform.localPosition = destinationPoints[oldDP]; }

                if (easeFactor > 1) { easeFactor = 1; transform.localPosition = destinationPoints[nextDP]; }
            }
            else
            {
                // Within 0.01 of the target, the platform snaps there and that point becomes the
                // new start. nextDP wraps to 0 after the last point.
                transform.localPosition = destinationPoints[nextDP];
                oldDP = nextDP;

                nextDP++;
                if(nextDP == destinationPoints.Count) { nextDP = 0; }
            }
            
            
            
        }
    }

}
