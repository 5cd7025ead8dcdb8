/*
 * A block that slides one tile after the player pushes against it for half a second. push_from
 * limits which push direction is accepted, and 'a' accepts any. actived blocks further pushes
 * until RecoverBlock or GentleRecoverBlock, both started by other code, puts the block back at its
 * spawn position. A linked door opens when the slide finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PushableBlock : MonoBehaviour
{
    public char push_from = 'a';

    public bool actived = false;

    public AudioClip pushing_sound;

    public bool linked_to_door = false;

    public DoorController door;
    
    public bool moving = false;

    public GameObject arrow_prefab;

    private float push_elapsed = 0f;

    private Vector3 original_pos;

    void Start()
    {
        original_pos = gameObject.transform.position;
        // The arrow marker is created only for a fixed push direction; 'n' keeps the prefab's own
        // rotation.
        if (push_from != 'a' && arrow_prefab != null)
        {
            GameObject arrowTrigger = Instantiate(arrow_prefab, transform);
            switch (push_from)
            {
                case 'e': arrowTrigger.transform.rotation = Quaternion.Euler(0, 0, -90); break;
                case 's': arrowTrigger.transform.rotation = Quaternion.Euler(0, 0, 180); break;
                case 'w': arrowTrigger.transform.rotation = Quaternion.Euler(0, 0, 90); break;
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        // ignore the movement if the block are fired or moving
        if (actived) return;

        if (collision.gameObject.CompareTag("player"))
        {
            // A push counts only while the contact impulse is above 1 and
            // Utilities.vecToDirectionChar of it matches push_from; any other player contact
            // resets the timer.
            if (collision.impulse.magnitude > 1 &&
                (Utilities.vecToDirectionChar(collision.impulse) == push_from || push_from == 'a'))
            {
                push_elapsed += Time.deltaTime;
            }
            else
            {
                push_elapsed = 0f;
            }
        }

        // Time adds up by Time.deltaTime per collision callback, so about 0.5 seconds of steady
        // pushing triggers the slide. The slide direction comes from the last impulse.
        if (push_elapsed >= 0.5f)
        {
            actived = true;
            char moving_dir = Utilities.vecToDirectionChar(collision.impulse);
            StartCoroutine(MoveTheBlock(moving_dir));
        }
    }

    /// <summary>
    /// Losing contact with anything restarts the count.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        push_elapsed = 0f;
    }

    private IEnumerator MoveTheBlock(char dir)
    {
        // The block moves opposite to the vector Utilities.directionCharToVec gives for the
        // impulse character, at 2 units per second, then snaps exactly onto the target.
        Vector3 target_position = transform.position - Utilities.directionCharToVec(dir);

        if (pushing_sound != null)
        {
            AudioSource.PlayClipAtPoint(pushing_sound, Camera.main.transform.position);
        }

        moving = true;
        // move the block to target position
        while (Vector3.Distance(transform.position, target_position) > 0.01f)
        {
            transform.position = Vector3.MoveTowards(transform.position, target_position, Time.deltaTime * 2);
            yield return null;
        }

        transform.position = target_position;
        if (linked_to_door)
        {
            door.playDoorSound();
            StartCoroutine(door.OpenTheDoor());
        }

        moving = false;
    }

    public IEnumerator RecoverBlock() 
    {
        // After 2 seconds the block jumps back only if it is still actived; otherwise nothing
        // changes.
        yield return new WaitForSeconds(2f);
        if (actived) 
        {
            actived = false;
            transform.position = original_pos;
            push_elapsed = 0f;
        }
    }

    // gentle recover: slide the block back to its original position.
    public IEnumerator GentleRecoverBlock() 
    {
        if (actived)
        {
            moving = true;
            // Grid snapping is turned off for every ArrowKeyMovement while the block slides back,
            // and turned on again afterwards.
            ArrowKeyMovement[] players = FindObjectsOfType<ArrowKeyMovement>();
            foreach (ArrowKeyMovement p in players) 
            {
                p.grid_base_open = false;
            }
            actived = false;
            
            while (Vector3.Distance(transform.position, original_pos) > 0.01f)
            {
                transform.position = Vector3.MoveTowards(transform.position, original_pos, Time.deltaTime * 2);
                yield return null;
            }
            transform.position = original_pos;
            push_elapsed = 0f;
            foreach (ArrowKeyMovement p in players)
            {
                p.grid_base_open = true;
            }
            moving = false;
        }
    }
}
