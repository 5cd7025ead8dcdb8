using UnityEngine;

[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class LocalPositionTracker : MonoBehaviour
{
    private Vector3 localPos;

    private BoxCollider entity_collider;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        entity_collider = GetComponent<BoxCollider>();
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Same 16 by 11 room mapping as the enemies. Abs folds negative coordinates to positive
        // ones.
        localPos.x = Mathf.Abs(rb.position.x - 15.5f) % 16f;
        localPos.y = Mathf.Abs(rb.position.y + 0.5f) % 11f;
    }

    // Returns whether the entity is in the room's BOUNDS
    public bool colliderInRoomBounds()
    {
        Vector3 topRight = localPos + entity_collider.size / 2f;
        Vector3 bottomLeft = localPos - entity_collider.size / 2f;
        return !(
            bottomLeft.x <= 1.95 ||
            bottomLeft.y <= 1.9 ||
            topRight.x >= 14.05 ||
            topRight.y >= 9.05
        );
    }

    // Returns whether the entity is IN the room
    public bool inRoomBounds()
    {
        return !(
            localPos.x <= 1.95 ||
            localPos.y <= 1.9 ||
            localPos.x >= 14.05 ||
            localPos.y >= 9.05
        );
    }

    /// <summary>
    /// Looser test: the centre must be within x 1 to 15 and y 1 to 10.
    /// </summary>
    public bool inBounds()
    {
        return !(
            localPos.x <= 1 ||
            localPos.y <= 1 ||
            localPos.x >= 15 ||
            localPos.y >= 10
        );
    }

    public Vector3 getLocalPos()
    {
        return localPos;
    }
}
