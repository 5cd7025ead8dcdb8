/*
 * Sends pooled wall hands at players standing against a room wall. OnEnable creates
 * activeWallmasters hands and starts a repeating sound, and OnDisable destroys the hands. Each
 * Update checks every player found at Start. A player qualifies when touching a wall outside the
 * corners, able to attack, after the cooldown. That player gets the next pooled hand, placed
 * nearby with directions for that wall, and WallmasterMove then drives it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallmasterSpawner : MonoBehaviour
{
    public int activeWallmasters = 3;
    GameObject[] players;
    public GameObject wallmasterObject;
    GameObject[] hands;
    int currentHand;

    float timeLastSpawned;
    public float spawnCooldown = 2f;
    public AudioClip wallmasterSound;
    // Start is called before the first frame update
    void Start()
    {
        // Back-dating by the cooldown lets the first spawn happen almost at once. The check is
        // strict, so it still waits at least one frame.
        timeLastSpawned = Time.time - spawnCooldown;
        // Players are gathered only once, so ones appearing later are never checked.
        players = GameObject.FindGameObjectsWithTag("player");
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so the hands exist by the first Update.
        StartCoroutine(LoopSound());

        hands = new GameObject[activeWallmasters];
        for (int i = 0; i < activeWallmasters; i++)
        {
            hands[i] = Instantiate(wallmasterObject, transform.position, Quaternion.identity);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        foreach (GameObject player in players)
        {
            // Only the hand at currentHand is considered. If it is still moving, nothing spawns
            // even when another hand is idle.
            if (playerTouchingWall(player) && !playerInCorner(player) &&
            player.GetComponent<AttackController>().canAttack &&
            Time.time - timeLastSpawned > spawnCooldown && hands[currentHand] != null && !hands[currentHand].GetComponent<WallmasterController>().moving)
            {
                timeLastSpawned = Time.time;
                switch (getTouchingWall(player))
                {
                    case 0:
                        // On the top wall, the hand starts 3 right and 1 above the player. It
                        // moves down 2, left 3, then back up 2, passing roughly one unit below the
                        // player's start.
                        hands[currentHand].transform.position = player.transform.position + new Vector3(3f,1f);
                        hands[currentHand].GetComponent<SpriteRenderer>().flipX = true;
                        hands[currentHand].GetComponent<SpriteRenderer>().flipY = true;
                        hands[currentHand].GetComponent<WallmasterController>().normalDirection = new Vector3(0,-1);
                        hands[currentHand].GetComponent<WallmasterController>().tangentDirection = new Vector3(-1,0);
                        break;
                    case 1:
                        hands[currentHand].transform.position = player.transform.position + new Vector3(2f,-3f);
                        hands[currentHand].GetComponent<SpriteRenderer>().flipX = true;
                        hands[currentHand].GetComponent<SpriteRenderer>().flipY = false;
                        hands[currentHand].GetComponent<WallmasterController>().normalDirection = new Vector3(-1,0);
                        hands[currentHand].GetComponent<WallmasterController>().tangentDirection = new Vector3(0,1);
                        break;
                    case 2:
                        hands[currentHand].transform.position = player.transform.position + new Vector3(3f,-2f);
                        hands[currentHand].GetComponent<SpriteRenderer>().flipX = true;
                        hands[currentHand].GetComponent<SpriteRenderer>().flipY = false;
                        hands[currentHand].GetComponent<WallmasterController>().normalDirection = new Vector3(0,1f);
                        hands[currentHand].GetComponent<WallmasterController>().tangentDirection = new Vector3(-1,0);
                        break;
                    default:
                        hands[currentHand].transform.position = player.transform.position + new Vector3(-2f,-3f);
                        hands[currentHand].GetComponent<SpriteRenderer>().flipX = false;
                        hands[currentHand].GetComponent<SpriteRenderer>().flipY = false;
                        hands[currentHand].GetComponent<WallmasterController>().normalDirection = new Vector3(1,0f);
                        hands[currentHand].GetComponent<WallmasterController>().tangentDirection = new Vector3(0,1);
                        break;
                }
                StartCoroutine(hands[currentHand].GetComponent<WallmasterController>().WallmasterMove());
                // Hands are reused in turn: with 3, the index runs 0, 1, 2, 0. activeWallmasters
                // must be at least 1 for hands[currentHand] to exist.
                currentHand++;
                currentHand %= activeWallmasters;
            }
        }
    }

    void OnDisable()
    {
        foreach (GameObject hand in hands)
        {
            Object.Destroy(hand);
        }
    }

    bool playerTouchingWall(GameObject player)
    {
        Vector2 localPos = player.GetComponent<LocalPositionTracker>().getLocalPos();
        // A local x or y of 2.5 or less counts as touching a wall, as does x at 13.5 or more or y
        // at 9.02 or more.
        if (localPos.x <= 2.5 || localPos.y <= 2.5 || localPos.x >= 13.5 || localPos.y >= 9.02)
        {
            return true;
        }
        return false;
    }

    bool playerInCorner(GameObject player)
    {
        Vector2 localPos = player.GetComponent<LocalPositionTracker>().getLocalPos();
        // Any position touching two walls falls inside one of these corner boxes. Excluding
        // corners therefore leaves getTouchingWall a single wall to report.
        if ((localPos.x <= 3.3 && localPos.y <= 3.3) ||
        (localPos.x <= 3.3 && localPos.y >= 8) ||
        (localPos.x >= 12.8 && localPos.y <= 3.3) ||
        (localPos.x >= 12.8 && localPos.y >= 8))
        {
            return true;
        }
        return false;
    }

    int getTouchingWall(GameObject player)
    {
        if (!playerTouchingWall(player))
        {
            return -1;
        }
        Vector2 localPos = player.GetComponent<LocalPositionTracker>().getLocalPos();
        // Walls are checked top, right, bottom, then left. A local position of (14, 5) returns 1,
        // the right wall.
        if (localPos.y >= 9)
        {
            return 0;
        }
        if (localPos.x >= 13.5)
        {
            return 1;
        }
        if (localPos.y <= 2.5)
        {
            return 2;
        }
        return 3;
    }

    IEnumerator LoopSound()
    {
        // The sound repeats every 2 seconds while the object is active. Deactivating it stops the
        // coroutine, and OnEnable starts a fresh one.
        while (gameObject.activeSelf)
        {
            AudioSource.PlayClipAtPoint(wallmasterSound, Camera.main.transform.position);
            yield return new WaitForSeconds(2f);
        }
    }
}
