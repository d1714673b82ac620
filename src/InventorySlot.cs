/*
 * Draws one inventory slot from its item, quantity and sprite, and turns clicks into crafting or
 * swap actions on the shared inventory. Refresh hides the text and image when quantity is zero.
 * OnClick works in two steps: the first click records this item's type index, and the second swaps
 * this item with the recorded one and clears the record.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class InventorySlot : MonoBehaviour
{
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text qText;

    [SerializeField] private Image Sprite;

    public Sprite sprite;

    public string item;
    public int quantity;

    public void Refresh()
    {
        if(quantity == 0){
            //invisible image
            nameText.text = string.Empty;
            qText.text = string.Empty;
            Sprite.enabled = false;
        }else{
            gameObject.SetActive(true);
            //show image
            nameText.text = item;
            qText.text = "x" + quantity;
            Sprite.sprite = sprite;
            Sprite.enabled = true;
        }
    }

    public void AddToCrafting(){
        //we have an id that corresponds to an item
        if(CraftingManager.AddItemToCrafting(item)){//if crafting queue isn't full
            PlayerInventory.StaticRemoveItem(item);
            PlayerInventory.StaticRefresh();
        }
    }

    public void OnClick(){
        Debug.Log("clicked on item " + PlayerInventory.indexOf(item));
        if(PlayerInventory.clickedItemIndex == -1){
            PlayerInventory.clickedItemIndex = PlayerInventory.indexOf(item);
        }else{
            int thisIndex = PlayerInventory.indexOf(item);
            PlayerInventory.instance.SwapClicked(thisIndex);
            PlayerInventory.clickedItemIndex = -1;
        }
    }
}
