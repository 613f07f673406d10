// The start. It does the Unity host's part: builds each scene from the project's classes as the
// Unity scene holds it, and runs frames on the lines typed on standard input. MainMenu is no scene
// of the project: this prompt stands for it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the Unity host: Engine.buildScene points at Build, and Type turns each typed line
/// into a scene load, game frames or a call on the current scene's manager.
/// </summary>
public static class Program
{
    /// <summary>
    /// Typed command to scene name; a line that matches one of these keys loads that scene from any
    /// scene, ahead of every per-scene command below.
    /// </summary>
    static readonly Dictionary<string, string> scenes = new Dictionary<string, string>
    {
        { "game", "Game" }, { "select", "CharacterSelect" }, { "settings", "Settings" }
    };
    /// <summary>
    /// Set by the latest BuildCharacterSelect and read only while CharacterSelect is the current
    /// scene, so it always belongs to the running scene.
    /// </summary>
    static CharacterSelectManager characterSelect;
    /// <summary>
    /// Set by the latest BuildSettings; read only while Settings is the current scene.
    /// </summary>
    static SettingsManager settings;

    /// <summary>
    /// Runs before Main, so the hook is in place before the first LoadScene; without it a load
    /// would clear the scene and build nothing.
    /// </summary>
    static Program()
    {
        Engine.buildScene = Build;
    }

    static void Main()
    {
        // Build has no branch for MainMenu, so this scene stays empty and Status shows the default
        // prompt. No frame is running yet, so Engine.Load switches scenes at once.
        SceneManager.LoadScene("MainMenu");
        Console.WriteLine(Status());
        string line;
        // Reading stops at the end of input or at a line that is "quit" apart from surrounding
        // spaces.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Type(line));
    }

    // Plays one typed line; gives the status line after it
    public static string Type(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Splitting on spaces and joining again collapses extra spacing, e.g. "  fullscreen   on "
        // becomes "fullscreen on", so the comparisons below see one form.
        string command = string.Join(" ", words);
        if (scenes.TryGetValue(command, out string scene))
        {
            SceneManager.LoadScene(scene);
            // One frame with no keys runs Start on the new scene's behaviours before the status
            // line is built from them.
            Engine.Frame(new KeyCode[0]);
        }
        else if (Engine.sceneName == "Game")
        {
            int frames = 1;
            // A trailing "xN" sets the frame count, e.g. "d space x10" holds D and Space for 10
            // frames. If the number fails to parse, frames becomes 0 and the word stays in the
            // list, where it then fails as a key name.
            if (words.Length > 0 && words[^1].StartsWith("x") && int.TryParse(words[^1].Substring(1), out frames))
                words = words[..^1];
            var keys = new List<KeyCode>();
            foreach (string word in words)
            {
                // Only lowercase "left" and "right" gain the Arrow suffix; other names match
                // KeyCode ignoring case, so "SPACE" gives Space. The first unknown word returns at
                // once and no frame runs. A blank line leaves the list empty and runs one frame
                // with no keys.
                if (!Enum.TryParse(word == "left" || word == "right" ? word + "Arrow" : word, true, out KeyCode key))
                    return "? no key " + word + ": a, d, w, left, right, space, t, mouse0, then xN\n" + Status();
                keys.Add(key);
            }
            // Every frame gets the same keys, and Engine.Frame counts a key as pressed only when
            // it was not held in the frame before, so "space x5" presses Space in the first frame
            // and holds it in the other four. The loop stops early once a load made during a frame
            // has left Game.
            for (int i = 0; i < frames && Engine.sceneName == "Game"; i++)
                Engine.Frame(keys);
        }
        else if (Engine.sceneName == "CharacterSelect" && int.TryParse(command, out int index))
        {
            // The typed number goes to the manager as it is, with no range check here.
            characterSelect.SelectCharacter(index);
        }
        else if (Engine.sceneName == "Settings" && words.Length > 0)
        {
            // Setting a dropdown's value raises its onValueChanged, which reaches the
            // SetResolution or SetQuality listener added in BuildSettings. Lines that match
            // nothing fall through and only reprint the status.
            if (command == "menu")
                settings.Menu();
            else if (words[0] == "resolution" && words.Length == 2 && int.TryParse(words[1], out int resolution))
                settings.resolutionDropdown.value = resolution;
            else if (words[0] == "quality" && words.Length == 2 && int.TryParse(words[1], out int quality))
                settings.qualityDropdown.value = quality;
            else if (command == "fullscreen on" || command == "fullscreen off")
                settings.fullscreenToggle.isOn = command == "fullscreen on";
        }
        return Status();
    }

