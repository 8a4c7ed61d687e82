using UnityEngine;

public class golden_effect_controller : MonoBehaviour
{
    /// <summary>
    /// True while the golden bullet effect plays; the overlay is hidden then.
    /// </summary>
    public static bool is_golden_bullet;
}
