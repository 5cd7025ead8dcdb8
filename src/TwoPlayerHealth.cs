/*
 * Per-player health that copies every change into the SharedHealth singleton, so both players draw
 * on one pool. Healing applies while the player is alive. Damage applies only when not invincible
 * and starts an invincibility window, with knockback when a damage source is given. Update turns
 * health at or below zero into the dead state, after which every change is ignored.
 */
using UnityEngine;
using System.Collections;

public class TwoPlayerHealth : HasHealth
{
    public override void AlterHealth(int hp_change, Vector3 dmg_src)
    {
        if (isDead)
        {
            return;
        }
        // Zero counts as healing, so it triggers no effects. Damage taken while invincible is
        // dropped for both this player and the shared pool.
        if (hp_change >= 0f)
        {
            health += hp_change;
            SharedHealth.Instance.health += hp_change;
        }
        else if (!invincible)
        {
            health += hp_change;
            // No hurt sound when a hit lands on 0 or below; Update plays the death sound instead.
            if (hurt_sound != null && health > 0)
            {
                AudioSource.PlayClipAtPoint(hurt_sound, Camera.main.transform.position);
            }

            // HitEffect sets invincible at once, so further hits are ignored until its flashing
            // ends.
            StartCoroutine(HitEffect(dmg_src, knockback_force));
            SharedHealth.Instance.health += hp_change;
        }
    }

    public override void AlterHealth(int hp_change)
    {
        if (isDead)
        {
            return;
        }
        
        if(hp_change >= 0f) {
            health += hp_change;
            SharedHealth.Instance.health += hp_change;
            return;
        }

        if(!invincible) {
            health += hp_change;
            if(hurt_sound != null && health > 0) {
                AudioSource.PlayClipAtPoint(hurt_sound, Camera.main.transform.position);
            }

            // Without a source there is no knockback; four flashes run alongside a separate
            // one-second invincibility.
            StartCoroutine(Flashing(4));
            StartCoroutine(MakeInvincibleForSeconds(1f));
            SharedHealth.Instance.health += hp_change;
        }
    }

    /// <summary>
    /// Control is removed while an impulse scaled by hit_force pushes the player during one flash.
    /// Velocity is then zeroed to end the slide, control returns unless the player is dead, and
    /// invincibility lasts three more flashes.
    /// </summary>
    IEnumerator HitEffect(Vector3 knockback_dir, float hit_force) {
        invincible = true;
        if(GetComponent<MovementBase>() != null) {
            rb.velocity = Vector3.zero;
            GetComponent<MovementBase>().canControl = false;
			if (GetComponent<MovementBase>().canMove && health > 0)
            rb.AddForce(Utilities.cardinalize_dir(knockback_dir) * hit_force, ForceMode.Impulse);
        }

        yield return StartCoroutine(Flashing(1));
        rb.velocity = Vector3.zero;

        if(GetComponent<MovementBase>() != null) {
			if (!isDead)
            GetComponent<MovementBase>().canControl = true;
		}
        yield return StartCoroutine(Flashing(3));
        invincible = false;
    }

    IEnumerator MakeInvincibleForSeconds(float seconds) {
        invincible = true;
        yield return new WaitForSeconds(seconds);
        invincible = false;
    }

    void Start() {
        rb = GetComponent<Rigidbody>();
        sr = GetComponent<SpriteRenderer>();
        // Falls back to the hurt clip so Update has a clip to play on death.
        if(death_sound == null) {
            death_sound = hurt_sound;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // isDead is set after the check, so the death sound plays only on the first frame health
        // is at or below zero.
        if(health <= 0) {
            if(!isDead) {
                AudioSource.PlayClipAtPoint(death_sound, Camera.main.transform.position);
            }
            isDead = true;
        }
    }
}
