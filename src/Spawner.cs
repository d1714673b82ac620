/*
 * Builds the world as a 3D grid of chunk objects spread over several frames, and keeps them in a
 * flat array for block lookups. Start sets the static instance and starts the GenerateWorld
 * coroutine. That coroutine picks or reloads a seed, then instantiates and initializes each chunk.
 * It next hands itself to TreeSpawner, calls ApplyChanges on every chunk and starts the loading
 * panel. The static finishedLoading flag turns true only after all of that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;

public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Size of one chunk in blocks along each axis; GetBlock divides world coordinates by these.
    /// </summary>
    public static int width = 5;//chunks
    public static int height = 5;
    public static int length = 5;
    public static int seed = 314;
    [SerializeField] private GameObject chunk;
    public int chunksX;
    public int chunksY;
    public int chunksZ;
    [SerializeField] private int atmosphereLayers;

    /// <summary>
    /// Flat grid with index x + chunksX*y + chunksX*chunksY*z; with 5 chunks per axis, (1,2,3) maps
    /// to 1+10+75=86.
    /// </summary>
    private Chunk[] world;
    public static Spawner instance;
    public Miner PlayerMinerComponent;

    public static TMP_Text loadingText;

    [SerializeField] private LoadingPanel loader;

    public static bool finishedLoading = false;

    private string savePath;
    
    // Start is called before the first frame update
    void Start()
    {
        // Static, so it keeps its value across scene loads unless reset here.
        finishedLoading = false;
        instance = this; //static singleton
        world = new Chunk[chunksX * chunksY * chunksZ];
        PlayerMinerComponent.Start();
        // The file holds only the seed as text.
        savePath = Application.persistentDataPath + "/worldInfo.chicken";
        CreateChunks();
    }
    
    private void CreateChunks()
    { 
        StartCoroutine(GenerateWorld());
    }

    public Chunk GetChunk(int x, int y, int z)
    {
        return world[x + (chunksX * y) + (chunksY * chunksX * z)];
    }

    public void setChunk(Chunk c, int x, int y, int z)
    {
        world[x + (chunksX * y) + (chunksY * chunksX * z)] = c;
    }
    
    /// <summary>
    ///Global block getter, enter where a block should be, returns the block in range
    /// </summary>
    /// <param name="x">Number along the x axis</param>
    /// <param name="y">Number along the y axis</param>
    /// <param name="z">Number along the z axis</param>
    public Block GetBlock(int x, int y, int z)
    {
        // Chunk y is counted downward from the top, so y/height is subtracted from chunksY.
        Chunk c = GetChunk(x/width, chunksY-(y/height), z/length);
        // The remainder is the block's position inside its chunk; x=12 with width 5 gives chunk 2,
        // local x 2.
        int newX = x % width;
        int newY = y % height;
        int newZ = z % length;
        return c.GetBlock(newX, newY, newZ);
    }
    IEnumerator GenerateWorld()
    {
        // Overwrite mode rolls a new seed; otherwise the saved seed is read, and ReadAllText or
        // int.Parse throws if the file is missing or not an integer.
        if (Overlord.OverwriteMode)
        {
            Random.InitState((int)(Time.deltaTime * Time.time * Random.Range(0, 10000)));
            seed = Random.Range(100, 100000);
        }
        else
        {
            seed = int.Parse(File.ReadAllText(savePath));
        }
        // Reseeding makes the Random draws that follow, including tree placement, repeat for the
        // same seed.
        Random.InitState(seed);
        // Saved so a later run without overwrite mode rebuilds the same world.
        File.WriteAllText(savePath, seed.ToString());
        for (int x = 0; x < chunksX; x++)
        {
            
            for (int z = 0; z < chunksZ; z++)
            {
                for (int y = 0; y < chunksY; y++)
                {
                    
                    // Layers go downward, so chunk y=1 sits at -height.
                    Vector3 pos = new Vector3(x * width, -y * height, z * length);
                    GameObject chunkS = Instantiate(chunk, pos, Quaternion.identity);
                    Chunk c = chunkS.GetComponent<Chunk>();
                    // The top atmosphereLayers layers start empty, and the first layer below them
                    // is exposed.
                    if (y < atmosphereLayers)
                    {
                        c.emptyStart = true;
                    }
                    c.SetIdentifier("Chunk." + x.ToString() + "." + z.ToString() + "." + y.ToString());
                    c.SetLocation(new Vector3(x, y, z));
                    c.Initialize();
                    setChunk(c, x, y, z);
                    
                    c.SetSpawner(this);
                    
                    if (y == atmosphereLayers)
                    {
                        c.Expose();
                    }

                    if (loadingText != null)
                    {
                        // Counts the chunks already built before this one; with 5 per axis, x=1,
                        // z=0, y=0 gives 25 of 125, or 20%.
                        loadingText.text = "Loading . . . " + (int)(100 * (((x * (chunksY * chunksZ)) + (z*chunksY) + y)/ (float)(chunksX * chunksY * chunksZ))) + "%\n" +
                                           ((x * (chunksY * chunksZ)) + (z*chunksY) + y) + " chunks loaded out of " + (chunksX * chunksY * chunksZ);
                    }
                }

                // Yields once per (x, z) column, so each frame builds chunksY chunks.
                yield return null;
            }

        }

        // Trees need every chunk in place because they read blocks across chunks, and ApplyChanges
        // runs after them.
        TreeSpawner.world = this;
        TreeSpawner.SpawnTrees();
        foreach (Chunk chunky in world)
        {
            chunky.ApplyChanges();
        }
        loader.Begin();
        finishedLoading = true;
        // Reseeds from time so later Random calls no longer follow the world seed.
        Random.InitState((int)(Time.deltaTime * 12838));
    }
}
