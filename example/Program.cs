// The start: plays the Unity engine's and Steam's part for the host, with the game's own scripts.
// dotnet run --project example -- <size> <name> <seed> <your Steam ID> [friend's Steam ID ...]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

if (args.Length < 4)
{
    Console.WriteLine("usage: dotnet run --project example -- <size> <name> <seed> <your Steam ID> [friend's Steam ID ...]");
    return 1;
}
Application.dataPath = Directory.GetCurrentDirectory();
SteamMatchmaking.LocalSteamID = new CSteamID(ulong.Parse(args[3]));

// Menu scene: the world settings form, its three fields typed into and their buttons pressed.
GameObject menu = new GameObject("WorldSettings");
WorldSettingManager settings = menu.AddComponent<WorldSettingManager>();
TMP_InputField[] fields = { new TMP_InputField(), new TMP_InputField(), new TMP_InputField() };
SetInspectorField(settings, "size", fields[0]);
SetInspectorField(settings, "wrldName", fields[1]);
SetInspectorField(settings, "seed", fields[2]);
Wake(menu);
for (int i = 0; i < fields.Length; i++)
{
    fields[i].text = args[i];
}
settings.ObtenerTextoBotonSize();
settings.ObtenerTextoBotonName();
settings.ObtenerTextoBotonSeed();

// Lobby scene: the Host button, then each friend joins the Steam lobby and connects.
SceneManager.LoadScene("Lobby");
GameObject networkObject = new GameObject("NetworkManager");
CustomNetworkManager manager = networkObject.AddComponent<CustomNetworkManager>();
SteamLobby lobby = networkObject.AddComponent<SteamLobby>();
SetInspectorField(manager, "GamePlayerPrefab", new GameObject("Player").AddComponent<PlayerObjectController>());
Wake(networkObject);
lobby.HostLobby();
for (int i = 4; i < args.Length; i++)
{
    SteamMatchmaking.FriendJoinsLobby((CSteamID)lobby.CurrentLobbyID, new CSteamID(ulong.Parse(args[i])));
    manager.OnServerAddPlayer(new NetworkConnectionToClient(i - 3));
}
foreach (PlayerObjectController player in manager.GamePlayers)
{
    Console.WriteLine($"Player {player.NetworkPlayerIDNumber}: connection {player.NetworkConnectionID}, Steam ID {player.NetworkPlayerSteamID}");
}

// The Start button: the Game scene, where the world generator is woken with its inspector's values.
manager.StartGame("Game");
Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
GameObject world = new GameObject("World");
LazyFloodFill generator = world.AddComponent<LazyFloodFill>();
string[] mapNames = { "WaterMap", "PlainMap", "DesertMap", "SnowMap", "DarkPlainsMap", "SwampMap", "Nature" };
Tilemap[] maps = mapNames.Select(mapName => new GameObject(mapName).AddComponent<Tilemap>()).ToArray();
for (int i = 0; i < maps.Length; i++)
{
    SetInspectorField(generator, mapNames[i], maps[i]);
}
string[] biomes = { "water", "water", "plain", "desert", "snow", "dark plains", "swamp" };
generator.tiles = generator.bordes = biomes.Select(biome => new TileBase { name = biome }).ToArray();
generator.nature = new[] { new TileBase { name = "grass" }, new TileBase { name = "trees" } };
SetInspectorField(generator, "indiceDeProb", 10);
Wake(world);
for (int i = 0; i < maps.Length; i++)
{
    int cells = 0;
    for (int x = -1; x <= generator.n; x++)
    {
        for (int y = -1; y <= generator.n; y++)
        {
            cells += maps[i].GetTile(new Vector3Int(x, y, 0)) == null ? 0 : 1;
        }
    }
    Console.WriteLine($"{mapNames[i]}: {cells} cells");
}

// The Quit button.
Application.quitting += () => Console.WriteLine("Application quit.");
manager.QuitGame();
return 0;

// What a scene load does: sets a field as the inspector holds it.
static void SetInspectorField(object component, string field, object value)
{
    component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
}

static void Wake(GameObject gameObject)
{
    gameObject.SendMessage("Awake");
    gameObject.SendMessage("Start");
}
