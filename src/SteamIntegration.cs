/*
 * Keeps one persistent Steam client wrapper across scenes: it initializes the Steamworks client in
 * Awake, pumps its callbacks every frame and shuts it down on quit. Other scripts reach it through
 * the static instance to query, unlock or clear achievements by ID.
 */
using System.Linq;
using Steamworks;
using Steamworks.Data;
using Unity.VisualScripting;
using UnityEngine;

public class SteamIntegration : MonoBehaviour
{

    public float lastTimeInGame;

    public static SteamIntegration instance;

    private void Awake()
    {

        // The first instance becomes the global singleton and survives scene loads, while later
        // copies destroy their own GameObject.
        if (instance == null) 
        { 
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        { 
            Destroy(gameObject); 
        }


        // Initialization is skipped if the client is already running; a failure is only logged,
        // which leaves SteamClient invalid, so achievement queries then return false.
        if (!SteamClient.IsValid)
        {
            try
            {
                SteamClient.Init(3095720, true); // Initialize Steam API
            }
            catch (System.Exception e)
            {
                Debug.Log(e); // Log any errors during initialization
            }
        }
    }

    private void Update()
    {
        SteamClient.RunCallbacks();
    }
    public bool IsThisAchivementUnlocked(string id_)
    {
        if (!SteamClient.IsValid)
        {
            Debug.LogError("Steam Client is not initialized or invalid.");
            return false;
        }

        // Stats are requested on every query, and if the request fails the achievement is reported
        // as locked.
        if (!SteamUserStats.RequestCurrentStats())
        {
            Debug.LogError("Failed to request stats from Steam.");
            return false;
        }

        Achievement achievement = new Achievement(id_);
        if (achievement.IsUnityNull())
        {
            Debug.LogError("Achievement " + id_ + " does not exist or is invalid.");
            return false;
        }

        return achievement.State;
    }


    public void UnlockAchivement(string id_)
    {
        Achievement achievement = new Achievement(id_); // Create an Achievement instance with the correct ID
        achievement.Trigger(true); // Trigger the achievement
    }

    public void clearTheTest(string id_)
    {
        Achievement achievement = new Achievement(id_); // Create an Achievement instance with the correct ID
        achievement.Clear(); // Clear the achievement
    }

    private void OnApplicationQuit()
    {
        SteamClient.Shutdown();
    }
}
