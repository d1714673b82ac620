using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes the way the program does, a line of input at a time.</summary>
static class Play
{
    static Play() => Scenes.Register();

    /// <summary>A new save folder; with a seed, Continue builds that world.</summary>
    public static void Fresh(int? seed = null)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        if (seed != null) Write("worldInfo.chicken", seed.ToString());
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    /// <summary>From the menu, through loading, until the world is built and the player stands.</summary>
    public static void Enter(string button = "Continue")
    {
        Host.LoadScene(0);
        Run("");
        Assert.True(Program.Click(button));
        for (int i = 0; i < 100 && !(Host.scene == 3 && Spawner.finishedLoading); i++) Run("");
        Run("*150");
    }

    /// <summary>Opens the inventory panel with the recipe list showing craftable recipes only.</summary>
    public static void CraftableRecipes()
    {
        Run("tab", "");
        if (!RecipeDisplayManager.craftableMode) Program.Click("Craftable only");
        Run("");
    }

    public static string File(string name) => Path.Combine(Application.persistentDataPath, name);
    public static string Read(string name) => System.IO.File.ReadAllText(File(name));

    public static void Write(string name, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(File(name)));
        System.IO.File.WriteAllText(File(name), text);
    }

    public static void Items(params string[] items) =>
        Write("inventoryData.inventoryData", JsonUtility.ToJson(new Inventory { items = new List<string>(items) }));

    public static void Enemy(int n, string type, Vector3 at, float health = 10) =>
        Write("enemies/enemy_" + n + ".enemyData", JsonUtility.ToJson(new EnemyData { type = type, position = at, health = health }));

    public static List<string> Inventory => PlayerInventory.instance.inventory.items;

    public static GameObject Find(string name)
    {
        foreach (GameObject g in Host.ActiveObjects())
            if (g.name == name) return g;
        return null;
    }

    public static List<T> All<T>()
    {
        var found = new List<T>();
        foreach (GameObject g in Host.ActiveObjects()) found.AddRange(g.GetComponents<T>());
        return found;
    }

    public static Block Block(int x, int y, int z) => Spawner.instance.GetBlock(x, y + Spawner.instance.chunksY * 5, z);

    /// <summary>Keeps the night's enemies away from a test about something else.</summary>
    public static void NoEnemies() => All<EnemySpawner>()[0].spawnRate = 1e6f;
}

/// <summary>Each test fails if a message of the game threw, as Unity would log it.</summary>
public abstract class GameTest : IDisposable
{
    readonly int errors = Host.errors;

    /// <summary>The crafting queue is static, as in Unity; a test starts with it empty.</summary>
    protected GameTest()
    {
        if (PlayerInventory.instance != null) PlayerInventory.ClearCrafting();
    }

    public void Dispose()
    {
        Host.quitRequested = false;
        Assert.Equal(errors, Host.errors);
    }
}
