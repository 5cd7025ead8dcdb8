using UnityEngine;

public class LerpToDesiredUIPosition : MonoBehaviour
{
    public float ease_factor = 0.1f;
    RectTransform rt;
    bool hidden = false;

    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        ProcessControls();

        Vector2 desired = new Vector2(0,0);
        if (hidden)
        {
            // The hidden position is 272 units to the left.
            desired = new Vector2(-272, 0);
        }

        // Moves ease_factor of the remaining gap each frame, so the speed depends on frame rate:
        // at 0.1 the panel covers about 65% of the gap in 10 frames.
        rt.anchoredPosition += (desired - rt.anchoredPosition) * ease_factor;
    }

    void ProcessControls()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            hidden = !hidden;
        }
    }
}
