/*
 * Builds a square tile map from a seed, saves it as a text file and draws it onto several biome
 * tilemaps. Awake loads size, name and seed from PlayerPrefs; on the local player, Start also
 * sends them to the server, which passes them to every client by ClientRpc. Start then runs
 * GenerateMap, writes the result with WriteToFile to the path from CrearCarpeta, reads the file
 * back and hands the text to LoadBorders. The grid is an n by n array of tile indices, turned into
 * comma-separated rows for the file and parsed back with the same n.
 */
using System;
using System.IO;
using System.IO.Enumeration;
using System.Text;
using Mirror;
using UnityEngine;
using UnityEngine.Tilemaps;
using static UnityEngine.Tilemaps.Tilemap;

public class LazyFloodFill : NetworkBehaviour
{
    [SerializeField] Tilemap SwampMap;
    [SerializeField] Tilemap PlainMap;
    [SerializeField] Tilemap DesertMap;
    [SerializeField] Tilemap DarkPlainsMap;
    [SerializeField] Tilemap SnowMap;
    [SerializeField] Tilemap WaterMap;
    [SerializeField] Tilemap Nature;
    [SerializeField] public TileBase[] tiles;
    /// <summary>
    /// Indexed by map value in LoadBorders, so it needs at least tiles.Length entries or the lookup
    /// throws.
    /// </summary>
    [SerializeField] public TileBase[] bordes;
    /// <summary>
    /// LoadBorders uses entry 0 as grass and entry 1 as trees.
    /// </summary>
    [SerializeField] public TileBase[] nature;
    /// <summary>
    /// Grass and trees are each placed with odds of 1 in natureProb per plains or dark plains cell;
    /// with 50, that is about 2% each.
    /// </summary>
    [SerializeField] public int natureProb = 50;
    /// <summary>
    /// Side length of the grid; every loop and the file parser use it, so a saved file only parses
    /// with the n it was written with.
    /// </summary>
    [SyncVar] public int n;
    [SyncVar] string worldName;
    /// <summary>
    /// Serves both as the diagonal reach in LazyBoolFill and as the range of the spread roll in
    /// FloodFill.
    /// </summary>
    [SerializeField] private int indiceDeProb = 1;
    [SerializeField] private int Iter = 10;
    [SyncVar] public int seed;

    string extension = ".world";
    void Awake()
    {
        // int.Parse throws if the stored text is not a number; the defaults give n 100 and seed 0.
        n = int.Parse(PlayerPrefs.GetString("MapSize","100"));
        worldName = PlayerPrefs.GetString("MapName","newWorld");
        seed = int.Parse(PlayerPrefs.GetString("MapSeed", "0000"));
 
    }
    void Start()
    {
        // Only the local player's copy sends its settings; the Command runs on the server, whose
        // ClientRpc then overwrites n, worldName and seed on every client.
        if (isLocalPlayer)
        {
            CmdEnviarDatosDelMapa(n, worldName, seed);
        }

        // Generation uses whatever n and seed this object holds when Start runs, and the file is
        // written before it is read back, so LoadBorders always draws from the saved text.
        string filePath = CrearCarpeta();
        if (!WriteToFile(filePath, GenerateMap()))
        {
            return;
        }

        Debug.Log("Archivo creado en: " + filePath);
        string mapString = ReadFromFile(filePath);
        // ReadFromFile returns an empty string on failure, so an unreadable or empty file stops
        // here without drawing.
        if (mapString == "")
        {
            return;
        }
        LoadBorders(mapString);
    }

