/*
 * Runs scripted play sessions against the world built from seed 5000 and checks walking, mining,
 * placing, the hotbar, the inventory panel, the crafting queue, the recipe list and the extracter.
 * Each test gives itself a new save folder and writes inventory or enemy files before Play.Enter
 * loads them. It then feeds input lines through Play.Run and reads the results back from scene
 * objects, the screen text of Program.Show, or the save files. In worlds that are entered with
 * items, the second item starts as the held one, and the tests count on this when they place or
 * use items.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Moving, mining, placing, equipping, the inventory panel, crafting and interacting.</summary>
public class PlayerTests : GameTest
{
    /// <summary>
    /// PlayerInventory.indexOf counts from zero and the panel's buttons count from one, so an item
    /// at index 0 is sent with "Add 1"; the panel must already be open, or the click fails the
    /// test.
    /// </summary>
    static void Add(string item) => Assert.True(Program.Click("Add " + (PlayerInventory.indexOf(item) + 1)));

    [Fact]
    public void WalkingStopsAtAStepThatAJumpClimbsAndTheMouseTurns()
    {
        Play.Fresh(5000);
        Play.Enter();
        Transform player = Play.Find("Player").transform;
        // The seeded world stands the player at (10, -13.5, 10), and every move below is measured
        // from there.
        Assert.Equal(new Vector3(10, -13.5f, 10), player.position);
        Play.Run("a *10");
        // Ten frames of "a" move the player exactly one unit, from x 10 to x 9.
        Assert.Equal(9, player.position.x, 2);
        Play.Run("d *10", "s *10");
        // Walking back ten frames leaves z at 10, so a step behind the player stops plain walking.
        Assert.Equal(10, player.position.z, 2);
        Play.Run("s space", "s *60");
        // A jump followed by sixty frames of walking lands beyond the step, between z 4 and 9.4,
        // and one unit higher, at y -12.5.
        Assert.InRange(player.position.z, 4, 9.4f);
        Assert.Equal(-12.5f, player.position.y, 2);
        Play.Run("Mouse_X=10", "w *10");
        // Mouse_X=10 turns the player to 90 degrees, after which "w" walks along +x, from 10 to
        // 11.
        Assert.Equal(90, player.eulerAngles.y, 1);
        Assert.Equal(11, player.position.x, 2);
        Play.Run("Mouse_Y=-20", "");
        // The camera pitch ends at 90 after Mouse_Y=-20 and at 270 after Mouse_Y=30.
        Assert.Equal(90, Play.Find("Camera").transform.localEulerAngles.x, 1);
        Play.Run("Mouse_Y=30", "");
        Assert.Equal(270, Play.Find("Camera").transform.localEulerAngles.x, 1);
    }

    [Fact]
    public void MiningGivesTheTypeOrAlternateWaitsForTheWeaponAndHurtsEnemies()
    {
        Play.Fresh(5000);
        Play.Items("pickaxe", "stone", "sword");
        // The turret is placed three units in front of the spawn at z 13, so it is within reach of
        // the sword.
        Play.Enemy(0, "turret", new Vector3(10, -12.7f, 13));
        Play.Enter();
        Overlord.SetRawTime(300);
        // Setting the time to 300 and calling NoEnemies leave the saved turret as the only enemy
        // in the test.
        Play.NoEnemies();
        float health = JsonUtility.FromJson<EnemyData>(Play.Read("enemies/enemy_0.enemyData")).health;
        // Key 3 selects the sword, the third item, and one swing takes 5 health from the turret's
        // saved file and adds 5 to the score.
        Play.Run("3", "", "mouse0", "");
        Assert.Equal(health - 5, JsonUtility.FromJson<EnemyData>(Play.Read("enemies/enemy_0.enemyData")).health);
        Assert.Equal(5, ScoreManager.GetScore());
        // Key 2 picks the stone, which is placed at the player's feet; the pickaxe then mines it
        // back, and it comes back as pebble, not stone.
        Play.Run("2", "Mouse_Y=-4.6", "mouse1", "1", "*30", "mouse0 *20");
        Assert.Equal(new[] { "pickaxe", "sword", "pebble" }, Play.Inventory);
        Play.Run("mouse0 *10", "Mouse_Y=-10", "*30", "mouse0", "");
        // After the longer mining, the block under the player at (10, -15, 10) is gone, and sand
        // and dirt have joined the inventory.
        Assert.False(Play.Block(10, -15, 10).gameObject.activeSelf);
        Assert.Equal(new[] { "pickaxe", "sword", "pebble", "sand", "dirt" }, Play.Inventory);
        Assert.False(Spawner.instance.GetChunk(2, 5, 2).exposed);
        Play.Block(10, -20, 10).Mine();
        // Chunk (2, 5, 2) is not exposed until a block inside it at (10, -20, 10) is mined.
        Assert.True(Spawner.instance.GetChunk(2, 5, 2).exposed);
    }

    [Fact]
    public void PlacingTurnsTheBlockToThePlayerAndNeedsAClearCell()
    {
        Play.Fresh(5000);
        Play.Items("sand", "stone", "stone");
        Play.Enter();
        // The held item is the first stone, which is placed four cells ahead at (10, -16, 14) and
        // turned to 180 to face the player.
        Play.Run("Mouse_Y=-4.6", "mouse1", "");
        Assert.Equal("stone", Play.Block(10, -16, 14).typeName);
        Assert.Equal(180, Play.Block(10, -16, 14).transform.eulerAngles.y, 1);
        Play.Run("Mouse_X=10", "mouse1", "");
        Assert.Equal("stone", Play.Block(12, -14, 10).typeName);
        // After a quarter turn the player faces +x, so the second stone lands at (12, -14, 10) and
        // is turned to 270.
        Assert.Equal(270, Play.Block(12, -14, 10).transform.eulerAngles.y, 1);
        Assert.Equal(new[] { "sand" }, Play.Inventory);
        Play.Run("Mouse_Y=-10", "mouse1", "");
        Assert.False(Play.Block(10, -14, 10).gameObject.activeSelf);
        // Looking straight down at the player's own cell places nothing, and the sand stays in the
        // inventory.
        Assert.Equal(new[] { "sand" }, Play.Inventory);
    }

    [Fact]
    public void TheWheelAndNumberKeysChooseTheHeldItemThatTheHotbarShows()
    {
        Play.Fresh(5000);
        Play.Enter();
        // With an empty inventory, no "Held item" object exists.
        Assert.Null(Play.Find("Held item"));
        Play.Items("dirt", "sand", "stone");
        Play.Enter();
        string screen = Program.Show();
        // The hotbar is centred on the held item, sand at index 1, so dirt shows at -1 and stone
        // at +1, with nothing at -2.
        Assert.Contains("Hotbar -1: [dirt]\nHotbar 0: [sand]\nHotbar +1: [stone]\n", screen);
        Assert.DoesNotContain("Hotbar -2", screen);
        Play.Run("Mouse_ScrollWheel=1");
        Assert.Contains("Hotbar 0: [dirt]\nHotbar +1: [sand]\nHotbar +2: [stone]\n", Program.Show());
        Play.Run("Mouse_ScrollWheel=-1");
        // The wheel step of 1 moves the selection from sand to dirt, and the following step of -1
        // ends on stone.
        Assert.Contains("Hotbar 0: [stone]\n", Program.Show());
        Play.Run("2");
        Assert.Contains("Hotbar 0: [sand]\n", Program.Show());
        GameObject viewer = Play.Find("Held item");
        Renderer held = Assert.Single(viewer.GetComponentsInChildren<Renderer>());
        // The held item has exactly one renderer, and it is on the Hand layer.
        Assert.Equal(LayerMask.NameToLayer("Hand"), held.gameObject.layer);
        Play.Run("mouse0");
        // A left click sets the viewer's "attack" animator trigger.
        Assert.Equal("attack", viewer.GetComponent<Animator>().triggers.Last());
    }

    [Fact]
    public void ThePanelPausesPagesSwapsAndSendsItemsToCrafting()
    {
        Play.Fresh(5000);
        Play.Items("wood", "wood", "dirt", "sand", "stone", "metal", "wires", "fan", "planks", "stick", "pebble", "clay", "snow", "leaves");
        Play.Enter();
        Play.Run("tab", "");
        Assert.True(Overlord.paused);
        // Opening the panel pauses the game and sets timeScale to 0.
        Assert.Equal(0, Time.timeScale);
        // The two woods share slot 1 as a stack of two, so the fourteen items fill thirteen slots.
        Assert.Contains("Slot 1 name: wood\nSlot 1 quantity: x2\nSlot 1 image: [wood]\n", Program.Show());
        Play.Run("d", "");
        // One page on, slot 1 shows leaves, the thirteenth kind, so a page holds twelve slots.
        Assert.Contains("Slot 1 name: leaves\n", Program.Show());
        Play.Run("a", "", "a", "");
        Program.Click("Slot 1");
        Play.Run("");
        Assert.Contains("Cursor: [wood]", Program.Show());
        Program.Click("Slot 3");
        // Taking the wood stack to the cursor and clicking slot 3 swaps the two stacks, so sand
        // now comes first and the woods come after dirt.
        Assert.Equal(new[] { "sand", "dirt", "wood", "wood" }, Play.Inventory.Take(4));
        Program.Click("Slot 2");
        Play.Run("mouse1", "");
        Add("clay");
        Play.Run("");
        // Slot 2 and a right click queue dirt, and Add queues clay, which is also taken out of the
        // saved inventory.
        Assert.Contains("Crafting items: dirt | clay | \n", Program.Show());
        Assert.DoesNotContain("clay", Play.Read("inventoryData.inventoryData"));
        Play.Run("tab", "");
        Assert.False(Overlord.paused);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(14, Play.Inventory.Count);
        // Closing the panel unpauses the game, and the queued dirt and clay return, restoring all
        // 14 items in memory and in the save file.
        Assert.Contains("clay", Play.Read("inventoryData.inventoryData"));
    }

    [Fact]
    public void CraftingUsesTheQueueRepeatsTakesBackAndRefusesASixthItem()
    {
        Play.Fresh(5000);
        Play.Items("wood", "wood", "stone", "stone", "pebble", "pebble", "pebble", "pebble", "pebble", "pebble");
        Play.Enter();
        Play.Run("tab", "");
        Add("stone");
        Play.Run("", "e", "");
        // A single stone matches no recipe, so crafting leaves it queued and shows "Invalid".
        Assert.Contains("Crafting items: stone | \nCrafted item: Invalid\n", Program.Show());
        Add("stone");
        Play.Run("", "e", "");
        Assert.Equal(2, Play.Inventory.Count(i => i == "stone slab"));
        // With two stones queued, "e" makes two stone slabs and empties the queue.
        Assert.Contains("Crafting items: \n", Program.Show());
        Add("wood");
        Play.Run("");
        Assert.Contains("Crafted item: planks x2\n", Program.Show());
        Play.Run("left_shift e", "");
        Assert.DoesNotContain("wood", Play.Inventory);
        // Shift with "e" makes one batch of two planks and queues the remaining wood again, so the
        // inventory holds none.
        Assert.Equal(2, Play.Inventory.Count(i => i == "planks"));
        Play.Run("q", "");
        // "q" takes the queued wood back into the inventory.
        Assert.Contains("wood", Play.Inventory);
        for (int i = 0; i < 6; i++) Add("pebble");
        Play.Run("");
        Assert.Contains("Crafting items: pebble | pebble | pebble | pebble | pebble | \nCrafted item: stone x1\n", Program.Show());
        // The queue holds five items, so the sixth pebble is refused and stays in the inventory,
        // and five pebbles give stone x1.
        Assert.Single(Play.Inventory, "pebble");
    }

    [Fact]
    public void TheRecipeListPagesFiltersAndCraftsWhatTheInventoryHolds()
    {
        Play.Fresh(5000);
        Play.Items("wood", "pebble", "pebble", "pebble", "pebble");
        Play.Enter();
        Play.CraftableRecipes();
        string screen = Program.Show();
        Assert.Contains("Recipe mode: Craftable only\nRecipe 1 name: planks x2\nRecipe 1 cost: wood | \n", screen);
        // Four pebbles are not enough for the five-pebble stone recipe, so planks is the only
        // craftable row.
        Assert.DoesNotContain("Recipe 2 name", screen);
        Program.Click("Craft 1");
        Play.Run("");
        Assert.Equal(new[] { "pebble", "pebble", "pebble", "pebble", "planks", "planks" }, Play.Inventory);
        // Crafting turns the wood into two planks, and stick x3, which needs planks, becomes the
        // first row.
        Assert.Contains("Recipe 1 name: stick x3\n", Program.Show());
        Program.Click("Craftable only");
        Play.Run("");
        Assert.Contains("Recipe mode: All Recipes\nRecipe 1 name: planks x2\n", Program.Show());
        Assert.Equal(Color.red, Play.Find("Craft 2 label").GetComponent<TMPro.TMP_Text>().color);
        Assert.Equal(Color.white, Play.Find("Craft 3 label").GetComponent<TMPro.TMP_Text>().color);
        // In All Recipes mode the Craft labels are red or white.
        Assert.Equal(Color.red, Play.Find("Craft 4 label").GetComponent<TMPro.TMP_Text>().color);
        Program.Click("Craft 4");
        // Clicking the red Craft 4 row leaves all four pebbles.
        Assert.Equal(4, Play.Inventory.Count(i => i == "pebble"));
        Play.Run("s", "");
        Assert.Contains("Recipe 1 name: ramp x1\n", Program.Show());
        Program.Click("Recipes up");
        Play.Run("");
        Assert.Contains("Recipe 1 name: planks x2\n", Program.Show());
        Program.Click("Recipes");
        // "Recipes" closes the list, so the "Recipe list" object is no longer active.
        Assert.Null(Play.Find("Recipe list"));
        Program.Click("Craftable only");
    }

    [Fact]
    public void InteractingGivesTheExtracterTheHeldItem()
    {
        Play.Fresh(5000);
        Play.Items("stone", "extracter", "sand", "sand");
        Play.Enter();
        // The first "e" runs before the extracter exists, and the right click places the held
        // extracter four cells ahead.
        Play.Run("Mouse_Y=-4.6", "e", "mouse1", "");
        Extracter extracter = Play.Block(10, -16, 14).GetComponentInChildren<Extracter>();
        Assert.Equal("empty", extracter.itemGenerating);
        Play.Run("e", "");
        // Once the extracter is placed, sand is held, and interacting with it sets what it
        // generates.
        Assert.Equal("sand", extracter.itemGenerating);
        Play.Run("1", "e", "");
        Assert.Equal("stone", extracter.itemGenerating);
        // Stone gives a spawn time of 20.
        Assert.Equal(20, extracter.spawnTime);
    }
}
