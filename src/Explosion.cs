/*
 * Shows three sprites for 0.04 seconds each, about 0.12 seconds in all, and then destroys its own
 * object; the sequence starts once per spawn from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]

public class Explosion : MonoBehaviour
{
    private SpriteRenderer sr;

    public Sprite frame0;
    public Sprite frame1;
    public Sprite frame2;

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
        Destroy(this.gameObject);
    }
}
