using UnityEngine;
using UnityEngine.UI;

public class InventoryCursor : MonoBehaviour
{
    public Image image;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The dragged item's preview follows the mouse; -1 means nothing is picked up.
        int i = PlayerInventory.clickedItemIndex;
        if(i == -1){
            image.enabled = false;
        }else{
            image.sprite = PlayerInventory.instance.GetBlockPreview(PlayerInventory.instance.GetItem(i));
            image.enabled = true;
        }
        transform.position = Input.mousePosition + new Vector3(25, 25, 25);
    }
}
