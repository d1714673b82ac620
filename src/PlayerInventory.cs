using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    public Inventory inventory;
    [SerializeField] GameObject inventoryPanel;

    public List<Sprite> blockPreviews;

    string inventorySavePath;

    public static PlayerInventory instance;
    
    public int offset;//offset from index 0 (beginning of inventory) scroll through items

    /// <summary>
    /// Holds a logical index into the inventory; -1 means nothing is picked up.
    /// </summary>
    public static int clickedItemIndex;//inventory by default is in order l-r of order of pickup

    // Start is called before the first frame update
    void Start()
    {
        clickedItemIndex = -1;
        instance = this;

        inventorySavePath = Application.persistentDataPath + "/inventoryData.inventoryData";

        // Overwrite mode or a missing file starts an empty inventory, and saving straight away
        // replaces any old file.
        if(!File.Exists(inventorySavePath) || Overlord.OverwriteMode){
            inventory = new Inventory();
        }else{
            LoadInventory();
        }
        SaveInventory();
        offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        //click tab to see inventory
        if(Input.GetKeyDown("tab") && Spawner.finishedLoading){
            if(inventoryPanel.activeSelf){
                inventoryPanel.SetActive(false);
                // Closing the panel returns every queued crafting item to the inventory.
                ClearCrafting();

                Overlord.Resume();
            }else{
                inventoryPanel.SetActive(true);
                RefreshInventory();

                Overlord.Pause();
            }
        }
        if(Input.GetMouseButtonDown(1)){//right click
            if(!(clickedItemIndex == -1)){
                ToCrafting();
            }
        }

        if(Input.GetKeyDown("a") && inventoryPanel.activeSelf){
            ChangeOffset(-1);
        }
        if(Input.GetKeyDown("d") && inventoryPanel.activeSelf){
            ChangeOffset(1);
        }
    }

    void SaveInventory(){
        string json = JsonUtility.ToJson(inventory);
        File.WriteAllText(inventorySavePath, json);
    }

    void LoadInventory(){
        string json = File.ReadAllText(inventorySavePath);
        inventory = JsonUtility.FromJson<Inventory>(json);
    }

    //Sort (aka search manually through the list)
    public void RefreshInventory()
    {
        //Use status of the inventory (the items) to refresh the visuals
        //Inventory slot already contains logic on visuals
        InventorySlot[] slots = inventoryPanel.GetComponentsInChildren<InventorySlot>();
        //clear all inventory slots
        foreach(InventorySlot slot in slots){
            slot.item = null;
            slot.quantity = 0;
        }

        if(inventory.items.Count > 0){
            //for each inventory slot
            for(int i = 0; i < slots.Length; i++){
                InventorySlot slot = slots[i];

                // Each page spans slots.Length logical indices; with 12 slots, page 2 starts at
                // index 24.
                int jump = slots.Length * offset;//if an offset was made, jump a whole page of indexes

                //find corresponding item, write to inventory slot
                string itemToAdd = inventory.GetItem(jump + i);
                if(itemToAdd != null){
                    slot.item = itemToAdd;
                    // A slot shows one item name, and its quantity is the total count of that
                    // item.
                    slot.quantity = inventory.Quantity(itemToAdd);
                }
            }
        }
        foreach(InventorySlot slot in slots){
            slot.sprite = GetBlockPreview(slot.item);
            slot.Refresh();
        }

        GameObject hotkeys = inventoryPanel.GetComponent<InventoryDisplay>().hotkeysDisp;
        // The hotkeys are shown only on the first page.
        if(offset == 0){
            hotkeys.SetActive(true);
        }else{
            hotkeys.SetActive(false);
        }

        //save the inventory after every refresh
        SaveInventory();
    }

    public Sprite GetBlockPreview(string name){
        foreach(Sprite b in blockPreviews){
            if(b.name == name){
                return b;
            }
        }
        return null;
    }

    public void AddItem(string name){
        inventory.AddItem(name);
        SaveInventory();
    }
    public void RemoveItem(string name){
        inventory.RemoveItem(name);
        SaveInventory();
    }
    public string GetItem(int index){
        return inventory.GetItem(index);
    }
    public int GetItemCount(){
        return inventory.ItemCount();
    }

    //safety call by crafting manager to refresh the inventory
    public static void StaticRefresh(){
        instance.RefreshInventory();
    }

    public static void StaticAddItem(string name){
        instance.inventory.AddItem(name);
        instance.SaveInventory();
    }

    public static void StaticRemoveItem(string name){
        instance.inventory.RemoveItem(name);
        instance.SaveInventory();
    }

    //refund (crafting items back to inventory)
    public static void ClearCrafting(){
        while(CraftingManager.Cnt() > 0){
            CraftingManager.RemoveLatest();
        }
    }

    void OnApplicationQuit()
    {
        // Queued crafting items go back to the inventory and are saved before the game quits.
        ClearCrafting();
    }

    public void ChangeOffset(int howMuch){
        offset += howMuch;
        if(offset < 0){
            offset = 0;
        }
        // Paging assumes 12 slots and steps back when the page would start past the last item
        // type; with 12 types, offset 1 steps back to the first page.
        if(offset > 0 && offset * 12 >= inventory.ItemCount()){//if offset of increase will result in an offset not existing
            offset--;
        }
        RefreshInventory();
    }

    public static bool ContainsItem(string i){
        return instance.inventory.Quantity(i) > 0;
    }

    //gets index from item name (gets the FIRST index of the item)
    public static int indexOf(string item){
        // Scans item types in order and returns the first match, or -1 when the item is absent.
        for(int i = 0; i < instance.inventory.ItemCount(); i++){
            if(instance.inventory.GetItem(i) == item){
                return i;
            }
        }
        return -1;
    }

    public void SwapClicked(int index){
        inventory.SwitchItems(index, clickedItemIndex);
        RefreshInventory();
    }

    public void ToCrafting(){
        if(clickedItemIndex == -1){
            return;
        }
        // A full crafting queue leaves the item in the inventory but still drops the selection.
        if(CraftingManager.AddItemToCrafting(inventory.GetItem(clickedItemIndex))){
            RemoveItem(inventory.GetItem(clickedItemIndex));
        }
        clickedItemIndex = -1;
        RefreshInventory();
    }

    public static void AddItemToCrafting(string item){
        if(CraftingManager.AddItemToCrafting(item)){
            instance.RemoveItem(item);
        }
        StaticRefresh();
    }
}
