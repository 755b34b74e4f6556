/*
 * Persists across scene loads and exposes the current Steam lobby, or null when outside one,
 * through a static instance. DestroyOnLoad moves it back into the active scene so that it unloads
 * with that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks.Data;

public class LobbyManager : MonoBehaviour //Singleton that holds current lobby information
{
    public Lobby? currentLobby;
    public static LobbyManager instance;
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void DestroyOnLoad()
    {
        SceneManager.MoveGameObjectToScene(this.gameObject, SceneManager.GetActiveScene());
    }
}
