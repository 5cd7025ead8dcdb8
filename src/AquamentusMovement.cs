/*
 * Drives a horizontally pacing enemy: Update reverses direction at fixed intervals on a random
 * roll or at the local x limits, rolls for attacks on its own interval, and writes the velocity
 * every frame. Attack raises the shared attacking flag for a warning delay and then spawns the
 * barrage. Animate combines that flag with the frame index toggled by AnimationTimer to pick one
 * of four sprites, and a looping coroutine replays the idle sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AquamentusMovement : MovementBase
{

    public float chanceToChangeDirection = 0.3f;
    public float secondsBetweenMoves = 0.5f;
    public float localXMin = 9.0f;
    public float localXMax = 12.25f;
    float timeSinceLastMove;
    float startTimeOfLastMove;
    /// <summary>
    /// Refreshed from LocalPositionTracker only when a move interval elapses, so the limit check
    /// may use a position up to secondsBetweenMoves old.
    /// </summary>
    Vector3 localPos;


    public float chanceToAttack = 0.3f;
    public float secondsBetweenAttacks = 0.5f;
    public float attackWarningTime = 0.3f;
    float timeSinceLastAttack;
    float startTimeOfLastAttack;
    /// <summary>
    /// True only during the warning delay; it blocks a second attack from starting and switches
    /// Animate to the attack pair.
    /// </summary>
    public bool attacking = false;
    //animation
    SpriteRenderer sr;
    public Sprite idle1;
    public Sprite idle2;
    public Sprite attack1;
    public Sprite attack2;
    public float idleSpeed = 0.33f;
    int frame;

    public GameObject FireballBarrage;

    public AudioClip idle_sound;

    // Start is called before the first frame update
    void Start()
    {
        rb = this.GetComponent<Rigidbody>();
        sr = this.GetComponent<SpriteRenderer>();
        startTimeOfLastMove = Time.time;
        startTimeOfLastAttack = Time.time;
        StartCoroutine(Animate());
        StartCoroutine(AnimationTimer());
        StartCoroutine(Audio());
    }

    /// <summary>
    /// Restarting the move timer here keeps time spent disabled from counting toward the next
    /// direction roll.
    /// </summary>
    void OnEnable()
    {
        startTimeOfLastMove = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        timeSinceLastMove = Time.time - startTimeOfLastMove;
        if(timeSinceLastMove >= secondsBetweenMoves)
        {
            startTimeOfLastMove = Time.time;
            localPos = GetComponent<LocalPositionTracker>().getLocalPos();
            // The x limits force a reversal: with localXMax 12.25, a local x of 12.3 flips
            // movementSpeed whatever the roll. Between checks the enemy keeps going, so it can
            // pass a limit briefly.
            if (Random.value < chanceToChangeDirection || localPos.x >= localXMax || localPos.x <= localXMin)
            {
                movementSpeed = -movementSpeed;
            }
        }

        timeSinceLastAttack = Time.time - startTimeOfLastAttack;
        if (timeSinceLastAttack >= secondsBetweenAttacks)
        {
            startTimeOfLastAttack = Time.time;
            if (Random.value < chanceToAttack && !attacking)
            {
                StartCoroutine(Attack());
            }
        }
        
        // Velocity is rewritten every frame, so y and z stay at zero and only the sign of
        // movementSpeed sets the heading.
        this.rb.velocity = new Vector3(movementSpeed, 0, 0);
    }

    IEnumerator Attack()
    {
        attacking = true;
        yield return new WaitForSeconds(attackWarningTime);
        attacking = false;
        Instantiate(FireballBarrage, transform.position, Quaternion.identity);
        yield return null;

    }

    IEnumerator AnimationTimer()
    {
        while (true)
        {
            frame = 0;
            yield return new WaitForSeconds(idleSpeed);
            frame = 1;
            yield return new WaitForSeconds(idleSpeed);
        }
    }
    IEnumerator Animate()
    {
        while (true)
        {
            if (attacking)
            {
                if (frame == 0)
                {
                    sr.sprite = attack1;

                }
                else
                {
                    sr.sprite = attack2;
                }
            }
            else
            {
                if (frame == 0)
                {
                    sr.sprite = idle1;
                }
                else
                {
                    sr.sprite = idle2;
                }
            }
           
            yield return null;
        }
    }

    IEnumerator Audio()
    {
        while (true)
        {
            AudioSource.PlayClipAtPoint(idle_sound, Camera.main.transform.position);
            yield return new WaitForSeconds(2.0f);
        }
       
    }
}
