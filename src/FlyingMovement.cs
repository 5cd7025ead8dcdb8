/*
 * Moves an enemy diagonally around a room, easing its speed up and down in a repeating cycle.
 * StartAndStopFlying, started on enable, sets currSpeed, which the canMove check in Update also
 * zeroes. Update turns currSpeed and currDirection into rigidbody motion. Each frame it maps the
 * position into room-local coordinates, and if the collider reaches the room edge it reverses
 * direction until the enemy is back inside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingMovement : MovementBase
{
    public float distancePerDirectionChange = 1f;
    public float chanceToChangeDirection = 0.3f;

    public float speedUpTime = 2f;
    public float slowDownTime = 2f;

    public float timeAtFullSpeed = 2.5f;
    public float timeAtFullSpeedVariance = 2.5f;

    public float timeStopped = 1.5f;
    public float timeStoppedVariance = 1f;

    private Vector3 currDirection = Vector2.zero;
    private float distanceSinceLastDirectionChange = 0;

    private Vector3 localPos;

    public float currSpeed = 0;

    private bool exitingWall = false;

    private BoxCollider entity_collider;

    private void OnEnable()
    {
        rb = GetComponent<Rigidbody>();
        entity_collider = GetComponent<BoxCollider>();
        currSpeed = 0;
        Update_to_Grid(Vector2.zero);
        changeDirection();
        StartCoroutine(StartAndStopFlying());
    }

    void Update()
    {
		if (!canMove)
        {
            currSpeed = 0;
            return;
        }

        // Room-local position in a room 16 wide and 11 high; for example, x = 20 gives (20 - 15.5)
        // % 16 = 4.5.
        localPos.x = (rb.position.x - 15.5f) % 16f;
        localPos.y = (rb.position.y + 0.5f) % 11f;

        if (!inRoomBounds())
        {
            if (!exitingWall)
            {
                exitingWall = true;
                currDirection = -currDirection;
                rb.velocity = currDirection * currSpeed;
            }

            distanceSinceLastDirectionChange = 0;
            rb.position += currDirection * currSpeed * Time.deltaTime;
        }
        else
        {
            exitingWall = false;
            // Distance is counted from the actual velocity, so there is one
            // chanceToChangeDirection roll for every distancePerDirectionChange units travelled.
            distanceSinceLastDirectionChange += rb.velocity.magnitude * Time.deltaTime;
            if (distanceSinceLastDirectionChange > distancePerDirectionChange)
            {
                distanceSinceLastDirectionChange = 0;
                if (Random.value < chanceToChangeDirection)
                {
                    changeDirection();
                }
            }

            rb.velocity = currDirection * currSpeed;
        }
    }

    private void changeDirection()
    {
        // Integer Random.Range excludes its max, so each component is -1 or 0, and zeros become 1;
        // the result is always one of the four diagonals.
        currDirection = new Vector2(Random.Range(-1, 1), Random.Range(-1, 1));
        if (currDirection.x == 0) currDirection.x = 1;
        if (currDirection.y == 0) currDirection.y = 1;
    }

    private bool inRoomBounds()
    {
        Vector3 topRight = localPos + entity_collider.size / 2f;
        Vector3 bottomLeft = localPos - entity_collider.size / 2f;
        // Inside means the collider box lies strictly between 2 and 14 on x and between 2 and 9 on
        // y.
        return !(
            bottomLeft.x <= 2 ||
            bottomLeft.y <= 2 ||
            topRight.x >= 14 ||
            topRight.y >= 9
        );
    }

    private IEnumerator StartAndStopFlying()
    {
        while (true)
        {
			float startTime = Time.time;
			float progress = (Time.time - startTime) / speedUpTime;
            while (progress < 1)
			{
				currSpeed = progress * movementSpeed;
				progress = (Time.time - startTime) / speedUpTime;
				yield return null;
			}

			// With the defaults, cruising lasts 2.5 ± 2.5 seconds, so anywhere from 0 to 5.
			float flyTime = timeAtFullSpeed + Random.Range(-1f, 1f) * timeAtFullSpeedVariance;
            yield return new WaitForSeconds(flyTime);

			startTime = Time.time;
			progress = (Time.time - startTime) / speedUpTime;
			while (progress < 1)
			{
				currSpeed = (1f - progress) * movementSpeed;
				progress = (Time.time - startTime) / slowDownTime;
				yield return null;
			}
			currSpeed = 0;

			float stopTime = timeStopped + Random.Range(-1f, 1f) * timeStoppedVariance;
            yield return new WaitForSeconds(stopTime);
            yield return null;
        }
    }
}