    string CrearCarpeta()
    {
        string ruta = Path.Combine(Application.dataPath, "Worlds");
        if (!Directory.Exists(ruta))
        {
            Directory.CreateDirectory(ruta);
            Debug.Log("Carpeta creada exitosamente.");
        }
        string filename = worldName + extension;
        // GetFullPath resolves any .. segments in the name; if the result leaves the Worlds
        // folder, only the last part of the name is kept, so a name like ../x gives x.world inside
        // Worlds.
        string filePath = Path.GetFullPath(Path.Combine(ruta, filename));
        // The separator is trimmed and re-added so that the prefix check cannot match a sibling
        // folder whose name merely starts with Worlds.
        string rutaBase = Path.GetFullPath(ruta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        if (!filePath.StartsWith(rutaBase, StringComparison.Ordinal))
        {
            filePath = Path.Combine(ruta, Path.GetFileName(filename));
        }
        Debug.Log("Ruta completa del archivo: " + filePath);
        return filePath;
    }
    [Command]
    public void CmdEnviarDatosDelMapa(int size, string name, int seed0)
    {
      
        RcpRecibirDatos(size, name, seed0);
    }
    [ClientRpc]
    void RcpRecibirDatos(int size, string name, int seeds)
    {
        n = size;
        worldName = name;
       seed = seeds;
    }
    bool WriteToFile(string filePath, string data)
    {
        // Any I/O error is logged and reported as false, so Start can stop before reading.
        try
        {
            // Crear o sobrescribir el archivo en la ruta especificada
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                writer.Write(data);
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Error al escribir en el archivo: " + e.Message);
            return false;
        }
    }
    string ReadFromFile(string filePath)
    {
        string data = "";
        try
        {
            
            // Leer el contenido del archivo en la ruta especificada
            using (StreamReader reader = new StreamReader(filePath))
            {
                data = reader.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error al leer desde el archivo: " + e.Message);
        }

        return data;
    }
    string GenerateMap()
    {
        // Seeding here makes the map repeat for the same seed, n, tiles.Length, indiceDeProb and
        // Iter.
        UnityEngine.Random.InitState(seed);
        int[,] map = new int[n, n];
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {

                // Seed pass: a cell gets a random index only when LazyBoolFill hits; index 0 can
                // be drawn too, so a hit cell may stay empty like the rest.
                if (LazyBoolFill(i, j))
                {
                    map[i, j] = UnityEngine.Random.Range(0, tiles.Length);
                }
                else
                {
                    map[i, j] = 0;
                }

            }

        }
        // Spread pass over interior cells only, updated in place, so a value written at row i is
        // already seen by row i+1 in the same pass and can travel far in one pass; the outer ring
        // is never changed here.
        for (int h = 0; h < Iter; h++)
        {
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if ((i - 1 >= 0) & (i + 1 < n) & (j - 1 >= 0) & (j + 1 < n))
                    {
                        map[i, j] = FloodFill(map[i, j], map[i - 1, j], map[i + 1, j], map[i, j + 1], map[i, j - 1]);
                    }
                }

            }
        }
        // Cleanup pass: an interior cell whose four neighbours all equal the value at j+1, and
        // differ from its own value, takes that value, which removes single-cell islands.
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                int izq = 0;


