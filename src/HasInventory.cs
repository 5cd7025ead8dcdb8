/*
 * Collects pickups the player overlaps and keeps the item counts and weapon list. OnTriggerStay
 * dispatches on tag, or on name for the bow, caps counters at 99, adds each weapon once, and
 * destroys the pickup. The bow instead runs WeaponPickup, which freezes movement and shows a
 * held-item pose for two seconds. Start puts the sword at index 0, so slot A points at it while
 * SwitchWeapon cycles slot B through the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HasInventory : MonoBehaviour
{
    public AudioClip rupee_collection_sound_clip;
    public AudioClip heart_collection_sound_effect;
    public AudioClip key_collection_sound_effect;
    public AudioClip bow_collection_sound_clip;

    public AudioClip boomerang_collection_sound_clip;
    public AudioClip weapon_collection_sound_clip;

    public int health;
    public int rupees;
    public int bombs;
    public int keys;
    /// <summary>
    /// Index 0 is the sword from Start; slot B starts at 1, the first weapon collected after that.
    /// </summary>
    public int active_weapon_a_index = 0;
    public int active_weapon_b_index = 1;
    public List<Weapon> available_weapons = new List<Weapon>();
    public Sprite weapon_collection_sprite;

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "rupee")
        {
            // The rupee is destroyed and the sound plays even at 99, so extra rupees are lost.
            if (rupees < 99)
            {
                rupees = rupees + 1;
            }
            Destroy(other.gameObject);
            AudioSource.PlayClipAtPoint(rupee_collection_sound_clip, Camera.main.transform.position);
        }
        else if (other.name == "bow")
        {
            if (!available_weapons.Exists(x => x.name == "bow"))
            {
                available_weapons.Add(new Weapon("bow", 2));
            }

            // The bow is not destroyed here; WeaponPickup removes it when the pose ends.
            StartCoroutine(WeaponPickup(other.gameObject));
            
        }
        else if (other.gameObject.tag == "boomerang")
        {
            // A boomerang that is still moving is in flight, so it is ignored until its velocity
            // reaches zero.
            if (other.GetComponent<BoomerangController>().velocity > 0) {
                return;
            }

            if (!available_weapons.Exists(x => x.name == "boomerang"))
            {
                available_weapons.Add(new Weapon("boomerang", 1));
                AudioSource.PlayClipAtPoint(boomerang_collection_sound_clip, Camera.main.transform.position);
            }

            
            Destroy(other.gameObject);


        }

        else if (other.gameObject.tag == "heart")
        {
            if (GetComponent<HasHealth>() != null)
            {
                // Heals at most 2 and never past max. maxHealth 6 and health 5 give +1, and full
                // health gives 0.
                GetComponent<HasHealth>().AlterHealth(Mathf.Min(2, GetComponent<HasHealth>().maxHealth - GetComponent<HasHealth>().health), Vector3.zero);
                Destroy(other.gameObject);

                AudioSource.PlayClipAtPoint(heart_collection_sound_effect, Camera.main.transform.position);
            }
        }
        else if (other.gameObject.tag == "bomb")
        {
            if (!available_weapons.Exists(x => x.name == "bomb"))
            {
                available_weapons.Add(new Weapon("bomb", 1));
            }
            if (bombs < 99)
            {
                bombs = bombs + 1;
            }
            Destroy(other.gameObject);
            // Bombs reuse the bow sound clip.
            AudioSource.PlayClipAtPoint(bow_collection_sound_clip, Camera.main.transform.position);
        }
        else if (other.gameObject.tag == "key")
        {
            if (keys < 99)
            {
                keys = keys + 1;
            }
            Destroy(other.gameObject);
            AudioSource.PlayClipAtPoint(key_collection_sound_effect, Camera.main.transform.position);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        Weapon sword = new Weapon("sword", 1);
        available_weapons.Add(sword);

        // Without its own clip, the boomerang pickup uses the bow clip.
        if (boomerang_collection_sound_clip == null)
        {
            boomerang_collection_sound_clip = bow_collection_sound_clip;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual string GetItemName(int id)
    {
        // Any id at or past the list size returns "invalid", including slot B's index 1 while the
        // sword is the only weapon.
        if (id < available_weapons.Count)
        {
            return available_weapons[id].name;
        }
        return "invalid";
    }


    public virtual void SwitchWeapon()
    {
        active_weapon_b_index++;
        // Wraps to 1, never 0, so slot B skips the sword: with three weapons it goes 1, 2, 1.
        if (active_weapon_b_index >= available_weapons.Count)
        {
            active_weapon_b_index = 1;
        }
    }

    IEnumerator WeaponPickup(GameObject weapon)
    {

        // Disabling the bow's collider stops later stay callbacks from starting the pickup again.
        weapon.gameObject.GetComponent<Collider>().enabled = false;
        if (GetComponent<MovementBase>() != null)
        {
            GetComponent<MovementBase>().canMove = false;

        }
        if (GetComponent<HasHealth>() != null)
        {
            GetComponent<HasHealth>().invincible = true;

        }
        AudioSource.PlayClipAtPoint(bow_collection_sound_clip, Camera.main.transform.position);
        AudioSource.PlayClipAtPoint(weapon_collection_sound_clip, Camera.main.transform.position);
        if (GetComponent<SpriteRenderer>() != null && weapon_collection_sprite != null)
        {

            weapon.transform.position = weapon.transform.position + new Vector3(0.5f, 1f);
            Sprite sprite_before = GetComponent<SpriteRenderer>().sprite;
            // The Animator is off while the pose sprite shows, so it cannot change the sprite; the
            // earlier sprite is restored afterward.
            GetComponent<Animator>().enabled = false;
            GetComponent<SpriteRenderer>().sprite = weapon_collection_sprite;
            yield return new WaitForSeconds(2.0f);
            GetComponent<SpriteRenderer>().sprite = sprite_before;
            GetComponent<Animator>().enabled = true;
        }


        // Without a sprite renderer or pose sprite there is no wait, so the bow is destroyed and
        // control restored at once.
        Destroy(weapon.gameObject);

        if (GetComponent<MovementBase>() != null)
        {
            GetComponent<MovementBase>().canMove = true;

        }
        if (GetComponent<HasHealth>() != null)
        {
            GetComponent<HasHealth>().invincible = false;

        }

        

    }

}



/// <summary>
/// A plain name and damage pair; the inventory finds weapons by name.
/// </summary>
public class Weapon
{
    public string name;
    public int damage;

    public Weapon(string weapon_name, int weapon_damage)
    {
        name = weapon_name;
        damage = weapon_damage;
    }
}
