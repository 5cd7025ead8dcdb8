/*
 * Makes an enemy throw a boomerang at random intervals while enabled. The loop takes
 * MovementBase.canMove away for as long as the boomerang object exists. OnDisable gives movement
 * back and removes the boomerang, so the enemy is not left frozen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MovementBase))]
public class RandomBoomerangAttack : MonoBehaviour
{
    public GameObject thrown_boomerang;

    private GameObject boomerangObj;

    public float timeBetweenAttacks = 5;
    public float timeVariance = 3;

    private MovementBase movement;

    private void Start()
    {
        movement = GetComponent<MovementBase>();
    }

    private void OnEnable()
    {
        StartCoroutine(BoomerangAttackLoop());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // Removes any boomerang still in flight, and gives back the movement it held.
        if (boomerangObj != null)
        {
            movement.canMove = true;
        }
        Destroy(boomerangObj);
    }

    IEnumerator BoomerangAttackLoop()
    {
        while (true)
        {
            // If the enemy cannot move at that moment, the throw is skipped, not delayed.
            if (movement != null && movement.canMove)
            {
				movement.canMove = false;
				// Instantiate thrown boomerang and send it out in the direction the enemy is facing
				boomerangObj = Instantiate(thrown_boomerang, gameObject.transform.position, Quaternion.identity);
				// The boomerang spawns one unit ahead in the facing direction and is flagged as
				// thrown at speed 14.
				boomerangObj.transform.position += Utilities.directionCharToVec(GetComponent<MovementBase>().direction) * 1f;
				boomerangObj.tag = "Untagged";
				boomerangObj.GetComponent<BoomerangController>().attacker = gameObject.name;
				boomerangObj.gameObject.GetComponent<BoomerangController>().thrown = true;
				boomerangObj.gameObject.GetComponent<BoomerangController>().velocity = 14;
				boomerangObj.gameObject.GetComponent<BoomerangController>().init_dir = Utilities.directionCharToVec(GetComponent<MovementBase>().direction);
				// Unity's null check becomes true once the boomerang is destroyed, which ends the
				// wait.
				while (boomerangObj != null)
				{
					yield return null;
				}
				movement.canMove = true;
			}
            // With the defaults the gap is 5 ± 3, so 2 to 8 seconds.
            yield return new WaitForSeconds(timeBetweenAttacks + Random.Range(-1f, 1f) * timeVariance);
        }
    }
}
