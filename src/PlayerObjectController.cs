/*
 * A networked player's connection ID, player number and Steam ID, kept as SyncVar fields.
 */
using Mirror;
public class PlayerObjectController : NetworkBehaviour
{
    [SyncVar] public int NetworkConnectionID;
    [SyncVar] public int NetworkPlayerIDNumber;
    [SyncVar] public ulong NetworkPlayerSteamID;
}
