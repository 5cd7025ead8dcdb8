/*
 * Keeps the sword beside the player it belongs to. Start finds the player by id: 0 means /Player
 * and 2 means /Player2. Update reads that player's facing char and moves the sword when it
 * changes. North and south place the sword unrotated above or below the player. East and west turn
 * it 90 degrees about z and place it to the side.
 */
using UnityEngine;

public class SwordController : MonoBehaviour
{
    /// <summary>
    /// This starts as 'a', the char Utilities.vecToDirectionChar returns for no direction.
    /// </summary>
    char prev_direction = 'a';
    ArrowKeyMovement movement;
    GameObject player;
    public int playerId;

    // Start is called before the first frame update
    void Start()
    {
        if (playerId == 0)
        {
            player = GameObject.Find("/Player");
        }
        else
        {
            player = GameObject.Find("/Player" + playerId.ToString());
        }
        movement = player.GetComponent<ArrowKeyMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        if (movement.direction != prev_direction)
        {
            // The sword is first snapped onto the player so each case adds its offset from there.
            // A char other than the four directions leaves the sword on the player.
            gameObject.transform.SetPositionAndRotation(player.transform.position, Quaternion.identity);
            switch (movement.direction)
            {
                case 'n':
                    gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(-.09f,.81f,0f), Quaternion.identity);
                    break;
                case 'e':
                    gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(.64f,-.06f,0f), Quaternion.Euler(0f,0f,90f));
                    break;
                case 's':
                    gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(.05f,-.81f,0f), Quaternion.identity);
                    break;
                case 'w':
                    gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(-.64f,-.06f,0f), Quaternion.Euler(0f,0f,90f));
                    break;
                default:
                    break;
            }
        }
    }
}
