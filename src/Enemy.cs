/*
 * Handles an enemy's reactions to touching other colliders, and its death. A weapon hit picks a
 * damage amount and applies it through HasHealth, adding knockback only when the enemy is nearly
 * grid-aligned across the hit direction. Boomerangs stun the enemy, and staying on the player
 * damages them. Update starts Die once HasHealth reports death; Die hides the sprite, waits out
 * the death effect, spawns children or a random drop, and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(HasHealth))]
[RequireComponent(typeof(MovementBase))]

public class Enemy : MonoBehaviour
{
    /* damage_dealt is the amount of damage dealt to the player
     * Its default value, -1, means that the amount of damage is determined by a combination of the enemy's position and direction of movement
     */
    public int damage_dealt = -1;
    public bool obstacle = false;
    public bool destroyOnTouch = false;
    public bool stunnable = true;
    public GameObject deathEffect = null;

    protected HasHealth hp;
    protected Rigidbody rb;
    protected MovementBase movement;
    protected PlayerController playerController;

    public float dropRate;
    [Tooltip("Heart, Rupee, Bomb")]
    public float[] dropChances = new float[3];
    public GameObject item_heart;
    public GameObject item_rupee;
    public GameObject item_bomb;

    /// <summary>
    /// Set as Die begins, so the coroutine runs once even though Update sees isDead on every later
    /// frame.
    /// </summary>
    private bool dying = false;

    private GameObject[] players;

    // Start is called before the first frame update
    protected void Start()
    {
        hp = this.GetComponent<HasHealth>();
        rb = this.GetComponent<Rigidbody>();
        movement = this.GetComponent<MovementBase>();
        playerController = GameObject.Find("Player").GetComponent<PlayerController>();
        players = GameObject.FindGameObjectsWithTag("player");
    }

    public virtual void Idle()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (playerController != null && playerController.game_over)
        {
            GameObject.Destroy(this.gameObject);
        }

        if (hp.isDead && !dying)
        {
            StartCoroutine(Die());
        }
    }

    IEnumerator Die()
    {
        dying = true;
        rb.velocity = Vector3.zero;
        movement.canMove = false;
        this.GetComponent<SpriteRenderer>().enabled = false;

        if (deathEffect != null)
        {
            Instantiate(deathEffect, transform.position, Quaternion.identity);
        }

        yield return new WaitForSeconds(0.16f);

        // Each child is copied at the enemy's position before the enemy, and the original child
        // with it, is destroyed. An enemy with children never rolls a random drop.
        if (gameObject.transform.childCount > 0)
        {
            foreach (Transform child in transform)
            {
                Instantiate(child.gameObject, transform.position, Quaternion.identity);
            }
        }
        else if (Random.value < dropRate)
        {
            // drop item
            float roll = Random.value;
            GameObject item = null;

            // dropChances act as cumulative bands. With {0.2, 0.5, 0.1}, a roll of 0.6 lands
            // between 0.2 and 0.7 and drops a rupee, 0.75 drops a bomb, and 0.9 drops nothing.
            if (roll < dropChances[0])
            {
                item = item_heart;
            }
            else if (roll < dropChances[0] + dropChances[1])
            {
                item = item_rupee;
            }
            else if (roll < dropChances[0] + dropChances[1] + dropChances[2])
            {
                item = item_bomb;
            }



            if (item != null)
            {
                Instantiate(item, transform.position, Quaternion.identity);
            }
        }

        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Starts from the object named Player and replaces it with any player in the cached tagged
    /// list that is within 200 units and closer than the best so far.
    /// </summary>
    private GameObject getClosestPlayer()
    {
        float min_magnitude = 200;
        GameObject closest = GameObject.Find("Player");

        foreach (GameObject player in players)
        {
            if ((player.transform.position - transform.position).magnitude < min_magnitude)
            {
                closest = player;
                min_magnitude = (player.transform.position - transform.position).magnitude;
            }
        }

        return closest;
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.CompareTag("weapon"))
        {
            if (!obstacle)
            {

                rb.velocity = Vector3.zero;
                Vector3 direction = getClosestPlayer().transform.position - transform.position;
                direction = Utilities.cardinalize_dir(direction);
                // Damage defaults to -1 and an arrow sets -2. An Aquamentus hit from the wrong
                // side sets 0, which HasHealth adds as a gain of nothing, with no flash or
                // knockback.
                int damage = -1;

                ThrownSwordController sword = other.GetComponent<ThrownSwordController>();
                if ((sword != null && !sword.isSword))
                {
                    // An Arrow has been fired
                    damage = -2;
                }

                if ((GetComponent<CustomAquamentusMovement>() != null))
                {
                    CustomAquamentusMovement aqua = GetComponent<CustomAquamentusMovement>();
                    // The hit counts only when it comes from the right and the hostility x plus
                    // 0.75 is left of the enemy, or from the left and the hostility x minus 1.25
                    // is right of it. A counted hit sets hostility from GetDamageSource.
                    if ((other.gameObject.transform.position.x > aqua.transform.position.x) &&  (aqua.GetHostilityX() + .75 < aqua.transform.position.x))
                    {
                        aqua.hostility = aqua.GetDamageSource(other.gameObject.transform.position.x);
                    }
                    else if (other.gameObject.transform.position.x < aqua.transform.position.x && (aqua.GetHostilityX() - 1.25 > aqua.transform.position.x))
                    {
                        aqua.hostility = aqua.GetDamageSource(other.gameObject.transform.position.x);
                    }
                    else
                    {
                        damage = 0;
                    }
                }

                // This is the offset within the grid cell. With a gridSize of 1, x = 3.9 gives
                // rel_x 0.9, which is past 0.85, so a vertical hit counts as aligned.
                float rel_x = Mathf.Abs(rb.position.x) % movement.gridSize;
                float rel_y = Mathf.Abs(rb.position.y) % movement.gridSize;
                bool pierce = false;

                if (direction.y != 0)
                {
                    
                    if (rel_x < 0.15 || rel_x > 0.85)
                    {
                        pierce = true;
                    }
                }
                if (direction.x != 0)
                {
                    if (rel_y < 0.15 || rel_y > 0.85)
                    {
                        pierce = true;
                    }
                }
                // An aligned hit uses the knockback overload, pushing along -direction, away from
                // the player. Otherwise the plain overload only flashes the enemy and grants a
                // second of invincibility.
                if (pierce)
                {
                    hp.AlterHealth(damage, -direction);
                }
                else
                {
                    hp.AlterHealth(damage);
                }

            }
        }

        else if (other.gameObject.CompareTag("boomerang"))
        {
            
            if (other.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 0 && stunnable)
            {
                StartCoroutine(BoomerangStun());
            }
        }
        else if (other.gameObject.CompareTag("wall") || other.gameObject.CompareTag("water"))
        {
         
            rb.velocity = Vector3.zero;
        }
    }


    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("player"))
        {
            // Runs on every frame of overlap. The enemy's own invincibility, player god mode, or
            // the player being outside room bounds skips the damage, but destroyOnTouch still
            // removes the enemy.
            if (!hp.invincible && !other.gameObject.GetComponent<PlayerController>().god_mode && other.gameObject.GetComponent<LocalPositionTracker>().inRoomBounds())
            {
                Vector3 direction = other.transform.position - rb.position;
                direction = Utilities.cardinalize_dir(direction);
                other.gameObject.GetComponent<HasHealth>().AlterHealth(damage_dealt, direction);
            }
            if (destroyOnTouch)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    IEnumerator BoomerangStun()
    {
        // A single-health enemy that is not an obstacle dies from the boomerang. Die then destroys
        // the object after 0.16 seconds, which also ends this coroutine.
        if (hp.maxHealth == 1 && !obstacle)
        {
            hp.AlterHealth(-1);
            yield return null;
        }

        // Gets stunned if not killed
        float endTime = Time.time + 2;
        // canMove is reasserted every frame for two seconds, so anything that sets it back to true
        // within that window is overridden.
        while (Time.time < endTime)
        {
            movement.canMove = false;
            yield return null;
        }
        movement.canMove = true;
    }
}
