using UnityEngine;

/// <summary>
/// The health both players share in the two-player scene. TwoPlayerHealth moves it with every change.
/// </summary>
public class SharedHealth : HasHealth
{
    public static SharedHealth Instance;

    // players[0] is "Player" (playerId 0), set by the scene.
    public GameObject[] players;

    void Awake()
    {
        Instance = this;
    }
}
