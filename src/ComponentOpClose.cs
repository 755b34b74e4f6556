using Steamworks;
using UnityEngine;

/// <summary>
/// Holds a platform reference only; it has no behaviour of its own.
/// </summary>
public class ComponentOpClose : MonoBehaviour
{
    public MovingPlatforms component_;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
