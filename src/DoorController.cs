/*
 * Opens a group of locked doors when a player spends a key on one of them. It also provides
 * coroutines that open or close a door together with any child doors. The door pieces are children
 * of one parent. A key collision opens every sibling that has a DoorController. Opening waits
 * briefly, then turns the collider into a trigger, moves the door to the Door layer and shows the
 * opened sprite. The opened flag stops repeated open calls from running twice.
 */
using System.Collections;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    public Sprite opened_door_image;
    public Sprite closed_door_image;
    
    public bool controlled_by_pushblock;
    public bool key_can_open = true;

    public bool playerTouching;
    private SpriteRenderer sr;
    private HasInventory inventory;
    private GameObject parent;
    public bool opened;
    public AudioClip door_open_sound;

    // Start is called before the first frame update
    void Start()
    {
        this.sr = GetComponent<SpriteRenderer>();
        // The parent groups the door pieces. The collision handler opens all of its children, and
        // playerAlignedWithDoor counts them to choose between horizontal and vertical.
        parent = transform.parent.gameObject;

        // When a shared inventory exists, keys come from that pool; otherwise they come from the
        // HasInventory on the root object /Player.
        if(SharedInventory.Instance != null) {
            inventory = SharedInventory.Instance;
        }
        else {
            inventory = GameObject.Find("/Player").transform.GetComponent<HasInventory>();
        }

        // A closed sprite set in the inspector takes priority; otherwise the starting sprite is
        // kept so CloseTheDoor can restore it.
        if(closed_door_image == null) {
            // Save closed image.
            closed_door_image = this.sr.sprite;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions do nothing when the door is already open, there are no keys, or the door is
        // flagged not to accept keys.
        if(opened || inventory.keys < 1 || !key_can_open) {
            return;
        }
        
        if (collision.gameObject.CompareTag("player"))
        {
            // If two player, OR if single player is aligned with the door.
            if (SharedInventory.Instance != null || playerAlignedWithDoor(collision.gameObject)) 
            {
                // One key opens the whole group. The first pass starts opening every sibling after
                // the first child. sub_id counts all children, so the child skipped is the first
                // one even if it lacks a DoorController. The second pass plays the sound once and
                // reaches the first door, while the opened guard turns repeat calls into no-ops.
                inventory.keys--;
                int sub_id = 0;
                foreach (Transform child in parent.transform)
                {
                    DoorController child_DC = child.gameObject.GetComponent<DoorController>();
                    if (sub_id != 0 && child_DC != null) // Exclude the first one for later to play sounds.
                        StartCoroutine(child.gameObject.GetComponent<DoorController>().OpenTheDoor());
                    sub_id++;
                }

                bool sound_played = false;
                foreach (Transform child in parent.transform)
                {
                    if (child.gameObject.GetComponent<DoorController>() != null)
                    {
                        if (!sound_played)
                        {
                            playDoorSound();
                            sound_played = true;
                        }
                        StartCoroutine(child.gameObject.GetComponent<DoorController>().OpenTheDoor());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets opened before the first yield so re-entrant calls stop at once, and opens door-bearing
    /// children recursively. After 0.15 s it makes the collider a trigger so players pass through,
    /// sets the Door layer and shows the opened sprite.
    /// </summary>
    public IEnumerator OpenTheDoor()
    {
        if (opened)
        {
            yield break;
        }
        opened = true;
        foreach (Transform child in transform)
        {
            if (child.gameObject.GetComponent<DoorController>() != null)
            {
                StartCoroutine(child.gameObject.GetComponent<DoorController>().OpenTheDoor());
            }
        }
        yield return new WaitForSeconds(.15f);
        GetComponent<BoxCollider>().isTrigger = true;
        gameObject.layer = LayerMask.NameToLayer("Door");
        sr.sprite = opened_door_image;
    }

    /// <summary>
    /// Closes door-bearing children first, then makes the collider solid again, restores the closed
    /// sprite and clears opened so a later OpenTheDoor can run.
    /// </summary>
    public IEnumerator CloseTheDoor()
    {
        if (!opened)
        {
            yield return null;
        }
        foreach (Transform child in transform)
        {
            if (child.gameObject.GetComponent<DoorController>() != null)
            {
                StartCoroutine(child.gameObject.GetComponent<DoorController>().CloseTheDoor());
            }
        }
        GetComponent<BoxCollider>().isTrigger = false;
        sr.sprite = closed_door_image;
        opened = false;
    }

    /// <summary>
    /// A parent with a single child means the y position is tested; otherwise x is tested. For
    /// example, y = 16 gives 16 % 11 = 5, which counts as aligned, and x = 23.5 gives 23.5 % 16 =
    /// 7.5, also aligned. Values must match exactly.
    /// </summary>
    private bool playerAlignedWithDoor(GameObject player) {
        GameObject parentObj = this.gameObject.transform.parent.gameObject;

        // Horizontal door.
        if(parentObj.transform.childCount == 1) {
            return player.transform.position.y % 11 == 5; 
        }
        // Vertical door.
        else {
            return player.transform.position.x % 16f == 7.5; 
        }
    }

    /// <summary>
    /// Plays at the main camera's position, so the volume does not depend on the door's distance; a
    /// missing clip is skipped.
    /// </summary>
    public void playDoorSound() {
        if(door_open_sound != null) {
            AudioSource.PlayClipAtPoint(door_open_sound, Camera.main.transform.position);
        }
    }
}
