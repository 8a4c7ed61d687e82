/*
 * Draws the store screen in OnGUI while is_store_selected is set, scaling a 1280x800 layout to the
 * screen on each axis; its back button clears that flag, so the next pass draws nothing.
 * set_count_ingame supplies the medic pack and air strike counts shown as labels, and
 * make_game_play_false hides those labels, which nothing here shows again.
 */
using UnityEngine;

/// <summary>
/// The store screen, drawn while is_store_selected. InGameGUI hides itself meanwhile.
/// </summary>
public class store : MonoBehaviour
{
    public Texture2D store_bg;

    public Rect store_bgR;

    public GUIStyle count_label;

    public Rect medic_pack_countR;

    public Rect air_strike_countR;

    public GUIStyle back_btn;

    public Rect back_btnR;

    [HideInInspector]
    public bool is_store_selected;

    int medic_packs;

    int air_strikes;

    bool game_play = true;

    float native_width = 1280;
    float native_height = 800;

    public void set_count_ingame(int medic_pack_count, int air_strike_count)
    {
        medic_packs = medic_pack_count;
        air_strikes = air_strike_count;
    }

    public void make_game_play_false()
    {
        game_play = false;
    }

    void OnGUI()
    {
        if (!is_store_selected)
        {
            return;
        }
        // Screen.width is divided as a float: at 1920x1080, rx is 1.5 and ry 1.35, so a rect at
        // (160, 100) draws at (240, 135).
        var rx = Screen.width / native_width;
        var ry = Screen.height / native_height;
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1));
        GUI.DrawTexture(store_bgR, store_bg);
        // The counts are only shown while the round is on.
        if (game_play)
        {
            GUI.Label(medic_pack_countR, medic_packs.ToString(), count_label);
            GUI.Label(air_strike_countR, air_strikes.ToString(), count_label);
        }
        if (GUI.Button(back_btnR, "", back_btn))
        {
            is_store_selected = false;
        }
    }
}
