/*
 * On the host, waits for the network scene load of the game scene to complete. It then spawns a
 * player object for every client that finished loading and creates a pot for each, so the game
 * manager's pot count matches the player count. Clients that timed out get no player.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Netcode;
using UnityEngine.SceneManagement;

public class OnlinePlayerSpawn : NetworkBehaviour //Spawns players when the game is loaded
{
    [SerializeField] private GameObject SpawnPrefab;
    [SerializeField]private string gameScene;
    public Vector3 spawnPosition;
    private bool ownerHere;
    private float playerCount;
    public GameObject potParent;
    public GameObject potPrefab;
    public Vector3 potPosition;
    public GameManager gameManager;

    void Start()
    {
        
    }

    public override void OnNetworkSpawn()
    {
        // The handler fires on every completed network scene load, so SceneLoaded filters by host
        // and by scene name.
        NetworkManager.Singleton.SceneManager.OnLoadEventCompleted += SceneLoaded;
    }

    void SceneLoaded(string sceneName, LoadSceneMode loadSceneMode, List<ulong> clientsCompleted, List<ulong> clientsTimedOut) 
    {
        if (IsHost && sceneName == gameScene)
        {
            playerCount = 0;
            foreach (ulong id in clientsCompleted)
            {
                var player = Instantiate(SpawnPrefab, spawnPosition, Quaternion.identity);
                // potCreate reads playerCount before it is incremented, so the first pot uses 0,
                // the second uses 1, and so on.
                potCreate();
                playerCount += 1;
                player.GetComponent<NetworkObject>().SpawnAsPlayerObject(id, true);
                if (player.GetComponent<NetworkObject>().IsOwner)
                {
                    ownerHere = true;
                }
            }
            if (!ownerHere)
            {
                var p = Instantiate(SpawnPrefab, spawnPosition, Quaternion.identity);
                p.GetComponent<NetworkObject>().SpawnAsPlayerObject(NetworkManager.LocalClientId, true);
            }
        }
    }

    void potCreate() //Create invisible pots around the player. This was made so the pot count in the game manager can have and accurate number.
    {
        // Pots alternate around potPosition: count 0 gives an offset of 0, 1 gives +0.422, 2 gives
        // -0.422, 3 gives +0.844 and 4 gives -0.844.
        if (playerCount % 2 == 0)
        {
            var pot1 = Instantiate(potPrefab, potPosition + new Vector3((playerCount / 2) * -0.422f, 0), Quaternion.identity);
            pot1.transform.parent = potParent.transform;
            pot1.GetComponent<potEndController>().gameManager = gameManager;
            gameManager.potCount += 1;
        }
        else
        {
            var pot2 = Instantiate(potPrefab, potPosition + new Vector3((playerCount + 1) / 2 * 0.422f, 0), Quaternion.identity);
            pot2.transform.parent = potParent.transform;
            pot2.GetComponent<potEndController>().gameManager = gameManager;
            gameManager.potCount += 1;
        }
    }
}
