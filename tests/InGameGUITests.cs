/*
 * Checks InGameGUI by what it leaves behind: labels found by their Rect, styles drawn,
 * PlayerPrefs, the game's static flags, and Engine.level_load and opened_url. The constructor
 * resets each piece of static state the steps touch, since the engine, PlayerPrefs and the game's
 * statics outlive every test instance. start rebuilds and runs the given steps through
 * game_scene.run, and text and shows read only the last frame's draw list, so they reflect
 * whichever step ran last.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the example's scene and drives it with the example's steps. The tests share the
/// engine's static state, so they stay in this one class, which xunit runs in sequence.
/// </summary>
public class InGameGUITests
{
    public InGameGUITests()
    {
        PlayerPrefs.DeleteAll();
        GameManager.level_no = GameManager.soldier_killed = GameManager.humvee_destroyed = GameManager.heli_destroyed = 0;
        GameManager1.make_weapon_selection = golden_effect_controller.is_golden_bullet = false;
        // With the iterator at 1, the first game end shows the rate prompt, as the every-other-end
        // test expects.
        InGameGUI.rate_us_iterator = 1;
        Time.timeScale = 1;
        Screen.width = 1280;
        Screen.height = 800;
        // run steps no frames while level_load is set, so one left over from an earlier test would
        // stop the next test's scene.
        Engine.level_load = Engine.opened_url = null;
    }

    /// <summary>
    /// Follows the latest build, so it changes when a restart rebuilds the scene.
    /// </summary>
    static InGameGUI gui
    {
        get { return game_scene.gui; }
    }

    static void start(params string[] steps)
    {
        game_scene.build();
        // The leading "wait 0" runs one frame, which calls every Start and draws a first frame
        // before the given steps.
        foreach (var step in new[] { "wait 0" }.Concat(steps))
        {
            game_scene.run(step);
        }
    }

    static string text(Rect rect)
    {
        // Rect compares by value and each field got its own grid cell, so this finds that field's
        // item in the last frame, or null.
        return Engine.drawn.Find(d => d.rect.Equals(rect))?.text;
    }

    static bool shows(string name)
    {
        // Matches a style or texture name, which build set to the field's own name.
        return Engine.drawn.Exists(d => d.name == name);
    }

    [Fact]
    public void hud_shows_health_kills_saved_items_and_shield_only_with_protection()
    {
        PlayerPrefs.SetInt("air_strike_count", 2);
        PlayerPrefs.SetInt("medic_pack_count", 3);
        GameManager.soldier_killed = 7;
        start();
        Assert.Equal(new[] { "100", "7", "2", "3" }, new[] { text(gui.health_labelR), text(gui.missile_labelR), text(gui.air_strike_labelR), text(gui.medic_pack_lebelR) });
        Assert.False(shows("shield_texture"));
        game_scene.run("send health_changes -20");
        Assert.Equal("100", text(gui.health_labelR));
        Assert.Equal("20", text(gui.shield_labelR));
    }

    [Fact]
    public void pause_stops_time_hides_the_hud_and_asks_for_an_ad_and_resume_brings_it_back()
    {
        start();
        var hud_objects = new[] { GameObject.FindGameObjectWithTag("gui_buttons"), gui.clip_size_obj, gui.shoot_btn, gui.zoom_btn };
        var ads = GameObject.FindGameObjectWithTag("ads_obj").GetComponent<ad_service>();
        game_scene.run("click pause_btn");
        Assert.Equal(1, gui.Mode);
        Assert.Equal(0, Time.timeScale);
        Assert.True(shows("pause_bg") && !shows("pause_btn") && gui.adv_obj.activeSelf);
        Assert.All(hud_objects, o => Assert.False(o.activeSelf));
        Assert.Equal(1, ads.ads_requested);
        game_scene.run("click resume_btn");
        Assert.Equal(0, gui.Mode);
        Assert.Equal(1, Time.timeScale);
        Assert.True(shows("pause_btn") && !gui.adv_obj.activeSelf);
        Assert.All(hud_objects, o => Assert.True(o.activeSelf));
    }

    [Fact]
    public void pause_menu_restart_reloads_the_level_and_home_loads_main_menu_with_time_restored()
    {
        start("click pause_btn");
        var before = gui;
        Assert.True(game_scene.run("click restart_btn"));
        // A new InGameGUI shows that run rebuilt the scene for the reloaded level.
        Assert.NotSame(before, gui);
        Assert.Equal(1, Time.timeScale);
        game_scene.run("click pause_btn");
        Assert.False(game_scene.run("click home_btn"));
        Assert.Equal("main_menu", Engine.level_load);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void air_strike_spends_a_saved_one_or_opens_the_store_until_back()
    {
        PlayerPrefs.SetInt("air_strike_count", 1);
        PlayerPrefs.SetInt("medic_pack_count", 2);
        start("click air_strike_btn");
        // One saved strike is spent, 1 to 0; the second click, with none left, opens the store.
        Assert.Equal(0, PlayerPrefs.GetInt("air_strike_count"));
        Assert.Equal("0", text(gui.air_strike_labelR));
        game_scene.run("click air_strike_btn");
        var store_script = gui.GetComponent<store>();
        Assert.True(shows("store_bg") && !shows("pause_btn"));
        Assert.Equal("2", text(store_script.medic_pack_countR));
        Assert.Equal("0", text(store_script.air_strike_countR));
        game_scene.run("click back_btn");
        Assert.True(shows("pause_btn") && !shows("store_bg"));
    }

    [Fact]
    public void medic_kit_spends_a_saved_one_and_heals_or_opens_the_store()
    {
        PlayerPrefs.SetInt("medic_pack_count", 1);
        start("send health_changes 40", "click medic_pack_btn");
        Assert.Equal("100", text(gui.health_labelR));
        Assert.Equal("0", text(gui.medic_pack_lebelR));
        game_scene.run("click medic_pack_btn");
        Assert.True(shows("store_bg"));
    }

    [Fact]
    public void a_win_saves_coins_unlocks_the_next_level_and_shows_the_end_screen_after_0_2_s()
    {
        GameManager.heli_destroyed = 2;
        // Two helicopters at 10 coins each give 20, and winning level 0 unlocks 1.
        start("send game_is_ended true");
        Assert.Equal(20, PlayerPrefs.GetInt("total_coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("levels_unlocked"));
        // The send comes before its frame, so that frame and 8 more make 0.18 s, short of the 0.2
        // s delay; two more frames make 0.22 s.
        game_scene.run("wait 0.16");
        Assert.Equal(0, gui.Mode);
        game_scene.run("wait 0.04");
        Assert.Equal(2, gui.Mode);
        // Only win_label_R has a fourth cell, and it carries the coin total.
        Assert.Equal("20", text(gui.win_label_R[3]));
    }

    [Fact]
    public void win_screen_next_loads_main_menu_for_weapon_selection_and_rate_and_home_work()
    {
        GameManager.level_no = 3;
        PlayerPrefs.SetInt("rate_us_pressed", 1);
        // "wait 0.3" is 15 frames, past the 0.2 s delay; a saved rating keeps the rate prompt
        // away.
        start("send game_is_ended true", "wait 0.3");
        Assert.False(game_scene.run("click next_btn"));
        Assert.Equal(4, GameManager.level_no);
        Assert.True(GameManager1.make_weapon_selection && gui.loading_obj.activeSelf);
        Assert.Empty(Engine.drawn);
        Assert.Equal("main_menu", Engine.level_load);
        // build leaves level_load as it is, and run would step no frames while it is set.
        Engine.level_load = null;
        PlayerPrefs.SetInt("rate_us_pressed", 0);
        start("send game_is_ended true", "wait 0.3", "click rate_us_btn");
        Assert.Equal(links.rate_us_link, Engine.opened_url);
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us_pressed"));
        Assert.False(game_scene.run("click home_btn"));
        Assert.Equal("main_menu", Engine.level_load);
    }

    [Fact]
    public void rate_prompt_rate_saves_and_opens_the_link_and_close_or_escape_dismiss_it()
    {
        start("send game_is_ended true", "wait 0.3");
        // The first game end shows the rate prompt in place of the win screen.
        Assert.True(shows("close_btn") && !shows("game_won_bg") && !shows("generic_more_games_btn"));
        game_scene.run("click rate_us_btn");
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us_pressed"));
        Assert.Equal(links.rate_us_link, Engine.opened_url);
        Assert.True(shows("game_won_bg"));
        foreach (var dismiss in new[] { "click close_btn", "key Escape" })
        {
            // Each pass starts with no rating saved and the iterator at 1, so the prompt shows
            // again to be dismissed.
            PlayerPrefs.DeleteAll();
            InGameGUI.rate_us_iterator = 1;
            start("send game_is_ended true", "wait 0.3", dismiss);
            Assert.True(shows("game_won_bg") && !shows("close_btn"));
        }
    }

    [Fact]
    public void loss_screen_buy_opens_the_store_without_counts_and_home_and_restart_work()
    {
        start("send game_is_ended false", "wait 0.3", "click buy_btn");
        Assert.True(shows("store_bg") && !shows("count_label"));
        game_scene.run("click back_btn");
        Assert.True(shows("game_lost_bg"));
        var before = gui;
        Assert.True(game_scene.run("click restart_btn"));
        Assert.NotSame(before, gui);
        game_scene.run("send game_is_ended false");
        game_scene.run("wait 0.3");
        Assert.False(game_scene.run("click home_btn"));
        Assert.Equal("main_menu", Engine.level_load);
    }

    [Fact]
    public void more_games_opens_the_studio_page()
    {
        start("click generic_more_games_btn");
        Assert.Equal("https://play.google.com/store/apps/developer?id=Example+Studio", Engine.opened_url);
    }

    [Fact]
    public void permit_to_fire_allows_firing_after_0_3_s_of_game_time_only()
    {
        // Game time from the send: its frame and "wait 0.2" make 0.22 s and the pause click's
        // frame 0.24 s, under 0.3; with timeScale 0, "wait 1" adds nothing, nor does the resume
        // frame, which starts before the click restores 1; "wait 0.1" then reaches 0.34 s.
        start("send permit_to_fire", "wait 0.2", "click pause_btn", "wait 1");
        Assert.False(gui.can_fire);
        game_scene.run("click resume_btn");
        game_scene.run("wait 0.1");
        Assert.True(gui.can_fire);
    }

    [Fact]
    public void refresh_values_shows_new_saved_counts()
    {
        start();
        PlayerPrefs.SetInt("medic_pack_count", 4);
        game_scene.run("send refresh_values");
        Assert.Equal("4", text(gui.medic_pack_lebelR));
    }

    [Fact]
    public void coins_are_3_to_5_a_soldier_5_a_humvee_10_a_helicopter_and_saved_only_on_a_win()
    {
        GameManager.soldier_killed = 1;
        // Counts of 1, 100 and 10000 keep each term apart in the sum: 3 to 5, plus 500, plus
        // 100000, gives 100503 to 100505.
        GameManager.humvee_destroyed = 100;
        GameManager.heli_destroyed = 10000;
        start("send game_is_ended false");
        Assert.Equal(0, PlayerPrefs.GetInt("total_coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("levels_unlocked"));
        // The rebuild keeps PlayerPrefs and the GameManager counts, so only the outcome differs.
        start("send game_is_ended true");
        Assert.InRange(PlayerPrefs.GetInt("total_coins"), 100503, 100505);
    }

    [Fact]
    public void unlocking_needs_the_level_at_or_beyond_the_saved_count_and_the_tenth_grants_air_strikes()
    {
        PlayerPrefs.SetInt("levels_unlocked", 5);
        // Level 4 is below the 5 saved, so nothing changes; level 9 with 9 saved gives 10 and, as
        // the tenth, takes air strikes from 0 to 3.
        GameManager.level_no = 4;
        start("send game_is_ended true");
        Assert.Equal(5, PlayerPrefs.GetInt("levels_unlocked"));
        PlayerPrefs.SetInt("levels_unlocked", 9);
        GameManager.level_no = 9;
        start("send game_is_ended true");
        Assert.Equal(10, PlayerPrefs.GetInt("levels_unlocked"));
        Assert.Equal(3, PlayerPrefs.GetInt("air_strike_count"));
    }

    [Fact]
    public void game_is_ended_counts_only_its_first_call()
    {
        GameManager.heli_destroyed = 1;
        // The second call is ignored: one helicopter still gives 10 coins and only one ad is
        // requested.
        start("send game_is_ended true", "send game_is_ended false");
        Assert.Equal(10, PlayerPrefs.GetInt("total_coins"));
        Assert.Equal(1, GameObject.FindGameObjectWithTag("ads_obj").GetComponent<ad_service>().ads_requested);
        game_scene.run("wait 0.3");
        Assert.True(shows("close_btn"));
    }

    [Fact]
    public void check_for_rockets_saves_the_smaller_of_rockets_left_and_saved()
    {
        // Each case is (saved, left, kept): 5 saved and 2 left keep 2; 1 saved and 3 left keep 1.
        foreach (var (saved, left, kept) in new[] { (5, 2, 2), (1, 3, 1) })
        {
            PlayerPrefs.SetInt("saved_missiles", saved);
            // "set" converts the text to the field's int type.
            start("set rocket_remaining " + left, "send game_is_ended false");
            Assert.Equal(kept, PlayerPrefs.GetInt("saved_missiles"));
        }
    }

    [Fact]
    public void health_changes_clears_the_shield_with_damage_and_clamps_at_zero()
    {
        // Positive values lower health here: 30 takes 100 to 70, and 130 more would go below zero
        // but shows 0.
        start("send health_changes -20", "send health_changes 30");
        Assert.Equal("70", text(gui.health_labelR));
        Assert.False(shows("shield_texture"));
        game_scene.run("send health_changes 130");
        Assert.Equal("0", text(gui.health_labelR));
    }

    [Fact]
    public void rate_prompt_shows_on_every_other_game_end_and_never_once_rated()
    {
        var shown = new System.Collections.Generic.List<bool>();
        for (int i = 0; i < 4; i++)
        {
            // Game ends one and two show and hide the prompt in turn; from the third, the saved
            // rating hides it.
            if (i == 2)
            {
                PlayerPrefs.SetInt("rate_us_pressed", 1);
            }
            start("send game_is_ended true", "wait 0.3");
            shown.Add(shows("close_btn"));
        }
        Assert.Equal(new[] { true, false, false, false }, shown);
    }

    [Fact]
    public void nothing_is_drawn_in_the_golden_bullet_effect()
    {
        // The dotted name sets the static flag on golden_effect_controller.
        start("set golden_effect_controller.is_golden_bullet true");
        Assert.Empty(Engine.drawn);
    }

    [Fact]
    public void at_1920x1080_a_click_lands_on_the_button_scaled_per_axis()
    {
        start("size 1920 1080");
        var r = gui.generic_more_game_btnR;
        // Engine.click takes screen points, so the layout centre must be scaled by 1920/1280 = 1.5
        // and 1080/800 = 1.35 to land; the unscaled point is expected to miss.
        Engine.click(r.x + r.width / 2, r.y + r.height / 2);
        Engine.step();
        Assert.Null(Engine.opened_url);
        Engine.click((r.x + r.width / 2) * 1.5f, (r.y + r.height / 2) * 1.35f);
        Engine.step();
        Assert.NotNull(Engine.opened_url);
    }
}
