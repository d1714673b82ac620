/*
 * Holds the shared page offset and craftable-only switch that every RecipeDisplay reads; the W and
 * S keys page up and down by 5 rows.
 */
using UnityEngine;
using TMPro;

public class RecipeDisplayManager : MonoBehaviour
{
    public static int offset = 0;
    public TMP_Text txt;
    static public bool craftableMode = true;

    void Start()
    {
        offset = 0;    
    }


    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown("w"))
        {
            Up();
        }
        if(Input.GetKeyDown("s"))
        {
            Down();
        }

        if(craftableMode){
            txt.text = "Craftable only";
        } else {
            txt.text = "All Recipes";
        }
    }

    public void Up()
    {
        offset -= 5;
        if(offset < 0)
            offset = 0;
        
    }

    public void Down()
    {
        offset += 5;
        // Steps back when the new offset would reach the recipe count: with 12 recipes the offsets
        // go 0, 5, 10 and stop there.
        if(offset >= CraftingManager.RecipeCount())
        {
            offset -= 5;
        }
    }

    public void ToggleCraftableMode(){
        craftableMode = !craftableMode;
    }

}
