/*
 * Displays one row of the crafting list. Each frame it picks its recipe: in craftable mode the
 * (offset+index+1)-th craftable one, otherwise recipe index+offset. It hides itself when nothing
 * comes back, and otherwise shows the output name and count, the ingredients one per line, a white
 * or red button by affordability, and a preview sprite. The items field is shared: Update refills
 * it from the shown recipe, Craft sends it to the crafting slots, and GetNthCraftableRecipe
 * overwrites it while scanning.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RecipeDisplay : MonoBehaviour
{
    public int index;
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private TMP_Text buttonText;
    [SerializeField] private Image img;
    [SerializeField] private GameObject toggle;

    string[] items;

    public void Craft()
    {
        if(PlayerCanCraft()){
        PlayerInventory.ClearCrafting();
        foreach(string s in items){
            PlayerInventory.AddItemToCrafting(s);
        }
        CraftingManager.Craft();    
        }

    }

    void Update() 
    {
        string[] rec = null;
        if(RecipeDisplayManager.craftableMode){
            int i = GetNthCraftableRecipe(index + (RecipeDisplayManager.offset + 1));
            rec = CraftingManager.GetRecipe(i);
        } else {
            rec = CraftingManager.GetRecipe(index + RecipeDisplayManager.offset);
        }
        if (rec == null)
        {
            toggle.SetActive(false);
            return;
        } else {
            toggle.SetActive(true);
        }
        // A recipe holds an ingredient list "a,b,c" in element 0 and "name/count" in element 1.
        nameText.text = rec[1].Split("/")[0] + " x" + rec[1].Split("/")[1];



        string formattedRecipe = "";
        items = rec[0].Split(",");
        foreach(string arg in items)
        {
            formattedRecipe += arg;
            formattedRecipe += "\n";
        }
        costText.text = formattedRecipe;

        if(PlayerCanCraft()){
            buttonText.color = Color.white;
        } else {
            buttonText.color = Color.red;
        }

        img.sprite = PlayerInventory.instance.GetBlockPreview(rec[1].Split("/")[0]);   

    }


    /// <summary>
    /// n counts from 1. Returns the recipe index of the n-th recipe the player can craft, or -1
    /// when fewer exist.
    /// </summary>
    int GetNthCraftableRecipe(int n){
        int CraftableCount = 0;
        int i = 0;
        while(CraftableCount < n && i < CraftingManager.RecipeCount()){
            items = CraftingManager.GetRecipe(i)[0].Split(",");
            if(PlayerCanCraft()){
                CraftableCount++;
            }
            i++;
        }
        if(CraftableCount != n) {
            return -1;
        } else {
            return i-1;
        }
    }

    /// <summary>
    /// Counts ingredients as a multiset, with each inventory entry removing one matching
    /// requirement. Needing stone, stone and wood while holding stone and wood leaves one stone, so
    /// it returns false.
    /// </summary>
    bool PlayerCanCraft(){
        List<string> req = new List<string>(items);
        foreach(string item in PlayerInventory.instance.inventory.items){
            if(req.Contains(item)){
                req.Remove(item);
            }
        }
        if(req.Count == 0){
            return true;
        } 
        return false;
        
    }

}
