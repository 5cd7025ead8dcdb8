/*
 * Provides one screen shake component through a static instance set in Start. Duplicates remove
 * their own component. Shake needs that instance to exist, and it runs a coroutine that jumps the
 * local position to random points at the given radius each frame, then recentres it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShakeEffect : MonoBehaviour
{
    public static ScreenShakeEffect instance;
    void Start()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
    }

    public static void Shake(float duration, float radius)
    {
        instance.StartCoroutine(instance.ShakeEffect(duration,radius));
    }

    public IEnumerator ShakeEffect(float duration, float radius)
    {
        for (float t=0; t<duration; t+=Time.deltaTime)
        {
            transform.localPosition = (Random.onUnitSphere * radius);
            yield return null;
        }
        transform.localPosition = Vector3.zero;
    }
}
