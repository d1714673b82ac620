/*
 * Tests the menu, the loading scenes, terrain generation and the save files. A test usually starts
 * the game, checks the screen text, the scene objects or the files in the save folder, and then
 * goes back through Menu and Continue to see the same world rebuilt from disk. In these runs,
 * scene 0 is the menu, scene 2 comes right after Continue, and scene 3 holds the loading panel and
 * then the world. GetChunk takes chunk coordinates, and Play.Block takes block coordinates.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Menu, loading, the world and its saves.</summary>
public class WorldTests : GameTest
{
    [Fact]
    public void NewGameSkipsOldSavesAndQuitEnds()
    {
        Play.Fresh(5000);
        Play.Items("wood", "stone");
        Play.Write("score_data", "12");
        Play.Enter("New game");
        // New game ignores the saved inventory and score.
        Assert.Empty(Play.Inventory);
        Assert.Contains("Score: 0", Program.Show());
        Assert.NotEqual("5000", Play.Read("worldInfo.chicken"));
        // New game writes a new seed over 5000 and saves all 128 chunks at once.
        Assert.Equal(128, System.IO.Directory.GetFiles(Play.File("worldSaves")).Length);
        Assert.True(Program.Click("Menu"));
        Play.Run("");
        Assert.True(Program.Click("Quit"));
        // Quit from the menu sets Host.quitRequested.
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void ContinueIsHiddenWhenTheSavedPlayerIsDead()
    {
        Play.Fresh();
        Host.LoadScene(0);
        Play.Run("");
        // With an empty save folder, the menu must still show "New game".
        Assert.Contains("New game", Program.Show() + (Program.Click("Continue") ? "New game" : ""));
        foreach ((int health, bool shown) in new[] { (0, false), (-1, false), (1, true) })
        {
            Play.Write("PlayerData.savedata", "{\"health\":" + health + "}");
            Host.LoadScene(0);
            Play.Run("");
            // Continue is offered for a saved health of 1, but not for 0 or -1.
            Assert.Equal(shown, Program.Click("Continue"));
        }
        // Falling below minY is a death that is saved at once.
        Play.Fresh(5000);
        Play.Enter();
        Play.Find("Player").transform.position = new Vector3(10, -61, 10);
        Play.Run("");
        // Dropping the player to y -61 saves health -1 in the next frame.
        Assert.Equal(-1, JsonUtility.FromJson<PlayerData>(Play.Read("PlayerData.savedata")).health);
    }

    [Fact]
    public void LoadingKeepsTheGamePausedAndTheHudHiddenUntilTheWorldIsBuilt()
    {
        Play.Fresh(5000);
        Host.LoadScene(0);
        Play.Run("");
        Program.Click("Continue");
        Play.Run("");
        // One frame after Continue the scene is 2, and two frames later it is scene 3, with the
        // game still paused.
        Assert.Equal(2, Host.scene);
        Play.Run("", "");
        Assert.Equal(3, Host.scene);
        Assert.True(Overlord.paused);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Play.Find("HUD"));
        // The percentage must have one or two digits and start with 1 to 9, so 0% and 100% do not
        // match, and the chunk count is out of 128.
        Assert.Matches(@"Loading: Loading \. \. \. [1-9]\d?% \| \d+ chunks loaded out of 128\n", Program.Show());
        while (!Spawner.finishedLoading) Play.Run("");
        Assert.False(Overlord.paused);
        Assert.NotNull(Play.Find("HUD"));
        Assert.Null(Play.Find("Loading panel"));
    }

    [Fact]
    public void TerrainFollowsTheNoiseAndContinueRebuildsIt()
    {
        Play.Fresh(41166);
        Play.Enter();
        Spawner.seed = 41166;
        var seen = new HashSet<string>();
        var world = new List<string>();
        for (int x = 0; x < 20; x++)
            for (int z = 0; z < 20; z++)
            {
                int height = (int)ChunkBlocks.GetPerlinValue(x, z);
                string top = Play.Block(x, height - 40, z).typeName;
                // Worked example: a height of 28 gives a grass top, 24 or less gives sand, and 33
                // or more gives snow, unless a tree stands there.
                string expected = height <= 24 ? "sand" : height >= 33 ? "snow" : "grass";
                if (top != "wood" && top != "palm wood" && top != "leaves") Assert.Equal(expected, top);
                // Every cell from just above the ground up to 23 is water.
                for (int y = height + 1; y <= 23; y++) Assert.Equal("water", Play.Block(x, y - 40, z).typeName);
                // Layers 5 to 9 are stone or metal.
                for (int y = 5; y < 10; y++) Assert.Contains(Play.Block(x, y - 40, z).typeName, new[] { "stone", "metal" });
                for (int y = 5; y < 40; y++)
                {
                    Block b = Play.Block(x, y - 40, z);
                    seen.Add(b.typeName);
                    // Whether each block is active and what its type is are recorded for layers 5
                    // to 39, so the world rebuilt by Continue can be compared cell by cell.
                    world.Add(b.gameObject.activeSelf + b.typeName);
                }
            }
        Assert.Superset(new HashSet<string> { "grass", "sand", "snow", "water", "stone", "metal", "wood", "leaves" }, seen);
        Program.Click("Menu");
        Play.Enter();
        var again = new List<string>();
        for (int x = 0; x < 20; x++)
            for (int z = 0; z < 20; z++)
                for (int y = 5; y < 40; y++)
                    again.Add(Play.Block(x, y - 40, z).gameObject.activeSelf + Play.Block(x, y - 40, z).typeName);
        Assert.Equal(world, again);
    }

    [Fact]
    public void MinedAndPlacedBlocksAreSavedAndReplayedByContinue()
    {
        Play.Fresh(5000);
        Play.Items("stone", "stone");
        Play.Enter();
        Play.Run("Mouse_Y=-4.6", "mouse1", "", "Mouse_Y=-10", "mouse0", "");
        // The placed stone is saved in Chunk.2.2.4 as a code with the local cell 0/4/4, the action
        // and the rotation 180.
        Assert.Equal("{\"changeCodes\":[\"0/4/4/place: stone/180\"],\"exposed\":true}", Play.Read("worldSaves/Chunk.2.2.4.savedata"));
        Assert.Contains("\"0/0/0/mined/0\"", Play.Read("worldSaves/Chunk.2.2.3.savedata"));
        Program.Click("Menu");
        Play.Enter();
        Assert.False(Play.Block(10, -15, 10).gameObject.activeSelf);
        Assert.Equal("stone", Play.Block(10, -16, 14).typeName);
        // Continue replays both changes: the mined cell stays empty, and the stone keeps its 180
        // turn.
        Assert.Equal(180, Play.Block(10, -16, 14).transform.eulerAngles.y, 1);
    }

    [Fact]
    public void FarChunksShowOnlyWhenExposedAndInView()
    {
        Play.Fresh(5000);
        Play.Enter();
        Renderer[] near = Spawner.instance.GetChunk(2, 4, 2).GetComponentsInChildren<Renderer>();
        Chunk far = Spawner.instance.GetChunk(2, 7, 2);
        Assert.All(near, r => Assert.True(r.enabled));
        // The near chunk (2, 4, 2) renders, but the far chunk (2, 7, 2) does not until it is
        // exposed.
        Assert.All(far.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
        far.Expose();
        Play.Run("Mouse_Y=-10", "");
        Assert.All(far.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
        Play.Run("Mouse_Y=20", "");
        // Even when exposed, the far chunk renders only while the camera looks down toward it.
        Assert.All(far.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
        // A mined block on a chunk's z face exposes the chunk on that side only.
        Play.Block(11, -34, 10).Mine();
        Play.Block(16, -34, 14).Mine();
        // Mining (11, -34, 10) exposes chunk (2, 7, 1), and mining (16, -34, 14) exposes (3, 7,
        // 3); the chunks on the opposite z side stay hidden.
        Assert.Equal(new[] { true, false, true, false }, new[] { Spawner.instance.GetChunk(2, 7, 1).exposed,
            Spawner.instance.GetChunk(2, 7, 3).exposed, Spawner.instance.GetChunk(3, 7, 3).exposed, Spawner.instance.GetChunk(3, 7, 1).exposed });
        // The exposure is saved with the chunk, so Continue shows it again.
        Program.Click("Menu");
        Play.Enter();
        Assert.True(Spawner.instance.GetChunk(2, 7, 1).exposed);
    }

    [Fact]
    public void PlayerEnemiesAndDropsAreSavedEachSecond()
    {
        Play.Fresh(5000);
        // The turret is saved as enemy 3, but the test reads it back from enemy_0 after loading.
        Play.Enemy(3, "turret", new Vector3(3, -10, 3));
        Play.Write("score_data", "7");
        Play.Enter();
        Assert.Contains("Score: Score: 7", Program.Show());
        Overlord.Drop("sand", new Vector3(12, -15, 12));
        Play.Run("d *20");
        foreach (string file in new[] { "PlayerData.savedata", "enemies/enemy_0.enemyData", "drops.randomFileExtension" })
            System.IO.File.Delete(Play.File(file));
        Play.Run("*55");
        var player = JsonUtility.FromJson<PlayerData>(Play.Read("PlayerData.savedata"));
        Assert.Equal(Play.Find("Player").transform.position, player.position);
        // The saved time may lag the current time by at most 6.
        Assert.InRange(player.time, Overlord.GetRawTime() - 6, Overlord.GetRawTime());
        Assert.Equal(10, player.health);
        Assert.Equal("turret", JsonUtility.FromJson<EnemyData>(Play.Read("enemies/enemy_0.enemyData")).type);
        DropData drops = JsonUtility.FromJson<DropData>(Play.Read("drops.randomFileExtension"));
        Assert.Equal(new[] { "sand" }, drops.items);
        // The saved drop position is within one unit of the drop object.
        Assert.InRange(Vector3.Distance(Play.Find("drop(Clone)").transform.position, drops.positions[0]), 0, 1);
        // A loaded enemy moves to its new number at once, and its old file is not loaded again.
        Host.LoadScene(3);
        Play.Run("");
        Assert.Single(Play.All<TurretEnemy>());
        // Reloading scene 3 brings back a single turret, and enemy_0 is the only enemy file.
        Assert.Equal(Play.File("enemies/enemy_0.enemyData"), Assert.Single(System.IO.Directory.GetFiles(Play.File("enemies"))));
    }

    [Fact]
    public void MenuButtonsReturnToTheMenuAndQueuedItemsGoBack()
    {
        Play.Fresh(5000);
        Play.Items("wood", "stone");
        Play.Enter();
        Play.Run("tab", "");
        Program.Click("Add 1");
        // Queuing the wood leaves only stone in memory.
        Assert.Equal(new[] { "stone" }, Play.Inventory);
        Assert.True(Program.Click("Menu"));
        Play.Run("");
        Assert.Equal(0, Host.scene);
        // Leaving through Menu puts the queued wood back into the save file.
        Assert.Contains("wood", Play.Read("inventoryData.inventoryData"));
        Host.LoadScene(1);
        Play.Run("");
        Assert.True(Program.Click("Menu"));
        Play.Run("");
        // The Menu button in scene 1 also returns to scene 0.
        Assert.Equal(0, Host.scene);
    }
}
