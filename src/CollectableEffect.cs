/*
 * Makes a collectable blink by starting one coroutine at Start. The coroutine swaps between the
 * original and new sprites every 0.1 seconds, a 0.2 second cycle, for as long as the object runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectableEffect : MonoBehaviour
{
    SpriteRenderer sr;
    Sprite oldSprite;
    public Sprite newSprite;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        oldSprite = sr.sprite;
        
        StartCoroutine(keepFlashing(oldSprite, newSprite));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator keepFlashing(Sprite oldSprite, Sprite newSprite)
    {
        while(true)
        {
            sr.sprite = newSprite;
            yield return new WaitForSeconds(0.1f);
            sr.sprite = oldSprite;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
