/*
 * Per-player inventory that keeps its own counts in step with the SharedInventory singleton.
 * Pickups touched by either player raise the shared and own counts together, capped at 99 on the
 * shared count. Weapons are added both to the shared list and to every player's list. Weapon names
 * are read from the shared list. Only player id 0 advances the selected weapon, and the result is
 * copied to all players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TwoPlayerInventory : HasInventory
{
    private void Start()
    {
        // Default weapon sword.
        Weapon sword_weapon = new Weapon("sword", 1);
        // The sword sits at index 0, which SwitchWeapon skips when it wraps.
        available_weapons.Add(sword_weapon);
        
        if(boomerang_collection_sound_clip == null) {
            boomerang_collection_sound_clip = bow_collection_sound_clip;
        }
    }

    private void Update()
    {
        // God mode is read from the first shared player only, and it refills the shared counts
        // every frame.
        if(SharedInventory.Instance.players[0].GetComponent<PlayerController>().god_mode) {
            SharedInventory.Instance.rupees = 99;
            SharedInventory.Instance.bombs = 99;
            SharedInventory.Instance.keys = 99;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        
        // OnTriggerStay fires on every physics step while overlapping, so the branches destroy the
        // pickup (the first bow disables its collider instead) to avoid collecting it again.
        if(other.gameObject.tag == "rupee") {
            // At 99 the rupee is still destroyed and the sound still plays, but no count rises.
            if(SharedInventory.Instance.rupees < 99) {
                SharedInventory.Instance.rupees++;
                rupees++;
            }
            Destroy(other.gameObject);
            AudioSource.PlayClipAtPoint(rupee_collection_sound_clip, Camera.main.transform.position);
        }
        else if(other.name == "bow") {
            // sharedInventory does not have bow.
            if (!SharedInventory.Instance.available_weapons.Exists(x => x.name == "bow")) {
                // The first bow runs the pickup pose, and the shared list gains the bow only when
                // that coroutine ends; any later bow is simply destroyed.
                StartCoroutine(WeaponPickup(other.gameObject));
            }
            else {
                Destroy(other.gameObject);
            }

            // Each player's own list gains the bow, with value 2, immediately.
            foreach(GameObject player in SharedInventory.Instance.players) {
                if (!player.GetComponent<HasInventory>().available_weapons.Exists(x => x.name == "bow")) {
                    player.GetComponent<HasInventory>().available_weapons.Add(new Weapon("bow", 2));
                }
            }
        }
        else if(other.gameObject.tag == "boomerang") {
            // A boomerang whose velocity is positive is ignored, so a thrown one is only collected
            // once it has stopped.
            if(other.GetComponent<BoomerangController>().velocity > 0) {
                return;
            }

            foreach(GameObject player in SharedInventory.Instance.players) {
                if (!player.GetComponent<HasInventory>().available_weapons.Exists(x => x.name == "boomerang")) {
                    player.GetComponent<HasInventory>().available_weapons.Add(new Weapon("boomerang", 1));
            }
        }

            // The collection sound plays only when the shared list first gains the boomerang;
            // later pickups are silent.
            if (!SharedInventory.Instance.available_weapons.Exists(x => x.name == "boomerang")) {
                AudioSource.PlayClipAtPoint(boomerang_collection_sound_clip, Camera.main.transform.position);
                SharedInventory.Instance.available_weapons.Add(new Weapon("boomerang", 1));
            }
            Destroy(other.gameObject);
        }
        else if(other.gameObject.tag == "heart") {
            // Each player is set to their own maximum, while the shared pool only gains 2 and is
            // clamped: a shared value of 5 with a max of 6 becomes 7, then 6.
            foreach (GameObject player in SharedHealth.Instance.players) {
                player.GetComponent<HasHealth>().health = player.GetComponent<HasHealth>().maxHealth; // Full health.
            }

            SharedHealth.Instance.health += 2;
            if(SharedHealth.Instance.health > SharedHealth.Instance.maxHealth) {
                SharedHealth.Instance.health = SharedHealth.Instance.maxHealth; // Full health.
            }
            Destroy(other.gameObject);
            AudioSource.PlayClipAtPoint(heart_collection_sound_effect, Camera.main.transform.position);
        }
        else if(other.gameObject.tag == "bomb") {
            if (!SharedInventory.Instance.available_weapons.Exists(x => x.name == "bomb")) {
                SharedInventory.Instance.available_weapons.Add(new Weapon("bomb", 1));
            }

            foreach (GameObject player in SharedInventory.Instance.players) {
                if (!player.GetComponent<HasInventory>().available_weapons.Exists(x => x.name == "bomb" )) {
                    player.GetComponent<HasInventory>().available_weapons.Add(new Weapon("bomb", 1));
                }
            }

            if(SharedInventory.Instance.bombs < 99) {
                SharedInventory.Instance.bombs++;
                bombs++;
            }
            Destroy(other.gameObject);
            // Bombs reuse the bow collection clip.
            AudioSource.PlayClipAtPoint(bow_collection_sound_clip, Camera.main.transform.position);
        }
        else if(other.gameObject.tag == "key") {
            // Keys follow the rupee rule: the shared count is capped at 99, and the pickup is
            // always consumed.
            if(SharedInventory.Instance.keys < 99) {
                SharedInventory.Instance.keys++;
                keys++;
            }
            Destroy(other.gameObject);
            AudioSource.PlayClipAtPoint(key_collection_sound_effect, Camera.main.transform.position);
        }

    }
    /// <summary>
    /// The bound check uses this player's list count, but the name is read from the shared list at
    /// that index. Ids out of range return "invalid", which matches none of the attack branches.
    /// </summary>
    public override string GetItemName(int id) {
        if(id < available_weapons.Count) {
            return SharedInventory.Instance.available_weapons[id].name;
        }
        else {
            return "invalid";
        }
    }

    /// <summary>
    /// Only player id 0 advances the index, wrapping past the end to 1 so the sword at 0 is
    /// skipped: with sword, bow and bomb, index 2 becomes 3 and then 1. Every player then receives
    /// this instance's index, so a call from another player copies its current value without
    /// advancing it.
    /// </summary>
    public override void SwitchWeapon() {
        // Only player1 switches.
        if(GetComponent<PlayerController>().playerId == 0) {
            active_weapon_b_index ++;
            if(active_weapon_b_index >= available_weapons.Count) {
                active_weapon_b_index = 1;
            }
            SharedInventory.Instance.active_weapon_b_index = active_weapon_b_index;
        }
        foreach(GameObject player in SharedInventory.Instance.players) {
            player.GetComponent<HasInventory>().active_weapon_b_index = active_weapon_b_index;
        }
    }

    private IEnumerator WeaponPickup(GameObject weapon) {
        // The collider is disabled first so the still-overlapping trigger does not restart this
        // coroutine on each physics step.
        weapon.gameObject.GetComponent<Collider>().enabled = false;

        // Temporarily immobilization and invincibility to player upon weapon pickup.
        if(GetComponent<MovementBase>() != null) {
            GetComponent<MovementBase>().canMove = false;
        }
        if(GetComponent<HasHealth>() != null) {
            GetComponent<HasHealth>().invincible = true;
        }

        // Play collection sound and wait for 2s.
        AudioSource.PlayClipAtPoint(bow_collection_sound_clip, Camera.main.transform.position);
        AudioSource.PlayClipAtPoint(weapon_collection_sound_clip, Camera.main.transform.position);
        if(GetComponent<SpriteRenderer>() != null && weapon_collection_sprite != null) {
            // The weapon is lifted by (0.5, 1) for display, and the animator is paused so it does
            // not overwrite the pose sprite.
            weapon.transform.position += new Vector3(0.5f, 1f);
            Sprite sprite_before = GetComponent<SpriteRenderer>().sprite;
            GetComponent<Animator>().enabled = false;
            GetComponent<SpriteRenderer>().sprite = weapon_collection_sprite;
            yield return new WaitForSeconds(2f);
            GetComponent<SpriteRenderer>().sprite = sprite_before;
            GetComponent<Animator>().enabled = true;
        }

        // weapon object disappear.
        Destroy(weapon.gameObject);
        if(GetComponent<MovementBase>() != null) {
            GetComponent<MovementBase>().canMove = true;
        }
        if (GetComponent<HasHealth>() != null)
        {
            GetComponent<HasHealth>().invincible = false;
        }

        // The bow is added to the shared list with value 2 unless it is already there.
        if (!SharedInventory.Instance.available_weapons.Exists(x => x.name == "bow")) {
            SharedInventory.Instance.available_weapons.Add(new Weapon("bow", 2));
        }
    }
}
