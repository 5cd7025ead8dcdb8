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

    // The "player" on the side of the boss that x lies on, the one whose x is nearest to x if
    // several.
    public GameObject GetDamageSource(float x)
    {
        GameObject source = hostility;
        float min_distance = float.MaxValue;
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("player"))
        {
            bool same_side = (player.transform.position.x > transform.position.x) == (x > transform.position.x);
            if (same_side && Mathf.Abs(player.transform.position.x - x) < min_distance)
            {
                source = player;
                min_distance = Mathf.Abs(player.transform.position.x - x);
            }
        }
        return source;
    }
}
