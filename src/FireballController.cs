/*
 * Runs a fireball that cycles four sprites while a launch coroutine may drift it up or down. The
 * fireball then aims once at the player's rounded position, shifted by distanceFromTarget, and
 * flies in a straight line until it leaves the room bounds, where it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireballController : MonoBehaviour
{
    public float timeBeforeLaunch = 0.4f;
    public float launchSpeed = 0.7f;
    public Sprite sprite0;
    public Sprite sprite1;
    public Sprite sprite2;
    public Sprite sprite3;
    private SpriteRenderer sr;
    public float distanceFromTarget = 0;//for the boss barrage attack.it will make the fireballs spawn in the direction of the player a certean distance away.
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        // Falls back to the object named Player when no target was assigned.
        if (player == null)
        {
            player = GameObject.Find("Player");
        }
       
        StartCoroutine(Animate());
        StartCoroutine(Launch());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Animate()
    {
        int frame = 0;
        while (true)
        {
            // frame counts up without bound, and modulo 4 picks the sprite, changing every 0.05
            // seconds.
            if (frame % 4 == 0)
            {
                sr.sprite = sprite0;
            }
            else if (frame % 4 == 1)
            {
                sr.sprite = sprite1;
            }
            else if (frame % 4 == 2)
            {
                sr.sprite = sprite2;
            }
            else
            {
                sr.sprite = sprite3;
            }
            frame += 1;
            yield return new WaitForSeconds(0.05f);
        }
    }

    IEnumerator Launch()
    {
        if (distanceFromTarget != 0)
        {
            if (distanceFromTarget > 0)
            {
                // The sign of distanceFromTarget picks a drift along or against the local up axis
                // at 1.5 units per second during the launch delay.
                GetComponent<Rigidbody>().velocity = (GetComponent<Transform>().up.normalized * 1.5f);
            }
            else
            {
                GetComponent<Rigidbody>().velocity = (-GetComponent<Transform>().up.normalized * 1.5f);
            }
        }
        yield return new WaitForSeconds(timeBeforeLaunch);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        // The aim is fixed here and never updated: a player at (3.4, 7.6) with distanceFromTarget
        // 2 gives an aim point of (3, 10, 0).
        Vector3 playerPosition = new Vector3(Mathf.Round(player.transform.position.x), Mathf.Round(player.transform.position.y));
        Vector3 direction = (playerPosition + (new Vector3(0, distanceFromTarget, 0)) - transform.position).normalized;
        while (GetComponent<LocalPositionTracker>().colliderInRoomBounds())
        {
            transform.position += direction * launchSpeed * Time.deltaTime;
            yield return null;
        }
        Destroy(this.gameObject);
    }
}