    static string Status()
    {
        switch (Engine.sceneName)
        {
            case "Game":
                // Camera.main finds the camera by the MainCamera tag that BuildGame gives it.
                return "> Game | " + Player() + " | " + Enemy() + " | camera " + Camera.main.transform.position;
            case "CharacterSelect":
                return "> CharacterSelect | icons " + string.Join(" ", characterSelect.characterIcons.Select(i => i.GetComponent<Image>().color))
                    + " | SelectedCharacter " + PlayerPrefs.GetInt("SelectedCharacter", 0);
            case "Settings":
                Resolution r = Screen.currentResolution;
                return $"> Settings | {r.width} x {r.height} @ {r.refreshRate}Hz, fullscreen {Screen.fullScreen}, quality "
                    + QualitySettings.names[QualitySettings.GetQualityLevel()] + " | resolutions: " + string.Join(", ", settings.resolutionDropdown.options)
                    + " | qualities: " + string.Join(", ", settings.qualityDropdown.options);
            default:
                return "> " + Engine.sceneName + " | type game, select, settings or quit";
        }
    }

    /// <summary>
    /// Finds the first active object tagged Player. The Character prefabs carry that tag too, but
    /// Engine.Prefab keeps them out of the scene's objects, so only a copy in the scene is found.
    /// </summary>
    static string Player()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
            return "no player";
        // Depends on the Rigidbody2D and PlayerHealth that Character adds to every prefab.
        return player.name + " at " + (Vector2)player.transform.position + " velocity " + player.GetComponent<Rigidbody2D>().linearVelocity
            + " health " + player.GetComponent<PlayerHealth>().currentHealth;
    }

    static string Enemy()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        if (enemy == null)
            return "no enemy";
        // Looks for the Slider under the object named Canvas that BuildGame creates, and prints
        // "none" while nothing with a Slider sits beneath it.
        Slider bar = GameObject.Find("Canvas").GetComponentInChildren<Slider>();
        return "enemy at " + (Vector2)enemy.transform.position + " " + enemy.GetComponent<EnemyAI>().GetCurrentState()
            + " health bar " + (bar == null ? "none" : bar.value.ToString());
    }

    /// <summary>
    /// Any other scene name, MainMenu among them, builds nothing.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "Game")
            BuildGame();
        else if (scene == "CharacterSelect")
            BuildCharacterSelect();
        else if (scene == "Settings")
            BuildSettings();
    }

    static void BuildGame()
    {
        // Three character prefabs, Character0 to Character2, in index order.
        new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().playerPrefabs = new[] { Character(0), Character(1), Character(2) };

        var ground = new GameObject("Floor");
        ground.transform.position = new Vector3(0, -1, 0);
        // Stretched to 40 units along x, one unit below the origin.
        ground.transform.localScale = new Vector3(40, 1, 1);
        ground.AddComponent<floor>();

        var enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.transform.position = new Vector3(10, 0, 0);
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<BoxCollider2D>();
        enemy.AddComponent<EnemyAI>();
        // The health bar is passed in as a prefab, so it is not part of the running scene.
        enemy.AddComponent<EnemyHealth>().healthBarPrefab = HealthBar();

        new GameObject("Canvas");

        // The MainCamera tag is what Camera.main and Status look up; the camera sits 10 units back
        // along z.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
    }

    /// <summary>
    /// Builds a tagged character with its components, then Engine.Prefab removes it from the
    /// running objects, so it gets no frames and only its copies act.
    /// </summary>
    static GameObject Character(int index)
    {
        var character = new GameObject("Character" + index) { tag = "Player" };
        character.AddComponent<SpriteRenderer>();
        character.AddComponent<Rigidbody2D>();
        character.AddComponent<BoxCollider2D>();
        // 1 << 8 is a mask with only bit 8 set, so only layer 8 counts.
        character.AddComponent<WASDMovement>().groundLayerMask = 1 << 8;
        character.AddComponent<PlayerHealth>();
        character.AddComponent<PlayerWeapon>();
        Engine.Prefab(character);
        return character;
    }

    /// <summary>
    /// The Slider sits on a child object; Engine.Prefab removes the parent and the child, since it
    /// recurses through children.
    /// </summary>
    static GameObject HealthBar()
    {
        var bar = new GameObject("HealthBar");
        var slider = new GameObject("Slider");
        slider.AddComponent<Slider>();
        slider.transform.SetParent(bar.transform);
        Engine.Prefab(bar);
        return bar;
    }

    static void BuildCharacterSelect()
    {
        characterSelect = new GameObject("CharacterSelectManager").AddComponent<CharacterSelectManager>();
        // Three icons, Icon0 to Icon2, each given an Image whose color Status prints.
        characterSelect.characterIcons = Enumerable.Range(0, 3).Select(i => new GameObject("Icon" + i)).ToArray();
        foreach (GameObject icon in characterSelect.characterIcons)
            icon.AddComponent<Image>();
    }

    static void BuildSettings()
    {
        settings = new GameObject("SettingsManager").AddComponent<SettingsManager>();
        settings.resolutionDropdown = new GameObject("Resolution").AddComponent<Dropdown>();
        settings.qualityDropdown = new GameObject("Quality").AddComponent<Dropdown>();
        settings.fullscreenToggle = new GameObject("Fullscreen").AddComponent<Toggle>();
        // Only the two dropdowns get listeners here; the fullscreen toggle gets none in this
        // builder.
        settings.resolutionDropdown.onValueChanged.AddListener(settings.SetResolution);
        settings.qualityDropdown.onValueChanged.AddListener(settings.SetQuality);
    }
}
