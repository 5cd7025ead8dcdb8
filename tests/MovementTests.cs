/*
 * Checks walking on the grid, the direction helpers in Utilities, room bounds, the camera passing
 * from room to room, stairs, screen shake and the Custom scene's ball. When the player walks along
 * one axis, the other axis is rounded to the nearest multiple of the 0.5 grid, and these tests
 * compare positions against that. The first test builds its player from scratch after Host.Reset.
 * The rest load a scene and place the player with Play.Put.
 */
using UnityEngine;
using Xunit;

public class MovementTests
{
    [Fact]
    public void PlayerWalksEastAlongItsGridRowAndStopsWhenTheKeyIsLetGo()
    {
        Host.Reset();
        // The bare player has only a Rigidbody, a BoxCollider and ArrowKeyMovement, and gridSize
        // 0.5 sets the rows it snaps to.
        GameObject player = new GameObject("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        ArrowKeyMovement movement = player.AddComponent<ArrowKeyMovement>();
        movement.gridSize = 0.5f;
        player.transform.position = new Vector3(1f, 2.2f);

        // Holding right for 0.5 s at about 4 units a second takes x from 1 to about 3. Meanwhile y
        // 2.2 rounds to 2.0, the nearest multiple of 0.5 (2.2 / 0.5 = 4.4, which rounds to 4).
        Play.Keys(0.5f, KeyCode.RightArrow);
        Host.Step();
        Assert.InRange(player.transform.position.x, 2.8f, 3.1f);
        Assert.Equal(2f, player.transform.position.y);
        Assert.Equal('e', movement.direction);

        float stopped_at = player.transform.position.x;
        // Once the key is let go, x stays where it stopped.
        Host.Run(0.5f);
        Assert.Equal(stopped_at, player.transform.position.x);

        // Below zero the row is still the nearest one.
        player.transform.position = new Vector3(1f, -2.4f);
        // -2.4 / 0.5 = -4.8 rounds to -5, giving row -2.5, not the -2.0 that truncating toward
        // zero would give.
        Play.Keys(0.1f, KeyCode.RightArrow);
        Assert.Equal(-2.5f, player.transform.position.y);
    }

    [Fact]
    public void WalkingSnapsTheCrossAxisToTheNearestGridLine()
    {
        Play.Load("Dungeon");
        // 2.3 / 0.5 = 4.6 rounds to 5, so walking east lands on y 2.5. Walking north afterwards
        // leaves x on a multiple of 0.5.
        Play.Put("Player", 39.5f, 2.3f);
        Play.Keys(0.2f, KeyCode.RightArrow);
        Assert.Equal(2.5f, Play.Find("Player").transform.position.y);
        Play.Keys(0.2f, KeyCode.UpArrow);
        Assert.Equal(0f, Play.Find("Player").transform.position.x % 0.5f);

        // Two arrows at once: the horizontal one wins, and the row is kept.
        Vector3 before = Play.Find("Player").transform.position;
        Play.Keys(0.2f, KeyCode.LeftArrow, KeyCode.UpArrow);
        // A velocity of (-4, 0) shows that only the left arrow drives the player.
        Assert.Equal(new Vector3(-4f, 0f), Play.Get<Rigidbody>("Player").velocity);
        Assert.Equal('w', Play.Get<ArrowKeyMovement>("Player").direction);
        Assert.True(Play.Find("Player").transform.position.x < before.x - 0.5f);
        Assert.Equal(0f, Play.Find("Player").transform.position.y % 0.5f);
    }

    [Fact]
    public void UtilitiesBreakTiesTowardTheVerticalAndKeepZeroVectors()
    {
        // When |x| equals |y| the result is vertical: 'n' for (1, 1) and 's' for (-1, -1). The
        // zero vector gives 'a'.
        Assert.Equal('n', Utilities.vecToDirectionChar(new Vector3(1f, 1f)));
        Assert.Equal('s', Utilities.vecToDirectionChar(new Vector3(-1f, -1f)));
        Assert.Equal('w', Utilities.vecToDirectionChar(new Vector3(-2f, 1f)));
        Assert.Equal('a', Utilities.vecToDirectionChar(Vector3.zero));
        // cardinalize_dir keeps the larger axis as a unit step, and ties go to the vertical. A
        // zero vector stays zero, and directionCharToVec gives zero for an unknown char such as
        // 'x'.
        Assert.Equal(new Vector3(0f, -1f), Utilities.cardinalize_dir(new Vector3(-1f, -1f)));
        Assert.Equal(new Vector3(1f, 0f), Utilities.cardinalize_dir(new Vector3(3f, -1f)));
        Assert.Equal(Vector3.zero, Utilities.cardinalize_dir(Vector3.zero));
        Assert.Equal(Vector3.zero, Utilities.directionCharToVec('x'));
    }

    [Fact]
    public void LocalPositionTrackerTellsTheRoomFromItsWallsAndBeyond()
    {
        Play.Load("Dungeon");
        LocalPositionTracker tracker = Play.Get<LocalPositionTracker>("Player");
        Assert.True(tracker.inRoomBounds());
        Assert.True(tracker.colliderInRoomBounds());

        // Standing in the west doorway: outside the room, inside the looser bounds.
        Play.Put("Player", 33f, 5f);
        Assert.False(tracker.inRoomBounds());
        Assert.True(tracker.inBounds());
        Play.Put("Player", 32f, 5f);
        Assert.False(tracker.inBounds());
        Play.Put("Player", 46f, 5f);
        Assert.False(tracker.inRoomBounds());
        Assert.True(tracker.inBounds());
    }

    [Fact]
    public void CameraFollowsThePlayerThroughADoorIntoTheNextRoom()
    {
        Play.Load("Dungeon");
        Play.Put("Player", 39.5f, 5f);
        // Walking west for 2.5 s from (39.5, 5) reaches the west door and starts the camera's
        // transit.
        Play.Keys(2.5f, KeyCode.LeftArrow);
        Assert.True(Camera.main.GetComponent<CameraController>().transiting);
        Host.Run(1.5f);

        // After the transit the camera is 16 units west at (23.5, 7). The player is inside that
        // room and can keep walking west.
        Assert.Equal(new Vector3(23.5f, 7f, -10f), Camera.main.transform.position);
        Assert.False(Camera.main.GetComponent<CameraController>().transiting);
        Assert.True(Play.Get<LocalPositionTracker>("Player").inRoomBounds());
        float x = Play.Find("Player").transform.position.x;
        Play.Keys(0.3f, KeyCode.LeftArrow);
        Assert.True(Play.Find("Player").transform.position.x < x - 0.5f);
    }

    [Fact]
    public void StairsTeleportThePlayerAndTheCamera()
    {
        Play.Load("Dungeon");
        // A second on the stairs at (57.5, 18) moves the player to (39.5, 28) facing south. The
        // camera ends one unit above it at (39.5, 29), with no transit left running.
        Play.Put("Player", 57.5f, 18f);
        Host.Run(1f);
        Assert.Equal(new Vector3(39.5f, 28f), Play.Find("Player").transform.position);
        Assert.Equal(new Vector3(39.5f, 29f, -10f), Camera.main.transform.position);
        Assert.False(Camera.main.GetComponent<CameraController>().transiting);
        Assert.True(Play.Get<ArrowKeyMovement>("Player").canControl);
        Assert.Equal('s', Play.Get<ArrowKeyMovement>("Player").direction);
    }

    [Fact]
    public void ScreenShakeMovesTheShakerThenPutsItBack()
    {
        Play.Load("Dungeon");
        ScreenShakeEffect.Shake(0.5f, 0.3f);
        Host.Step();
        // One step after the call the shaker is 0.3 from its local origin, to three decimals, and
        // it is back at the origin after 0.6 s.
        Assert.Equal(0.3f, Play.Find("shaker").transform.localPosition.magnitude, 3);
        Host.Run(0.6f);
        Assert.Equal(Vector3.zero, Play.Find("shaker").transform.localPosition);
    }

    [Fact]
    public void BallSpeedsUpWithTheArrowKeysAndRunsItsHandlersOnCollision()
    {
        Play.Load("Custom");
        Rigidbody ball = Play.Get<Rigidbody>("ball");
        Play.Keys(1f, KeyCode.UpArrow);
        // One second of the up arrow brings the ball's vertical speed to about 1.
        Assert.InRange(ball.velocity.y, 0.9f, 1.1f);

        System.Collections.Generic.List<string> hits = new System.Collections.Generic.List<string>();
        // The handlers run in the order added, once each for the single wall hit in that second,
        // so the list reads "wall" then "second".
        Play.Get<ZALVATOFunBallController>("ball").collision_callbacks.Add(c => hits.Add(c.gameObject.tag));
        Play.Get<ZALVATOFunBallController>("ball").collision_callbacks.Add(c => hits.Add("second"));
        ball.velocity = new Vector3(0f, -5f);
        Host.Run(1f);
        Assert.Equal(new[] { "wall", "second" }, hits);
    }
}
