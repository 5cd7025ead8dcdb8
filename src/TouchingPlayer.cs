/*
 * Tracks whether a player-tagged object is touching this object, through either solid collisions
 * or trigger overlap. playerInTrigger stops a collision exit from clearing playerTouching while
 * the player is still inside the trigger. Leaving the trigger clears both flags.
 */
using UnityEngine;

public class TouchingPlayer : MonoBehaviour
{
    public bool playerTouching;
    public bool playerInTrigger;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("player"))
        {
            playerTouching = true;
        }
    }
    
    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("player") && !playerInTrigger)
        {
            playerTouching = false;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("player"))
        {
            playerTouching = true;
            playerInTrigger = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("player"))
        {
            playerTouching = false;
            playerInTrigger = false;
        }
    }
}
