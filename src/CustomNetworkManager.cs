/*
 * Spawns a player object for each client that joins while the Lobby scene is active, tags it with
 * its connection, a 1-based player number and a Steam lobby member ID, and keeps it in
 * GamePlayers; StartGame moves the server and its clients to another scene.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Steamworks;
public class CustomNetworkManager : NetworkManager
{
    [SerializeField] private PlayerObjectController GamePlayerPrefab;
    public List<PlayerObjectController> GamePlayers { get; } = new List<PlayerObjectController>();

    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {


        // In any other scene no player object is created for the connection.
        if (SceneManager.GetActiveScene().name == "Lobby")
        {
            PlayerObjectController GamePlayerInstance = Instantiate(GamePlayerPrefab);
            GamePlayerInstance.NetworkConnectionID = conn.connectionId;
            // Count is read before the Add below, so the first player gets number 1 and is paired
            // with lobby member index 0.
            GamePlayerInstance.NetworkPlayerIDNumber = GamePlayers.Count + 1;
            GamePlayerInstance.NetworkPlayerSteamID = (ulong)SteamMatchmaking.GetLobbyMemberByIndex((CSteamID)SteamLobby.Instance.CurrentLobbyID, GamePlayers.Count);
            NetworkServer.AddPlayerForConnection(conn, GamePlayerInstance.gameObject);
            GamePlayers.Add(GamePlayerInstance);
        }
    }
    public void StartGame(string sceneName)
    {
        ServerChangeScene(sceneName);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
