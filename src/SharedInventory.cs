using UnityEngine;

/// <summary>
/// The inventory both players share in the two-player scene. TwoPlayerInventory fills it.
/// </summary>
public class SharedInventory : HasInventory
{
    public static SharedInventory Instance;

    // players[0] is "Player" (playerId 0), set by the scene.
    public GameObject[] players;

    void Awake()
    {
        Instance = this;
    }
}
