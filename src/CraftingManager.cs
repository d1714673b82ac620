/*
 * Holds a shared list of up to five items placed for crafting and matches it against fixed recipes
 * to show and make a result. Items come in from the inventory through AddItemToCrafting and go
 * back through RemoveLatest; Update redraws the list each frame and handles E to craft, Shift+E to
 * repeat and Q to return the last item. A recipe key is the placed names sorted and joined by
 * commas, and its value is the output name and count split by a slash. The list and recipes are
 * static, so Start must run Recipize before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class CraftingManager : MonoBehaviour
{
    [SerializeField]
    private TMP_Text itemsDisplayText;
    [SerializeField]
    private TMP_Text craftedItemText;

    static TMP_Text display;
    static List<string> items = new List<string>();

    static int maxItems = 5;

    static Dictionary<string, string> craftingRecipes;
    

    // Start is called before the first frame update
    void Start()
    {
        display = itemsDisplayText;
        Recipize();
    }

    // Update is called once per frame
    void Update()
    {
        string str = string.Empty;
        foreach(string i in items){
             str = str + i + "\n";
        }
        display.text = str;

        string[] craftedItem = CraftingResult();
        if(craftedItem != null){
            craftedItemText.text = craftedItem[0] + " x" + craftedItem[1];
            if(Input.GetKeyDown("e")){
                if(Input.GetKey("left shift")){
                    RepeatCraft();
                }else{
                    Craft();
                }
            }
        }else{
            craftedItemText.text = "Invalid";
        }

        if(Input.GetKeyDown("q")){
            RemoveLatest();
        }
    }

    /// <summary>
    /// Returns false and leaves the list unchanged once it holds maxItems entries; callers take the
    /// item out of the inventory only on true.
    /// </summary>
    public static bool AddItemToCrafting(string name){
        if(items.Count < maxItems){
            items.Add(name);
            return true;
        }
        return false;
    }
    
    public static void RemoveLatest(){
        if(items.Count > 0){
            string tempStr = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            PlayerInventory.StaticAddItem(tempStr);
            PlayerInventory.StaticRefresh();
        }
    }
    
    //Upon clicking craft
    public static void Craft(){
        // The placed items are used up by clearing the list, and the output is added once per
        // unit; for example wood gives planks/2, so two planks go into the inventory.
        string[] resultItems = CraftingResult();
        if(resultItems != null){
            int q = int.Parse(resultItems[1]);
            items.Clear();
            for(int i = 0; i < q; i++){
                //Add crafting result to inventory
                PlayerInventory.StaticAddItem(resultItems[0]);
            }
            PlayerInventory.StaticRefresh();
        }
    }

    public static int RecipeCount(){
        return craftingRecipes.Count;
    }

    /// <summary>
    /// Keeps the current placement for another craft: each placed item is taken again from the
    /// inventory where one is left, only those taken stay in the list, and the output is added. If
    /// some ingredients ran out, the shortened list may no longer match a recipe.
    /// </summary>
    public void RepeatCraft(){
        string[] resultItems = CraftingResult();
        if(resultItems != null){
            int q = int.Parse(resultItems[1]);
            List<string> removed = new List<string>();
            for(int i = 0; i < items.Count; i++){
                string currentItem = items[i];
                if(PlayerInventory.ContainsItem(currentItem)){
                    PlayerInventory.StaticRemoveItem(currentItem);
                    removed.Add(currentItem);
                }
            }
            items = removed;
            for(int i = 0; i < q; i++){
                PlayerInventory.StaticAddItem(resultItems[0]);
            }
            PlayerInventory.StaticRefresh();
        }
    }


    static string[] CraftingResult(){
        string seek = string.Empty;
        // Sorting works on the shared list itself, so a copy is taken first and put back
        // afterwards to keep the order the player placed items in.
        List<string> cache = new List<string>(items);
        items.Sort();
        foreach(string i in items){
            seek = seek + i  + ",";
        }
        items = cache;
        // Drops the trailing comma; placed stick, planks, planks, stick sort and join to
        // planks,planks,stick,stick, the pickaxe key.
        if(seek.Length > 0){
            seek = seek.Substring(0, seek.Length - 1);
        }
        if(craftingRecipes.ContainsKey(seek)){
            // The split gives the output name at index 0 and the count text at index 1, which the
            // craft methods read with int.Parse.
            return craftingRecipes[seek].Split('/');
        }
        return null;
    }

    /// <summary>
    /// Returns the input key and output value of the recipe at index, or null outside 0 to Count-1;
    /// keys and values are copied in the same order, so the pair lines up.
    /// </summary>
    public static string[] GetRecipe(int index){
        if(index >= craftingRecipes.Count || index < 0){
            return null;
        }
        string[] outs = new string[2];
        string[] allIns = new string[craftingRecipes.Count];
        string[] allOuts = new string[craftingRecipes.Count];
        craftingRecipes.Keys.CopyTo(allIns, 0);
        craftingRecipes.Values.CopyTo(allOuts, 0);
        outs[0] = allIns[index];
        outs[1] = allOuts[index];
        return outs;
    }

    /// <summary>
    /// Each input key must list its names in sorted order, as CraftingResult sorts before lookup; a
    /// duplicate key would make Add throw.
    /// </summary>
    void Recipize(){
        //Hardcoding all of the crafting recipes
        craftingRecipes = new Dictionary<string, string>();
        craftingRecipes.Add("wood", "planks/2");
        craftingRecipes.Add("palm wood", "planks/1");
        craftingRecipes.Add("planks", "stick/3");
        craftingRecipes.Add("pebble,pebble,pebble,pebble,pebble", "stone/1");
        craftingRecipes.Add("stone,stone", "stone slab/2");
        craftingRecipes.Add("stone slab,stone slab", "ramp/1");
        craftingRecipes.Add("planks,planks,stick,stick", "pickaxe/1");
        craftingRecipes.Add("stick,stone,stone", "mace/1");
        craftingRecipes.Add("metal,metal,metal", "beam/1");
        craftingRecipes.Add("beam,beam,beam,beam", "truss/1");
        craftingRecipes.Add("dirt,water", "clay/1");
        craftingRecipes.Add("snow", "water/3");
        craftingRecipes.Add("beam,metal,stick", "sword/1");
        craftingRecipes.Add("metal,stick,wires", "torch/2");
        craftingRecipes.Add("metal,wires,wires,wires", "processor/1");
        craftingRecipes.Add("leaves,leaves,leaves,leaves,leaves", "dirt/1");
        
        //Machine Crafting
        craftingRecipes.Add("beam,metal,processor,wires,wires", "extracter/1");
        craftingRecipes.Add("beam,metal,processor,torch,wires", "score pump/1");
        craftingRecipes.Add("beam,fan,processor,truss,wires", "turbine/1");
    }

    public static int Cnt(){
        return items.Count;
    }
}
