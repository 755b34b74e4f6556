/*
 * Shows a slowly turning player preview and tints it with the colour picked on three RGB sliders.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCustomize : MonoBehaviour
{
    public GameObject playerPreview;
    public Slider sliderR, sliderG, sliderB;
    public float playerCollorR, playerCollorG, playerCollorB;
    public Color playerColor;

    public void Update()
    {
        if (playerPreview != null)
        {
            // Subtracting 10 degrees per second turns the preview clockwise at a
            // frame-rate-independent pace.
            playerPreview.transform.rotation = Quaternion.Euler(0, 0, playerPreview.transform.rotation.eulerAngles.z+ (-10 * Time.deltaTime));
        }
    }

    public void ValueChanged()
    {
        // Alpha keeps its stored value.
        playerColor.r = sliderR.value;
        playerColor.g = sliderG.value;
        playerColor.b = sliderB.value;
        playerPreview.GetComponent<Image>().color = playerColor;
    }
}
