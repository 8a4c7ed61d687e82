using UnityEngine;

public class GameManager1 : MonoBehaviour
{
    /// <summary>
    /// Set before main_menu loads, so that it opens on the weapon selection.
    /// </summary>
    public static bool make_weapon_selection;
}
