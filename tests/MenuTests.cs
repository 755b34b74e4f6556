/*
 * Checks the main menu and options panel: first-start defaults, options that come back after a
 * restart, toggles, Escape navigation and the delete and exit buttons. Each test starts "Main
 * Menu" itself and drives it with Run commands. A restart is a "quit" followed by a new
 * Engine.Start, so values seen afterwards have to be reloaded rather than kept in memory.
 * AssertOptions holds the expected state after the options test's changes and is checked both
 * before and after the restart.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Harness
{
    [Fact]
    public void FirstStartWritesDefaultsDimsEveryContinueAndHidesSaber()
    {
        Engine.Start("Main Menu");
        // One frame lets the menu's start-up code run; by then the save file must exist.
        Engine.Frames(1);

        Assert.True(File.Exists(SavePath));
        var menu = Find<Menumanager>("Menu Manager");
        // With no progress saved, each Continue button is disabled and its text dimmed to alpha
        // 0.2.
        Assert.All(menu.cntnBtns, b => Assert.False(b.interactable));
        Assert.All(menu.cntnTxts, t => Assert.Equal(0.2f, t.color.a));
        // New-game index 1 and continue index 4 are the entries that SteamTests shows again after
        // a skin is chosen.
        Assert.False(menu.nwgmeBtns[1].gameObject.activeSelf);
        Assert.False(menu.cntnBtns[4].gameObject.activeSelf);
        Assert.True(menu.nwgmeBtns[0].gameObject.activeSelf);
        Run("click Options");
        Assert.All(new[] { "VSync Check", "AA Check", "Timer Check" }, check => Assert.Null(Find(check)));
        // Player one's default right binding is D.
        Assert.Equal("D", Find<TMP_Text>("P1 Right").text);
    }

    [Fact]
    public void OptionsLanguageAndBindingsComeBackAfterRestart()
    {
        Engine.Start("Main Menu");
        // Each option is toggled once; clicking P1 Right waits for a key, and pressing K binds it.
        Run("frames 1", "click Options", "click VSync", "click AA", "click Timer", "slide Player Volume 0.1",
            "click Language", "click Turkish", "click P1 Right", "keys K", "frames 1", "keys", "frames 1");
        AssertOptions();
        Assert.True(Find("Options Panel").activeSelf);
        Assert.Null(Find("Press Key Window"));
        // The new binding takes effect at once: K drives Player1Axis to +1.
        Run("keys K", "frames 1");
        Assert.Equal(1, Find<GameManager>("Game Manager").inputM.GetAxisRaw("Player1Axis"));

        Run("quit");
        Engine.Start("Main Menu");
        Run("frames 1", "click Options");
        AssertOptions();
    }

    void AssertOptions()
    {
        var gm = Find<GameManager>("Game Manager");
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(AntialiasingMode.FastApproximateAntialiasing, Find<UniversalAdditionalCameraData>("Main Camera").antialiasing);
        Assert.NotNull(Find("VSync Check"));
        Assert.NotNull(Find("AA Check"));
        Assert.NotNull(Find("Timer Check"));
        Assert.Equal(0.1f, Find<Slider>("Player Volume").value, 4);
        gm.MasterMixer.GetFloat("Player", out float db);
        // Slider 0.1 maps to -20 dB, matching 20 × log10(0.1) = -20.
        Assert.Equal(-20f, db, 3);
        Assert.Equal("K", Find<TMP_Text>("P1 Right").text);
        Assert.Equal(KeyCode.K, gm.inputM.axis[0].positiveKey);
        // Turkish labels show that the language choice reaches other texts too.
        Assert.Equal("Türkçe", Find<TMP_Text>("Language").text);
        Assert.Equal("Dikey Senkron", Find<TMP_Text>("VSync").text);
    }

    [Fact]
    public void TogglesFlipBackAndForth()
    {
        Engine.Start("Main Menu");
        // A second click on each toggle turns it back off: vSyncCount 0 and no antialiasing.
        Run("frames 1", "click Options", "click VSync", "click AA", "click VSync", "click AA");
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(AntialiasingMode.None, Find<UniversalAdditionalCameraData>("Main Camera").antialiasing);
        Assert.Null(Find("VSync Check"));
        Assert.Null(Find("AA Check"));
    }

    [Fact]
    public void EscapeGoesBackToTheMainPanelExceptWhileWaitingForAKeyOrChoosingALanguage()
    {
        Engine.Start("Main Menu");
        // Unlocking an achievement and restarting makes the Skins panel available for the loop
        // below.
        SteamIntegration.instance.UnlockAchivement("ACHIEVEMENT_2");
        Engine.Start("Main Menu");
        foreach (var panel in new[] { "Options", "Local", "Skins" })
        {
            Run("frames 1", "click " + panel);
            Assert.Null(Find("Main Panel"));
            // Deleting the save before Escape shows that going back writes it again.
            File.Delete(SavePath);
            Run("keys Escape", "frames 1", "keys", "frames 1");
            Assert.NotNull(Find("Main Panel"));
            Assert.True(File.Exists(SavePath));
        }

        // While the language window is open, Escape does not leave the panel.
        Run("click Options", "click Language", "keys Escape", "frames 1", "keys", "frames 1");
        Assert.NotNull(Find("Language Window"));
        Assert.Null(Find("Main Panel"));

        // While a key is awaited, Escape becomes the binding itself instead of going back.
        Run("click English", "click P2 Left", "keys Escape", "frames 1", "keys", "frames 1");
        Assert.Null(Find("Main Panel"));
        Assert.Equal("Escape", Find<TMP_Text>("P2 Left").text);
    }

    [Fact]
    public void DeleteRemovesTheSaveAndExitQuits()
    {
        Engine.Start("Main Menu");
        Run("frames 1", "click Options", "click Delete Save");
        Assert.False(File.Exists(SavePath));
        // Exit must quit and shut the Steam client down.
        Run("keys Escape", "frames 1", "keys", "click Exit");
        Assert.True(Engine.quit);
        Assert.False(Steamworks.SteamClient.IsValid);
    }
}
