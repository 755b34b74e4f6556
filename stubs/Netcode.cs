// Stand-in for Netcode for GameObjects, not available here: one peer per process. The host is
// server and client at once; a client has nobody to reach, so it never connects. Scene loads go
// through the engine's SceneManager and spawn the scene's network objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission { Everyone }

    public enum NetworkVariableWritePermission { Server, Owner }

    [Serializable]
    public class NetworkVariable<T>
    {
        public T Value;

        public NetworkVariable(T value = default, NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
        {
            Value = value;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }
        public bool IsHost { get; private set; }
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsConnectedClient { get; private set; }
        public ulong LocalClientId { get; private set; }
        public List<ulong> ConnectedClientsIds { get; } = new List<ulong>();
        public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();

        void Awake() => Singleton = this;

        /// <summary>Refused (false) while this peer already runs as host or client.</summary>
        public bool StartHost()
        {
            if (IsClient) return false;
            IsHost = IsServer = IsClient = IsConnectedClient = true;
            LocalClientId = 0;
            ConnectedClientsIds.Add(LocalClientId);
            return true;
        }

        public bool StartClient()
        {
            if (IsClient) return false;
            IsClient = true;
            return true;
        }

        public void Shutdown()
        {
            IsHost = IsServer = IsClient = IsConnectedClient = false;
            ConnectedClientsIds.Clear();
        }
    }

    public class NetworkSceneManager
    {
        public event Action<string, LoadSceneMode, List<ulong>, List<ulong>> OnLoadEventCompleted;
        bool loading;

        /// <summary>Host only, one load at a time: loads the scene, spawns its network objects, then reports the connected clients as done.</summary>
        public void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!NetworkManager.Singleton.IsServer || loading) return;
            loading = true;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += Loaded;
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);

            void Loaded(Scene scene, LoadSceneMode loadMode)
            {
                UnityEngine.SceneManagement.SceneManager.sceneLoaded -= Loaded;
                loading = false;
                foreach (var obj in UnityEngine.Object.FindObjectsOfType<NetworkObject>().Where(o => !o.IsSpawned)) obj.Spawn();
                OnLoadEventCompleted?.Invoke(sceneName, mode, NetworkManager.Singleton.ConnectedClientsIds.ToList(), new List<ulong>());
            }
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong OwnerClientId { get; private set; }
        public bool IsSpawned { get; private set; }
        public bool IsOwner => IsSpawned && NetworkManager.Singleton != null && NetworkManager.Singleton.IsClient && OwnerClientId == NetworkManager.Singleton.LocalClientId;

        public void Spawn() => SpawnAsPlayerObject(0);

        public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false)
        {
            OwnerClientId = clientId;
            IsSpawned = true;
            foreach (var b in gameObject.GetComponents<NetworkBehaviour>()) b.OnNetworkSpawn();
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public bool IsOwner => GetComponent<NetworkObject>()?.IsOwner ?? false;
        public bool IsHost => NetworkManager != null && NetworkManager.IsHost;
        public bool IsServer => NetworkManager != null && NetworkManager.IsServer;

        public virtual void OnNetworkSpawn() { }
    }
}

namespace Unity.Netcode.Transports.UTP
{
    /// <summary>Netcode's own transport; the game uses the Facepunch one.</summary>
    public class UnityTransport : MonoBehaviour { }
}
