/*
 * Tests hosting a Steam lobby, a friend joining, and the Start and Quit buttons, wiring components
 * by hand as a scene load would.
 */
using System;
using System.Linq;
using Mirror;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void HostAndFriendBecomePlayersWithTheirOwnNumbersAndSteamIDs()
    {
        SceneManager.LoadScene("Lobby");
        SteamMatchmaking.LocalSteamID = new CSteamID(100);
        GameObject networkObject = new GameObject("NetworkManager");
        CustomNetworkManager manager = networkObject.AddComponent<CustomNetworkManager>();
        SteamLobby lobby = networkObject.AddComponent<SteamLobby>();
        Scene.SetInspectorField(manager, "GamePlayerPrefab", new GameObject("Player").AddComponent<PlayerObjectController>());
        Scene.Wake(networkObject);
        // HostLobby runs the lobby-created callback at once, and its StartHost adds the host's
        // player on connection 0 with the host's Steam ID, 100.
        lobby.HostLobby();
        SteamMatchmaking.FriendJoinsLobby((CSteamID)lobby.CurrentLobbyID, new CSteamID(200));
        manager.OnServerAddPlayer(new NetworkConnectionToClient(1));
        SceneManager.LoadScene("Game");
        // A connection added after the Game scene loads is expected to yield no player, since only
        // two players appear.
        manager.OnServerAddPlayer(new NetworkConnectionToClient(2));

        Assert.Equal(new[] { (0, 1, 100UL), (1, 2, 200UL) },
            manager.GamePlayers.Select(player => (player.NetworkConnectionID, player.NetworkPlayerIDNumber, player.NetworkPlayerSteamID)));
    }

    [Fact]
    public void StartGameLoadsTheSceneAndQuitGameQuits()
    {
        CustomNetworkManager manager = new GameObject("NetworkManager").AddComponent<CustomNetworkManager>();
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        manager.StartGame("Game");
        manager.QuitGame();
        // Unsubscribing keeps this static event from holding a handler into later tests.
        Application.quitting -= onQuit;

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(quit);
    }
}
