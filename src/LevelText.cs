/*
 * Displays a level name on a shared label when the local player enters this trigger, and can
 * unlock a Steam achievement through the SteamIntegration singleton; TextAnimEnd hides the label
 * again.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;

public class LevelText : MonoBehaviour
{
    public string achName;
    public string levelText;
    public TextMeshProUGUI LTObj;

    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Re-entering while the label already shows this text does nothing, so the display and the
        // achievement check run once per showing.
        if (LTObj.text != levelText)
        {

            if (collision.CompareTag("Player") || (collision.GetComponent<NetworkBehaviour>() != null && collision.GetComponent<NetworkBehaviour>().IsOwner &&  collision.CompareTag("OnlinePlayer")))
            {
                LTObj.text = levelText;
                LTObj.gameObject.SetActive(true);
                if (achName != "" && !SteamIntegration.instance.IsThisAchivementUnlocked(achName)) { SteamIntegration.instance.UnlockAchivement(achName); }
            }
        }
    }

    public void TextAnimEnd()
    {
        LTObj.gameObject.SetActive(false);
    }

}
