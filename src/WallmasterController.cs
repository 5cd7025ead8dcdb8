/*
 * Moves a wall hand along a U-shaped path and drags a player it catches. WallmasterMove runs after
 * WallmasterSpawner places the hand and sets both directions. It goes 2 units along
 * normalDirection, 3 along tangentDirection and 2 back, with moving true throughout. Touching a
 * player starts GrabPlayer, which carries the player only while moving stays true and then calls
 * the camera's TeleportEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallmasterController : MonoBehaviour
{
    public float speed = 2f;
    public Vector3 normalDirection = new Vector3(0f, 1f, 0f);
    public Vector3 tangentDirection = new Vector3(-1f, 0f, 0f);
    public bool moving = false;

    bool grabbedPlayer = false;

    public IEnumerator WallmasterMove()
    {
        moving = true;
        // adjust the position
        transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y));

        Vector3 targetPos = transform.position + 2 * normalDirection.normalized;
        // Each leg ends within 0.1 of its target or when the hand dies. While canMove is false,
        // the hand holds still but the loop keeps waiting.
        while (!gameObject.GetComponent<HasHealth>().isDead && Vector3.Distance(transform.position, targetPos) > 0.1)
        {
            if (GetComponent<MovementBase>().canMove)
            {
                transform.position += speed * normalDirection * Time.deltaTime;
            }
            
            yield return null;
        }
        // The snap happens even when the leg ended through death. A dead hand therefore jumps
        // through the remaining end points.
        transform.position = targetPos;

        targetPos = transform.position + 3 * tangentDirection.normalized;
        while (!gameObject.GetComponent<HasHealth>().isDead && Vector3.Distance(transform.position, targetPos) > 0.1)
        {
            if (GetComponent<MovementBase>().canMove)
            {
                transform.position += speed * tangentDirection.normalized * Time.deltaTime;
            }

            yield return null;
        }
        transform.position = targetPos;

        targetPos = transform.position + -2 * normalDirection.normalized;
        while (!gameObject.GetComponent<HasHealth>().isDead && Vector3.Distance(transform.position, targetPos) > 0.1)
        {
            if (GetComponent<MovementBase>().canMove)
            {
                transform.position += speed * -normalDirection.normalized * Time.deltaTime;
            }

            yield return null;
        }
        transform.position = targetPos;
        moving = false;
    }

    void OnTriggerStay(Collider other)
    {
        // grabbedPlayer is only ever set to true, so each hand grabs at most once.
        if (other.gameObject.CompareTag("player") && !GetComponent<HasHealth>().invincible
        && !grabbedPlayer && !other.gameObject.GetComponent<HasHealth>().invincible)
        {
            grabbedPlayer = true;
            StartCoroutine(GrabPlayer(other.gameObject));
        }
    }

    private IEnumerator GrabPlayer(GameObject player)
    {
        player.GetComponent<BoxCollider>().enabled = false;
        player.GetComponent<MovementBase>().canControl = false;
        player.GetComponent<AttackController>().canAttack = false;
        // With the camera marked as transiting, Teleporter and RoomTrigger both ignore the player
        // during the carry.
        Camera.main.GetComponent<CameraController>().transiting = true;
        player.GetComponent<HasHealth>().AlterHealth(-1);
        player.GetComponent<SpriteRenderer>().sortingOrder = 0;
        // The carry ends when the hand stops moving or the player's tracker reports leaving
        // bounds.
        while (moving && player.GetComponent<LocalPositionTracker>().inBounds())
        {
            if (GetComponent<HasHealth>().isDead)
            {
                // If the hand dies mid-carry, the player gets back control, attacks, collider and
                // sorting order 2, and the transit flag is cleared.
                player.GetComponent<MovementBase>().canControl = true;
                player.GetComponent<AttackController>().canAttack = true;
                player.GetComponent<BoxCollider>().enabled = true;
                player.GetComponent<SpriteRenderer>().sortingOrder = 2;
                Camera.main.GetComponent<CameraController>().transiting = false;
                yield break;
            }
            // Attacks are disabled again every carried frame. Since WallmasterSpawner requires
            // canAttack, this also stops it from sending another hand at this player.
            player.GetComponent<AttackController>().canAttack = false;
            player.transform.position = transform.position;
            yield return null;
        }
        // A carry that was not cut short by death ends in a teleport to fixed coordinates, facing
        // north, without walking.
        Camera.main.gameObject.GetComponent<CameraController>().TeleportEffect(
            new Vector3(39.5f, 2), new Vector3(39.5f, 7, -10), 'n', false);
    }
}
