/*
 * Checks how Dungeon enemies take hits, hurt the player, die and drop what they carry, and how
 * each kind of movement behaves: grid walkers, flyers, blade traps, a boomerang thrower, the boss
 * and the wall hand. Most tests go through EnterEnemyRoom and then Still, which freezes one named
 * enemy at a known spot beside the player at (26, 5). That way each result depends only on
 * placement and time. Host.Run waits bracket each timed effect, for example a stun that is still
 * on at 1.8 s and off at 2.3 s.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    // The enemy room (1, 0) entered, with the player below its middle and short of full health so
    // no sword is thrown.
    static void EnterEnemyRoom()
    {
        Play.Load("Dungeon");
        Play.Enter(26f, 5f);
        Play.Get<HasHealth>("Player").health = 5;
    }

    /// <summary>
    /// Zeroes both chances so the enemy neither moves nor turns, runs one second, then puts the
    /// player back at (26, 5) and the enemy at (x, y), undoing anything that moved during that
    /// second.
    /// </summary>
    static GameObject Still(string name, float x, float y)
    {
        GameObject foe = Play.Find(name);
        foe.GetComponent<RandomMovementOnGrid>().chanceToMove = 0f;
        foe.GetComponent<RandomMovementOnGrid>().chanceToChangeDirection = 0f;
        Host.Run(1f);
        Play.Put("Player", 26f, 5f);
        foe.transform.position = new Vector3(x, y);
        return foe;
    }

    [Fact]
    public void WeaponsHurtAnEnemyThatDiesWithAnEffectAndDropsWhatItCarries()
    {
        EnterEnemyRoom();
        // One unit north of the player, the Stalfos is in the sword's path. It starts at 2 health,
        // so one swing leaves it at 1 and knocks it back past y 7.
        GameObject stalfos = Still("Stalfos", 26f, 6f);
        HasHealth hp = stalfos.GetComponent<HasHealth>();
        Play.Keys(0.3f, KeyCode.X);
        Assert.Equal(1, hp.health);
        Assert.True(stalfos.transform.position.y > 7f);

        Host.Run(1f);
        HasInventory inventory = Play.Get<HasInventory>("Player");
        inventory.available_weapons.Add(new Weapon("bow", 2));
        // Two rupees pay for two arrows. One arrow takes health from 3 to 1, so the second arrow
        // kills it.
        inventory.rupees = 2;
        hp.health = 3;
        Play.Keys(0.35f, KeyCode.Z);
        Assert.Equal(1, hp.health);

        Host.Run(1f);
        Play.Keys(0.35f, KeyCode.Z);
        // The death effect comes first. 0.3 s later both it and the Stalfos are gone and the key
        // it carried lies on the floor.
        Assert.NotNull(Play.Find("enemy_death(Clone)"));
        Host.Run(0.3f);
        Assert.True(stalfos == null);
        Assert.Null(Play.Find("enemy_death(Clone)"));
        Assert.NotNull(Play.Find("key(Clone)"));
    }

    [Fact]
    public void OnlyALinedUpEnemyIsKnockedBackAndObstaclesTakeNoHits()
    {
        EnterEnemyRoom();
        GameObject keese = Play.Find("Keese");
        keese.GetComponent<FlyingMovement>().canMove = false;
        keese.GetComponent<Rigidbody>().velocity = Vector3.zero;
        keese.GetComponent<HasHealth>().health = 3;
        // Held in place with 3 health, the Keese sits 0.4 east of the player's column at x 26, so
        // the north swing hurts it but leaves it in control, with no knockback.
        keese.transform.position = new Vector3(26.4f, 6f);
        Play.Keys(0.1f, KeyCode.X);
        Assert.Equal(2, keese.GetComponent<HasHealth>().health);
        Assert.True(keese.GetComponent<HasHealth>().invincible);
        Assert.True(keese.GetComponent<FlyingMovement>().canControl);

        // Within 0.15 of the grid line counts as lined up, on either side.
        Host.Run(1.2f);
        // 25.9 is only 0.1 off the column, so this hit also knocks it back and takes away control.
        keese.transform.position = new Vector3(25.9f, 6f);
        Play.Keys(0.1f, KeyCode.X);
        Assert.Equal(1, keese.GetComponent<HasHealth>().health);
        Assert.False(keese.GetComponent<FlyingMovement>().canControl);

        // A hit from the side looks at the enemy's y.
        Host.Run(1.2f);
        keese.GetComponent<HasHealth>().health = 3;
        // Facing east, the player is on row y 5 and 5.4 is 0.4 off it, so the hit hurts without
        // knockback.
        Play.Get<ArrowKeyMovement>("Player").direction = 'e';
        keese.transform.position = new Vector3(27f, 5.4f);
        Play.Keys(0.1f, KeyCode.X);
        Assert.Equal(2, keese.GetComponent<HasHealth>().health);
        Assert.True(keese.GetComponent<FlyingMovement>().canControl);

        Host.Run(1.2f);
        // Once marked as an obstacle, the Keese stays at 2 health after the same hit.
        keese.GetComponent<Enemy>().obstacle = true;
        keese.transform.position = new Vector3(27f, 5.4f);
        Play.Keys(0.1f, KeyCode.X);
        Assert.Equal(2, keese.GetComponent<HasHealth>().health);
    }

    [Fact]
    public void TouchingAnEnemyHurtsThePlayerAndDestroyOnTouchRemovesIt()
    {
        EnterEnemyRoom();
        // Placed on the player's own square, the Octorok costs the player one health, 5 to 4,
        // after a single step and is not removed.
        GameObject octorok = Still("Octorok", 26f, 5f);
        Host.Step();
        Assert.Equal(4, Play.Get<HasHealth>("Player").health);
        Assert.True(octorok != null);

        GameObject octorok1 = Play.Find("Octorok1");
        // With destroyOnTouch set, Octorok1 moved onto the player is gone within 0.1 s, and the
        // player's health stays at 4.
        octorok1.GetComponent<Enemy>().destroyOnTouch = true;
        octorok1.transform.position = Play.Find("Player").transform.position;
        Host.Run(0.1f);
        Assert.True(octorok1 == null);
        Assert.Equal(4, Play.Get<HasHealth>("Player").health);
    }

    [Fact]
    public void APlayersBoomerangStunsAnEnemyForTwoSeconds()
    {
        EnterEnemyRoom();
        GameObject stalfos = Still("Stalfos", 26f, 7f);
        Play.Get<HasInventory>("Player").available_weapons.Add(new Weapon("boomerang", 1));
        // From two units north, the boomerang reaches the Stalfos within 0.3 s and stops it
        // without lowering its health from 2.
        Play.Keys(0.3f, KeyCode.Z);
        Assert.False(stalfos.GetComponent<MovementBase>().canMove);
        Assert.Equal(2, stalfos.GetComponent<HasHealth>().health);
        // The Stalfos is still stopped 1.8 s after the throw and moving again by 2.3 s, which
        // brackets the two-second stun.
        Host.Run(1.5f);
        Assert.False(stalfos.GetComponent<MovementBase>().canMove);
        Host.Run(0.5f);
        Assert.True(stalfos.GetComponent<MovementBase>().canMove);
    }

    [Fact]
    public void GridWalkersStopAtWaterWallsAndDoors()
    {
        EnterEnemyRoom();
        GameObject octorok = Still("Octorok", 20f, 3f);
        RandomMovementOnGrid walker = octorok.GetComponent<RandomMovementOnGrid>();
        walker.direction = 'e';
        // Forced east on every chance to move, the Octorok stays at (20, 3) for two seconds,
        // blocked on that side.
        walker.chanceToMove = 1f;
        Host.Run(2f);
        Assert.Equal(new Vector3(20f, 3f), octorok.transform.position);

        walker.direction = 'n';
        // Heading north for five seconds, it goes from y 3 to y 8 and stops there.
        Host.Run(5f);
        Assert.Equal(new Vector3(20f, 8f), octorok.transform.position);

        // The east door, shut while the player is in the room.
        walker.direction = 'e';
        octorok.transform.position = new Vector3(29f, 5f);
        Host.Run(2f);
        Assert.Equal(new Vector3(29f, 5f), octorok.transform.position);
    }

    [Fact]
    public void FlyersCruiseDiagonallyAndTurnAtTheRoomsEdge()
    {
        EnterEnemyRoom();
        Transform keese = Play.Find("Keese").transform;
        Vector3 start = keese.position;
        bool moved_diagonally = false;
        // For all 900 frames the Keese must stay between x 17.5 and 29.5 and between y 1.5 and
        // 8.5.
        for (int frame = 0; frame < 900; frame++)
        {
            Vector3 before = keese.position;
            Host.Step();
            Vector3 step = keese.position - before;
            // A frame counts as diagonal when x changed and |dx| equals |dy| within 0.0001. A step
            // of (0.05, -0.05) counts, and a step of (0.05, 0) does not.
            moved_diagonally |= step.x != 0f && Mathf.Abs(Mathf.Abs(step.x) - Mathf.Abs(step.y)) < 0.0001f;
            Assert.InRange(keese.position.x, 17.5f, 29.5f);
            Assert.InRange(keese.position.y, 1.5f, 8.5f);
        }
        Assert.True(moved_diagonally);
        Assert.True((keese.position - start).magnitude > 0f);
    }

    [Fact]
    public void BladeTrapsLungeAtALinedUpPlayerAndSlideBack()
    {
        Play.Load("Dungeon");
        Play.Enter(55.5f, 5f);
        // Entering puts the camera on the room centre (55.5, 7).
        Assert.Equal(new Vector3(55.5f, 7f, -10f), Camera.main.transform.position);
        Transform trap = Play.Find("BladeTrap").transform;
        // At x 51.5 the player is 1.6 off the trap's column at 49.9, so after 0.3 s the trap still
        // sits at its home (49.9, 8.1).
        Play.Put("Player", 51.5f, 5f);
        Host.Run(0.3f);
        Assert.Equal(new Vector3(49.9f, 8.1f), trap.position);

        // At x 50 the player is 0.1 off the column, so the trap lunges south below y 7 within 0.3
        // s and has hurt the player 0.4 s later.
        Play.Put("Player", 50f, 5f);
        Host.Run(0.3f);
        Assert.True(trap.position.y < 7f);
        Host.Run(0.4f);
        Assert.True(Play.Get<HasHealth>("Player").health < 6);

        // With the player moved away, the trap ends its lunge between y 2.1 and 4, then slides
        // back and is home again within 4.2 s more.
        Play.Put("Player", 55.5f, 5f);
        Host.Run(0.8f);
        Assert.InRange(trap.position.y, 2.1f, 4f);
        Host.Run(4.2f);
        Assert.Equal(new Vector3(49.9f, 8.1f), trap.position);

        // A lunge step wider than the stopping window still ends at the target.
        trap.GetComponent<BladeTrapMovement>().attackingSpeed = 27f;
        Play.Put("Player", 50f, 5f);
        Host.Run(0.5f);
        // The lunge must still stop between y 2.1 and 3 and not run past.
        Assert.InRange(trap.position.y, 2.1f, 3f);
    }

    [Fact]
    public void ABoomerangThrowerHurtsThePlayerOnTheWayOut()
    {
        Play.Load("Dungeon");
        GameObject goriya = Play.Child("room_enemies", "Goriya");
        goriya.GetComponent<RandomBoomerangAttack>().timeBetweenAttacks = 0f;
        goriya.GetComponent<RandomBoomerangAttack>().timeVariance = 0f;
        goriya.GetComponent<RandomMovementOnGrid>().chanceToMove = 0f;
        goriya.GetComponent<RandomMovementOnGrid>().chanceToChangeDirection = 0f;
        // With both timers at zero and no movement, the Goriya throws at once and stays put.
        // Within a second the player at (19, 6) drops from 6 to 4, and the Goriya cannot move
        // while its boomerang flies.
        Play.Put("Player", 19f, 6f);
        Host.Run(1f);
        Assert.Equal(4, Play.Get<HasHealth>("Player").health);
        Assert.False(goriya.GetComponent<MovementBase>().canMove);

        // Put away while its boomerang flies, it throws again when it comes back.
        goriya.SetActive(false);
        goriya.SetActive(true);
        Host.Step();
        // One step after reactivation there must be exactly one enemy_boomerang clone, not two.
        Assert.Equal(1, Play.Count("enemy_boomerang(Clone)"));
    }

    [Fact]
    public void TheBossPacesAndFiresBarragesAtThePlayer()
    {
        Play.Load("Dungeon");
        Play.Enter(20.5f, 16f);
        Transform boss = Play.Find("Aquamentus").transform;
        // Tracks the boss's x range and the largest number of "fireball" objects present in any
        // one frame.
        float min_x = boss.position.x, max_x = boss.position.x;
        int most_fireballs = 0;
        for (int frame = 0; frame < 480; frame++)
        {
            Host.Step();
            min_x = System.Math.Min(min_x, boss.position.x);
            max_x = System.Math.Max(max_x, boss.position.x);
            most_fireballs = System.Math.Max(most_fireballs, Play.Count("fireball"));
        }
        // Over 480 frames the boss must move more than one unit and stay between x 23.5 and 28.5.
        // It must also have at least three fireballs out at once and hurt the player.
        Assert.True(max_x - min_x > 1f);
        Assert.InRange(min_x, 23.5f, 28.5f);
        Assert.InRange(max_x, 23.5f, 28.5f);
        Assert.True(most_fireballs >= 3);
        Assert.True(Play.Get<HasHealth>("Player").health < 6);
    }

    [Fact]
    public void AWallHandGrabsAPlayerAtTheWallAndTakesItToTheEntrance()
    {
        Play.Load("Dungeon");
        Play.Enter(71.5f, 5f);
        // At (66, 6.5) the player stands by the wall. Within 2.5 s the hand has taken hold,
        // turning off the player's collider and moving the player.
        Play.Put("Player", 66f, 6.5f);
        Host.Run(2.5f);
        Assert.False(Play.Get<BoxCollider>("Player").enabled);
        Assert.NotEqual(new Vector3(66f, 6.5f), Play.Find("Player").transform.position);
        Host.Run(2.5f);
        // By 5 s the player is at the entrance (39.5, 2) with the camera on the first room.
        // Control and collider are back, and health has gone down one, from 6 to 5.
        Assert.Equal(new Vector3(39.5f, 2f), Play.Find("Player").transform.position);
        Assert.Equal(new Vector3(39.5f, 7f, -10f), Camera.main.transform.position);
        Assert.False(Camera.main.GetComponent<CameraController>().transiting);
        Assert.True(Play.Get<ArrowKeyMovement>("Player").canControl);
        Assert.True(Play.Get<BoxCollider>("Player").enabled);
        Assert.Equal(5, Play.Get<HasHealth>("Player").health);
    }
}
