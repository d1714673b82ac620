/*
 * Scene-wide singleton for game state: static pause and resume, a day-night cycle that turns and
 * fades the sun light, and the dropped items saved as JSON. Drops live in parallel lists in
 * DropData, where each DroppedItem's ID is its index. DroppedItem updates its position entry every
 * frame and marks it deleted on pickup, and the file is rewritten on each new drop.
 */
using UnityEngine;
using System.IO;

public class Overlord : MonoBehaviour, PeriodicSaver
{
    public static bool paused;
    public static bool OverwriteMode;

    public float secondsPerDay;
    public float secondsPerNight;
    
    public Light sun;
    bool isNight;
    
    public static Overlord instance;

    [SerializeField] public GameObject dropPrefab;


    string DropSavePath;
    public DropData dropData;

    public static Player player;



    void Awake()
    {
        // Set before ReadDrops, because it spawns DroppedItems whose Update writes through
        // instance.
        instance = this;
        DropSavePath = Application.persistentDataPath + "/drops.randomFileExtension";
        ReadDrops();
        saveCount = 0;

    }

    public static void Pause()
    {
        Time.timeScale = 0;
        MouseLook.active = false;
        paused = true;
    }

    public static void Resume()
    {
        Time.timeScale = 1;
        MouseLook.active = true;
        paused = false;
    }

    void Update()
    {

        if(!paused){
        // An Euler x above 180 counts as night. At night the light fades by 1 per second toward 0,
        // and by day it rises toward 2. The sun turns at 360/secondsPerNight or 360/secondsPerDay
        // degrees per second.
        if(sun.transform.rotation.eulerAngles.x > 180)
        {
            sun.transform.Rotate( 360/ secondsPerNight * Time.deltaTime, 0, 0);
            isNight = true;
            if(sun.intensity > 0)
            {
                sun.intensity -= Time.deltaTime;
            }
        } else
        {
            sun.transform.Rotate(360/secondsPerDay * Time.deltaTime, 0,0);
            isNight = false;
            if(sun.intensity < 2)
            {
                sun.intensity += Time.deltaTime;
            }
        }
        }
        ((PeriodicSaver)this).TrySave();
    }



    public static bool IsNight()
    {
        return instance.isNight;
    }

    public static float GetRawTime()
    {
        return instance.sun.transform.rotation.eulerAngles.x;
    }

    public static void SetRawTime(float timeTo)
    {
        instance.sun.transform.rotation = Quaternion.Euler(timeTo, instance.sun.transform.eulerAngles.y, instance.sun.transform.eulerAngles.z);
    }

    public static void Drop(string item, Vector3 position)
    {
        DroppedItem dropped = Instantiate(instance.dropPrefab, position, Quaternion.identity).GetComponent<DroppedItem>();
        dropped.item = item;
        dropped.ID = instance.dropData.nextID;
        instance.dropData.nextID++;
        instance.dropData.items.Add(item);
        instance.dropData.positions.Add(position);
        instance.Save();
    }

    public static void DeleteDrop(int ID)
    {
        // Entries are marked rather than removed, so every other drop's ID stays a valid index;
        // ReadDrops skips them on load.
        instance.dropData.items[ID] = "deleted";
    }


    public void Save()
    {
        string jsonData = JsonUtility.ToJson(dropData);
        File.WriteAllText(DropSavePath, jsonData);
    }


    private void ReadDrops()
    {
        // OverwriteMode discards any saved drops and starts with empty data.
        if(File.Exists(DropSavePath) && !OverwriteMode)
        {
            string jsonData = File.ReadAllText(DropSavePath);
            dropData = JsonUtility.FromJson<DropData>(jsonData);
            

            for(int i = 0; i < dropData.items.Count; i ++)
            {
                if(dropData.items[i] != "deleted"){
                    DroppedItem dropped = Instantiate(dropPrefab, dropData.positions[i], Quaternion.identity).GetComponent<DroppedItem>();
                    dropped.item = dropData.items[i];
                    // The list index becomes the ID again, the same index the drop had when saved.
                    dropped.ID = i;
                }
                
            }
        } else
        {
            dropData = new DropData();
        }
    }


    public int saveCount { get; set; }
}
