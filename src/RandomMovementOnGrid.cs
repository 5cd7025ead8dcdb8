/*
 * Moves an enemy one tile at a time in random cardinal directions. Update rolls once the delay has
 * passed and no step or wait is running. moveOneTileInDirection and Wait set the moving flag,
 * which blocks the next roll until they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomMovementOnGrid : MovementBase
{
    public float chanceToMove = 0.5f;

    public float chanceToChangeDirection = 0.3f;

    public float secondsBetweenMoves;

    private bool moving = false;

    private float timeSinceLastMove = 0;
    private float startTimeOfLastMove;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        startTimeOfLastMove = Time.time;
        Update_to_Grid(Vector2.zero);
    }

    private void OnEnable()
    {
        startTimeOfLastMove = Time.time;
        moving = false;
    }

    // Update is called once per frame
    void Update()
    {
        timeSinceLastMove = Time.time - startTimeOfLastMove;
        // Only a finished step resets startTimeOfLastMove, so after a Wait or a blocked step the
        // next roll comes on the following frame.
        if (!moving && timeSinceLastMove >= secondsBetweenMoves)
        {
            if (Random.value < chanceToChangeDirection)
            {
                changeDirection();
            }
            if (Random.value < chanceToMove)
            {
                StartCoroutine(moveOneTileInDirection(direction));
            }
            else
            {
                StartCoroutine(Wait(secondsBetweenMoves));
            }
        }
    }

    private IEnumerator moveOneTileInDirection(char direction)
    {
        Vector3 dirVec = Utilities.directionCharToVec(direction);

        // A wall or water tag within 1.25 units cancels the step: the mover is snapped to the grid
        // and moving stays false.
        RaycastHit[] hits = Physics.RaycastAll(rb.position, dirVec, 1.25f);
		foreach (var hit in hits)
		{
			if (hit.collider.CompareTag("wall") || hit.collider.CompareTag("water"))
			{
                Update_to_Grid(Vector2.zero);
                yield break;
            }
		}

		moving = true;

		// Two phases move exactly one tile: first the mover leaves the aligned zone, then it
		// continues until aligned again. While canMove is false the loop waits in place without
		// ending.
		while (isAlignedToGrid(rb.position))
		{
			if (canMove)
            {
				rb.position += dirVec * movementSpeed * Time.deltaTime;
				Update_to_Grid(dirVec);
			}
			yield return null;
		}

		while (!isAlignedToGrid(rb.position))
		{
			if (canMove)
			{
				rb.position += dirVec * movementSpeed * Time.deltaTime;
				Update_to_Grid(dirVec);
			}
			yield return null;
		}

		moving = false;

		startTimeOfLastMove = Time.time;
    }

    private IEnumerator Wait(float s)
    {
        Update_to_Grid(Vector2.zero);
        // Holds off rolls for s seconds.
        moving = true;
        yield return new WaitForSeconds(s);
        moving = false;
    }

    private void changeDirection()
    {
        direction = dirs[Random.Range(0, dirs.Length)];
    }
}
