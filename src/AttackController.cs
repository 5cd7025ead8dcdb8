/*
 * Turns the X and Z keys into attack coroutines that spawn weapons from the assigned prefabs, play
 * clips and hold the player still. Update reads input each frame, spends ammo from HasInventory,
 * then starts the matching coroutine. The sword, bow, boomerang and bomb-placement coroutines
 * clear canAttack and ArrowKeyMovement.canMove together and restore both after 0.3 s, so presses
 * in between are ignored. Start must cache the Animator, ArrowKeyMovement, HasHealth and
 * HasInventory before Update runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Attack input for the single player: the sword on X and the B weapon on Z. Ammo and the selected B
/// weapon come from the player's own HasInventory. TwoPlayerAttackController reuses the attacks.
/// </summary>
public class AttackController : MonoBehaviour
{
    /// <summary>
    /// Cleared for 0.3 s by each attack coroutine that locks the player; while it is false, Update
    /// ignores both X and Z.
    /// </summary>
    public bool canAttack = true;

    public GameObject sword;
    public GameObject thrown_sword;
    public GameObject shot_arrow;
    public GameObject thrown_boomerang;
    public GameObject placed_bomb;
    public GameObject explode_effect;

    public AudioClip sword_sound;
    public AudioClip thrown_sword_sound;
    public AudioClip bow_sound;
    public AudioClip bomb_explode_sound;

    /// <summary>
    /// Protected so subclasses can run the same coroutines; health and inventory are private and
    /// used only by this class's key handling.
    /// </summary>
    protected Animator animator;
    protected ArrowKeyMovement arrowKeyMovement;
    HasHealth health;
    HasInventory inventory;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        arrowKeyMovement = GetComponent<ArrowKeyMovement>();
        health = GetComponent<HasHealth>();
        inventory = GetComponent<HasInventory>();
    }

    // Update is called once per frame
    void Update()
    {
        // X swings the sword. At exactly full health, a thrown sword follows once the 0.3 s swing
        // ends.
        if (canAttack && Input.GetKeyDown(KeyCode.X))
        {
            StartCoroutine(SwordAttack());
            // Compared at the moment of the press, so one point below maxHealth gives only the
            // swing.
            if (health.health == health.maxHealth)
            {
                StartCoroutine(SwordShootAttack());
            }
        }
        if (canAttack && Input.GetKeyDown(KeyCode.Z))
        {
            // Z uses the B weapon at the active index; "invalid" matches no name, so nothing
            // happens.
            string b_weapon_name = inventory.GetItemName(inventory.active_weapon_b_index);
            if (b_weapon_name == "bow")
            {
                // Rupees serve as arrows, so a shot needs at least one rupee.
                if (inventory.rupees > 0)
                {
                    inventory.rupees--;
                    StartCoroutine(BowAttack());
                }
            }
            else if (b_weapon_name == "bomb")
            {
                if (inventory.bombs > 0)
                {
                    inventory.bombs--;
                    StartCoroutine(BombAttack());
                }
            }
            else if (b_weapon_name == "boomerang")
            {
                // Costs no ammo; the string is stored in the boomerang's attacker field.
                StartCoroutine(BoomerangAttack("/Player"));
            }
        }
    }

    protected IEnumerator SwordAttack(){
		canAttack = false;
        arrowKeyMovement.canMove = false;
        animator.SetBool ("attacking", true);
		GameObject swordObj =
			Instantiate (
				sword, 
				gameObject.transform.position, 
				gameObject.transform.rotation
			);
        // Copies the owner's playerId onto the sword, so this object needs a PlayerController
        // before the sound and the wait can happen.
        swordObj.GetComponent<SwordController>().playerId = GetComponent<PlayerController>().playerId;
        if(sword_sound != null) {
            AudioSource.PlayClipAtPoint(sword_sound, Camera.main.transform.position);
        }

        // The swing lasts exactly this wait; SwordShootAttack waits the same 0.3 s, so the throw
        // starts as this sword is removed.
        yield return new WaitForSeconds (0.3f);
        Destroy (swordObj);
        animator.SetBool ("attacking", false);
        canAttack = true;
        arrowKeyMovement.canMove = true;
    }

    protected IEnumerator SwordShootAttack(){
        // The facing direction is read after this wait, so turning during the swing changes where
        // the sword flies.
        yield return new WaitForSeconds (0.3f);
        
        // Do not throw sword if there is too many swords or if the sword is concentrating.
        if((GameObject.FindGameObjectsWithTag("weapon").Length <= 3) 
        && GameObject.Find("/SwordExplosion(Clone)") == null) {
            GameObject thrownSwordObj =
            Instantiate (
                thrown_sword, 
                gameObject.transform.position, 
                Quaternion.identity
            );

            // Even with the cap reached or an explosion present, the 0.3 s wait has already passed
            // and simply nothing follows.
            if(thrown_sword_sound != null) {
                AudioSource.PlayClipAtPoint(thrown_sword_sound, Camera.main.transform.position);
            }

            Vector3 attackDirection = Utilities.directionCharToVec(GetComponent<ArrowKeyMovement>().direction);
            thrownSwordObj.gameObject.GetComponent<ThrownSwordController>().direction = attackDirection;
            thrownSwordObj.gameObject.GetComponent<ThrownSwordController>().directionChar = GetComponent<ArrowKeyMovement>().direction;
        }
    }

    protected IEnumerator BowAttack(){
		canAttack = false;
        arrowKeyMovement.canMove = false;
        animator.SetBool ("bow_attacking", true);
		GameObject shotArrowObj =
            Instantiate
            (
                shot_arrow, 
                gameObject.transform.position, 
                Quaternion.identity
            );

        if(bow_sound != null) {
            AudioSource.PlayClipAtPoint(bow_sound, Camera.main.transform.position);
        }

        Vector3 attackDirection = Utilities.directionCharToVec(GetComponent<ArrowKeyMovement>().direction);
        // The arrow prefab is steered through ThrownSwordController, using the same two fields as
        // the thrown sword.
        shotArrowObj.gameObject.GetComponent<ThrownSwordController>().direction = attackDirection;
        shotArrowObj.gameObject.GetComponent<ThrownSwordController>().directionChar = GetComponent<ArrowKeyMovement>().direction;

        yield return new WaitForSeconds (0.3f);
        animator.SetBool ("bow_attacking", false);
        canAttack = true;
        arrowKeyMovement.canMove = true;
    }

    protected IEnumerator BoomerangAttack(string attacker) {
        GameObject[] boomerangObjs = GameObject.FindGameObjectsWithTag("boomerang");
        
        // With two boomerangs already out, the coroutine ends before canAttack is touched, so the
        // player is not locked.
        if(boomerangObjs.Length >= 2) {
            yield break;
        }

        canAttack = false;
        arrowKeyMovement.canMove = false;
        animator.SetBool("bow_attacking", true);
		GameObject thrown_boomerang_object = 
            Instantiate(
                thrown_boomerang,
                gameObject.transform.position,
                Quaternion.identity
            );

        thrown_boomerang_object.gameObject.GetComponent<BoomerangController>().thrown = true;
        thrown_boomerang_object.gameObject.GetComponent<BoomerangController>().velocity = 14f;
        thrown_boomerang_object.gameObject.GetComponent<BoomerangController>().init_dir =
            Utilities.directionCharToVec(GetComponent<ArrowKeyMovement>().direction);
        thrown_boomerang_object.gameObject.GetComponent<BoomerangController>().attacker = attacker;
        yield return new WaitForSeconds(0.3f);
        animator.SetBool("bow_attacking", false);
        canAttack = true;
        arrowKeyMovement.canMove = true;
    }

    protected IEnumerator BombAttack() {
        canAttack = false;
        arrowKeyMovement.canMove = false;

        // Player attacks.
        animator.SetBool ("bow_attacking", true);
        // Fixed at placement: the explosion effects and the damage check both use this spot even
        // if the player walks away.
        Vector3 bomb_position =  transform.position + Utilities.directionCharToVec(GetComponent<ArrowKeyMovement>().direction);
		GameObject placed_bomb_object = 
            Instantiate(
                this.placed_bomb,
                bomb_position,
                Quaternion.identity
            );

        placed_bomb_object.GetComponent<BoxCollider>().enabled = false;
        
        yield return new WaitForSeconds (0.3f);
        animator.SetBool ("bow_attacking", false);
        canAttack = true;
        arrowKeyMovement.canMove = true;

        // The player can move again here; the explosion comes 1.3 s after the press.
        yield return new WaitForSeconds(1f); // Waiting for placed_bomb sound.

        // Bomb explosion sound.
        if(bomb_explode_sound != null ) {
            AudioSource.PlayClipAtPoint(bomb_explode_sound, Camera.main.transform.position);
        }
        StartCoroutine(Bomb_explode(bomb_position, false)); // Center.

        // Around.
        for(int i = 0; i < 360; i += 60) {
            // i runs 0, 60, ..., 300, giving six effects one unit from the centre; for example, i
            // = 60 gives an offset of (0.5, 0.866, 0).
            StartCoroutine(Bomb_explode(
                bomb_position + new Vector3(Mathf.Cos(Mathf.PI * i / 180.0f), Mathf.Sin(Mathf.PI * i / 180.0f)), true)
            );
        }
        
        Destroy(placed_bomb_object);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        foreach(GameObject enemy in enemies) {
            // An enemy is hit only if it is strictly closer than 2 units and has a HasHealth. Each
            // such enemy gets a single -4, however many ring effects overlap it.
            if(Vector3.Distance(bomb_position, enemy.transform.position) < 2f 
            && enemy.GetComponent<HasHealth>() != null) {
                enemy.GetComponent<HasHealth>().AlterHealth(-4);
            }
        }
    }

    protected IEnumerator Bomb_explode(Vector3 explode_location, bool flashing) {
        GameObject bomb_effect =
        Instantiate (
            explode_effect, 
            explode_location, 
            Quaternion.identity
        );

        if(flashing) {
            // Three cycles of 0.1 s shown at alpha 0.6 and 0.1 s hidden take 0.6 s, the same as
            // the centre's plain wait, so all seven effects are destroyed together.
            for(int i = 0; i < 3; i++) {
                bomb_effect.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.6f);
                yield return new WaitForSeconds(0.1f);
                bomb_effect.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                yield return new WaitForSeconds(0.1f);
            }
        }
        else {
            yield return new WaitForSeconds(0.6f);
        }

        Destroy(bomb_effect);
    }
}
