/*
 * Unlocks Steam achievements by id through SteamIntegration, skipping any already unlocked, and
 * grants ACHIEVEMENT_1 on start in every scene but Main Menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Achivements : MonoBehaviour
{

    void Start()
    {
        if (SceneManager.GetActiveScene().name != "Main Menu")
        {
            Ach("ACHIEVEMENT_1");
        }
    }

    public void Ach(string ach)
    {
        Debug.Log(ach);
        if (!SteamIntegration.instance.IsThisAchivementUnlocked(ach))
        {
        SteamIntegration.instance.UnlockAchivement(ach);
        }
    }

}
