/*
 * Manages one 5x5x5 grid of Block objects. It stores them in a flat array, finds neighbouring
 * chunks through its Spawner by grid location, and keeps a change log that is rewritten as JSON on
 * each edit. SetIdentifier and SetLocation must run before Initialize. Initialize sets the save
 * path, sizes the array, loads or resets the log, then has ChunkBlocks generate terrain, over
 * which ApplyChanges replays saved edits. Each frame Update shows or hides the block renderers
 * based on camera distance, camera direction and the exposed flag.
 */
using UnityEngine;
using System.IO;
using Unity.Jobs;
using Unity.Collections;

public enum Direction{
    forward,
    backand,
    up,
    left,
    right,
    down
}


public class Chunk : MonoBehaviour
{
    [SerializeField] private GameObject blocks;

    private Block[] chunk;
    private BlockChange changeLog;
    private string savepath;

    private string identifier;
    private Vector3 loc;
    private Spawner spawn;


    //  Visibility stuff
    public bool emptyStart = false;        
    public bool exposed = false;   
    bool disabled = false;    
    public static GameObject mainCamera;
    static int renderDist = 60; //  Max View Distance
    static int closeRenderDist = 20; //   Distance underwhich the object is visible no matter what
    static int playerFOV = 90; //  Field of View Half Angle
    [SerializeField] private Transform top;
    JobHandle visibilityCheckHandle;
    NativeArray<bool> visibilityCheckResult;



    void Update()
    // Disables non visible chunks
    {

        // Renderers are switched only when the visibility result changes.
        if(IsVisibleChunk())
            {
                if(disabled)
                    Enable();
            } else
            {
                if(!disabled)
                    Disable();
            }
    }

    

    /// <summary>
    /// Keeps one entry per block, "x/y/z/change" at the block's local position. A later edit to the
    /// same block replaces its entry, and the whole log is written to disk on every call.
    /// </summary>
    public void RecordChange(string change, Block block)
    {
        string entry = block.transform.localPosition.x.ToString() + "/" +
                        block.transform.localPosition.y.ToString() + "/" +
                        block.transform.localPosition.z.ToString() + "/" +
                        change;
       
        int isIn = changeLog.FindChangeToBlock(block.transform.localPosition);
        if(isIn != -1){
            changeLog.changeCodes[isIn] = entry;
        } else {
            changeLog.changeCodes.Add(entry);
        }

        SaveDataToFile(savepath, changeLog);
    }

    private void SaveDataToFile(string filePath, BlockChange change)
    {
        string jsonData = JsonUtility.ToJson(change);
        File.WriteAllText(filePath, jsonData);
    }

    void ReadData(string path)
    {
        changeLog = JsonUtility.FromJson<BlockChange>(File.ReadAllText(path));
    }

    public void ApplyChanges()
    {
        // Each code splits into x, y, z, command and rotation; for example "1/0/3/place: dirt/270"
        // gives ["1","0","3","place: dirt","270"].
        exposed = changeLog.exposed;
        foreach(string entryCode in changeLog.changeCodes)
        {
            string[] data = entryCode.Split("/");
            int x = int.Parse(data[0]);
            int y = int.Parse(data[1]);
            int z = int.Parse(data[2]);
            ApplyChange(new Vector3(x, y, z), data);
        }
    }

    /// <summary>
    /// Replays another change set after turning each position by quarter turns about the vertical
    /// axis, with positive counts clockwise and negative counts counterclockwise, and then shifting
    /// it by offset. ApplyChange hands positions that fall outside 0..4 to the neighbouring chunk.
    /// </summary>
    public void ApplyAlternateChanges(BlockChange changes, Vector3 offset, int rotationalOffset)
    {
        exposed = changes.exposed;
        foreach(string entryCode in changes.changeCodes)
        {
            string[] data = entryCode.Split("/");
            int x = int.Parse(data[0]);
            int y = int.Parse(data[1]);
            int z = int.Parse(data[2]);
            Vector3 pos = new Vector3(x, y, z);
            if(rotationalOffset > 0)
                for(int i = 0; i < rotationalOffset; i++)
                pos = CW(pos);
            if(rotationalOffset < 0)
                for(int i = 0; i < -1 * rotationalOffset; i++)
                pos = CCW(pos);
            ApplyChange(pos + offset, data); // applies to block in chunk tho.
        }
    }


    //  CODE READS LIKE SO: x/y/z/mined/0 or x/y/z/place: dirt/270 (chunk local position/command/rotation)
    public void ApplyChange(Vector3 position, string[] code)
    {
        // Integer division and % both round toward zero, so negative positions are corrected
        // below: x -7 gives chunk -1 with remainder -2, which becomes chunk -2 and x 3. Chunk y is
        // negated because chunk indices grow downward, so y 7 means chunk offset -1 with local y
        // 2.
        Vector3 chunk = new Vector3((int) position.x/5, (int) position.y/5, (int) position.z/5);
        
        position.x %= 5;
        position.y %= 5;
        position.z %= 5;

        chunk.y *= -1;


        // NEGATIVE NUMBER MAGIC DON'T TOUCH
        if (position.x < 0){
            chunk.x --;
            position.x += 5;
        }
        if(position.y < 0){
            chunk.y ++;
            position.y += 5;
        }
        if(position.z < 0){
            chunk.z --;
            position.z += 5;
        }
        // IF THIS EDIT POSITION IS IN A DIFFERENT CHUNK CALL THE DATA ON THE SELECTED CHUNK INSTEAD
        if(chunk.sqrMagnitude > .25){
            Chunk nearChunk = GetNearOtherChunk(chunk);
            if(nearChunk != null){
                nearChunk.ApplyChange(position, code); 
            }
        } else {
            //  IF THIS EDIT POSITION IS IN THE CURRENT CHUNK APPLY IT HERE
            string editType = code[3];
            int rot = int.Parse(code[4]);
            Block editBlock = GetBlock((int) position.x, (int) position.y, (int) position.z);

            if(editType == "mined")
            {
                editBlock.gameObject.SetActive(false);
            }
            if(editType.Length > 7){
                if(editType.Substring(0, 7) == "place: ") {
                    editBlock.gameObject.SetActive(true);
                    editBlock.SetBlock(editType.Substring(7));
                }
            }

            // The rotation is set for every command, including ones that are neither "mined" nor
            // "place: ".
            editBlock.transform.rotation = Quaternion.Euler(0, rot, 0);
        }         
    }

