// Stand-in for Mirror, the networking library (not served here): a small working replacement
// without its weaver, for one host. [Command] and [ClientRpc] methods run in place, as on a host.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkConnectionToClient
    {
        public readonly int connectionId;
        public GameObject identity;

        public NetworkConnectionToClient(int connectionId)
        {
            this.connectionId = connectionId;
        }
    }

    public static class NetworkServer
    {
        // The host's own client's connection, set by NetworkManager.StartHost.
        public static NetworkConnectionToClient localConnection;

        public static void AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            conn.identity = player;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        // Only the host's own player is its local player; a scene object never is.
        public bool isLocalPlayer => gameObject != null && NetworkServer.localConnection?.identity == gameObject;
    }

    public class NetworkManager : MonoBehaviour
    {
        public int maxConnections = 100;

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
        }

        public void StartHost()
        {
            NetworkServer.localConnection = new NetworkConnectionToClient(0);
            OnServerAddPlayer(NetworkServer.localConnection);
        }

        public void ServerChangeScene(string newSceneName)
        {
            SceneManager.LoadScene(newSceneName);
        }
    }
}
