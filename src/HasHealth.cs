using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/*
  * A component to be added to any game object that 
  * wants to keep track of health, mostly the player and
  * enemies in this case.
  */

public class HasHealth : MonoBehaviour
{
    public int health;                   // entity's current health.
    public int maxHealth;				// entity's maximum health
    public bool isDead = false;			// bool to check if entity is dead

    public AudioClip hurt_sound;
    public AudioClip death_sound;

    public float knockback_force = 10f;

    /*
     * invincible bool to provide flexibility. For example, Player 2 may not want
     * Link to take any hits while he is casting a spell. 
     */
    public bool invincible = false;     

    protected Rigidbody rb;
    protected SpriteRenderer sr;

    // sets both the health and max health of the entity
    public void SetInitialHealth(int hp)
    {
        health = hp;
        maxHealth = hp;
    }

    // returns health of the entity
    public int GetHealth()
    {
        return health;
    }

    /// <summary>
    /// Gains apply even while invincible and are not clamped to maxHealth, so callers must clamp.
    /// Losses can take health below zero.
    /// </summary>
    public virtual void AlterHealth(int hp_change, Vector3 dmg_src)
    {
        if (isDead)
        {
            return; // can't alter an entity's health if its already dead
        }

        //health gain
        if (hp_change >= 0)
        {
            health += hp_change;
        }
      
        //health loss. dependant on invincible bool
        else if (!invincible)
        {
            health += hp_change;

            // Play hurt sound
            if (hurt_sound != null && health > 0)
            {
                AudioSource.PlayClipAtPoint(hurt_sound, Camera.main.transform.position);
            }



            // Knockback, flashing and about 0.8 s of invincibility.
            StartCoroutine(HitEffect(dmg_src, knockback_force));
        }
    }

    public virtual void AlterHealth(int hp_change)
    {
        if (isDead)
        {
            return; // can't alter an entity's health if its already dead
        }

        //health gain
        if (hp_change >= 0)
        {
            health += hp_change;
        }

        //health loss. dependant on invincible bool
        else if (!invincible)
        {
            health += hp_change;

            // Play hurt sound
            if (hurt_sound != null && health > 0)
            {
                AudioSource.PlayClipAtPoint(hurt_sound, Camera.main.transform.position);
            }



            // This overload has no knockback: four flashes (0.8 s) and 1 s of invincibility.
            StartCoroutine(Flashing(4));
            StartCoroutine(MakeInvincibleForSeconds(1.0f));
        }
    }


    /// <summary>
    /// One flash (0.2 s) with control removed, then a stop, then control back unless dead, then
    /// three more flashes (0.6 s) before invincibility ends.
    /// </summary>
    IEnumerator HitEffect(Vector3 knockback_dir, float hit_force)
    {
        invincible = true;
        if (GetComponent<MovementBase>() != null)
        {
            rb.velocity = Vector3.zero;
            GetComponent<MovementBase>().canControl = false;

            // No impulse is applied on a lethal hit or while the entity cannot move, for example
            // while stunned.
            if(GetComponent<MovementBase>().canMove && health > 0)
            {
                rb.AddForce(Utilities.cardinalize_dir(knockback_dir) * hit_force, ForceMode.Impulse);
            }
        }

        yield return StartCoroutine(Flashing(1));
        rb.velocity = Vector3.zero;
        if (GetComponent<MovementBase>() != null && !isDead)
        {
            GetComponent<MovementBase>().canControl = true;
        }

        yield return StartCoroutine(Flashing(3));
        invincible = false;
    }

    IEnumerator MakeInvincibleForSeconds(float seconds)
    {
        invincible = true;
        yield return new WaitForSeconds(seconds);
        invincible = false;
    }

    /// <summary>
    /// Each cycle is 0.1 s green and then 0.1 s of the original colour, so num cycles take num ×
    /// 0.2 s.
    /// </summary>
    public IEnumerator Flashing(int num)
    {
        Color orig_color = sr.color;

        for (int i = 0; i < num; ++i)
        {
            sr.color = Color.green;
            yield return new WaitForSeconds(0.1f);
            sr.color = orig_color;
            yield return new WaitForSeconds(0.1f);
        }
    }


    protected void Start()
    {
        rb = this.GetComponent<Rigidbody>();
        sr = GetComponent<SpriteRenderer>();

        if (death_sound == null)
        {
            death_sound = hurt_sound;
        }
    }

    // Update is called once per frame
    protected void Update()
    {
        // you can change this code to call a death routine.
        if (health <= 0)
        {
            // Death is noticed here, in the frame after health drops. isDead latches, so the death
            // sound plays only once.
            if (!isDead && death_sound != null)
            {
                AudioSource.PlayClipAtPoint(death_sound, Camera.main.transform.position);
            }
            isDead = true;
        }
    }
}
