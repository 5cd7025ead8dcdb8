/*
 * Checks the dungeon's room rules: doors that shut for an enemy fight and open when it is won,
 * enemies reset when the player leaves, locked doors and keys, pushable blocks and their doors,
 * and the Custom scene's two-switch barrier. Piece reads the DoorController on a numbered child of
 * a named doorway, which lets a test check each half of a two-piece door separately. Most tests
 * reach a room by walking there or with Play.Enter, then check door state through opened and the
 * collider's isTrigger.
 */
using UnityEngine;
using Xunit;

public class RoomTests
{
    static DoorController Piece(string doorway, int index)
    {
        return Play.Find(doorway).transform.GetChild(index).GetComponent<DoorController>();
    }

    [Fact]
    public void EnteringARoomSpawnsTypesAndShutsTheDoorsAndClearingItOpensThemAndShowsLoot()
    {
        Play.Load("Dungeon");
        Play.Put("Player", 39.5f, 5f);
        // Walking west for 3.5 s enters the enemy room. It holds five enemies, and the dialogue is
        // only partly shown, 1 to 10 characters.
        Play.Keys(3.5f, KeyCode.LeftArrow);
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("enemy").Length);
        Assert.InRange(Play.Find("dialogue").GetComponent<TextMesh>().text.Length, 1, 10);
        Host.Run(3.5f);
        Assert.Equal(0, Play.Count("spawn_cloud(Clone)"));
        // 3.5 s later the spawn clouds are gone and the message is complete. The east door is shut
        // behind a solid collider, and the room's heart stays hidden.
        Assert.Equal("CLEAR THE ROOM TO OPEN THE DOORS", Play.Find("dialogue").GetComponent<TextMesh>().text);
        DoorController door = Piece("east_door", 0);
        Assert.False(door.opened);
        Assert.False(door.GetComponent<BoxCollider>().isTrigger);
        Assert.False(Play.Child("room_enemies", "heart").activeSelf);

