/*
 * Moves its object each frame along direction times speed and destroys it after a fixed delay.
 * With isSword set, it flickers between the white and normal sprites every 0.03 seconds and lasts
 * 0.5 seconds. Otherwise it shows the normal sprite at 6.5 times scale for 0.018 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordExplosion : MonoBehaviour
{
    public Vector3 direction = Vector3.zero;
    public float speed = 1;
    private SpriteRenderer sr;
    public Sprite normal;
    public Sprite white;
    public bool isSword = true;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        if (!isSword)
        {
            sr.sprite = normal;
            transform.localScale = new Vector3(6.5f, 6.5f, 6.5f);
            StartCoroutine(SelfDestruct(0.018f));
        }
        else
        {
            StartCoroutine(Flash());
            StartCoroutine(SelfDestruct(0.5f));
        }
    }
    private void Update()
    {
        // direction is not normalized, so a diagonal such as (-1, 1, 0) travels about 1.41 times
        // speed per second.
        transform.position += speed * direction * Time.deltaTime;
    }

    IEnumerator Flash()
    {
        while (true)
        {
            sr.sprite = white;
            yield return new WaitForSeconds(0.03f);
            sr.sprite = normal;
            yield return new WaitForSeconds(0.03f);
        }
    }
    IEnumerator SelfDestruct(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
