using UnityEngine;

/// <summary>
/// The custom boss. Enemy hurts it only from behind, seen from the player it is turned on, and then
/// turns it on the attacker.
/// </summary>
public class CustomAquamentusMovement : AquamentusMovement
{
    // The player the boss is turned on, set by the scene.
    public GameObject hostility;

    public float GetHostilityX()
    {
        return hostility.transform.position.x;
    }

    // The "player" whose x is nearest to x.
    public GameObject GetDamageSource(float x)
    {
        GameObject source = hostility;
        float min_distance = float.MaxValue;
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("player"))
        {
            if (Mathf.Abs(player.transform.position.x - x) < min_distance)
            {
                source = player;
                min_distance = Mathf.Abs(player.transform.position.x - x);
            }
        }
        return source;
    }
}