        // A drop rate of 1 with all the chance on index 1 makes the Octorok always drop a rupee.
        Play.Get<Enemy>("Octorok").dropRate = 1f;
        Play.Get<Enemy>("Octorok").dropChances = new float[] { 0f, 1f, 0f };
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("enemy"))
        {
            // Setting health straight to 0 kills every enemy without any hit.
            enemy.GetComponent<HasHealth>().health = 0;
        }
        Host.Run(1f);
        Assert.NotNull(Play.Find("rupee(Clone)"));
        // Once the room is cleared the doors open, their colliders become triggers and the heart
        // appears.
        Assert.True(door.opened);
        Assert.True(door.GetComponent<BoxCollider>().isTrigger);
        Assert.True(Piece("north_door", 1).opened);
        Assert.True(Play.Child("room_enemies", "heart").activeSelf);
    }

    [Fact]
    public void LeavingARoomPutsItsEnemiesAwayAtFullHealth()
    {
        Play.Load("Dungeon");
        Play.Enter(26f, 5f);
        GameObject stalfos = Play.Find("Stalfos");
        stalfos.GetComponent<HasHealth>().health = 1;
        stalfos.GetComponent<MovementBase>().canMove = false;
        // Leaving with Put deactivates the Stalfos at once and restores its health to 2 and its
        // movement.
        Play.Put("Player", 39.5f, 5f);
        Assert.False(stalfos.activeSelf);
        Assert.Equal(2, stalfos.GetComponent<HasHealth>().health);
        Assert.True(stalfos.GetComponent<MovementBase>().canMove);
        Play.Enter(26f, 5f);
        Assert.True(stalfos.activeSelf);
    }

    [Fact]
    public void ALockedDoorOpensWithAKey()
    {
        Play.Load("Dungeon");
        // Walking north from the start picks up the key and spends it on the locked door, opening
        // both pieces.
        Play.Keys(2f, KeyCode.UpArrow);
        Assert.Equal(0, Play.Get<HasInventory>("Player").keys);
        Assert.True(Piece("locked_door", 0).opened);
        Assert.True(Piece("locked_door", 1).GetComponent<BoxCollider>().isTrigger);
    }

    [Fact]
    public void ALockedDoorStaysShutWithNoKeyOrForAPlayerOffItsMiddle()
    {
        Play.Load("Dungeon");
        // With no key at x 39.5 the door stays shut. With one key at x 40, half a unit off the
        // middle, it also stays shut and the key is kept.
        Play.Put("Player", 39.5f, 8f);
        Play.Keys(0.3f, KeyCode.UpArrow);
        Assert.False(Piece("locked_door", 0).opened);

        Play.Get<HasInventory>("Player").keys = 1;
        Play.Put("Player", 40f, 8f);
        Play.Keys(0.3f, KeyCode.UpArrow);
        Assert.False(Piece("locked_door", 1).opened);
        Assert.Equal(1, Play.Get<HasInventory>("Player").keys);

        // A one-piece door in an east or west wall wants the player on its row.
        Play.Enter(28.5f, 5.5f);
        // At y 5.5 the east door stays shut. On row 5 it opens and uses up the key.
        Play.Keys(0.3f, KeyCode.RightArrow);
        Assert.False(Piece("east_door", 0).opened);
        Play.Put("Player", 28.5f, 5f);
        Play.Keys(0.3f, KeyCode.RightArrow);
        Assert.True(Piece("east_door", 0).opened);
        Assert.Equal(0, Play.Get<HasInventory>("Player").keys);
    }

    [Fact]
    public void PushingABlockForHalfASecondSlidesItOpensItsDoorAndItComesBack()
    {
        Play.Load("Dungeon");
        Play.Enter(37.5f, 15.5f);
        Transform block = Play.Child("room_blocks", "block").transform;
        // Pushing north for 0.4 s is under half a second, so the block stays at y 17.
        Play.Keys(0.4f, KeyCode.UpArrow);
        Play.Keys(0.2f, KeyCode.DownArrow);
        Assert.Equal(new Vector3(37.5f, 17f), block.position);

        // The longer push slides the block one unit to y 18 and opens the block door.
        Play.Keys(1.5f, KeyCode.UpArrow);
        Assert.Equal(new Vector3(37.5f, 18f), block.position);
        Assert.True(Piece("block_door", 0).opened);
        Play.Put("Player", 39.5f, 19f);
        Play.Keys(1f, KeyCode.UpArrow);
        // The player goes through to the room above and comes back. Within 2.5 s the block has
        // returned to y 17.
        Host.Run(1f);
        Assert.Equal(new Vector3(39.5f, 29f, -10f), Camera.main.transform.position);
        Play.Put("Player", 39.5f, 5f);
        Host.Run(2.5f);
        Assert.Equal(new Vector3(37.5f, 17f), block.position);
    }

    [Fact]
    public void TwoPushedBlocksOpenTheDoubleDoor()
    {
        Play.Load("Dungeon");
        Play.Enter(41.5f, 16f);
        // Pushing one block, stepping east and pushing the second opens the double door and both
        // of its pieces.
        Play.Keys(1f, KeyCode.UpArrow);
        Play.Keys(0.25f, KeyCode.RightArrow);
        Play.Keys(1f, KeyCode.UpArrow);
        Host.Run(0.5f);
        DoubleDoorController doubles = Play.Get<DoubleDoorController>("double_door_control");
        Assert.True(doubles.door_open);
        Assert.True(doubles.doorObj1.opened);
        Assert.True(doubles.doorObj2.opened);
    }

    [Fact]
    public void TheBarrierLetsPlayer1ThroughOnlyWhileBothSwitchesAreHeld()
    {
        Play.Load("Custom");
        BoxCollider barrier = Play.Child("double_door_control", "barrier").GetComponent<BoxCollider>();
        // Walking right from row 7, Player1 stays short of x 45.5 behind the solid barrier. From
        // row 5 it gets past x 47.5.
        Play.Put("Player", 35f, 7f);
        Play.Keys(1f, KeyCode.RightArrow);
        Assert.False(barrier.isTrigger);
        Assert.True(Play.Find("Player1").transform.position.x < 45.5f);

        Play.Put("Player", 35f, 5f);
        Play.Keys(1f, KeyCode.RightArrow);
        Assert.True(Play.Find("Player1").transform.position.x > 47.5f);
    }
}
