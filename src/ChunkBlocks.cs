/*
 * Generates a chunk's blocks from layered Perlin noise. For every x,z column it computes a world
 * surface height, instantiates one cube per cell and registers it with the Chunk. Each cell's
 * material depends on where it sits relative to that surface, the water level, the snow line and
 * the ground depth.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkBlocks : MonoBehaviour
{
    [SerializeField] private GameObject cube;
    private Chunk chunk;
    
    static int ground = 10;
    static int scale = 30;
    static float size = .05f;
    public static readonly float waterLevel = 23;
    public static readonly float snowPeak = 33;

    List<Vector2> trees = new List<Vector2>();



    public void SpawnChunk(int seed)
    {   
        chunk = transform.root.gameObject.GetComponent<Chunk>();

        for (int x = 0; x < Spawner.width; x ++){
            for (int z = 0; z < Spawner.length; z ++){

                float noiseValue = GetPerlinValue(x + (chunk.GetLocation().x * Spawner.width), z + (chunk.GetLocation().z * Spawner.length));
                int height = (int) noiseValue;
                for(int y = 0; y < Spawner.height; y ++){
                    Vector3 spawnPosition = new Vector3(x, y, z) + transform.position;
                    GameObject obj = Instantiate(cube, spawnPosition, Quaternion.identity);
                    obj.transform.SetParent(this.transform);
                    Block b = obj.GetComponent<Block>();
                    b.parentChunk = chunk;
                    b.localPos = spawnPosition - transform.position;
                    b.typeName = "dirt";
                    chunk.addBlock(obj.GetComponent<Block>(), x, y, z);


                    // Converts local y to world height, with chunk y indices counting downward.
                    // Example: chunksY 4, location y 1 and height 5 give flippedY = y + 15, so the
                    // cells span 15..19.
                    int flippedY = y + (int)((Spawner.instance.chunksY - chunk.GetLocation().y) * Spawner.height);
                    if(flippedY > height){
                        if(flippedY <= waterLevel) {
                            b.SetBlock("water");
                        } else {
                            obj.SetActive(false);
                        }
                    } else {
                        // Sand fills the top two solid layers of columns whose surface is at most
                        // 24. Otherwise cells get snow at 33 and above, grass at the surface, and
                        // stay dirt below it.
                        if(height <= (waterLevel + 1) && flippedY > height - 2){
                            b.SetBlock("sand");
                        } else if(flippedY >= snowPeak){
                            b.SetBlock("snow");
                        } else if(flippedY == height) {
                            b.SetBlock("grass");
                        }
                    }

                    // Every cell at or above the surface, air included, exposes the chunk.
                    if(flippedY >= height)
                        chunk.Expose();

                    // Below ground this overrides every earlier choice. Random.Range(0,50) returns
                    // 0..49, so about one cell in 50 becomes metal, drawn from UnityEngine.Random
                    // rather than the seed.
                    if(flippedY < ground){
                        if(Random.Range(0, 50) == 25)
                            b.SetBlock("metal");
                        else 
                            b.SetBlock("stone");
                    }

                }
            }
        }
    }


    /// <summary>
    /// Sums two octaves at frequency 0.05 with different seed offsets and one at double frequency
    /// and half amplitude. With Perlin values near 0..1 the sum is about 0..75, so after dividing
    /// by 2.5 and adding ground the heights fall roughly between 10 and 40.
    /// </summary>
    static public float GetPerlinValue(float x, float y){
        float p = Mathf.PerlinNoise(Spawner.seed + x * size, Spawner.seed + y * size) * scale;
        float p2 = Mathf.PerlinNoise(Mathf.Pow(Spawner.seed, .7f) + x * size , Mathf.Pow(Spawner.seed, .7f) + y * size ) * scale;
        float p3 = Mathf.PerlinNoise(Mathf.Pow(Spawner.seed, .5f) + x * size *2, Mathf.Pow(Spawner.seed, .5f) + y * size *2) * scale * .5f;
        return ((p + p3 + p2) / 2.5f) + ground;

    }
}
