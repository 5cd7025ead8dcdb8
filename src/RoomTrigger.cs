/*
 * Runs one room's encounter through its child objects. While the player stays in the trigger and
 * the camera is not transiting, it does the following once per visit: enlarges the collider,
 * spawns enemy children, types dialogue, closes doors and activates push blocks. If the player
 * walks far enough away, Update hides and heals the enemies and restores the collider, so the next
 * visit starts over. Once no enemy-tagged child remains, Update opens the doors and reveals the
 * other children once as loot. It destroys the room when no children are left.
 */
using UnityEngine;
using System.Collections;

public class RoomTrigger : MonoBehaviour
{
    bool enemiesSpawned = false;
    public GameObject spawnEffect;
    public AudioClip enemiesDefeatedSound;
    public AudioClip dialogueSound;
    public AudioClip onEnterSound;
    bool lootSpawned = false;

    /// <summary>
    /// These are the idle collider size and center. Start and each reset apply them, while entering
    /// swaps in a 1.01 square.
    /// </summary>
    public Vector3 scaleOnSpawn = new Vector3(0.85f, 0.85f);
    public Vector3 posOnSpawn = new Vector3(0, 0);

    void Start()
    {
        GetComponent<BoxCollider>().size = scaleOnSpawn;
        GetComponent<BoxCollider>().center = posOnSpawn;
    }

