/*
 * Spawns enemies at random points over the world at night and restores saved enemies when the
 * scene starts. Start resets the shared enemy number before loading, so restored and new enemies
 * number their save files from zero again. Each spawn picks one of the first difficulty prefabs
 * and a ground height from terrain noise, and drops the attempt if the spot is occupied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject[] enemies;
    private int difficulty = 4;

    public float spawnRate = 5;
    private float spawnDelay = 0;

    public static int enemyNumber;

    // Start is called before the first frame update
    void Start()
    {
        enemyNumber = 0;
        LoadEnemies();
    }

    // Update is called once per frame
    void Update()
    {
        if(Overlord.IsNight()){
            spawnDelay += Time.deltaTime;
            // spawnDelay only grows at night, so with spawnRate 5 an attempt comes about every
            // five seconds of night, and an unfinished count carries over to the next night.
            if(spawnDelay > spawnRate){
                spawnDelay = 0;
                Spawn();
            }
        }
    }

    private void Spawn(){
        float x = Random.Range(0, Spawner.instance.chunksX * Spawner.width);
        float z = Random.Range(0, Spawner.instance.chunksZ * Spawner.length);
        // The integer form of Random.Range excludes its upper bound, so indexes 0 to 3 are drawn
        // and enemies must hold at least four prefabs.
        int randIndex = Random.Range(0, difficulty);
        float y = (int)ChunkBlocks.GetPerlinValue(x, z) - Spawner.instance.chunksY * Spawner.height + 2;
        Vector3 pos = new Vector3(x, y, z);
        // A box with half extents 0.4, 0.9, 0.4 around the point must be free; otherwise this
        // attempt is skipped with no retry.
        if(!Physics.CheckBox(pos, new Vector3(0.4f, 0.9F, 0.4f))){
            GameObject o = Instantiate(enemies[randIndex], pos, Quaternion.identity);
            // The instance keeps the prefab's name, because that name is saved as its type and
            // matched by GetEnemy on load.
            o.name = enemies[randIndex].gameObject.name;
        }
    }

    private void LoadEnemies(){
        System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/enemies");
        IEnumerable<string> enumerator = System.IO.Directory.EnumerateFiles(Application.persistentDataPath + "/enemies");
        foreach(string filePath in enumerator){
            if(Overlord.OverwriteMode){
                System.IO.File.Delete(filePath);
            }else{
                string json = System.IO.File.ReadAllText(filePath);
                // The file is not left to be loaded again; the enemy saves under its new number.
                System.IO.File.Delete(filePath);
                EnemyData data = JsonUtility.FromJson<EnemyData>(json);
                // Enemies saved with no health left are not restored; the others are rebuilt from
                // the prefab whose name matches the saved type.
                if(data.health > 0){
                    GameObject toLoad = GetEnemy(data.type);
                    GameObject loaded = Instantiate(toLoad, data.position, Quaternion.identity);
                    loaded.GetComponent<Enemy>().InitializeHealth(data.health);
                    loaded.name = data.type;
                }
            }
        }
    }

    private GameObject GetEnemy(string name){
        foreach(GameObject e in enemies){
            if(e.name == name){
                return e;
            }
        }
        return null;
    }
}
