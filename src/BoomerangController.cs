/*
 * Flies a boomerang once thrown. Each frame it spins and moves along init_dir while velocity is
 * positive. Velocity drops by 20 per second, so a throw starting at 10 goes out for half a second.
 * Once velocity turns negative, the boomerang heads back toward the object found at the attacker
 * path. Leaving the room or hitting an enemy zeroes velocity early, which starts the return.
 */
using UnityEngine;

public class BoomerangController : MonoBehaviour
{
    public bool thrown = false;
    public Vector3 init_dir = Vector3.zero;
    public float velocity;

    public string attacker = "/Player";
    AudioSource audioSource;

    private Transform player_transform;
    bool returning = false;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.Stop();

        // Despite its name, this holds whichever object attacker names. If that object is
        // destroyed, Update later destroys the boomerang.
        player_transform = GameObject.Find(attacker).transform;
        // boomerang is put down or stored in the inventory
        if (!thrown)
        {
            GetComponent<SpriteRenderer>().sortingLayerName = "Below Player";
        }
    }

    // Update is called once per frame
    void Update()
    {
    	if (!thrown)
        {
            return;
        }

        if ((attacker == "/Player" || attacker == "/Player1") && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
        // Rewinding at 0.2 seconds loops only the opening of the clip for as long as the boomerang
        // flies.
        if (audioSource.isPlaying && audioSource.time > 0.2f)
        {
            audioSource.time = 0f;
        }

        if (player_transform == null)
        {
            Destroy(gameObject);
            return;
        }

    	// Two conditions narrow this check. A zero local position is ignored, and velocity > 0
    	// limits it to the outward flight.
    	if (!GetComponent<LocalPositionTracker>().inRoomBounds() && 
        GetComponent<LocalPositionTracker>().getLocalPos() != Vector3.zero &&
        velocity > 0f)
    	{
    		velocity = 0f;
            returning = true;
    	}

        transform.Rotate(0, 0, Time.deltaTime * 1800);
        // Decay stops once velocity is at or below -10, so the return speed settles near 10.
        if (velocity > -10f){
            velocity -= Time.deltaTime * 20;
        }
        if (velocity >= 0)
        {
            GetComponent<Rigidbody>().velocity = velocity * init_dir;
        }
        else
        {
            returning = true;
            // Velocity is negative here, so the thrower-to-boomerang offset is reversed and steers
            // the boomerang toward the thrower.
            GetComponent<Rigidbody>().velocity = (transform.position - player_transform.position).normalized * velocity;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(!thrown)
        {
            return;
        }

        if (other.gameObject.CompareTag("enemy"))
        {
            if (velocity > 0)
            {
                velocity = 0f;
            }
            returning = true;

            // A boomerang thrown by a non-player vanishes on any enemy contact. One thrown by
            // /Player1 vanishes only against an enemy carrying RandomBoomerangAttack.
            if ((attacker != "/Player" && attacker != "/Player1") || 
            (attacker == "/Player1" &&
            other.gameObject.GetComponent<RandomBoomerangAttack>() != null)
            )
            {
                Destroy(gameObject);
            }
        }

        if (other.gameObject.CompareTag("player")){
            // Only an outgoing boomerang from a non-player hurts a player. It takes 2 health, with
            // the direction running from the thrower to the player.
            if (attacker != "/Player" && attacker != "/Player1" && !returning)
            {
                HasHealth hh = other.gameObject.GetComponent<HasHealth>();
                Vector3 dir = other.gameObject.transform.position - player_transform.position;
                hh.AlterHealth(-2, dir);
            }
        }
        
        if (other.gameObject.CompareTag("heart") || 
            other.gameObject.CompareTag("rupee") || 
            other.gameObject.CompareTag("bomb"))
        {
            if (attacker == "/Player" || attacker == "/Player1"){
                other.transform.position = GameObject.Find(attacker).transform.position;
            }
        }
    }
}