    /// <summary>
    /// Quarter turn within the 0..4 grid: (0,2,1) becomes (1,2,4), and CCW maps it back to (0,2,1).
    /// </summary>
    Vector3 CW(Vector3 input)
    {
        return new Vector3(input.z, input.y, (4 - input.x));
    }

    Vector3 CCW(Vector3 input)
    {
        return new Vector3((4 - input.z), input.y, input.x);
    }



    public void Initialize()
    {
        savepath = Application.persistentDataPath + "/worldSaves/";
        Directory.CreateDirectory(savepath);
        savepath = savepath + identifier + ".savedata";
        Init(Spawner.width, Spawner.height, Spawner.length);

        // With OverwriteMode set, an existing save is replaced by an empty log.
        if (!File.Exists(savepath) || Overlord.OverwriteMode)
        {
            changeLog = new BlockChange();
            SaveDataToFile(savepath, changeLog);
        }
        else
        {
            ReadData(savepath);
        }

        // Runs last because generation calls Expose, which reads changeLog and writes to savepath.
        blocks.GetComponent<ChunkBlocks>().SpawnChunk(Spawner.seed);
    }




    public void Init(int x, int y, int z){
        chunk = new Block[x*y*z];
    }

    public Block GetBlock(int x, int y, int z)
    {
        // Assumes 5 cells per side: (2,1,3) maps to 3*25 + 1*5 + 2 = 82.
        return chunk[z*25 + y*5 + x];
    }

    public void addBlock(Block b, int x, int y, int z)
    {
        chunk[z*25 + y*5 + x] = b;
    }

    public void SetIdentifier(string i)
    {
        identifier = i;
    }

    public void SetSpawner(Spawner sp)
    {
        spawn = sp;
    }

    /// <summary>
    /// Falls back to this chunk outside the world, so callers never get null; GetNearOtherChunk
    /// returns null there instead.
    /// </summary>
    public Chunk GetNearChunk(Vector3 offset)
    {
        Vector3 near = loc + offset;
        if (InWorld(near)){
            return spawn.GetChunk((int)near.x, (int)near.y, (int)near.z);
        } else 
            return this;
    }

    public Chunk GetNearOtherChunk(Vector3 offset)
    {
        Vector3 near = loc + offset;
        if(InWorld(near))
        {
            return spawn.GetChunk((int) near.x, (int) near.y, (int) near.z);
        } else {
            return null;
        }
    }

    public void SetLocation(Vector3 location)
    {
        loc = location;
    }

    private bool InWorld(Vector3 location)
    {
        if(location.x < 0) return false;
        if(location.y < 0) return false;
        if(location.z < 0) return false;
        if(location.x >= spawn.chunksX) return false;
        if(location.y >= spawn.chunksY) return false;
        if(location.z >= spawn.chunksZ) return false;
        return true;
    }

    bool IsVisibleChunk(){
        // Within closeRenderDist the chunk is always drawn. Beyond that it must be exposed and its
        // origin must lie less than 90 degrees from the camera's forward, that is, in front of the
        // camera.
        if((transform.position - mainCamera.transform.position).sqrMagnitude < closeRenderDist * closeRenderDist) {
            return true;
        } else if (!exposed){
            return false;
        } else if(Vector3.Angle(transform.position - mainCamera.transform.position, mainCamera.transform.forward) < playerFOV){
            return true;
        } else {
            return false;
        } 
    }

    public void Expose(){
        exposed = true;
        // Saved when the flag turns on; generation exposes a chunk once for each open cell.
        if(!changeLog.exposed){
            changeLog.exposed = true;
            SaveDataToFile(savepath, changeLog);
        }
    }

    /// <summary>
    /// Unlike Expose, this saves on every call.
    /// </summary>
    public void Hide(){
        exposed = false;
        changeLog.exposed = false;
        SaveDataToFile(savepath, changeLog);
    }

    /// <summary>
    /// True only when every block is inactive; Mine uses it to hide a fully dug chunk.
    /// </summary>
    public bool IsEmpty(){
        foreach(Block block in chunk){
            if(block.gameObject.activeSelf){
                return false;
            }
        }
        return true;
    }

    public Vector3 GetLocation()
    {
        return loc;
    }

    
    /// <summary>
    /// Only Renderers are switched, so blocks stay active and their other components keep working.
    /// </summary>
    void Disable(){
        disabled = true;
        foreach(Renderer r in blocks.GetComponentsInChildren<Renderer>()){
            r.enabled = false;
        }
    }
    
    void Enable(){
        disabled = false;
        foreach(Renderer r in blocks.GetComponentsInChildren<Renderer>()){
            r.enabled = true;
        }
    }
}
