/*
 * Draws the in-game HUD and its pause, win and loss screens in a fixed 1280x800 layout, which
 * OnGUI scales to the real screen every frame. The integer Mode picks the screen: 0 is the playing
 * HUD, 1 is the pause menu and 2 is the end screen, which game_is_ended reaches through a delayed
 * make_game_end_mode call. Ending the game writes coins, level unlocks and leftover missiles to
 * PlayerPrefs, hides the touch controls and requests an ad. Item counts come in through
 * set_items_gui_values and health through health_changes. The store component on the same object
 * takes over the screen whenever its is_store_selected flag is set.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class InGameGUI : MonoBehaviour
{
    /// <summary>
    /// Every Rect in this class is in native 1280x800 units, not pixels, because OnGUI draws
    /// through a scaling matrix built from native_width and native_height.
    /// </summary>
    [Header("*************")]
    [Header("InGame_Main")]
    [Header("*************")]

    public GUIStyle pause_btn;

    public Rect pause_btnR;

    public Texture2D health_label_tray;
    public Rect health_label_trayR;

    public Texture2D no_of_enemies_tray;
    public Rect no_of_enemies_trayR;

    public Rect health_labelR;

    public Rect missile_labelR;

    public GUIStyle air_strike_btn;

    public Rect air_strike_btnR;

    public Rect air_strike_labelR;

    public Texture2D shield_texture;

    public Rect shield_textureR;

    public Rect shield_labelR;

    public GUIStyle medic_pack_btn;

    public Rect medic_pack_btnR;

    public Rect medic_pack_lebelR;

    [Header("*************")]
    [Header("*************")]
    [Header("Pause_Screen")]

    public Texture2D black_trans_bg;

    public Texture2D pause_bg;

    public Rect pause_bgR;

    public GUIStyle home_btn;

    public Rect home_btnR;

    public GUIStyle restart_btn;

    public Rect restart_btnR;

    public GUIStyle resume_btn;

    public Rect resume_btnR;

    public Texture2D pause_text;

    public Rect pause_textR;

    [Header("Game_End_Win")]
    [Header("*************")]
    [Header("*************")]

    public Texture2D game_won_bg;

    public Rect game_won_bgR;

    public Texture2D game_lost_bg;

    public Rect game_lost_bgR;

    /// <summary>
    /// Only index 3 is read, by the win screen's coin label, so the array needs at least four
    /// entries or OnGUI throws on the end screen.
    /// </summary>
    public Rect[] win_label_R;

    public GUIStyle next_btn;

    /// <summary>
    /// Indexes 0, 1 and 2 are the home, rate and next buttons of the win screen, so at least three
    /// entries are required.
    /// </summary>
    public Rect[] final_buttonsR;

    public UnityEngine.GameObject adv_obj;

    public Texture2D crosshair;

    public Texture2D red_crosshair_tex;

    public Rect crosshairR;

    [Header("*************")]
    [Header("Failure_Prompt")]
    [Header("*************")]

    public GUIStyle buy_btn;

    public Rect buy_btnR;

    public Rect failure_restart_btnR;

    public Rect failure_home_btnR;

    public Rect failure_text_labelR;

    public Texture2D game_end_trans_bg;

    public UnityEngine.GameObject rocket_launcher_obj;

    public int total_level_rockets;
    /// <summary>
    /// This is the reference resolution. On a 1920x1200 screen OnGUI gets 1920/1280 = 1.5 and
    /// 1200/800 = 1.5, so every Rect is drawn at 1.5 times its size.
    /// </summary>
    float native_width = 1280;
    float native_height = 800;

    /// <summary>
    /// Picks the screen: 0 is the playing HUD, 1 is paused and 2 is game over. OnGUI ignores any
    /// other value, so only the more-games button is drawn then.
    /// </summary>
    [UnityEngine.HideInInspector]
    public int Mode;

    [UnityEngine.HideInInspector]
    public int rocket_remaining;

    [UnityEngine.HideInInspector]
    public bool should_show_crosshair;

    [UnityEngine.HideInInspector]
    public bool red_cross_hair;

    /// <summary>
    /// Starts false in Start and becomes true only when the permit_to_fire coroutine finishes.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool can_fire;

    /// <summary>
    /// Latches the first call to game_is_ended so that later calls cannot change the result or
    /// recount coins.
    /// </summary>
    bool is_game_ended;
    /// <summary>
    /// True means the level was won. It selects both the coin saving in calculate_scores and the
    /// win or loss branch of the end screen.
    /// </summary>
    bool game_status;
    int soldier_killed;
    int humvee_destroyed;
    int heli_destroyed;

    int total_coins;

    int player_health;

    int level_no;

    string[] failure_string = new string[] {"Losing health too soon?\nGet a med kit and last longer!",
        "Out of major firepower?\nVisit the armory to get blasting\n at it again!", "Protect yourself from bullets\n with this Kevlar coated armor",
    "Feeling overwhelmed?\nOrder in the airforce to \n eliminate the resistance"};

    int failure_rand;

    int total_air_strikes;

    int total_shields;

    int total_medic_packs;

    UnityEngine.GameObject gui_buttons;

    public UnityEngine.GameObject clip_size_obj;

    store_item_controller store_controller;

    /// <summary>
    /// Holds the part of health_changes' result above 100. The shield icon and its label are drawn
    /// only while this value is positive.
    /// </summary>
    int shield_value;

    /// <summary>
    /// Missile count from PlayerPrefs at Start, which refresh_values uses as its baseline.
    /// </summary>
    int last_saved_missile_count;

    store store_script;

    int store_random_help_index;



    UnityEngine.GameObject ads_obj;

    /// <summary>
    /// Static, so the number of ad requests from show_ads carries over across scene reloads and
    /// instances.
    /// </summary>
    public static int ads_counter;

    bool should_show_rate_us;

    public GUISkin skin;
    /// <summary>
    /// Set by load_level, after which OnGUI draws nothing while the menu scene loads.
    /// </summary>
    bool loading;

    public UnityEngine.GameObject loading_obj;

    [Header("*************")]
    [Header("Rate_Us")]
    [Header("*************")]

    public Texture2D transparent_black;

    public Texture2D rate_us_bg;

    public Rect rate_us_bgR;

    public GUIStyle rate_us_btn;

    public Rect rate_us_btnR;

    public GUIStyle close_btn;

    public Rect close_btnR;

    //generic games
    public Rect generic_more_game_btnR = new Rect(0, 0, 100, 100);

    public GUIStyle generic_more_games_btn;

    string more_games_link = "https://play.google.com/store/apps/developer?id=Example+Studio";

    public UnityEngine.GameObject shoot_btn;
    public UnityEngine.GameObject zoom_btn;

    /// <summary>
    /// Static and starting at 1, so it survives scene reloads. Each game end increments it, and its
    /// parity decides whether the rate prompt appears.
    /// </summary>
    public static int rate_us_iterator = 1;
    void Awake()
    {
        Mode = 0;
        player_health = 100;
        // Keeps the device screen from dimming during play, when touch input may pause for a
        // while.
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft;

    }
    void Start()
    {
        store_script = gameObject.GetComponent<store>();
        level_no = GameManager.level_no;
        total_level_rockets = enemy_spawner.max_rockets;
        // Requires an object tagged air_strike_controller in the scene. Otherwise
        // FindGameObjectWithTag returns null and GetComponent throws.
        store_controller = UnityEngine.GameObject.FindGameObjectWithTag("air_strike_controller").GetComponent<store_item_controller>();
        last_saved_missile_count = UnityEngine.PlayerPrefs.GetInt("saved_missiles", 0);
        can_fire = false;

        gui_buttons = UnityEngine.GameObject.FindGameObjectWithTag("gui_buttons");

        // The ads object is optional. If it is missing, ads_obj stays null and show_ads does
        // nothing.
        if (UnityEngine.GameObject.FindGameObjectWithTag("ads_obj") != null)
        {
            ads_obj = UnityEngine.GameObject.FindGameObjectWithTag("ads_obj");
        }
        red_cross_hair = false;

        // Creates the key with 0 so that later reads find it even on a first run.
        if (!UnityEngine.PlayerPrefs.HasKey("video_watched"))
        {
            UnityEngine.PlayerPrefs.SetInt("video_watched", 0);
        }
    }

    void Update()
    {
        // Escape, which is the Android back key, dismisses the rate prompt. The win screen then
        // draws on the next OnGUI pass.
        if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Escape) && should_show_rate_us)
        {
            should_show_rate_us = false;
        }

    }
    void OnGUI()
    {
        // Each of these early returns skips all drawing, including the more-games button. This
        // lets the loading screen, golden bullet effect or store own the display.
        if (loading)
        {
            return;
        }
        if (golden_effect_controller.is_golden_bullet)
        {
            return;
        }

        if (store_script.is_store_selected)
        {
            return;
        }
        // Width and height are scaled separately, so on screens with another aspect ratio the
        // layout stretches rather than letterboxes.
        var rx = UnityEngine.Screen.width / native_width;
        var ry = UnityEngine.Screen.height / native_height;
        UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity,
                             new UnityEngine.Vector3(rx, ry, 1));
        switch (Mode)
        {
            case 0:
                // Pausing hides the touch controls and clip display, stops game time, shows
                // adv_obj and requests an ad. The resume branch in case 1 undoes these steps in
                // mirror order.
                if (UnityEngine.GUI.Button(this.pause_btnR, "", pause_btn))
                {
                    if (gui_buttons != null)
                    {
                        gui_buttons.SetActive(false);
                    }

                    clip_size_obj.SetActive(false);
                    // A timeScale of 0 freezes physics and scaled-time waits, but OnGUI keeps
                    // running, so the pause menu can still respond.
                    Time.timeScale = 0;
                    Mode = 1;

                    if (adv_obj != null)
                    {
                        adv_obj.SetActive(true);
                    }
                    if (shoot_btn != null && zoom_btn != null)

                    {
                        zoom_btn.SetActive(false);
                        shoot_btn.SetActive(false);
                    }

                    show_ads();


                }
                UnityEngine.GUI.DrawTexture(health_label_trayR, health_label_tray);
                UnityEngine.GUI.DrawTexture(no_of_enemies_trayR, no_of_enemies_tray);



                UnityEngine.GUI.Label(health_labelR, player_health.ToString(), skin.customStyles[4]);
                // The label at missile_labelR shows GameManager.soldier_killed, the kill count,
                // and no missile count.
                UnityEngine.GUI.Label(missile_labelR, GameManager.soldier_killed.ToString(), skin.customStyles[4]);
                // With strikes left it triggers the strike through store_controller and asks the
                // main camera to play its sound. With none left it opens the store, passing the
                // current medic and strike counts.
                if (UnityEngine.GUI.Button(air_strike_btnR, "", air_strike_btn))
                {
                    if (total_air_strikes > 0)
                    {
                        store_controller.bombard_enemies();
                        Camera.main.SendMessage("play_request_air_strike", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        store_script.set_count_ingame(total_medic_packs, total_air_strikes);
                        store_script.is_store_selected = true;
                    }
                }
                UnityEngine.GUI.Label(air_strike_labelR, total_air_strikes.ToString(), skin.customStyles[6]);

                if (shield_value > 0)
                {
                    UnityEngine.GUI.DrawTexture(shield_textureR, shield_texture);
                    UnityEngine.GUI.Label(shield_labelR, shield_value.ToString(), skin.customStyles[4]);
                }

                // Works like the air strike button: it uses a kit when the count is positive, and
                // otherwise hands the counts to the store and opens it.
                if (UnityEngine.GUI.Button(medic_pack_btnR, "", medic_pack_btn))
                {
                    if (total_medic_packs > 0)
                    {
                        store_controller.use_medic_kit();
                    }
                    else
                    {
                        store_script.set_count_ingame(total_medic_packs, total_air_strikes);
                        store_script.is_store_selected = true;
                    }

                }
                UnityEngine.GUI.Label(medic_pack_lebelR, total_medic_packs.ToString(), skin.customStyles[6]);
                break;
            case 1:
                UnityEngine.GUI.DrawTexture(pause_bgR, pause_bg);
                if (UnityEngine.GUI.Button(resume_btnR, "", resume_btn))
                {
                    Time.timeScale = 1;
                    Mode = 0;
                    if (gui_buttons != null)
                    {
                        gui_buttons.SetActive(true);
                    }
                    clip_size_obj.SetActive(true);
                    if (adv_obj != null)
                    {
                        adv_obj.SetActive(false);
                    }

                    if (shoot_btn != null && zoom_btn != null)
                    {
                        zoom_btn.SetActive(true);
                        shoot_btn.SetActive(true);
                    }
                }

                if (UnityEngine.GUI.Button(restart_btnR, "", restart_btn))
                {
                    // timeScale is global and outlives a scene load, so it is reset before
                    // reloading. Otherwise the new scene would start frozen.
                    Time.timeScale = 1;

                    UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
                }

                if (UnityEngine.GUI.Button(home_btnR, "", home_btn))
                {
                    Time.timeScale = 1;

                    UnityEngine.Application.LoadLevel("main_menu");
                }
                break;

            case 2:
                if (game_status)
                {
                    // The rate prompt replaces the win screen, and the return skips the more-games
                    // button until the prompt is closed.
                    if (should_show_rate_us)
                    {
                        GUI.DrawTexture(rate_us_bgR, rate_us_bg);
                        if (GUI.Button(rate_us_btnR, "", rate_us_btn))
                        {
                            PlayerPrefs.SetInt("rate_us_pressed", 1);
                            should_show_rate_us = false;
                            Application.OpenURL(links.rate_us_link);
                        }

                        if (GUI.Button(close_btnR, "", close_btn))
                        {
                            should_show_rate_us = false;
                        }
                        return;
                    }
                    UnityEngine.GUI.DrawTexture(game_won_bgR, this.game_won_bg);
                    // total_coins is this level's earnings from calculate_scores, not the saved
                    // running total.
                    UnityEngine.GUI.Label(win_label_R[3], total_coins.ToString(), skin.customStyles[19]);
                    if (UnityEngine.GUI.Button(final_buttonsR[0], string.Empty, home_btn))
                    {
                        Time.timeScale = 1;

                        UnityEngine.Application.LoadLevel("main_menu");
                    }

                    if (UnityEngine.GUI.Button(final_buttonsR[1], string.Empty, rate_us_btn))
                    {
                        PlayerPrefs.SetInt("rate_us_pressed", 1);
                        should_show_rate_us = false;
                        Application.OpenURL(links.rate_us_link);
                    }

                    // Advances the level in GameManager, then loads the main menu rather than the
                    // next level directly.
                    if (UnityEngine.GUI.Button(final_buttonsR[2], string.Empty, next_btn))
                    {
                        Time.timeScale = 1;
                        level_no++;
                        GameManager.level_no = level_no;
                        StartCoroutine(load_level());
                    }
                }
                else
                {
                    UnityEngine.GUI.DrawTexture(this.game_lost_bgR, this.game_lost_bg);

                    // Opens the store over the loss screen. While it is selected, OnGUI returns
                    // before drawing this screen.
                    if (UnityEngine.GUI.Button(this.buy_btnR, string.Empty, buy_btn))
                    {
                        store_script.is_store_selected = true;

                    }

                    if (UnityEngine.GUI.Button(failure_home_btnR, string.Empty, home_btn))
                    {
                        Time.timeScale = 1;

                        UnityEngine.Application.LoadLevel("main_menu");
                    }

                    if (UnityEngine.GUI.Button(failure_restart_btnR, string.Empty, restart_btn))
                    {
                        Time.timeScale = 1;

                        UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
                    }
                }
                break;
        }
        // Drawn after the switch, so it appears in every mode unless an early return came first.
        if (GUI.Button(generic_more_game_btnR, "", generic_more_games_btn))
        {
            Application.OpenURL(more_games_link);
        }
    }

    public void game_is_ended(bool status)
    {

        // Only the first call takes effect, so a win reported after a loss, or the reverse, is
        // ignored.
        if (!is_game_ended)
        {
            is_game_ended = true;
            // Must be set before calculate_scores, which reads game_status to decide whether to
            // save coins and unlock a level.
            game_status = status;
            calculate_scores();
            check_for_rockets();

            // The 0.2 s delay uses scaled time, so the end screen appears only while timeScale is
            // above zero.
            Invoke("make_game_end_mode", 0.2f);

            if (gui_buttons != null)
            {
                gui_buttons.SetActive(false);
            }

            if (store_script != null)
            {
                store_script.make_game_play_false();
            }
            // Decides on the rate prompt just after the 0.2 s switch to the end screen.
            Invoke("check_is_heyzap_avail", 0.25f);
            if (adv_obj != null)
            {
                adv_obj.SetActive(true);
            }
            clip_size_obj.SetActive(false);
            if (shoot_btn != null && zoom_btn != null)
            {
                zoom_btn.SetActive(false);
                shoot_btn.SetActive(false);
            }
            show_ads();
        }
    }

    public void make_game_end_mode()
    {
        Mode = 2;
    }

    public void calculate_scores()
    {
        soldier_killed = GameManager.soldier_killed;

        humvee_destroyed = GameManager.humvee_destroyed;

        heli_destroyed = GameManager.heli_destroyed;

        // The integer Range excludes its upper bound, so the multiplier is 3, 4 or 5. For example,
        // 4 soldiers at 3, 2 humvees and 1 helicopter give 12 + 10 + 10 = 32 coins.
        int rand = UnityEngine.Random.Range(3, 6);
        total_coins = (soldier_killed * rand) + (humvee_destroyed * 5) + (heli_destroyed * 10);

        if (game_status)
        {
            int coins = UnityEngine.PlayerPrefs.GetInt("total_coins");
            coins += total_coins;
            UnityEngine.PlayerPrefs.SetInt("total_coins", coins);
            int unlocked_levels = UnityEngine.PlayerPrefs.GetInt("levels_unlocked");

            // A new level unlocks only when the current level is at or beyond the stored count.
            // Replaying an older level unlocks nothing. When the count is exactly 9, three air
            // strikes are also added before the count moves to 10.
            if (level_no >= unlocked_levels)
            {
                if (unlocked_levels == 9)
                {
                    int air_strike = UnityEngine.PlayerPrefs.GetInt("air_strike_count");
                    air_strike += 3;
                    UnityEngine.PlayerPrefs.SetInt("air_strike_count", air_strike);

                }
                unlocked_levels++;
                UnityEngine.PlayerPrefs.SetInt("levels_unlocked", unlocked_levels);
            }
            Camera.main.SendMessage("play_mission_accomplish_sound", SendMessageOptions.DontRequireReceiver);
        }

    }

    public void health_changes(int overall_damage)
    {
        // overall_damage can be negative. A value of -20 gives 120, stored as health 100 and
        // shield 20. A value of 130 gives -30, which is clamped to 0 with no shield.
        player_health = 100 - overall_damage;
        shield_value = 0;

        if (player_health > 100)
        {
            shield_value = player_health - 100;
            player_health = 100;
        }
        if (player_health < 0)
        {
            player_health = 0;
        }
    }
    public void check_for_rockets()
    {
        int saved_rockets = UnityEngine.PlayerPrefs.GetInt("saved_missiles", 0);
        // Stores the smaller of the two counts. With 5 saved, 8 remaining keeps 5, while 3
        // remaining saves 3.
        if (rocket_remaining > saved_rockets)
        {
            UnityEngine.PlayerPrefs.SetInt("saved_missiles", saved_rockets);

        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt("saved_missiles", rocket_remaining);

        }
    }

    public void set_items_gui_values(int air_strike_value, int medic_pack_value, int shield_count_value)
    {
        total_air_strikes = air_strike_value;
        total_medic_packs = medic_pack_value;
        total_shields = shield_count_value;

    }

    public void start_play()
    {
        UnityEngine.Time.timeScale = 1;
        UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
    }

    public void refresh_values()
    {
        store_controller.calculate_variable_values();
        int missile_count = UnityEngine.PlayerPrefs.GetInt("saved_missiles", 0);
        // Reacts only when the stored count has grown since Start and a launcher object is
        // assigned. It then prints the difference.
        if (missile_count > last_saved_missile_count && rocket_launcher_obj != null)
        {
            int diff = missile_count - last_saved_missile_count;
            print(diff);
        }
    }

    public IEnumerator permit_to_fire()
    {
        // WaitForSeconds uses scaled time, so firing stays locked while timeScale is 0.
        yield return new UnityEngine.WaitForSeconds(0.3f);
        can_fire = true;
    }

    public void show_ads()
    {
        if (ads_obj != null)
        {
            // The counter grows only when an ads object exists. SendMessage without options logs
            // an error if nothing on ads_obj handles start_ad.
            InGameGUI.ads_counter++;
            ads_obj.SendMessage("start_ad");
        }
    }

    public void check_is_heyzap_avail()
    {
        // Starting from 1, the first game end makes it 2, which shows the prompt, and the second
        // makes it 3, which does not. Each later even value shows it again, until rate_us_pressed
        // is set to 1.
        rate_us_iterator++;
        if (UnityEngine.PlayerPrefs.GetInt("rate_us_pressed") == 0 && InGameGUI.rate_us_iterator % 2 == 0)
        {
            should_show_rate_us = true;
        }
        else
        {
            should_show_rate_us = false;
        }
    }

    IEnumerator load_level()
    {
        // Blocks OnGUI and shows the loading object before the asynchronous load starts, so no
        // button can fire twice during loading.
        loading = true;
        loading_obj.SetActive(true);
        GameManager1.make_weapon_selection = true;
        AsyncOperation async = Application.LoadLevelAsync("main_menu");
        yield return async;


    }
}
