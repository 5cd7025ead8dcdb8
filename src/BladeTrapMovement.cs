/*
 * Waits at a fixed start point until a player lines up with it, then slides out along one axis and
 * back. While the trap is idle, Update checks each frame whether the closest player, and then
 * every player, is within 1 unit of the trap's column or row. If so, it picks a target
 * distanceVertical or distanceHorizontal from startPos toward that player. ExtendAndRetreat owns
 * the moving flag, so no new target is chosen until the trap is back at startPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BladeTrapMovement : MonoBehaviour
{
	public Vector3 startPos;
    public float distanceHorizontal;
    public float distanceVertical;
    public float attackingSpeed = 6f;
    public float retreatingSpeed = 1.5f;

    private Vector3 targetPos;
	private GameObject[] players;
	private bool moving = false;

	void Start() {
        players = GameObject.FindGameObjectsWithTag("player");
        startPos = transform.position;
    }

    /// <summary>
    /// Resets the trap so that, when enabled again, it starts idle at its start point.
    /// </summary>
    private void OnDisable()
    {
        moving = false;
        transform.position = startPos;
    }

    void Update()
    {
        if (!moving)
        {
            GameObject closest = getClosestPlayer();

			// A distance below 1 turns that axis off, and the vertical check wins when a player
			// lines up on both axes.
			if (distanceVertical >= 1 && Mathf.Abs(closest.transform.position.x - transform.position.x) < 1)
			{
				targetPos = startPos + distanceVertical * Utilities.cardinalize_dir(new Vector3(0, closest.transform.position.y - transform.position.y));
				StartCoroutine(ExtendAndRetreat());
			}
			else if (distanceHorizontal >= 1 && Mathf.Abs(closest.transform.position.y - transform.position.y) < 1)
			{
				targetPos = startPos + distanceHorizontal * Utilities.cardinalize_dir(new Vector3(closest.transform.position.x - transform.position.x, 0));
				StartCoroutine(ExtendAndRetreat());
			}
			else
			{
				foreach (GameObject p in players)
				{
					if (distanceVertical >= 1 && Mathf.Abs(p.transform.position.x - transform.position.x) < 1)
					{
						targetPos = startPos + distanceVertical * Utilities.cardinalize_dir(new Vector3(0, p.transform.position.y - transform.position.y));
						StartCoroutine(ExtendAndRetreat());
					}
					else if (distanceHorizontal >= 1 && Mathf.Abs(p.transform.position.y - transform.position.y) < 1)
					{
						targetPos = startPos + distanceHorizontal * Utilities.cardinalize_dir(new Vector3(p.transform.position.x - transform.position.x, 0));
						StartCoroutine(ExtendAndRetreat());
					}
				}
			}
		}
    }

	/// <summary>
	/// The trap runs forward at attackingSpeed and back at the slower retreatingSpeed. Each leg
	/// stops once the projection of the remaining offset onto dir is 0.1 or less, and then snaps to
	/// the exact end point.
	/// </summary>
	IEnumerator ExtendAndRetreat() 
	{
		moving = true;

		Vector3 dir;
		float dist;

		dir = Utilities.cardinalize_dir(targetPos - transform.position);
		dist = Vector3.Dot(targetPos - transform.position, dir);

		while (dist > 0.1f) 
		{
			dist = Vector3.Dot(targetPos - transform.position, dir);
			transform.position += dir * attackingSpeed * Time.deltaTime;
			yield return null;
		}
		transform.position = targetPos;
		targetPos = startPos;
		dir = -dir;
		dist = Vector3.Dot(targetPos - transform.position, dir);

		while (dist > 0.1f)
		{
			dist = Vector3.Dot(targetPos - transform.position, dir);
			transform.position += dir * retreatingSpeed * Time.deltaTime;
			yield return null;
		}

		transform.position = startPos;
		moving = false;
	}

	/// <summary>
	/// Only players nearer than 200 units count; if none is that close, the object found by the
	/// name "Player" is returned.
	/// </summary>
	private GameObject getClosestPlayer() 
	{
		float min = 200;
		GameObject closest = GameObject.Find("Player");
		foreach (GameObject p in players) 
		{
			if ((p.transform.position - transform.position).magnitude < min) 
			{
				closest = p;
				min = (p.transform.position - transform.position).magnitude;
			}
		}
		return closest;
	}
}
