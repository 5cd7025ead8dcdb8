using System.Collections;
using UnityEngine;

/// <summary>
/// The main camera. It slides one room over when the player leaves the room it shows, and runs the
/// teleport that stairs and wall hands use. transiting is true while either runs.
/// </summary>
public class CameraController : MonoBehaviour
{
    public bool transiting = false;

    private float transition_speed = 16f;

    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if (transiting)
        {
            return;
        }

        // Rooms are 16 by 11 and the room shown is centred 2 below the camera.
        Vector3 offset = player.transform.position - (transform.position - new Vector3(0f, 2f));
        if (offset.x > 8f)
        {
            StartCoroutine(Transit(new Vector3(16f, 0f)));
        }
        else if (offset.x < -8f)
        {
            StartCoroutine(Transit(new Vector3(-16f, 0f)));
        }
        else if (offset.y > 5.5f)
        {
            StartCoroutine(Transit(new Vector3(0f, 11f)));
        }
        else if (offset.y < -5.5f)
        {
            StartCoroutine(Transit(new Vector3(0f, -11f)));
        }
    }

    /// <summary>
    /// Slides the camera one room over, carrying the player on until it stands inside the new room.
    /// </summary>
    IEnumerator Transit(Vector3 shift)
    {
        transiting = true;
        ArrowKeyMovement movement = player.GetComponent<ArrowKeyMovement>();
        LocalPositionTracker tracker = player.GetComponent<LocalPositionTracker>();
        movement.canControl = false;

        Vector3 target = transform.position + shift;
        while (transform.position != target || !tracker.inRoomBounds())
        {
            transform.position = Vector3.MoveTowards(transform.position, target, transition_speed * Time.deltaTime);
            if (tracker.inRoomBounds())
            {
                player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            else
            {
                player.GetComponent<Rigidbody>().velocity = shift.normalized * movement.movementSpeed;
            }
            yield return null;
        }

        movement.canControl = true;
        transiting = false;
    }

    public void TeleportEffect(Vector3 player_destination, Vector3 camera_destination, char face_dir, bool walk_after_tp)
    {
        StartCoroutine(Teleport(player_destination, camera_destination, face_dir, walk_after_tp));
    }

    /// <summary>
    /// Puts the player and the camera at their destinations, walks the player one tile on if asked,
    /// then gives back what a wall hand's grab took.
    /// </summary>
    IEnumerator Teleport(Vector3 player_destination, Vector3 camera_destination, char face_dir, bool walk_after_tp)
    {
        transiting = true;
        ArrowKeyMovement movement = player.GetComponent<ArrowKeyMovement>();
        movement.canControl = false;
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.transform.position = player_destination;
        movement.direction = face_dir;
        transform.position = camera_destination;
        yield return null;

        if (walk_after_tp)
        {
            Vector3 target = player_destination + Utilities.directionCharToVec(face_dir);
            while (player.transform.position != target)
            {
                player.transform.position = Vector3.MoveTowards(player.transform.position, target, movement.movementSpeed * Time.deltaTime);
                yield return null;
            }
        }

        player.GetComponent<BoxCollider>().enabled = true;
        player.GetComponent<SpriteRenderer>().sortingOrder = 2;
        movement.canControl = true;
        transiting = false;
    }
}
