/*
 * Checks that added copies of an item sit together, that item indices count runs of equal items
 * rather than slots, and that swapping two indices moves whole runs.
 */
using Xunit;

public class InventoryTests
{
    static Inventory With(params string[] items)
    {
        var inventory = new Inventory();
        foreach (string item in items) inventory.AddItem(item);
        return inventory;
    }

    [Fact]
    public void CopiesStayTogetherAndIndicesCountRuns()
    {
        Inventory inventory = With("dirt", "stone", "dirt", "wood");
        Assert.Equal(new[] { "dirt", "dirt", "stone", "wood" }, inventory.items);
        Assert.Equal(3, inventory.ItemCount());
        Assert.Equal("stone", inventory.GetItem(1));
        // Index 1 is the stone run, which starts at slot 2 behind both dirts; an index past the
        // last run, or on an empty inventory, gives -1.
        Assert.Equal(2, inventory.GetRawIndex(1));
        Assert.Null(inventory.GetItem(3));
        Assert.Equal(-1, new Inventory().GetRawIndex(0));
        Assert.Equal(-1, With("dirt").GetRawIndex(1));
    }

    [Fact]
    public void SwitchItemsSwapsWholeRuns()
    {
        Inventory inventory = With("dirt", "dirt", "stone", "wood", "wood", "sand");
        // Run 3 (sand) and run 0 (both dirts) trade places, while the runs between them keep their
        // order.
        inventory.SwitchItems(3, 0);
        Assert.Equal(new[] { "sand", "stone", "wood", "wood", "dirt", "dirt" }, inventory.items);
        inventory.SwitchItems(1, 2);
        Assert.Equal(new[] { "sand", "wood", "wood", "stone", "dirt", "dirt" }, inventory.items);
        inventory.SwitchItems(3, 3);
        Assert.Equal(new[] { "sand", "wood", "wood", "stone", "dirt", "dirt" }, inventory.items);
    }
}
