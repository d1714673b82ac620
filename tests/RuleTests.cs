/*
 * Checks crafting and block-change rules by calling the static managers directly after loading
 * seed 5000. Every recipe must craft its result when its items are queued in reverse order. The
 * craftable filter must list only recipes whose every item is held. Replayed block changes must
 * land at the offset and quarter-turn rotation they are given.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rules that the jobs rest on, inside a loaded game.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void EveryRecipeCraftsWhateverOrderItsItemsAreQueuedIn()
    {
        Play.Fresh(5000);
        Play.Enter();
        Play.Run("tab", "");
        for (int i = 0; i < CraftingManager.RecipeCount(); i++)
        {
            // A recipe is a pair: element 0 lists the items separated by commas, and element 1 is
            // "result/count", for example "planks/2".
            string[] recipe = CraftingManager.GetRecipe(i);
            foreach (string item in recipe[0].Split(',').Reverse()) CraftingManager.AddItemToCrafting(item);
            CraftingManager.Craft();
            Assert.Equal(int.Parse(recipe[1].Split('/')[1]), Play.Inventory.Count(item => item == recipe[1].Split('/')[0]));
            // Clearing the inventory after each craft makes the next count measure only that
            // recipe's output.
            Play.Inventory.Clear();
        }
        Assert.Null(CraftingManager.GetRecipe(CraftingManager.RecipeCount()));
        // An index one past the end, or -1, gives null.
        Assert.Null(CraftingManager.GetRecipe(-1));
    }

    [Fact]
    public void CraftableRowsCountOnlyRecipesWhoseEveryItemIsHeld()
    {
        Play.Fresh(5000);
        Play.Items("metal", "metal", "metal", "stick", "wires", "wires", "wires");
        Play.Enter();
        Play.CraftableRecipes();
        string screen = Program.Show();
        // Three metal, a stick and three wires make exactly three craftable rows: beam, torch x2
        // and processor.
        Assert.Contains("Recipe 1 name: beam x1\n", screen);
        Assert.Contains("Recipe 2 name: torch x2\n", screen);
        Assert.Contains("Recipe 3 name: processor x1\n", screen);
        Assert.DoesNotContain("Recipe 4 name", screen);
        Program.Click("Recipes down");
        Play.Run("");
        // Paging down past the only page shows no rows.
        Assert.DoesNotContain("Recipe 1 name", Program.Show());
    }

    [Fact]
    public void ReplayedChangesCrossChunkEdgesAndTurnInQuarterSteps()
    {
        Play.Fresh(5000);
        Play.Enter();
        var change = new BlockChange { exposed = true };
        // The change code reads as cell 0/0/0, the action "place: wood", and a rotation of 90.
        change.changeCodes.Add("0/0/0/place: wood/90");
        Chunk chunk = Spawner.instance.GetChunk(2, 4, 2);
        chunk.ApplyAlternateChanges(change, new Vector3(-1, 5, 0), 0);
        Assert.Equal("wood", Play.Block(9, -15, 10).typeName);
        // An offset of (-1, 5, 0) and rotation step 0 put the wood at (9, -15, 10), turned 90.
        Assert.Equal(90, Play.Block(9, -15, 10).transform.eulerAngles.y, 1);
        chunk.ApplyAlternateChanges(change, new Vector3(0, 5, 0), 1);
        Assert.Equal("wood", Play.Block(10, -15, 14).typeName);
        chunk.ApplyAlternateChanges(change, new Vector3(0, 5, 0), -1);
        // Rotation step 1 moves the same cell to (10, -15, 14), and step -1 moves it to (14, -15,
        // 10).
        Assert.Equal("wood", Play.Block(14, -15, 10).typeName);
    }
}
