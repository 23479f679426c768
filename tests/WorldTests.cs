/*
 * Checks that the settings buttons store typed text in PlayerPrefs. It also checks that waking the
 * world generator writes Worlds/<name>.world under Application.dataPath as a comma-separated grid
 * and paints each cell's biome and any plant onto the tilemaps.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Maps a biome value to its tilemap field; values 0 and 1 both paint WaterMap, as Scene.Biomes
    /// names both of them water.
    /// </summary>
    private static readonly string[] BiomeMaps = { "WaterMap", "WaterMap", "PlainMap", "DesertMap", "SnowMap", "DarkPlainsMap", "SwampMap" };

    public WorldTests()
    {
        // xUnit builds a new instance for each test, so each test writes its worlds to a fresh
        // temporary folder.
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
    }

    private static string WorldFile(string name)
    {
        return Path.Combine(Application.dataPath, "Worlds", name + ".world");
    }

    [Fact]
    public void ButtonsStoreWhatIsTypedInTheFields()
    {
        GameObject menu = new GameObject("WorldSettings");
        WorldSettingManager settings = menu.AddComponent<WorldSettingManager>();
        TMP_InputField size = new TMP_InputField(), wrldName = new TMP_InputField(), seed = new TMP_InputField();
        Scene.SetInspectorField(settings, "size", size);
        Scene.SetInspectorField(settings, "wrldName", wrldName);
        Scene.SetInspectorField(settings, "seed", seed);
        Scene.Wake(menu);
        size.text = "64";
        wrldName.text = "island";
        seed.text = "99";
        settings.ObtenerTextoBotonSize();
        settings.ObtenerTextoBotonName();
        settings.ObtenerTextoBotonSeed();

        Assert.Equal("64", PlayerPrefs.GetString("MapSize", null));
        Assert.Equal("island", PlayerPrefs.GetString("MapName", null));
        Assert.Equal("99", PlayerPrefs.GetString("MapSeed", null));
    }

    [Fact]
    public void GenerationWritesTheWorldAndPaintsEachBiome()
    {
        Scene.Settings("30", "w", "7");
        Scene.Wake(Scene.Generator(out Dictionary<string, Tilemap> maps).gameObject);
        // Size 30 should give 30 lines of 30 comma-separated values, and value j of line i is
        // checked against cell (i, j).
        string[] rows = File.ReadAllLines(WorldFile("w"));

        Assert.Equal(30, rows.Length);
        HashSet<int> biomes = new HashSet<int>();
        int plants = 0;
        for (int i = 0; i < rows.Length; i++)
        {
            string[] values = rows[i].Split(',');
            Assert.Equal(30, values.Length);
            for (int j = 0; j < values.Length; j++)
            {
                int value = int.Parse(values[j]);
                Assert.InRange(value, 0, 6);
                biomes.Add(value);
                Vector3Int cell = new Vector3Int(i, j, 0);
                Assert.Equal(Scene.Biomes[value], maps[BiomeMaps[value]].GetTile(cell).name);
                if (maps["Nature"].GetTile(cell) != null)
                {
                    // Plants are expected only on biomes 2 and 5, which are plain and dark plains.
                    Assert.True(value == 2 || value == 5, $"a plant on biome {value}");
                    plants++;
                }
            }
        }
        Assert.True(biomes.Count > 3 && plants > 0);

        string first = File.ReadAllText(WorldFile("w"));
        // The same settings with seed 7 must rewrite the file character for character.
        Scene.Wake(Scene.Generator(out _).gameObject);
        Assert.Equal(first, File.ReadAllText(WorldFile("w")));
    }

    [Fact]
    public void AtTheDefaultIndexTheBiomesStillSpread()
    {
        Scene.Settings("30", "spread", "7");
        LazyFloodFill generator = Scene.Generator(out _);
        Scene.SetInspectorField(generator, "indiceDeProb", 1);
        Scene.Wake(generator.gameObject);

        // More than 30 of the 900 values must be nonzero, and because every piece is parsed, the
        // file must not end with a newline.
        Assert.True(File.ReadAllText(WorldFile("spread")).Split(',', '\n').Count(value => int.Parse(value) != 0) > 30);
    }

    [Fact]
    public void ANameOutsideWorldsStillLandsInsideIt()
    {
        Scene.Settings("10", "../x", "1");
        Scene.Wake(Scene.Generator(out _).gameObject);

        Assert.True(File.Exists(WorldFile("x")));
        // The "../" must not lead out of Worlds, so the file is Worlds/x.world and nothing lands
        // beside the Worlds folder.
        Assert.False(File.Exists(Path.Combine(Application.dataPath, "x.world")));
    }

    [Fact]
    public void TheCommandedSettingsAreTheOnesGenerated()
    {
        Scene.Settings("10", "local", "1");
        LazyFloodFill generator = Scene.Generator(out _);
        generator.gameObject.SendMessage("Awake");
        // The command runs between Awake and Start, and generation is expected to use size 20,
        // name "shared" and seed 5 instead of the stored 10, "local" and 1.
        generator.CmdEnviarDatosDelMapa(20, "shared", 5);
        generator.gameObject.SendMessage("Start");

        Assert.False(File.Exists(WorldFile("local")));
        Scene.Settings("20", "fromSettings", "5");
        Scene.Wake(Scene.Generator(out _).gameObject);
        // A world generated from stored settings with size 20 and seed 5 must match, which shows
        // that all of the command's values were used.
        Assert.Equal(File.ReadAllText(WorldFile("fromSettings")), File.ReadAllText(WorldFile("shared")));
    }
}
