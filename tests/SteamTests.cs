/*
 * Checks achievements through SteamIntegration.instance: that it stays a single instance across
 * scenes, that quitting shuts Steam down, and which game events unlock each ACHIEVEMENT id.
 * Unlocked reads the current state, and clearTheTest resets an id so a later step can show whether
 * it unlocks again. Level starts a scene and runs one frame so its start-up code has run. Some
 * steps edit the save at SavePath or read steam_achievements.txt under dataPath.
 */
using System.IO;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SteamTests : Harness
{
    bool Unlocked(string id) => SteamIntegration.instance.IsThisAchivementUnlocked(id);

    void Level(string scene)
    {
        Engine.Start(scene);
        Run("frames 1");
    }

    [Fact]
    public void TheFirstIntegrationStaysStartsSteamUnlocksClearsAndShutsDownOnQuit()
    {
        Engine.Start("Main Menu");
        // The first instance must survive a scene change and remain the only one.
        var first = SteamIntegration.instance;
        Assert.True(SteamClient.IsValid);
        SteamIntegration.instance.UnlockAchivement("ACHIEVEMENT_9");
        Assert.True(Unlocked("ACHIEVEMENT_9"));
        Run("click New Game", "frames 2");
        Assert.Same(first, SteamIntegration.instance);
        Assert.Single(Object.FindObjectsOfType<SteamIntegration>());
        SteamIntegration.instance.clearTheTest("ACHIEVEMENT_9");
        Assert.False(Unlocked("ACHIEVEMENT_9"));

        // After quit the client is invalid, so the unlock fails and an error line is logged
        // instead.
        Run("quit");
        Assert.False(SteamClient.IsValid);
        SteamIntegration.instance.UnlockAchivement("ACHIEVEMENT_9");
        Assert.False(Unlocked("ACHIEVEMENT_9"));
        Assert.Contains("Error: Steam Client is not initialized or invalid.", output.ToString());
    }

    [Fact]
    public void EnteringALevelUnlocksTheFirstAchievementAndTheMenuDoesNot()
    {
        Engine.Start("Main Menu");
        Run("frames 1");
        Assert.False(Unlocked("ACHIEVEMENT_1"));
        // ACHIEVEMENT_1 comes from entering a level scene, not from the menu.
        Level("2 Players");
        Assert.True(Unlocked("ACHIEVEMENT_1"));
    }

    [Fact]
    public void LyingOnASideIdleOverFiveSecondsAndALongFallUnlock()
    {
        Level("Single Player");
        var body = Find<Rigidbody2D>("Player1");
        body.isKinematic = true;
        body.velocity = Vector2.zero;
        // At 270 degrees the player lies on its side; after Q is released, 250 idle frames are not
        // enough but 252 are.
        Find("Player1").transform.rotation = Quaternion.Euler(0, 0, 270);
        Run("keys Q", "frames 1", "keys", "frames 250");
        Assert.False(Unlocked("ACHIEVEMENT_4"));
        Run("frames 2");
        Assert.True(Unlocked("ACHIEVEMENT_4"));

        Run("hit Player1 Jumper 0 1");
        // Measured after the Jumper hit, landing at -49 is too short a fall, while landing at -100
        // unlocks the fall achievement.
        Find("Player1").transform.position = new Vector3(0, -49);
        Run("hit Player1 SlowArea 0 1");
        Assert.False(Unlocked("ACHIEVEMENT_3"));
        Find("Player1").transform.position = new Vector3(0, -100);
        Run("hit Player1 SlowArea 0 1");
        Assert.True(Unlocked("ACHIEVEMENT_3"));
    }

    [Fact]
    public void LevelTextUnlocksItsAchievementOnceAndAnEmptyNameNothing()
    {
        Level("Single Player");
        Run("enter LevelArea Player1");
        Assert.True(Unlocked("ACHIEVEMENT_8"));
        SteamIntegration.instance.clearTheTest("ACHIEVEMENT_8");
        // After clearing, entering again must not unlock it a second time.
        Run("enter LevelArea Player1");
        Assert.False(Unlocked("ACHIEVEMENT_8"));

        // An empty achName still shows the level text but writes no id to the achievements file.
        Find<LevelText>("LevelArea").achName = "";
        Find<LevelText>("LevelArea").levelText = "Other";
        Run("enter LevelArea Player1");
        Assert.Equal("Other", Find<TMP_Text>("Level Title").text);
        Assert.DoesNotContain("ACHIEVEMENT_8", File.ReadAllText(Path.Combine(dataPath, "steam_achievements.txt")));
    }

    [Fact]
    public void EndOfALevelUnlocksItsOwnTheFastTheCrowdAndTheSkinAchievements()
    {
        Level("4 Players");
        // Four finishers unlock 2 (the level's own), 5 (fast) and 6 (crowd), but not 7 (skin).
        Run("enter Pot Player1", "enter Pot Player2", "enter Pot Player3", "enter Pot Player4", "frames 100");
        Assert.True(Unlocked("ACHIEVEMENT_2"));
        Assert.True(Unlocked("ACHIEVEMENT_5"));
        Assert.True(Unlocked("ACHIEVEMENT_6"));
        Assert.False(Unlocked("ACHIEVEMENT_7"));

        foreach (var id in new[] { "ACHIEVEMENT_2", "ACHIEVEMENT_5", "ACHIEVEMENT_6" }) SteamIntegration.instance.clearTheTest(id);
        var gm = Find<GameManager>("Game Manager");
        gm.skin = 2;
        Run("keys LeftAlt", "frames 1", "keys");
        var data = SaveSystem.LoadOptions();
        // A saved lastTime of 600 makes the next finish not count as fast, so ACHIEVEMENT_5 stays
        // locked.
        data.lastTime = 600;
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));
        Level("Single Player Saber");
        Run("enter Pot Player1", "frames 100");
        Assert.True(Unlocked("ACHIEVEMENT_2"));
        Assert.False(Unlocked("ACHIEVEMENT_5"));
        Assert.False(Unlocked("ACHIEVEMENT_6"));
        Assert.True(Unlocked("ACHIEVEMENT_7"));

        SteamIntegration.instance.clearTheTest("ACHIEVEMENT_2");
        Level("4 Players");
        // With the save deleted mid-level, four finishers still unlock the crowd achievement but
        // not the fast one.
        Run("keys Escape", "frames 1", "keys", "click Options", "click Delete Save");
        Run("enter Pot Player1", "enter Pot Player2", "enter Pot Player3", "enter Pot Player4", "frames 100");
        Assert.True(Unlocked("ACHIEVEMENT_6"));
        Assert.False(Unlocked("ACHIEVEMENT_5"));
    }

    [Fact]
    public void SkinsOpenWithTheirAchievementsAndTheChosenSkinMovesTheLineSwapsSaberAndDressesThePlayer()
    {
        Engine.Start("Main Menu");
        Run("frames 1");
        Assert.Null(Find("Skins"));
        // The Skins button appears only after a restart with ACHIEVEMENT_5 unlocked, and then only
        // Skin 2 is offered.
        SteamIntegration.instance.UnlockAchivement("ACHIEVEMENT_5");
        Engine.Start("Main Menu");
        Run("frames 1", "click Skins");
        Assert.Null(Find("Skin 1"));
        Assert.NotNull(Find("Skin 2"));
        Run("click Skin 2");
        // Choosing Skin 2 moves the line to x 200, swaps in the saber entries and saves skin 2.
        Assert.Equal(200, Find<RectTransform>("Skin Line").anchoredPosition.x);
        var menu = Find<Menumanager>("Menu Manager");
        Assert.True(menu.nwgmeBtns[1].gameObject.activeSelf);
        Assert.False(menu.nwgmeBtns[0].gameObject.activeSelf);
        Assert.True(menu.cntnBtns[4].gameObject.activeSelf);
        Assert.Equal(2, SaveSystem.LoadOptions().skin);
        Run("keys Escape", "frames 1", "keys", "click New Game Saber", "frames 1");
        Assert.Equal("Skin 2", Find<SpriteRenderer>("Player1").sprite.name);

        Engine.Start("Main Menu");
        Run("click Skins");
        // changeSkin(1) moves the line back to x 0 and hides the saber new-game button again.
        Find<SkinManager>("Skin Manager").changeSkin(1);
        Assert.False(Find<Menumanager>("Menu Manager").nwgmeBtns[1].gameObject.activeSelf);
        Assert.Equal(0, Find<RectTransform>("Skin Line").anchoredPosition.x);

        Level("Single Player");
        // With skin 1 the player shows the "Skin 1" sprite with a white tint.
        Assert.Equal("Skin 1", Find<SpriteRenderer>("Player1").sprite.name);
        Assert.Equal(Color.white, Find<SpriteRenderer>("Player1").color);
    }
}
