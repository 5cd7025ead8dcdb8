/*
 * Runs per-frame player rules on top of the movement, health and inventory components. It starts
 * the death sequence once, repeats a low-health warning, handles debug keys and keeps
 * AttackController.canAttack up to date. GameOverEffect freezes control and physics, plays a
 * spinning animation, then reloads the active scene, so the scene load resets all state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

[RequireComponent(typeof(HasHealth), typeof(Animator), typeof(HasInventory))]
[RequireComponent(typeof(Rigidbody), typeof(LocalPositionTracker))]
public class PlayerController : MonoBehaviour
{
    public AudioClip death_sound;

    public AudioClip hp_warning_sound;

    public GameObject musicPlayer;

    public bool god_mode;

    private HasHealth hp;

    private Animator animator;

    private HasInventory inventory;

    private Rigidbody rb;

    private LocalPositionTracker localPosTracker;

    public bool game_over = false;
    private bool playingLowHPSound = false;
    public int playerId;

    void Start()
    {
        hp = GetComponent<HasHealth>();
        animator = GetComponent<Animator>();
        inventory = GetComponent<HasInventory>();
        rb = GetComponent<Rigidbody>();
        localPosTracker = GetComponent<LocalPositionTracker>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!game_over && hp.isDead)
        {
            // game_over is set right after the coroutine starts, so the death sequence runs only
            // once.
            StartCoroutine(GameOverEffect());
            game_over = true;
        }

        // The playingLowHPSound flag limits the warning to one clip per 0.33 seconds while health
        // is 2 or less. The warning is held off during camera transitions and after death.
        if (hp.health <= 2 && !playingLowHPSound && !Camera.main.GetComponent<CameraController>().transiting && !game_over && hp_warning_sound != null)
        {
            StartCoroutine(PlayLowHealthSound());
        }

        // Key 1 toggles god mode, which also sets HasHealth.invincible.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            god_mode = !god_mode;
            hp.invincible = god_mode;
        }

        // Key 4 swaps between the Dungeon and Custom scenes; from any other scene it loads
        // Dungeon.
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (SceneManager.GetActiveScene().name == "Dungeon")
            {
                SceneManager.LoadScene("Custom", LoadSceneMode.Single);
            }
            else
            {
                SceneManager.LoadScene("Dungeon", LoadSceneMode.Single);
            }
        }

        if (god_mode)
        {
            // God mode refills these counts to 99 every frame, so spending them never shows.
            inventory.rupees = 99;
            inventory.bombs = 99;
            inventory.keys = 99;
        }

        if (GetComponent<ArrowKeyMovement>().canControl && Input.GetKeyDown(KeyCode.Space))
        {
            inventory.SwitchWeapon();
        }

        // Attacks are allowed only while the player is inside the room area and able to move. This
        // is recomputed each frame, so the game_over override must come after it.
        GetComponent<AttackController>().canAttack = localPosTracker.inRoomBounds() && GetComponent<ArrowKeyMovement>().canMove;
        if (game_over)
        {
            GetComponent<AttackController>().canAttack = false;
        }
    }

    IEnumerator GameOverEffect()
    {
        GetComponent<ArrowKeyMovement>().canMove = false;
        GetComponent<ArrowKeyMovement>().canControl = false;
        GetComponent<AttackController>().canAttack = false;
        GetComponent<Rigidbody>().isKinematic = true;

        musicPlayer.GetComponent<AudioSource>().Stop();

        // Timing runs as a 0.5 s freeze, five turns through four facings at 0.1 s each (2 s), then
        // another 0.5 s freeze, about 3 seconds in all before the reload.
        animator.speed = 0;
        yield return new WaitForSeconds(0.5f);
        animator.speed = 1;

        if (death_sound != null)
        {
            AudioSource.PlayClipAtPoint(death_sound, Camera.main.transform.position);
        }

        for (int i = 0; i < 5; i++)
        {
            animator.SetInteger("direction", (int) Utilities.AnimationDirection.DIR_NORTH);
            yield return new WaitForSeconds(0.1f);
            animator.SetInteger("direction", (int)Utilities.AnimationDirection.DIR_EAST);
            yield return new WaitForSeconds(0.1f);
            animator.SetInteger("direction", (int)Utilities.AnimationDirection.DIR_WEST);
            yield return new WaitForSeconds(0.1f);
            animator.SetInteger("direction", (int)Utilities.AnimationDirection.DIR_SOUTH);
            yield return new WaitForSeconds(0.1f);
        }

        animator.speed = 0;
        yield return new WaitForSeconds(0.5f);

        // Restart the entire level
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }

    IEnumerator PlayLowHealthSound()
    {
        playingLowHPSound = true;
        AudioSource.PlayClipAtPoint(hp_warning_sound, Camera.main.transform.position);
        yield return new WaitForSeconds(0.33f);
        playingLowHPSound = false;
    }
}
