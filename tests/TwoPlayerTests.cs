using UnityEngine;
using Xunit;

public class TwoPlayerTests
{
    [Fact]
    public void TwoPlayersShareHealthInventoryAndKeys()
    {
        Play.Load("Custom");
        Play.Get<HasHealth>("Player1").AlterHealth(-1);
        Assert.Equal(5, SharedHealth.Instance.health);

        Play.Keys(0.6f, KeyCode.RightArrow);
        Assert.Equal(1, SharedInventory.Instance.rupees);
        Assert.Equal(1, Play.Get<HasInventory>("Player").rupees);

        SharedInventory.Instance.keys = 1;
        Play.Put("Player", 39.5f, 8f);
        Play.Keys(0.5f, KeyCode.UpArrow);
        Assert.Equal(0, SharedInventory.Instance.keys);
        Assert.True(Play.Find("locked_door").transform.GetChild(0).GetComponent<DoorController>().opened);
    }

    [Fact]
    public void EachShotSpendsOneSharedRupeeForPlayerOneOnlyAndOneOfEachPlayersOwn()
    {
        Play.Load("Custom");
        foreach (HasInventory inventory in new[] { SharedInventory.Instance, Play.Get<HasInventory>("Player"), Play.Get<HasInventory>("Player1") })
        {
            inventory.available_weapons.Add(new Weapon("bow", 2));
            inventory.rupees = 5;
        }
        Play.Keys(0.1f, KeyCode.Z);
        Assert.Equal(2, Play.Count("arrow(Clone)"));
        Assert.Equal(4, SharedInventory.Instance.rupees);
        Assert.Equal(3, Play.Get<HasInventory>("Player").rupees);
        Assert.Equal(3, Play.Get<HasInventory>("Player1").rupees);
    }

    [Fact]
    public void TheCustomBossIsHurtOnlyFromBehindAndTurnsOnItsAttacker()
    {
        Play.Load("Custom");
        GameObject boss = Play.Find("Aquamentus");
        boss.GetComponent<CustomAquamentusMovement>().movementSpeed = 0f;
        boss.GetComponent<CustomAquamentusMovement>().chanceToAttack = 0f;
        Play.Put("Player1", 45f, 7f);
        Play.Keys(1f, KeyCode.X);
        Assert.Equal(6, boss.GetComponent<HasHealth>().health);

        Host.Run(1.5f);
        Play.Put("Player1", 45f, 5f);
        Play.Keys(1f, KeyCode.X);
        Assert.Equal(5, boss.GetComponent<HasHealth>().health);
        Assert.Same(Play.Find("Player1"), boss.GetComponent<CustomAquamentusMovement>().hostility);
    }
}
