/*
 * Drives the character select and settings screens through Program.Type. It checks the icon
 * colours, the saved and spawned character, and that resolution, quality and fullscreen are listed
 * and changed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The character select and settings screens, played through example's start on typed lines
public class ScreenTests
{
    [Fact]
    public void SelectedCharacterIsHighlightedSavedAndSpawned()
    {
        Program.Type("select");
        Program.Type("1");
        Color[] icons = Enumerable.Range(0, 3).Select(i => GameObject.Find("Icon" + i).GetComponent<Image>().color).ToArray();
        // Only the chosen icon, index 1, turns green; the others stay white.
        Assert.Equal(new[] { Color.white, Color.green, Color.white }, icons);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCharacter", 0));
        Assert.Contains("Character1(Clone)", Program.Type("game"));
        // Restored because PlayerPrefs keeps the choice for the other tests.
        PlayerPrefs.SetInt("SelectedCharacter", 0);
    }

    [Fact]
    public void SettingsListTheChoicesAndChangeThem()
    {
        Program.Type("settings");
        Dropdown resolution = GameObject.Find("Resolution").GetComponent<Dropdown>();
        Dropdown quality = GameObject.Find("Quality").GetComponent<Dropdown>();
        Resolution current = Screen.currentResolution;
        Assert.Equal(Screen.resolutions.Length, resolution.options.Count);
        // Each option reads as width x height @ rate Hz, and the selected one must match the
        // current resolution.
        Assert.Equal($"{current.width} x {current.height} @ {current.refreshRate}Hz", resolution.options[resolution.value]);
        Assert.Equal(QualitySettings.names, quality.options);
        Assert.Equal(QualitySettings.GetQualityLevel(), quality.value);

        Program.Type("resolution 0");
        Assert.Equal(Screen.resolutions[0].width, Screen.currentResolution.width);
        Program.Type("quality 2");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Program.Type("fullscreen off");
        Assert.False(Screen.fullScreen);
        Assert.StartsWith("> MainMenu", Program.Type("menu"));
    }
}
