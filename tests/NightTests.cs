/*
 * Each test builds a world with Play.Fresh, may place enemies, items or save files, enters play
 * with Play.Enter and then drives the game with Play.Run scripts. Checks read live objects through
 * Play.All and Play.Find, saved state through Play.Read and JsonUtility, and on-screen text
 * through Program.Show. Night is forced by setting the raw time to 300, and every test that does
 * so, except the spawning one, follows it with Play.NoEnemies.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Day and night, enemies, health, drops, score, machines, meteors and water.</summary>
public class NightTests : GameTest
{
    /// <summary>
    /// Looks the enemy up among live Enemy components by object name, giving null once it is
    /// destroyed or if it never spawned.
    /// </summary>
    static GameObject Enemy(string name) => Play.All<Enemy>().Select(e => e.gameObject).FirstOrDefault(g => g.name == name);
    /// <summary>
    /// Reads the health stored in slot n's enemy file, so it checks what was written to disk rather
    /// than the live enemy.
    /// </summary>
    static float Health(int n) => JsonUtility.FromJson<EnemyData>(Play.Read("enemies/enemy_" + n + ".enemyData")).health;

    [Fact]
    public void TheSunTurnsAtTheDaysAndTheNightsSpeedsAndTheLightFollows()
    {
        Play.Fresh(5000);
        Play.Enter();
        Light sun = Play.All<Light>()[0];
        Play.All<Overlord>()[0].secondsPerNight = 30;
        float start = Overlord.GetRawTime();
        Play.Run("*50");
        // The same run adds 6 by day here and 12 from 300 at night below, so with secondsPerNight
        // at 30 the raw time passes twice as fast at night.
        Assert.Equal(start + 6, Overlord.GetRawTime(), 1);
        Assert.False(Overlord.IsNight());
        Assert.Equal(2, sun.intensity, 1);
        Overlord.SetRawTime(300);
        Play.NoEnemies();
        Play.Run("*50");
        Assert.Equal(312, Overlord.GetRawTime(), 1);
        Assert.True(Overlord.IsNight());
        Assert.Equal(1, sun.intensity, 1);
        Overlord.SetRawTime(354);
        Play.Run("*50");
        Assert.False(Overlord.IsNight());
        // Intensity is 2 by day and 1 at night; the half-length run after dawn adds only 0.5, so
        // the light climbs gradually instead of jumping back to 2.
        float dawn = sun.intensity;
        Play.Run("*25");
        Assert.Equal(dawn + 0.5f, sun.intensity, 1);
    }

    [Fact]
    public void AtNightAnEnemySpawnsOnClearGroundEverySpawnRateSeconds()
    {
        Play.Fresh(5000);
        Play.Enter();
        Overlord.SetRawTime(300);
        // The first long run must end with no enemy, and the loop then steps one run at a time
        // until one appears, so the spawn falls inside that window; Assert.Single shows that only
        // one came.
        Play.Run("*200");
        Assert.Empty(Play.All<Enemy>());
        for (int i = 0; i < 60 && Play.All<Enemy>().Count == 0; i++) Play.Run("");
        GameObject spawned = Assert.Single(Play.All<Enemy>()).gameObject;
        Assert.Contains(spawned.name, new[] { "chaser", "hoverer", "turret", "bomber" });
        Vector3 at = spawned.transform.position;
        // The allowed height is a one-unit band 38 to 39 below the truncated terrain value at the
        // enemy's own x and z.
        Assert.InRange(at.y, (int)ChunkBlocks.GetPerlinValue(at.x, at.z) - 39, (int)ChunkBlocks.GetPerlinValue(at.x, at.z) - 38);
    }

    [Fact]
    public void TheChaserHitsBacksOffHaltsAndComesBack()
    {
        Play.Fresh(5000);
        Play.Enemy(0, "chaser", new Vector3(15, -12, 10));
        Play.Enter();
        Overlord.SetRawTime(300);
        Play.NoEnemies();
        Play.Block(13, -14, 10).Place("stone");
        Player player = HealthText.player;
        int health = player.GetHealth();
        var distances = new System.Collections.Generic.List<float>();
        // Sixty samples of the distance between chaser and player, one after each '*5' run, give
        // the consecutive pairs checked below.
        for (int i = 0; i < 60; i++)
        {
            Play.Run("*5");
            distances.Add(Vector3.Distance(Enemy("chaser").transform.position, player.transform.position));
        }
        Assert.InRange(player.GetHealth(), 1, health - 2);
        // Some step grows the distance by more than 0.05 and some step shrinks it, so the chaser
        // both backs off and closes in.
        Assert.Contains(distances.Zip(distances.Skip(1)), d => d.Second > d.First + 0.05f);
        Assert.Contains(distances.Zip(distances.Skip(1)), d => d.Second < d.First - 0.05f);
        // Backing into the stone it jumps; with the player out of sight it falls back down.
        for (int i = 0; i < 300 && Play.Find("flames") == null; i++) Play.Run("");
        player.transform.position = new Vector3(10, -25, 10);
        Play.Run("*100");
        Assert.InRange(Enemy("chaser").transform.position.y, -14, -13);
        Assert.Null(Play.Find("flames"));
    }

    [Fact]
    public void TheHovererFloatsAndFollowsAndTheTurretsBulletsHurtAndStopAtBlocks()
    {
        Play.Fresh(5000);
        Play.Enemy(0, "hoverer", new Vector3(19, -10, 19));
        Play.Enemy(1, "turret", new Vector3(10, -8, 12));
        Play.Enter();
        Overlord.SetRawTime(300);
        Play.NoEnemies();
        Vector3 hoverer = Enemy("hoverer").transform.position;
        Assert.InRange(hoverer.y + 14.5f, 1, 3.5f);
        // From 13 units away it closes in at its speed of 5 units a second.
        Assert.InRange(Vector3.Distance(hoverer, HealthText.player.transform.position), 0, 5);
        // With the hoverer gone only the turret can hurt the player, so the fall from 10 to 9
        // comes from a single hit.
        Object.Destroy(Enemy("hoverer"));
        for (int i = 0; i < 300 && HealthText.player.GetHealth() == 10; i++) Play.Run("");
        Assert.Equal(9, HealthText.player.GetHealth());
        for (int i = 0; i < 300 && Play.Find("bullet(Clone)") == null; i++) Play.Run("");
        // Once a bullet exists, these runs end with it gone and health still at 9, so that bullet
        // vanished without reaching the player.
        Play.Run("a *10", "*30");
        Assert.Null(Play.Find("bullet(Clone)"));
        Assert.Equal(9, HealthText.player.GetHealth());
    }

    [Fact]
    public void ByDayEnemiesBurnAndAtNightAKilledOneDropsItsItemsAndTheDeadStayDead()
    {
        Play.Fresh(5000);
        Play.Items("sword");
        Play.Enemy(0, "turret", new Vector3(10, -12.7f, 13));
        Play.Enemy(1, "chaser", new Vector3(3, -10, 3), 0);
        Play.Enter();
        // The chaser saved with the final 0 does not appear after entering.
        Assert.Null(Enemy("chaser"));
        Assert.Equal(9, Health(0));
        Play.Run("*100");
        // The turret's saved health falls from 9 to 8 over a daytime run in which the player never
        // attacks.
        Assert.Equal(8, Health(0));
        Overlord.SetRawTime(300);
        Play.NoEnemies();
        Play.Run("mouse0", "");
        Color flash = Enemy("turret").GetComponentInChildren<Renderer>().material.color;
        Assert.True(flash.r > 0.9f && flash.g < 0.1f);
        Assert.Equal(5, ScoreManager.GetScore());
        Play.Run("mouse0 *40", "");
        Assert.Null(Enemy("turret"));
        Assert.NotNull(Play.Find("drop(Clone)"));
        Assert.Equal(new[] { "metal" }, JsonUtility.FromJson<DropData>(Play.Read("drops.randomFileExtension")).items);
    }

    [Fact]
    public void TheBomberExplodesAndZeroHealthShowsGameOverAndHidesContinue()
    {
        Play.Fresh(5000);
        Play.Enemy(0, "bomber", new Vector3(13, -12, 10));
        Play.Enter();
        Assert.Equal(1, Host.scene);
        Assert.Contains("Score: Score:  | 0", Program.Show());
        // Both the player's and the bomber's saved health are at or below zero, so the one blast
        // ended both.
        Assert.True(JsonUtility.FromJson<PlayerData>(Play.Read("PlayerData.savedata")).health <= 0);
        Assert.True(Health(0) <= 0);
        Host.LoadScene(0);
        Play.Run("");
        // Back on scene 0, Continue cannot be clicked while the save holds a dead player.
        Assert.False(Program.Click("Continue"));
    }

    [Fact]
    public void HitsLowerTheHealthTextAndFlashAndATorchHealsUpToTheStart()
    {
        Play.Fresh(5000);
        Play.Items("torch");
        Play.Enemy(0, "turret", new Vector3(10, -8, 12));
        Play.Enter();
        int health = HealthText.player.GetHealth();
        while (HealthText.player.GetHealth() == health) Play.Run("");
        Assert.Contains("Health: Health: " + (health - 1), Program.Show());
        Assert.Equal(0.2f - 0.02f, Play.Find("Hit effect").GetComponent<UnityEngine.UI.Image>().color.a, 3);
        Object.Destroy(Enemy("turret"));
        Play.Run("Mouse_Y=-6.8", "mouse1", "*500");
        Assert.Equal("torch", Play.Block(10, -14, 11).typeName);
        // After the torch is placed, the long run brings health back to exactly 10, the starting
        // value, and no higher.
        Assert.Equal(10, HealthText.player.GetHealth());
    }

    [Fact]
    public void DropsFallArePickedUpOnTouchAndOnlyTheRestComeBack()
    {
        Play.Fresh(5000);
        Play.Write("drops.randomFileExtension", "{\"items\":[\"sand\",\"stone\"],\"positions\":[{\"x\":10,\"y\":-10,\"z\":12},{\"x\":14,\"y\":-10,\"z\":10}],\"nextID\":2}");
        Play.Enter();
        GameObject sand = Play.Find("drop(Clone)");
        // The first drop found has fallen from its saved height of -10 to rest at -15.25 before
        // the first check.
        Assert.Equal(-15.25f, sand.transform.position.y, 2);
        Assert.Single(sand.GetComponentsInChildren<Renderer>());
        Play.Run("w *20", "*50");
        Assert.Equal(new[] { "sand" }, Play.Inventory);
        // The picked-up sand keeps its slot as 'deleted' instead of being removed, so the stone
        // stays at index 1.
        Assert.Equal(new[] { "deleted", "stone" }, JsonUtility.FromJson<DropData>(Play.Read("drops.randomFileExtension")).items);
        float resting = Assert.Single(Play.All<DroppedItem>()).transform.position.y;
        Program.Click("Menu");
        Play.Enter();
        DroppedItem stone = Assert.Single(Play.All<DroppedItem>());
        Assert.Equal("stone", stone.item);
        // A restored drop stays where it rested, above the block under it.
        Assert.Equal(resting, stone.transform.position.y, 2);
    }

    [Fact]
    public void TheScorePumpAndTheExtracterScoreAndTheExtracterIsSaved()
    {
        Play.Fresh(5000);
        Play.Items("stone", "extracter", "score pump");
        Play.Enter();
        Play.Run("Mouse_Y=-4.6", "mouse1", "", "1", "e", "", "Mouse_X=10", "2", "mouse1", "");
        Extracter extracter = Play.All<Extracter>()[0];
        Assert.Equal("stone", extracter.itemGenerating);
        Assert.NotNull(Play.Find("mesh(Clone)") );
        Play.Run("*500");
        // The score is 4 after the first 500-step run and 11 after 510 more, with the indicator's
        // y scale near 0.5 in between.
        Assert.Equal(4, ScoreManager.GetScore());
        Assert.InRange(Play.Find("indicator").transform.localScale.y, 0.4f, 0.6f);
        Play.Run("*510");
        Assert.Equal(11, ScoreManager.GetScore());
        Assert.Contains("Score: Score: 11", Program.Show());
        Assert.Equal("stone", Play.All<DroppedItem>()[0].item);
        // Two extracters whose coordinates run into the same digits keep their own saves.
        Play.Block(1, -3, 12).Place("extracter");
        Play.Block(1, -31, 2).Place("extracter");
        Play.Run("");
        Play.Block(1, -3, 12).GetComponentInChildren<Extracter>().SetItem();
        string held = Miner.GetEquippedItemName();
        Vector3 first = extracter.transform.position;
        Play.Run("");
        Program.Click("Menu");
        Play.Enter();
        Assert.Equal("stone", Play.All<Extracter>().Single(e => e.transform.position == first).itemGenerating);
        Assert.Equal(held, Play.Block(1, -3, 12).GetComponentInChildren<Extracter>().itemGenerating);
        // The untouched second extracter must come back empty rather than take the first one's
        // item.
        Assert.Equal("empty", Play.Block(1, -31, 2).GetComponentInChildren<Extracter>().itemGenerating);
    }

    [Fact]
    public void AMeteorBlastSpreadsALayerATenthOfASecondSparesDurableBlocksAndScores()
    {
        Play.Fresh(5000);
        Play.Enter();
        Overlord.SetRawTime(300);
        Play.NoEnemies();
        while (Play.Find("meteor(Clone)") == null) Play.Run("");
        while (Play.Find("meteor(Clone)") != null) Play.Run("");
        Assert.Equal(5, ScoreManager.GetScore());
        Block target = Play.Block(5, -20, 5);
        target.GetAdjacent(new Vector3(1, 0, 0)).Place("metal");
        TerroristManager.Bomb(target, 2);
        // The target is gone within the '*7' run while its left neighbour lasts until the '*6' run
        // after it, so the blast spreads outward a layer at a time.
        Play.Run("*7");
        Assert.False(target.gameObject.activeSelf);
        Assert.True(target.GetAdjacent(new Vector3(-1, 0, 0)).gameObject.activeSelf);
        Play.Run("*6");
        Assert.False(target.GetAdjacent(new Vector3(-1, 0, 0)).gameObject.activeSelf);
        Assert.Equal("metal", target.GetAdjacent(new Vector3(1, 0, 0)).typeName);
        Assert.True(target.GetAdjacent(new Vector3(1, 0, 0)).gameObject.activeSelf);
        // The blast writes 'mined' into a chunk save on disk, not only into the live blocks.
        Assert.Contains("mined", Play.Read("worldSaves/Chunk.1.1.4.savedata"));
        Block metal = target.GetAdjacent(new Vector3(1, 0, 0));
        TerroristManager.Bomb(metal, 3);
        Play.Run("*20");
        Assert.True(metal.gameObject.activeSelf);
    }

    [Fact]
    public void MinedCellsFillWithWaterSidewaysDownwardAndWhereFlowsMeet()
    {
        Play.Fresh(5000);
        Play.Enter();
        Play.Block(12, -18, 13).Mine();
        Play.Run("*100");
        Assert.Equal("water", Play.Block(12, -18, 13).typeName);
        Play.Block(12, -17, 12).Mine();
        Play.Block(10, -17, 14).Mine();
        Play.Run("*100");
        // Side flow leaves small water turned 180 degrees about y, while the cell where flows meet
        // becomes full water.
        Assert.Equal("small water", Play.Block(12, -17, 12).typeName);
        Assert.Equal(180, Play.Block(12, -17, 12).transform.eulerAngles.y, 1);
        Assert.Equal("water", Play.Block(10, -17, 14).typeName);
    }

    [Fact]
    public void WaterLiftsThePlayerAndTheFpsAndTheDropsTurn()
    {
        Play.Fresh(314);
        Play.Enter();
        Assert.True(Play.Find("Player").GetComponent<FirstPersonMovement>().inWater);
        // Starting at -17, the loop below walks down past every water block at x 10, z 10 to the
        // first level that is not water.
        int floor = -17;
        while (Play.Block(10, floor, 10).typeName == "water") floor--;
        // The player's height less 1 must be more than 0.7 above that floor, so the water holds
        // the player up.
        Assert.True(Play.Find("Player").transform.position.y - 1 > floor + 0.7f);
        Assert.Contains("FPS: FPS: 50 |  Average FPS: 50", Program.Show());
        Overlord.Drop("sand", new Vector3(5, 0, 5));
        Play.Run("*25");
        Assert.Equal(45, Play.Find("drop(Clone)").transform.eulerAngles.y, 1);
    }
}
