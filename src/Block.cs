/*
 * Behaviour for one cell of a chunk's grid: it holds its chunk and integer local position, turns
 * itself off when mined or on when placed, logs each edit to the chunk's change log, and swaps a
 * child visual by material name. Mining and placing also update exposure, so chunks across a
 * boundary face and nearby water notice the opening. GetAdjacent walks across chunk borders
 * through the chunk's neighbour lookups.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public string typeName = "dirt";
    public Chunk parentChunk;
    public Vector3 localPos;

    [SerializeField] private GameObject substance;

    // Start is called before the first frame update
    void Start()
    {
        // Recomputes from the transform what ChunkBlocks already set: the root object's Chunk, and
        // the local position truncated to whole numbers.
        parentChunk = transform.root.GetComponent<Chunk>();
        localPos = new Vector3((int)transform.localPosition.x, (int)transform.localPosition.y, (int)transform.localPosition.z);
        name = "Block_" + localPos.ToString();
    }

    public void Mine()
    {
        gameObject.SetActive(false);
        parentChunk.RecordChange("mined/0", this);
        // A cell on a chunk face exposes the chunk across that face. Chunk y indices grow
        // downward, so local y 0, the bottom layer, opens the chunk at offset (0,1,0). At the
        // world's edge GetNearChunk returns this chunk itself.
        if(localPos.y == 0)
        {
            parentChunk.GetNearChunk(new Vector3(0, 1, 0)).Expose();
        }
        if(localPos.y == 4)
        {
            parentChunk.GetNearChunk(new Vector3(0, -1, 0)).Expose();
        }
        if(localPos.x == 0)
        {
            parentChunk.GetNearChunk(new Vector3(-1, 0, 0)).Expose();
        }
        if(localPos.x == 4)
        {
            parentChunk.GetNearChunk(new Vector3(1, 0, 0)).Expose();
        }
        if(localPos.z == 0)
        {
            parentChunk.GetNearChunk(new Vector3(0, 0, -1)).Expose();
        }
        if (localPos.z == 4)
        {
            parentChunk.GetNearChunk(new Vector3(0, 0, 1)).Expose();
        }

        if(parentChunk.IsEmpty())
        {
            parentChunk.Hide();
        }

        //Expose water nearby
        Vector3[] adjDirs = {new Vector3(0, 0, 1),
                            new Vector3(1, 0, 0),
                            new Vector3(0, 0, -1),
                            new Vector3(-1, 0, 0),
                            new Vector3(0, 1, 0)};
        Block adjBlock;
        // Checks the four sides and the cell above, but not the one below, and flags active water
        // there as exposed.
        foreach(Vector3 adjDir in adjDirs){
            adjBlock = GetAdjacent(adjDir);
            if(adjBlock != null)
            {
                if(adjBlock.gameObject.activeSelf){
                    if(adjBlock.typeName == "water"){
                        adjBlock.GetComponentInChildren<Water>().isExposed = true;
                    }

                }
            }
        }

    }

    public void Place(string type, int rotation)
    {
        gameObject.SetActive(true);
        // Logged as "place: type/rotation", which Chunk.ApplyChange splits on slashes when
        // replaying.
        transform.root.GetComponent<Chunk>().RecordChange("place: " + type + "/" + rotation.ToString(), this);
        SetBlock(type);
        transform.root.GetComponent<Chunk>().Expose();
        transform.rotation = Quaternion.Euler(new Vector3(0, rotation, 0));
    }

    public void Place(string type)
    {
        Place(type, 0);
    }


    /// <summary>
    /// Wraps a coordinate that leaves 0..4 into the neighbouring chunk; y below 0 goes to chunk y+1
    /// because chunk indices count downward. Example: localPos (4,2,0) with dir (1,0,0) gives x 5,
    /// so block (0,2,0) of the +x chunk is returned. Returns null when that chunk lies outside the
    /// world.
    /// </summary>
    public Block GetAdjacent(Vector3 dir){
        int x = (int) localPos.x + (int) dir.x;
        int y = (int) localPos.y + (int) dir.y;
        int z = (int) localPos.z + (int) dir.z;

        Chunk targetChunk = parentChunk;
        if(x < 0){
            targetChunk = targetChunk.GetNearOtherChunk(new Vector3(-1, 0, 0));
            x = 4;
        }
        if(z < 0){
            targetChunk = targetChunk.GetNearOtherChunk(new Vector3(0, 0, -1));
            z = 4;
        }
        if(y < 0){
            targetChunk = targetChunk.GetNearOtherChunk(new Vector3(0, 1, 0));            
            y = 4;
        }
        if(x > 4){
            targetChunk = targetChunk.GetNearOtherChunk(new Vector3(1, 0, 0));
            x = 0;
        }
        if(z > 4){
            targetChunk = targetChunk.GetNearOtherChunk(new Vector3(0, 0, 1));
            z = 0;
        }
        if(y > 4){
            targetChunk = targetChunk.GetNearOtherChunk(new Vector3(0, -1, 0));            
            y = 0;
        }
        if(targetChunk != null){
            return targetChunk.GetBlock(x, y, z);
        } else {
            return null;
        }
    }



    public void SetBlock(string materialName)
    {
        // typeName changes even when no prefab comes back; in that case the old visual child
        // stays.
        typeName = materialName;
        GameObject prefab = Miner.GetBlock(materialName);
        if (prefab != null)
        {
            Destroy(substance);
            substance = Instantiate(prefab, transform.position, transform.rotation);
            substance.transform.SetParent(this.transform);
        }
    }

    public bool IsCellClear()
    {
        // Half extents of 0.4 make a 0.8 cube, so unit-sized neighbours that only touch the cell's
        // faces are not counted.
        return !Physics.CheckBox(transform.position, new Vector3(.4f, .4f, .4f));
    }

    public Chunk getChunk()
    {
        return parentChunk;
    }

    public Vector3 GetLocalPos()
    {
        return localPos;
    }
}
