/*
 * Keeps the camera vertically between its targets and widens the view as they spread apart. Each
 * frame it stores every target's height, then centres on the midpoint of the lowest and highest
 * plus a look offset. If that midpoint is at or below maxDepth, the camera holds at maxDepth and
 * look input is ignored. This camera and frontCam share one field of view: the base value plus the
 * height spread, held between 4 and 20.
 */
using Steamworks;
using System.Linq;
using UnityEngine;

public class Cam : MonoBehaviour
{
    public float camMaxLookDist;
    private float totalCamMove;
    public CustomInputManager CIM;
    public string[] verticalAxises;
    [SerializeField]
    bool camFollow = true;
    public GameObject[] targets;

    public Camera frontCam;
    public float maxDepth;

    [SerializeField]
    private float camZPos;

    public float[] positions;
    private float fov;
    // Start is called before the first frame update
    void Start()
    {
        // One slot per target. A null target keeps its last stored height (0 at first), so it
        // still counts toward the min and max. Targets must not be empty, because Min and Max
        // throw on an empty array.
        positions = new float[targets.Length];
        // The base field of view is read once, so later widening is always relative to it and
        // never compounds.
        fov = gameObject.GetComponent<Camera>().fieldOfView;
    }

    // Update is called once per frame
    void Update()
    {
        if (camFollow)
        {

            for (int i = 0; i < targets.Length; i++) { if (targets[i] != null) { positions[i] = targets[i].transform.position.y; } }

            if ((positions.Min() + positions.Max()) / 2 > maxDepth)
            {

                // The square root keeps the axis sign but boosts small inputs. Axis 0.25 with
                // camMaxLookDist 2 adds sqrt(0.25)*2 = 1 unit, and all listed axes add together.
                foreach (string axs in verticalAxises) { totalCamMove += Mathf.Sqrt(Mathf.Abs(CIM.GetAxis(axs))) * Mathf.Sign(CIM.GetAxis(axs)) * camMaxLookDist; }



                transform.position = new Vector3(0, totalCamMove + (positions.Min() + positions.Max()) / 2, camZPos);

                //FOV için

                if ((positions.Max()) - (positions.Min()) < 4)
                {
                    gameObject.GetComponent<Camera>().fieldOfView = fov + 4;
                    frontCam.fieldOfView = fov + 4;
                }
                else if ((positions.Max()) - (positions.Min()) >= 4 && (positions.Max()) - (positions.Min()) <= 20)
                {
                    // Heights 2 and 12 give fov + 10.
                    gameObject.GetComponent<Camera>().fieldOfView = fov + (positions.Max()) - (positions.Min());
                    frontCam.fieldOfView = fov + (positions.Max()) - (positions.Min());
                }
                else if ((positions.Max()) - (positions.Min()) > 20)
                {
                    gameObject.GetComponent<Camera>().fieldOfView = fov + 20;
                    frontCam.fieldOfView = fov + 20;
                }





                // Cleared so the look offset comes only from this frame's input instead of
                // accumulating.
                totalCamMove = 0;



            }
            else
            {
                transform.position = new Vector3(0, maxDepth, camZPos);
                if ((positions.Max()) - (positions.Min()) < 4)
                {
                    gameObject.GetComponent<Camera>().fieldOfView = fov + 4;
                    frontCam.fieldOfView = fov + 4;

                }
                else if ((positions.Max()) - (positions.Min()) >= 4 && (positions.Max()) - (positions.Min()) <= 20)
                {
                    gameObject.GetComponent<Camera>().fieldOfView = fov + (positions.Max()) - (positions.Min());
                    frontCam.fieldOfView = fov + (positions.Max()) - (positions.Min());
                }
                else if ((positions.Max()) - (positions.Min()) > 20)
                {
                    gameObject.GetComponent<Camera>().fieldOfView = fov + 20;
                    frontCam.fieldOfView = fov + 20;
                }

            }

        }

    }



}
