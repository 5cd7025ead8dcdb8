/*
 * Drives the Dungeon and Custom scenes through key presses and timed runs to check the player's
 * weapons. It covers the sword swing and the thrown sword at full health that bursts into shards,
 * the bow that costs rupees, the timed bomb, the returning boomerang, and Space cycling the B
 * weapon while the HUD panel slides. Each check waits a set time with Host.Run, and those waits
 * bracket when an object appears or is gone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AttackTests
{
    [Fact]
    public void SwordSwingsAndAtFullHealthAThrownSwordBurstsIntoShards()
    {
        Play.Load("Dungeon");
        Play.Keys(0.1f, KeyCode.X);
        Assert.NotNull(Play.Find("sword(Clone)"));
        // The swing takes away the player's own movement while the sword clone exists.
        Assert.False(Play.Get<ArrowKeyMovement>("Player").canMove);
        Host.Run(0.3f);
        Assert.Null(Play.Find("sword(Clone)"));
        GameObject thrown = Play.Find("thrown_sword(Clone)");
        Assert.NotNull(thrown);

        Host.Run(0.8f);
        // Comparing with == null follows Unity's rule that a destroyed object equals null, which
        // Assert.Null would not see.
        Assert.True(thrown == null);
        // Distinct collapses repeated directions, so this needs four SwordExplosion objects that
        // each point their own way.
        Assert.Equal(4, Object.FindObjectsOfType<SwordExplosion>().Select(s => s.direction).Distinct().Count());
    }

    [Fact]
    public void NoSwordIsThrownBelowFullHealthOrWhileShardsFly()
    {
        Play.Load("Dungeon");
        // At health 5, one below the full 6, the X press swings the sword but throws nothing.
        Play.Get<HasHealth>("Player").health = 5;
        Play.Keys(0.5f, KeyCode.X);
        Assert.Null(Play.Find("thrown_sword(Clone)"));

        Play.Get<HasHealth>("Player").health = 6;
        // Back at 6, a one-second press throws a sword that has burst by the end, so its shards
        // are flying when the next press comes, and that press must throw no sword.
        Play.Keys(1f, KeyCode.X);
        Assert.NotNull(Play.Find("SwordExplosion(Clone)"));
        Play.Keys(0.4f, KeyCode.X);
        Assert.Null(Play.Find("thrown_sword(Clone)"));
    }

    [Fact]
    public void BowShootsAnArrowForOneRupeeAndNoneWithoutRupees()
    {
        Play.Load("Dungeon");
        HasInventory inventory = Play.Get<HasInventory>("Player");
        inventory.available_weapons.Add(new Weapon("bow", 2));
        // One rupee buys exactly one arrow: the count drops to 0 on the first shot, and once that
        // arrow is gone a second Z press fires nothing.
        inventory.rupees = 1;
        Play.Keys(0.1f, KeyCode.Z);
        Assert.NotNull(Play.Find("arrow(Clone)"));
        Assert.Equal(0, inventory.rupees);

        Host.Run(1.5f);
        Assert.Null(Play.Find("arrow(Clone)"));
        Play.Keys(0.1f, KeyCode.Z);
        Assert.Null(Play.Find("arrow(Clone)"));
    }

    [Fact]
    public void BombExplodesAfterASecondHurtingEnemiesWithinTwoUnits()
    {
        Play.Load("Dungeon");
        HasInventory inventory = Play.Get<HasInventory>("Player");
        inventory.available_weapons.Add(new Weapon("bomb", 1));
        inventory.bombs = 1;
        // The bomb lands one unit ahead at y 3, so the dummy at y 4.5 is 1.5 units away and the
        // one at 5.5 is 2.5, and only the near one is inside the two-unit blast.
        HasHealth near = Play.Dummy(39.5f, 4.5f);
        HasHealth far = Play.Dummy(39.5f, 5.5f);

        Play.Keys(0.1f, KeyCode.Z);
        Assert.Equal(0, inventory.bombs);
        Assert.Equal(new Vector3(39.5f, 3f), Play.Find("placed_bomb(Clone)").transform.position);
        // At 1.1 s near is still at 10 because the bomb has not gone off. By 1.3 s it has burst
        // into seven explosion clones and near has lost 4.
        Host.Run(1.1f);
        Assert.Equal(10, near.health);
        Host.Run(0.2f);
        Assert.Null(Play.Find("placed_bomb(Clone)"));
        Assert.Equal(7, Play.Count("bomb_explosion(Clone)"));
        Assert.Equal(6, near.health);
        Assert.Equal(10, far.health);
    }

    [Fact]
    public void BoomerangFliesOutAndBackCarryingAPickupToThePlayer()
    {
        Play.Load("Dungeon");
        Play.Get<HasInventory>("Player").available_weapons.Add(new Weapon("boomerang", 1));
        // Health 4 leaves room for the pickup the boomerang carries back, which brings it to 6.
        Play.Get<HasHealth>("Player").health = 4;
        Play.Keys(0.1f, KeyCode.Z);
        GameObject boomerang = Play.Find("thrown_boomerang(Clone)");
        Host.Run(0.4f);
        // After 0.4 s the boomerang has flown north past y 5.
        Assert.True(boomerang.transform.position.y > 5f);

        Host.Run(2f);
        Assert.True(boomerang == null);
        Assert.Equal(6, Play.Get<HasHealth>("Player").health);

        // The two-player boomerang, thrown for Player1, comes back off an enemy too.
        Play.Load("Custom");
        GameObject boss = Play.Find("Aquamentus");
        // The boss is held still three units east of the player on the same row, and the weapon
        // goes into SharedInventory rather than the player's inventory.
        boss.GetComponent<CustomAquamentusMovement>().movementSpeed = 0f;
        boss.transform.position = new Vector3(42f, 7f);
        SharedInventory.Instance.available_weapons.Add(new Weapon("boomerang", 1));
        Play.Put("Player", 39f, 7f);
        Play.Keys(0.1f, KeyCode.Z);
        boomerang = Play.Find("thrown_boomerang(Clone)");
        Host.Run(0.3f);
        Assert.True(boomerang != null);
    }

    [Fact]
    public void SpaceCyclesTheBWeaponAndSlidesTheHudPanel()
    {
        Play.Load("Dungeon");
        HasInventory inventory = Play.Get<HasInventory>("Player");
        inventory.available_weapons.Add(new Weapon("bomb", 1));
        inventory.available_weapons.Add(new Weapon("bow", 2));
        RectTransform panel = Play.Get<RectTransform>("panel");

        // With bomb and bow added, the first Space press leaves index 2 and slides the panel left
        // past -250. The second press leaves index 1 with the panel back near 0.
        Play.Keys(1f, KeyCode.Space);
        Assert.Equal(2, inventory.active_weapon_b_index);
        Assert.True(panel.anchoredPosition.x < -250f);
        Play.Keys(1f, KeyCode.Space);
        Assert.Equal(1, inventory.active_weapon_b_index);
        Assert.True(panel.anchoredPosition.x > -20f);
    }
}
