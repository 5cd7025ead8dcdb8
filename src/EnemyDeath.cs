/*
 * Shows four death sprites for 0.04 seconds each, 0.16 seconds in all, which matches the delay
 * Enemy.Die waits, and then destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]

public class EnemyDeath : MonoBehaviour
{
    private SpriteRenderer sr;

    public Sprite frame0;
    public Sprite frame1;
    public Sprite frame2;
    public Sprite frame3;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        StartCoroutine(Explode());
    }

    IEnumerator Explode()
    {
        sr.sprite = frame0;
        yield return new WaitForSeconds(0.04f);
        sr.sprite = frame1;
        yield return new WaitForSeconds(0.04f);
        sr.sprite = frame2;
        yield return new WaitForSeconds(0.04f);
        sr.sprite = frame3;
        yield return new WaitForSeconds(0.04f);
        Destroy(this.gameObject);
    }
}