    // Update is called once per frame
    void Update()
    {
        if (enemiesSpawned)
        {
            Vector3 playerPos = GameObject.Find("Player").transform.position;
            // Being more than 8 units away horizontally or 5.5 vertically counts as leaving. For
            // example, a player 9 units to the right resets the room even at the same height.
            if (Mathf.Abs(transform.position.x - playerPos.x) > 8 ||
                Mathf.Abs(transform.position.y - playerPos.y) > 5.5f)
            {
                enemiesSpawned = false;
                foreach (Transform child in transform)
                {
                    if (child.gameObject.CompareTag("enemy") || child.gameObject.CompareTag("dialogue"))
                    {
                        if (child.GetComponent<HasHealth>() != null)
                        {
                            // Enemies get back full maxHealth and movement, so a returning player
                            // meets them fresh.
                            child.GetComponent<HasHealth>().health = child.GetComponent<HasHealth>().maxHealth;
                        }
                        if (child.GetComponent<MovementBase>() != null)
                        {
                            child.GetComponent<MovementBase>().canMove = true;
                        }
                        
                        child.gameObject.SetActive(false);
                    }
                    else if (child.gameObject.CompareTag("wall"))
                    {
                        // Wall-tagged children must carry a PushableBlock, since its recovery
                        // coroutine is started without a check.
                        StartCoroutine(child.GetComponent<PushableBlock>().RecoverBlock());
                    }
                }
                GetComponent<BoxCollider>().size = scaleOnSpawn;
                GetComponent<BoxCollider>().center = posOnSpawn;
                enemiesSpawned = false;
            }
        }

        // Iterating a Transform includes inactive children, so hidden enemies still end Update
        // here. Only destroyed or reparented enemies let the door and loot steps below run.
        foreach (Transform child in transform)
        {
            if (child.gameObject.CompareTag("enemy"))
            {
                return;
            }
        }
        if (GameObject.Find("Player").GetComponent<PlayerController>().game_over == false)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.CompareTag("door"))
                {
                    // This flag is reset per door group, so each group plays the sound once rather
                    // than once per door.
                    bool hasPlayedSound = false;
                    foreach (Transform gchild in child.transform)
                    {
                        // Doors marked controlled_by_pushblock are skipped, along with those
                        // already opened.
                        if (!gchild.gameObject.GetComponent<DoorController>().opened &&
                        !gchild.gameObject.GetComponent<DoorController>().controlled_by_pushblock)
                        {
                            if (!hasPlayedSound)
                            {
                                gchild.GetComponent<DoorController>().playDoorSound();
                                hasPlayedSound = true;
                            }
                            StartCoroutine(gchild.gameObject.GetComponent<DoorController>().OpenTheDoor());
                        }
                    }
                }
            }
        }

        // This runs once per room, and only after every enemy child is gone. A room with no enemy
        // children reaches it on its first Update.
        if (lootSpawned == false && 
        GameObject.Find("Player").GetComponent<PlayerController>().game_over == false)
        {
            lootSpawned = true;
            if (enemiesDefeatedSound != null)
            {
                AudioSource.PlayClipAtPoint(enemiesDefeatedSound, Camera.main.transform.position, 0.5f);
            }
            foreach (Transform child in transform)
            {
                if (!child.gameObject.CompareTag("enemy"))
                {
                    // Every remaining child is switched on, which reveals loot that stayed hidden
                    // during the fight.
                    child.gameObject.SetActive(true);
                }

                if (child.GetComponent<PushableBlock>() != null)
                {
                    // Push blocks are switched off on clearing, the reverse of what entering does.
                    child.GetComponent<PushableBlock>().actived = false;
                }
            }
        }

        if (gameObject.transform.childCount == 0)
        {
            Object.Destroy(gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("player"))
        {
            if (!enemiesSpawned && other.GetComponent<PlayerController>().game_over == false)
            {
                // The collider grows before the transit check. During a camera transit,
                // enemiesSpawned stays false, so the next stay frame tries again with the larger
                // trigger.
                GetComponent<BoxCollider>().size = new Vector3(1.01f, 1.01f);
                GetComponent<BoxCollider>().center = new Vector3(0f,0f);
                if (Camera.main.GetComponent<CameraController>() !=null && 
                Camera.main.GetComponent<CameraController>().transiting == true)
                {
                    return;
                }
                
                if (onEnterSound != null)
                {
                    AudioSource.PlayClipAtPoint(onEnterSound, Camera.main.transform.position);
                }

                foreach (Transform child in transform)
                {
                    if (child.gameObject.CompareTag("enemy"))
                    {
                        StartCoroutine(SpawnEnemy(child.gameObject));
                    }
                    else if (child.gameObject.CompareTag("dialogue"))
                    {
                        StartCoroutine(SpawnDialogue(child.gameObject));
                    }
                    else if (child.gameObject.CompareTag("door"))
                    {
                        bool hasPlayedSound = false;
                        foreach (Transform gchild in child.transform)
                        {
                            // The sound plays for the first door in the group that is open, yet
                            // every door in the group is closed.
                            if (!hasPlayedSound &&
                            gchild.gameObject.GetComponent<DoorController>().opened)
                            { 
                                gchild.gameObject.GetComponent<DoorController>().playDoorSound();
                                hasPlayedSound = true;
                            }
                            StartCoroutine(gchild.gameObject.GetComponent<DoorController>().CloseTheDoor());
                        }
                        if (child.GetComponent<PushableBlock>() != null)
                        {
                            child.GetComponent<PushableBlock>().actived = true;
                        }
                    }
                }
                // Set after the loop, this flag blocks further spawning until Update's reset
                // clears it.
                enemiesSpawned = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
    }

    IEnumerator SpawnEnemy(GameObject enemy)
    {
        // The spawn effect appears first, and the enemy becomes active 0.1 seconds later.
        Instantiate(spawnEffect, enemy.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        enemy.gameObject.SetActive(true);
    }

    IEnumerator SpawnDialogue(GameObject dialogue)
    {
        TextMesh textmesh = dialogue.GetComponent<TextMesh>(); 
        // The full text is saved and cleared, then added back one letter per 0.1 seconds with a
        // sound each. A five-letter line takes 0.5 seconds and ends holding its full text again,
        // so a later visit types it anew.
        string words = textmesh.text;
        textmesh.text = string.Empty;
        dialogue.SetActive(true);

        foreach (char letter in words.ToCharArray())
        {
            yield return new WaitForSeconds(0.1f);
            textmesh.text += letter;
            
            // stop printing words if the camera is transiting
            if (Camera.main.GetComponent<CameraController>().transiting == true)
            {
                // A camera transit shows the whole text at once and stops typing and sounds.
                textmesh.text = words;
                yield break;
            }
            AudioSource.PlayClipAtPoint(dialogueSound, Camera.main.transform.position);
        }
    }
}
