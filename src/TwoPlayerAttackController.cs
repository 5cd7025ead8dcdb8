/*
 * Reads the attack keys for one player and checks weapon choice and ammo against the
 * SharedInventory and SharedHealth singletons cached at start. X always swings the sword. Z uses
 * whichever B weapon the shared index selects.
 */
using UnityEngine;
using System.Collections;

public class TwoPlayerAttackController : AttackController
{
    SharedHealth sharedHealth;
    SharedInventory sharedInventory;

    // Start is called before the first frame update
    void Start()
    {
		animator = GetComponent<Animator> ();
        arrowKeyMovement = GetComponent<ArrowKeyMovement>();
        sharedHealth = SharedHealth.Instance;
        sharedInventory = SharedInventory.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (canAttack && Input.GetKeyDown(KeyCode.X)) {
			StartCoroutine (SwordAttack ());
            // full health -> shoot sword.
            if (sharedHealth.GetHealth() == sharedHealth.maxHealth) {
                StartCoroutine (SwordShootAttack());
            }
		}
        if (canAttack && Input.GetKeyDown(KeyCode.Z)) {
            // The weapon name comes from the shared active index, so both players use the same
            // selected weapon.
            string b_weapon_name = sharedInventory.GetItemName(sharedInventory.active_weapon_b_index);
            if (b_weapon_name == "bow")
            {
                // The bow spends rupees. The shared count must be positive, and only player id 0
                // lowers it. Each shot also lowers the own rupee count of every listed player,
                // whichever player fires.
                if(sharedInventory.rupees > 0){
                    // Consume only if player1.
                    if(GetComponent<PlayerController>().playerId == 0) {
                        sharedInventory.rupees--;
                    }
                    
                    foreach(GameObject p in sharedInventory.players) {
                        p.GetComponent<HasInventory>().rupees--;
                    }
                    StartCoroutine (BowAttack ());
                }
            }
            else if (b_weapon_name == "bomb")
            {
                // Bombs follow the same rule as the bow, using the bomb counts.
                if (sharedInventory.bombs > 0)
                {
                    // Consume only if player1.
                    if (GetComponent<PlayerController>().playerId == 0)
                    {
                        sharedInventory.bombs--;
                    }

                    foreach (GameObject p in sharedInventory.players)
                    {
                        p.GetComponent<HasInventory>().bombs--;
                    }
                    StartCoroutine(BombAttack());
                }
            }
            else if (b_weapon_name == "boomerang")
            {
                // Only player id 0 can throw the boomerang, and it is thrown for the object at
                // /Player1; for any other player Z does nothing with a boomerang.
                if(GetComponent<PlayerController>().playerId == 0) {
                    StartCoroutine (BoomerangAttack ("/Player1"));
                }
            }
		}
    }
}
