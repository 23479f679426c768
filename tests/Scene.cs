using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// The stand-ins hold static state (PlayerPrefs, the active scene, Random): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the engine's part: what a scene load sets, and the Awake and Start calls.
internal static class Scene
{
    internal static readonly string[] Biomes = { "water", "water", "plain", "desert", "snow", "dark plains", "swamp" };
    internal static readonly string[] MapFields = { "WaterMap", "PlainMap", "DesertMap", "SnowMap", "DarkPlainsMap", "SwampMap", "Nature" };

    internal static void SetInspectorField(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }

    internal static void Wake(GameObject gameObject)
    {
        gameObject.SendMessage("Awake");
        gameObject.SendMessage("Start");
    }

    // A world generator as the Game scene holds it, not yet woken; its tilemaps by field name.
    internal static LazyFloodFill Generator(out Dictionary<string, Tilemap> maps)
    {
        LazyFloodFill generator = new GameObject("World").AddComponent<LazyFloodFill>();
        maps = MapFields.ToDictionary(field => field, field => new GameObject(field).AddComponent<Tilemap>());
        foreach (KeyValuePair<string, Tilemap> map in maps)
        {
            SetInspectorField(generator, map.Key, map.Value);
        }
        generator.tiles = generator.bordes = Biomes.Select(biome => new TileBase { name = biome }).ToArray();
        generator.nature = new[] { new TileBase { name = "grass" }, new TileBase { name = "trees" } };
        SetInspectorField(generator, "indiceDeProb", 10);
        return generator;
    }

    internal static void Settings(string size, string name, string seed)
    {
        PlayerPrefs.SetString("MapSize", size);
        PlayerPrefs.SetString("MapName", name);
        PlayerPrefs.SetString("MapSeed", seed);
    }
}