                if ((i - 1 >= 0) & (i + 1 < n) & (j - 1 >= 0) & (j + 1 < n))
                {
                    izq = map[i, j + 1];
                    if (map[i - 1, j] == izq && map[i + 1, j] == izq && map[i, j + 1] == izq && map[i, j - 1] == izq && izq != map[i, j])
                    {
                        map[i, j] = izq;
                    }
                }

            }
        }
       
        return ArrayToString(map);
    }
    void LoadBorders(string mapString)
    {
        
        int[,] arrayMap = StringToArray(mapString);

        // Each value from 0 to 6 paints a 3x3 block of its border tile, centred on the cell, on
        // the tilemap for that value; 0 and 1 both go to WaterMap, and values above 6 draw
        // nothing. Blocks reach one cell past the grid at the edges, and on the same tilemap a
        // later block overwrites the overlap of an earlier one.
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                // The lookup happens for every cell, even for values that draw nothing below, so
                // bordes must cover every value in the map.
                TileBase border = bordes[arrayMap[i,j]];
                if (arrayMap[i, j] == 0 | arrayMap[i, j] == 1)
                {
                    WaterMap.SetTile(new Vector3Int(i, j, 0), border);
                    WaterMap.SetTile(new Vector3Int(i + 1, j, 0), border);
                    WaterMap.SetTile(new Vector3Int(i + 1, j + 1, 0), border);
                    WaterMap.SetTile(new Vector3Int(i, j + 1, 0), border);
                    WaterMap.SetTile(new Vector3Int(i - 1, j, 0), border);
                    WaterMap.SetTile(new Vector3Int(i - 1, j - 1, 0), border);
                    WaterMap.SetTile(new Vector3Int(i, j - 1, 0), border);
                    WaterMap.SetTile(new Vector3Int(i - 1, j + 1, 0), border);
                    WaterMap.SetTile(new Vector3Int(i + 1, j - 1, 0), border);

                }
                if (arrayMap[i, j] == 2)
                {
                    PlainMap.SetTile(new Vector3Int(i, j, 0), border);
                    PlainMap.SetTile(new Vector3Int(i + 1, j, 0), border);
                    PlainMap.SetTile(new Vector3Int(i + 1, j + 1, 0), border);
                    PlainMap.SetTile(new Vector3Int(i, j + 1, 0), border);
                    PlainMap.SetTile(new Vector3Int(i - 1, j, 0), border);
                    PlainMap.SetTile(new Vector3Int(i - 1, j - 1, 0), border);
                    PlainMap.SetTile(new Vector3Int(i, j - 1, 0), border);
                    PlainMap.SetTile(new Vector3Int(i - 1, j + 1, 0), border);
                    PlainMap.SetTile(new Vector3Int(i + 1, j - 1, 0), border);

                    TileBase grass = nature[0];
                    TileBase trees = nature[1];
                    // The two rolls are independent; when both hit, trees overwrite grass. With
                    // natureProb 1 the roll is always 0, so every cell gets grass and never trees.
                    if (UnityEngine.Random.Range(0,natureProb) == 0)
                    { 
                            Nature.SetTile(new Vector3Int(i, j, 0), grass); 
                    }                   
                    if (1 == UnityEngine.Random.Range(0, natureProb))
                    {
                        Nature.SetTile(new Vector3Int(i, j, 0), trees);
                    }
                }
                if (arrayMap[i, j] == 3)
                {
                    DesertMap.SetTile(new Vector3Int(i, j, 0), border);
                    DesertMap.SetTile(new Vector3Int(i + 1, j, 0), border);
                    DesertMap.SetTile(new Vector3Int(i + 1, j + 1, 0), border);
                    DesertMap.SetTile(new Vector3Int(i, j + 1, 0), border);
                    DesertMap.SetTile(new Vector3Int(i - 1, j, 0), border);
                    DesertMap.SetTile(new Vector3Int(i - 1, j - 1, 0), border);
                    DesertMap.SetTile(new Vector3Int(i, j - 1, 0), border);
                    DesertMap.SetTile(new Vector3Int(i - 1, j + 1, 0), border);
                    DesertMap.SetTile(new Vector3Int(i + 1, j - 1, 0), border);

                }
                if (arrayMap[i, j] == 4)
                {
                    SnowMap.SetTile(new Vector3Int(i, j, 0), border);
                    SnowMap.SetTile(new Vector3Int(i + 1, j, 0), border);
                    SnowMap.SetTile(new Vector3Int(i + 1, j + 1, 0), border);
                    SnowMap.SetTile(new Vector3Int(i, j + 1, 0), border);
                    SnowMap.SetTile(new Vector3Int(i - 1, j, 0), border);
                    SnowMap.SetTile(new Vector3Int(i - 1, j - 1, 0), border);
                    SnowMap.SetTile(new Vector3Int(i, j - 1, 0), border);
                    SnowMap.SetTile(new Vector3Int(i - 1, j + 1, 0), border);
                    SnowMap.SetTile(new Vector3Int(i + 1, j - 1, 0), border);

                }
                if (arrayMap[i, j] == 5)
                {
                    DarkPlainsMap.SetTile(new Vector3Int(i, j, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i + 1, j, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i + 1, j + 1, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i, j + 1, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i - 1, j, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i - 1, j - 1, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i, j - 1, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i - 1, j + 1, 0), border);
                    DarkPlainsMap.SetTile(new Vector3Int(i + 1, j - 1, 0), border);
                    // Same grass and tree rolls as the plains case.
                    TileBase grass = nature[0];
                    TileBase trees = nature[1];
                    if (UnityEngine.Random.Range(0, natureProb) == 0)
                    {

                            Nature.SetTile(new Vector3Int(i, j, 0), grass);
                         
                    }
                    if (1 == UnityEngine.Random.Range(0, natureProb))
                    {
                        Nature.SetTile(new Vector3Int(i, j, 0), trees);
                    }

                }
                if (arrayMap[i, j] == 6)
                {
                    SwampMap.SetTile(new Vector3Int(i, j, 0), border);
                    SwampMap.SetTile(new Vector3Int(i + 1, j, 0), border);
                    SwampMap.SetTile(new Vector3Int(i + 1, j + 1, 0), border);
                    SwampMap.SetTile(new Vector3Int(i, j + 1, 0), border);
                    SwampMap.SetTile(new Vector3Int(i - 1, j, 0), border);
                    SwampMap.SetTile(new Vector3Int(i - 1, j - 1, 0), border);
                    SwampMap.SetTile(new Vector3Int(i, j - 1, 0), border);
                    SwampMap.SetTile(new Vector3Int(i - 1, j + 1, 0), border);
                    SwampMap.SetTile(new Vector3Int(i + 1, j - 1, 0), border);

                }

            }

        }

    }
    string ArrayToString(int[,] array)
    {
        StringBuilder builder = new StringBuilder();

        // Rows become lines of comma-separated values, with Environment.NewLine between rows and
        // none after the last; a 2x2 grid gives 0,3 then 2,2.
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                builder.Append(array[i, j].ToString());
                if (j < n - 1)
                {
                    builder.Append(",");
                }
            }
            if (i < n - 1)
            {
                builder.AppendLine();
            }
        }

        return builder.ToString();
    }
    int[,] StringToArray(string mapString)
    {
        // Splitting on '\n' leaves a '\r' at the end of each line on Windows, which int.Parse
        // accepts as trailing white space. The text must hold at least n rows of n values, or the
        // indexing or the parse throws.
        string[] lines = mapString.Split('\n');
        int[,] Array = new int[n, n];

        for (int i = 0; i < n; i++)
        {
            string[] values = lines[i].Split(',');

            for (int j = 0; j < n; j++)
            {
                Array[i, j] = int.Parse(values[j]);
            }
        }
        return Array;
    }

    /// <summary>
    /// Draws a fresh random origin on every call, two Random calls per cell, and hits when (x, y)
    /// is the origin or lies on one of its diagonals at a distance below indiceDeProb. With the
    /// default of 1 only the origin itself counts, so on a 100 by 100 grid each cell hits with odds
    /// of 1 in 10,000, about one seed cell per map.
    /// </summary>
    bool LazyBoolFill(int x, int y)
    {
        int Xorigin = UnityEngine.Random.Range(0, n);
        int Yorigin = UnityEngine.Random.Range(0, n);

        for (int i = 0; i < indiceDeProb; i++)
        {
            if ((x == Xorigin & y == Yorigin) || (x == Xorigin - i & y == Yorigin - i) || (x == Xorigin + i & y == Yorigin + i) || (x == Xorigin + i & y == Yorigin - i) || (x == Xorigin - i & y == Yorigin + i))
            {
                return true;
            }
        }
        return false;

    }
    int FloodFill(int actual, int izq, int der, int arr, int abj)
    {
        // One roll per call decides whether an empty cell may spread this time. With indiceDeProb
        // 1, Range(0, 1) is 0 and 1/2 is 0 in integer division, so it always spreads; with 10,
        // draws from 5 to 9 pass, which is half the time.
        bool saltar = UnityEngine.Random.Range(0,indiceDeProb) >= indiceDeProb/2;
        // Only empty cells change: the first non-empty neighbour, in the order row i-1, column
        // j-1, column j+1, row i+1, is copied, and filled cells keep their value.
        if (actual == 0)
        {
            if (izq != 0 & saltar)
            {
                return izq;
            }
            if (abj != 0 & saltar)
            {
                return abj;
            }
            if (arr != 0 & saltar)
            {
                return arr;
            }
            if (der != 0 & saltar)
            {
                return der;
            }
        }
        return actual;
    }
}
