/*
 * Runs a two-door puzzle. Each switch is a TouchingPlayer child that sets door1 or door2, and
 * while both are set the children without a DoorController become passable. Separately, each
 * pushable block opens one DoorController once it is activated and at rest. If a block stays
 * activated longer than block_reset_time before the pair has latched open, the block recovers,
 * nearby players are pushed out and that door closes. door_open latches once both blocks rest
 * activated, and after that no reset happens.
 */
using UnityEngine;

public class DoubleDoorController : MonoBehaviour
{
    /// <summary>
    /// Players pushed out of a closing door are placed at the door's position minus this vector,
    /// for example one unit to its left with the default (1, 0).
    /// </summary>
    public Vector3 doorDirection = new Vector3(1, 0);
    public bool door1;
    public bool door2;
    public bool door_open;
    public DoorController doorObj1;
    public DoorController doorObj2;
    public PushableBlock block1;
    public PushableBlock block2;


    public AudioClip doorOpenSound;
    /// <summary>
    /// These flags make each open sound play once. sound_played for the pair is never cleared,
    /// while each per-door flag is cleared when its door closes so that door can sound again.
    /// </summary>
    private bool sound_played = false;
    private bool door1_sound_played = false;
    private bool door2_sound_played = false;
    public float block_reset_time = 2f;
    /// <summary>
    /// Seconds each block has stayed activated without a break; reset to zero on any frame it is
    /// not activated.
    /// </summary>
    private float block1_active_elapsed = 0f;
    private float block2_active_elapsed = 0f;
    
    // Start is called before the first frame update
    void Start()
    {
        // Every child must carry a BoxCollider.
        foreach(Transform child in transform) {
            // Each child's BoxCollider is switched on at start, whatever its inspector state.
            child.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Block and door logic runs first. The trigger pass below therefore reads door1 and door2
        // as set on the previous frame, so passability lags the switches by one frame.
        UpdateDoorAndBlock();

        // Open door when doors are not controlled by door opening puzzles.
        foreach (Transform child in transform)
        {
            // Every child without a DoorController is a trigger (passable) only while both flags
            // are set, and solid otherwise.
            if (child.GetComponent<DoorController>() == null)
            {
                if (door1 && door2)
                {
                    child.transform.GetComponent<BoxCollider>().isTrigger = true;
                }
                else
                {
                    child.transform.GetComponent<BoxCollider>().isTrigger = false;
                }
            }
        }

        // sub_id counts only TouchingPlayer children. The first one drives door1, and every later
        // one writes door2, with the last one winning.
        int sub_id = 0;
        foreach (Transform child in transform)
        {
            // Player on switches.
            if (child.GetComponent<TouchingPlayer>() != null)
            {

                if (child.GetComponent<TouchingPlayer>().playerTouching)
                {
                    if(sub_id == 0) {
                        door1 = true;
                    }
                    else {
                        door2 = true;
                    }
                }
                else
                {
                    if(sub_id == 0) {
                        door1 = false;
                    }
                    else {
                        door2 = false;
                    }
                }
            sub_id++;
            }
        }
        
    }

    private void UpdateDoorAndBlock() {
        
        // Play door sound first, before blocks sink in.
        if (doorObj1 != null && doorObj2 != null && doorObj1.opened && doorObj2.opened)
        {
            // Plays the first frame both doors report opened, and never again for this component.
            if (doorOpenSound != null && !sound_played)
            {
                AudioSource.PlayClipAtPoint(doorOpenSound, Camera.main.transform.position);
                sound_played = true;
            }
        }
        
        // If doors open once and block are sinking into the ground, assumme door to be open.
        if(doorObj2 != null && block2 != null) {
            // When both blocks are activated and at rest, door_open is set. Nothing here clears
            // it, so the timed reset below stops for good.
            if(block1.actived && block2.actived && !block1.moving && !block2.moving) {
                door_open = true;
            }

            // Open the doors if the doubleDoors is not open already.
            if (block1.actived && !block1.moving)
            {
                // Called every frame while the block rests activated. The opened guard in
                // OpenTheDoor makes repeats no-ops, and the flag limits the sound to once per
                // opening.
                StartCoroutine(doorObj1.OpenTheDoor());
                if(!door1_sound_played) {
                    doorObj1.playDoorSound();
                    door1_sound_played = true;
                }
            }

            if (block2.actived && !block2.moving)
            {
                StartCoroutine(doorObj2.OpenTheDoor());
                if (!door2_sound_played)
                {
                    doorObj2.playDoorSound();
                    door2_sound_played = true;
                }
            }

            // Record sinking elapsed time.
            if (block1.actived)
            {
                // Example with block_reset_time 2 and 0.5 s frames: elapsed reaches 2.0 on the
                // fourth frame, which is not greater than 2, and 2.5 on the fifth, which triggers
                // the reset.
                block1_active_elapsed += Time.deltaTime;
            }
            else
            {
                block1_active_elapsed = 0;
            }


            if (block2.actived)
            {
                block2_active_elapsed += Time.deltaTime;
            }
            else
            {
                block2_active_elapsed = 0;
            }

            GameObject[] players = GameObject.FindGameObjectsWithTag("player");

            if (block1_active_elapsed > block_reset_time && !door_open) {
                block1_active_elapsed = 0;
                StartCoroutine(block1.GentleRecoverBlock()); // Gently triggers the block recovery in 1 sec.
                
                // Kick the player to outside.
                foreach (GameObject player in players) {
                    // Players within one unit of the door are moved out before the door turns
                    // solid again, so they are not left inside the closed collider.
                    if(Vector3.Distance(player.transform.position, doorObj1.transform.position) <= 1f) {
                        player.transform.position = doorObj1.transform.position - doorDirection;
                    }
                }

                StartCoroutine(doorObj1.CloseTheDoor());
                // Clearing this flag lets the next opening of this door play its sound again.
                door1_sound_played = false;
            }

            // Mirrors the first block's reset for block2 and doorObj2.
            if (block2_active_elapsed > block_reset_time && !door_open) {
                block2_active_elapsed = 0;
                StartCoroutine(block2.GentleRecoverBlock()); // Gently triggers the block recovery in 1 sec.
                
                // Kick the player to outside.
                foreach (GameObject player in players) {
                    if(Vector3.Distance(player.transform.position, doorObj2.transform.position) < 1f) {
                        player.transform.position = doorObj2.transform.position - doorDirection;

                    }
                }

                StartCoroutine(doorObj2.CloseTheDoor());
                door2_sound_played = false;
            }
        }
    }
}
