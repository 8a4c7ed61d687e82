using UnityEngine;

/// <summary>
/// Keeps the saved air strikes, med kits and shields and shows their counts on the HUD.
/// </summary>
public class store_item_controller : MonoBehaviour
{
    void Start()
    {
        calculate_variable_values();
    }

    public void calculate_variable_values()
    {
        FindObjectOfType<InGameGUI>().set_items_gui_values(PlayerPrefs.GetInt("air_strike_count"),
            PlayerPrefs.GetInt("medic_pack_count"), PlayerPrefs.GetInt("shield_count"));
    }

    public void bombard_enemies()
    {
        PlayerPrefs.SetInt("air_strike_count", PlayerPrefs.GetInt("air_strike_count") - 1);
        calculate_variable_values();
    }

    public void use_medic_kit()
    {
        PlayerPrefs.SetInt("medic_pack_count", PlayerPrefs.GetInt("medic_pack_count") - 1);
        FindObjectOfType<InGameGUI>().health_changes(0);
        calculate_variable_values();
    }
}
