/*
 * Steers a ball by adding input-scaled acceleration to its velocity each frame in the XY plane,
 * and passes every collision to each registered callback in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZALVATOFunBallController : MonoBehaviour
{
    public delegate void VoidFunctionCollisionParam(Collision coll);

    public List<VoidFunctionCollisionParam> collision_callbacks = new List<VoidFunctionCollisionParam>();

    Rigidbody rb;

    public float acceleration = 1.0f;

    /// <summary>
    /// Caching the Rigidbody in Awake makes it available before Start or Update runs.
    /// </summary>
    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
    }

    // Update is called once per frame
    void Update()
    {
        rb.velocity += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * acceleration * Time.deltaTime;
    }

    void OnCollisionEnter(Collision collision)
    {
        foreach (VoidFunctionCollisionParam func in collision_callbacks)
        {
            func(collision);
        }
    }
}
