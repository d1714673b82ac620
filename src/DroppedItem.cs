/*
 * Represents a pickup in the world. On start it copies the item block's meshRoot at half scale as
 * its visual, and each frame it writes its position into Overlord's drop list at index ID. When a
 * Player touches it, it adds the item to the inventory, marks its entry deleted and destroys
 * itself.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour
{
    public string item;
    public int ID;


    // Start is called before the first frame update
    void Start()
    {
        SetViewer();        
    }

    void Update(){
        Overlord.instance.dropData.positions[ID] = transform.position;
    }

    private void OnTriggerEnter(Collider c)
    {
        if(c.gameObject.GetComponent<Player>())
        {
            PlayerInventory.StaticAddItem(item);
            Overlord.DeleteDrop(ID);
            Destroy(gameObject);
        }
    }

    private void SetViewer()
    {
        GameObject block = Miner.GetBlock(item);
        GameObject view = block.GetComponentInChildren<MeshUnifier>().meshRoot;
        GameObject visual = Instantiate(view, transform.position, transform.rotation); 
        visual.transform.SetParent(transform);
        
        visual.transform.localScale /= 2;
    }
}
