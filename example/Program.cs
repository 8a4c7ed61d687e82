// Does Unity's part for the overlay on the stand-in engine: builds the game scene, runs each argument
// as a step and prints what the last frame drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class game_scene
{
    /// <summary>
    /// The inspector field that each Rect was set from.
    /// </summary>
    public static Dictionary<Rect, string> rect_fields = new Dictionary<Rect, string>();

    /// <summary>
    /// The InGameGUI of the latest build; a rebuild after a level load replaces it.
    /// </summary>
    public static InGameGUI gui;

    /// <summary>
    /// Builds the scene anew. Inspector fields are set by type: art is a blank placeholder named after
    /// its field, and each Rect gets its own cell of a grid in the 1280x800 layout.
    /// </summary>
    public static void build()
    {
        // GameObject's constructor adds to Engine.objects, so the old scene has to be cleared
        // before any new object is made.
        Engine.unload();
        rect_fields.Clear();
        var gui_obj = new GameObject("InGameGUI");
        gui = gui_obj.AddComponent<InGameGUI>();
        var store_script = gui_obj.AddComponent<store>();
        new GameObject("air_strike_controller") { tag = "air_strike_controller" }.AddComponent<store_item_controller>();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("gui_buttons") { tag = "gui_buttons" };
        new GameObject("ads_obj") { tag = "ads_obj" }.AddComponent<ad_service>();
        // AddComponent has already called Awake, so these fields are in place only from Start on,
        // which Engine.step runs on the first frame.
        foreach (var component in new Component[] { gui, store_script })
        {
            foreach (var field in component.GetType().GetFields())
            {
                object value = null;
                if (field.FieldType == typeof(GameObject))
                {
                    value = new GameObject(field.Name);
                }
                else if (field.FieldType == typeof(GUIStyle))
                {
                    value = new GUIStyle { name = field.Name };
                }
                else if (field.FieldType == typeof(Texture2D))
                {
                    value = new Texture2D { name = field.Name };
                }
                else if (field.FieldType == typeof(GUISkin))
                {
                    // Each indexed custom style gets a name, so what it draws can still be
                    // reported.
                    value = new GUISkin { customStyles = Enumerable.Range(0, 20).Select(i => new GUIStyle { name = "customStyles[" + i + "]" }).ToArray() };
                }
                else if (field.FieldType == typeof(Rect))
                {
                    value = cell(field.Name);
                }
                else if (field.FieldType == typeof(Rect[]))
                {
                    // win_label_R gets four cells and every other Rect array three; the win test
                    // reads win_label_R[3].
                    value = Enumerable.Range(0, field.Name == "win_label_R" ? 4 : 3).Select(i => cell(field.Name + "[" + i + "]")).ToArray();
                }
                if (value != null)
                {
                    field.SetValue(component, value);
                }
            }
        }
        // Shown only by the overlay.
        gui.adv_obj.SetActive(false);
        gui.loading_obj.SetActive(false);
    }

    /// <summary>
    /// Runs one step of the command line and its frames; false once main_menu, which is not in this
    /// project, has loaded.
    /// </summary>
    public static bool run(string step)
    {
        // Steps are space-separated words, e.g. "send health_changes -20"; a first word not listed
        // below only runs one frame.
        var words = step.Split(' ');
        int frames = 1;
        switch (words[0])
        {
            case "pref":
                PlayerPrefs.SetInt(words[1], int.Parse(words[2]));
                break;
            case "set":
                int dot = words[1].LastIndexOf('.');
                // A dotted name such as golden_effect_controller.is_golden_bullet names a type in
                // the game's assembly and one of its fields; for a static field SetValue ignores
                // gui.
                var field = dot < 0 ? typeof(InGameGUI).GetField(words[1])
                    : typeof(InGameGUI).Assembly.GetType(words[1].Substring(0, dot)).GetField(words[1].Substring(dot + 1));
                // With the invariant culture, "0.5" always reads the point as the decimal
                // separator.
                field.SetValue(gui, Convert.ChangeType(words[2], field.FieldType, CultureInfo.InvariantCulture));
                break;
            case "send":
                // The argument is tried as a bool, then as an int; with no third word the message
                // gets null, which Engine.call drops for a method without parameters.
                gui.gameObject.SendMessage(words[1], words.Length < 3 ? null : bool.TryParse(words[2], out var flag) ? flag : int.Parse(words[2]));
                break;
            case "click":
                // Clicks the centre of the screen rect of the first Button with that style drawn
                // last frame, so any size scaling applies; a name not drawn makes Find return null
                // and the step throw.
                var button = Engine.drawn.Find(d => d.kind == "Button" && d.name == words[1]).screen;
                Engine.click(button.x + button.width / 2, button.y + button.height / 2);
                break;
            case "key":
                Engine.release(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // Seconds become 0.02 s frames, at least one: "wait 0.3" runs 15 frames and "wait
                // 0" one.
                frames = Math.Max(1, (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.frame_time));
                break;
            case "size":
                Screen.width = int.Parse(words[1]);
                Screen.height = int.Parse(words[2]);
                break;
        }
        // Engine.step has already unloaded the scene once a level load is asked for, so no more
        // frames run.
        for (int i = 0; i < frames && Engine.level_load == null; i++)
        {
            Engine.step();
        }
        // level_load stays set, so a caller can still see which level was asked for.
        if (Engine.level_load == "main_menu")
        {
            return false;
        }
        if (Engine.level_load != null)
        {
            // The game's own level: Unity loads its scene again.
            Engine.level_load = null;
            build();
            // One frame runs the new scene's Start methods and fills Engine.drawn with its first
            // frame.
            Engine.step();
        }
        return true;
    }

    static Rect cell(string field)
    {
        int i = rect_fields.Count;
        // The nth cell is at column n%8, row n/8 in 160x100 steps: n = 9 gives (160, 100, 150,
        // 90).
        var rect = new Rect(i % 8 * 160, i / 8 * 100, 150, 90);
        rect_fields[rect] = field;
        return rect;
    }
}

static class Program
{
    /// <summary>
    /// A key never set prints as 0, GetInt's default.
    /// </summary>
    static string[] saved = { "total_coins", "levels_unlocked", "air_strike_count", "medic_pack_count", "saved_missiles", "rate_us_pressed" };

    static void Main(string[] args)
    {
        game_scene.build();
        foreach (var step in args)
        {
            Console.WriteLine("> " + step);
            // Arguments after the one that loaded main_menu are not run.
            if (!game_scene.run(step))
            {
                return;
            }
            foreach (var drawn in Engine.drawn)
            {
                Console.WriteLine("  " + drawn.kind + " " + game_scene.rect_fields[drawn.rect] + " " + drawn.name + (string.IsNullOrEmpty(drawn.text) ? "" : " \"" + drawn.text + "\""));
            }
            Console.WriteLine("  objects: " + string.Join(" ", Engine.objects.Select(o => (o.activeSelf ? "+" : "-") + o.name)));
            Console.WriteLine("  Mode " + game_scene.gui.Mode + ", timeScale " + Time.timeScale);
            Console.WriteLine("  saved: " + string.Join(", ", saved.Select(key => key + " " + PlayerPrefs.GetInt(key))));
        }
    }
}
