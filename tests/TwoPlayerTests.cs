/*
 * Plays a two-player "Custom" scene through the Play helper, which loads the scene, holds keys for
 * a number of seconds, moves players and looks up components. The tests check that pickups, keys
 * and damage go to the shared singletons, that each shot takes from both shared and per-player
 * inventories, and that the boss is hurt only from behind.
 */
using UnityEngine;
using Xunit;

public class TwoPlayerTests
{
    [Fact]
    public void TwoPlayersShareHealthInventoryAndKeys()
    {
        Play.Load("Custom");
        Play.Keys(0.6f, KeyCode.RightArrow);
        // Holding right for 0.6 seconds picks up one rupee, and Player's own inventory reads the
        // same count as the shared one.
        Assert.Equal(1, SharedInventory.Instance.rupees);
        Assert.Equal(1, Play.Get<HasInventory>("Player").rupees);

        Play.Put("Player", 35f, 5f);
        Play.Keys(0.5f, KeyCode.UpArrow);
        Assert.Equal(1, SharedInventory.Instance.keys);
        Play.Put("Player", 39.5f, 8f);
        Play.Keys(0.5f, KeyCode.UpArrow);
        // The key picked up at (35, 5) is spent at the door at (39.5, 8), and the door's first
        // child then reports itself opened.
        Assert.Equal(0, SharedInventory.Instance.keys);
        Assert.True(Play.Find("locked_door").transform.GetChild(0).GetComponent<DoorController>().opened);

        Play.Get<HasHealth>("Player1").AlterHealth(-1);
        Play.Get<HasHealth>("Player").AlterHealth(-1, new Vector3(0f, 1f));
        // One hit from each player comes off a single shared health value.
        Assert.Equal(4, SharedHealth.Instance.health);
    }

    [Fact]
    public void EachShotSpendsOneSharedRoundForPlayerOneOnlyAndOneOfEachPlayersOwn()
    {
        Play.Load("Custom");
        foreach (HasInventory inventory in new[] { SharedInventory.Instance, Play.Get<HasInventory>("Player"), Play.Get<HasInventory>("Player1") })
        {
            inventory.available_weapons.Add(new Weapon("bow", 2));
            inventory.available_weapons.Add(new Weapon("bomb", 1));
            inventory.rupees = 5;
            inventory.bombs = 5;
        }
        // One Z press fires both bows, so two arrows appear; shared rupees drop from 5 to 4 and
        // each player's own from 5 to 3.
        Play.Keys(0.1f, KeyCode.Z);
        Assert.Equal(2, Play.Count("arrow(Clone)"));
        Assert.Equal(4, SharedInventory.Instance.rupees);
        Assert.Equal(3, Play.Get<HasInventory>("Player").rupees);
        Assert.Equal(3, Play.Get<HasInventory>("Player1").rupees);

        Play.Keys(0.5f, KeyCode.Space);
        Assert.Equal(2, Play.Get<HasInventory>("Player1").active_weapon_b_index);
        Play.Keys(0.1f, KeyCode.Z);
        Assert.Equal(2, Play.Count("placed_bomb(Clone)"));
        Assert.Equal(4, SharedInventory.Instance.bombs);
        Assert.Equal(3, Play.Get<HasInventory>("Player1").bombs);
    }

    [Fact]
    public void TheCustomBossIsHurtOnlyFromBehindAndTurnsOnItsAttacker()
    {
        Play.Load("Custom");
        GameObject boss = Play.Find("Aquamentus");
        // With speed and attack chance at zero, the boss keeps its position and facing, so only
        // the attackers' placement decides a hit.
        boss.GetComponent<CustomAquamentusMovement>().movementSpeed = 0f;
        boss.GetComponent<CustomAquamentusMovement>().chanceToAttack = 0f;
        Play.Put("Player1", 45f, 7f);
        Play.Keys(1f, KeyCode.X);
        Assert.Equal(6, boss.GetComponent<HasHealth>().health);

        Host.Run(1.5f);
        Play.Put("Player", 35f, 7f);
        Play.Put("Player1", 45f, 5f);
        Play.Keys(1f, KeyCode.X);
        Assert.Equal(5, boss.GetComponent<HasHealth>().health);
        // The hostility field holds the player whose throw landed.
        Assert.Same(Play.Find("Player1"), boss.GetComponent<CustomAquamentusMovement>().hostility);

        // Now the boss faces Player1, so Player's thrown sword from the west hits it from behind,
        // though Player1 stands nearer to where it hits; then the boss faces Player.
        Host.Run(1.5f);
        Play.Put("Player1", 45f, 7f);
        Play.Put("Player", 35f, 5f);
        Play.Keys(1f, KeyCode.X);
        Assert.Equal(4, boss.GetComponent<HasHealth>().health);
        Assert.Same(Play.Find("Player"), boss.GetComponent<CustomAquamentusMovement>().hostility);
        Host.Run(1.5f);
        // The boss now faces Player, so the same throw leaves its health at 4.
        Play.Keys(1f, KeyCode.X);
        Assert.Equal(4, boss.GetComponent<HasHealth>().health);
    }
}
