/*
 * Moves the camera vertically to follow a target's Rigidbody2D, leading it by one second of its
 * vertical velocity plus a look offset from a custom input axis. Horizontal position is held at 0,
 * and once the target drops to maxDepth or below the camera stays at that height.
 */
using UnityEngine;

public class CamOnline : MonoBehaviour //Camera controller
{
    public CustomInputManager inputM;
    public string verticalAxis;
    [SerializeField]private bool camFollow = true;
    public float camMaxLookDist;
    public GameObject target;
    private Vector2 targetVelocity;
    public float maxDepth;
    [SerializeField]private  float camZPos;

    private void Start()
    {
        if (target == null)
        {
            return;
        }
        
        // Velocity is read here and refreshed in each Update, so the look-ahead tracks the motion.
        targetVelocity = target.GetComponent<Rigidbody2D>().velocity;
    }

    private void Update()
    {
        if (target == null)
        {
            return;
        }
        
        if (camFollow)
        {
            targetVelocity = target.GetComponent<Rigidbody2D>().velocity;
            if (target.transform.position.y > maxDepth)
            {
                // The look offset keeps the axis sign but takes its square root, so an axis value
                // of 0.25 shifts the view up by 0.5 × camMaxLookDist.
                transform.position = new Vector3(0, target.transform.position.y + targetVelocity.y + Mathf.Sqrt(Mathf.Abs(inputM.GetAxis(verticalAxis))) * Mathf.Sign(inputM.GetAxis(verticalAxis)) * camMaxLookDist, camZPos);
            }
            else
            {
                transform.position = new Vector3(0, maxDepth, camZPos);
            }
        }
    }
}
