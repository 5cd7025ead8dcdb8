using UnityEngine;

public class Teleporter : MonoBehaviour
{
    public Vector3 player_destination;
    public Vector3 camera_destination;
    public bool walk_after_tp;
    public char face_dir_after_tp = 's';

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Entering is ignored while the camera is already transiting, so one teleport cannot restart
    /// mid-transition.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("player") || Camera.main.GetComponent<CameraController>().transiting == true)
        {
            return;
        }
        Camera.main.gameObject.GetComponent<CameraController>().TeleportEffect(player_destination, 
        camera_destination, face_dir_after_tp, walk_after_tp);
    }
}
