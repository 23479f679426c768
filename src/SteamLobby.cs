/*
 * Creates a friends-only Steam lobby sized by the network manager's maxConnections and, when Steam
 * reports success, stores the lobby ID and starts the host. Start must run before HostLobby,
 * because Start fetches the manager and registers the callback. A failed creation leaves no host.
 */
using Steamworks;
using UnityEngine;
public class SteamLobby : MonoBehaviour
{
    public static SteamLobby Instance;
    public ulong CurrentLobbyID;
    protected Callback<LobbyCreated_t> LobbyCreated;
    private CustomNetworkManager manager;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        manager = GetComponent<CustomNetworkManager>();
        LobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
    }
    public void HostLobby()
    {
        SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypeFriendsOnly, manager.maxConnections);
    }
    private void OnLobbyCreated(LobbyCreated_t callback)
    {
        if (callback.m_eResult != EResult.k_EResultOK)
        {
            return;
        }
        CurrentLobbyID = callback.m_ulSteamIDLobby;
        manager.StartHost();
    }
}
