using UnityEngine;

/// <summary>
/// The level being played and what was destroyed in it, set by the game's level and enemy scripts.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static int level_no;

    public static int soldier_killed;

    public static int humvee_destroyed;

    public static int heli_destroyed;
}
