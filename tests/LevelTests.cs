/*
 * Plays levels through console commands and frame steps, checking players, camera, save slots,
 * menus and level objects. Each test starts with NewGame at the Main Menu, and some then load a
 * scene directly with Engine.Start. Many expected numbers multiply the axis value, 0.06 per held
 * frame, by factors written into the assertion.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : Harness
{
    /// <summary>Starts the Main Menu and clicks through to a new game.</summary>
    void NewGame(params string[] clicks)
    {
        Engine.Start("Main Menu");
        // One frame runs before the clicks and two after, so tests read the scene once the clicks
        // have taken effect.
        Run("frames 1");
        foreach (var click in clicks) Run("click " + click);
        Run("frames 2");
    }

    static Rigidbody2D Body(string name) => Find<Rigidbody2D>(name);

    [Fact]
    public void RightKeyRollsClockwiseAndPushesSpinTurnsFasterWithAQuarterOfThePush()
    {
        NewGame("New Game");
        Assert.Equal("Single Player", SceneManager.GetActiveScene().name);
        var player = Find<Player>("Player1");
        Run("keys D", "frames 1");
        // After one frame the axis is 0.06, so the spin is 0.06 × -300 = -18, negative being
        // clockwise, and the push adds 0.06 × 5 × 4 × the fixed step to x.
        Assert.Equal(0.06f * -300, Body("Player1").angularVelocity, 3);
        Assert.Equal(0.06f * 5 * 4 * Time.fixedDeltaTime, Body("Player1").velocity.x, 5);
        // The spin sound follows the turn rate: pitch 18 / 720 = 0.025, volume 180 / 60000 =
        // 0.003.
        Assert.Equal(18f / (600 * 1.2f), player.spinAudS.pitch, 4);
        Assert.Equal(10 * 18f / (600 * 100f), player.spinAudS.volume, 4);

        Body("Player1").velocity = Vector2.zero;
        Run("keys D LeftShift", "frames 1");
        // With LeftShift the axis has reached 0.12; the spin factor doubles to 600, giving -72,
        // and the push drops its factor of 4.
        Assert.Equal(0.12f * -600, Body("Player1").angularVelocity, 3);
        Assert.Equal(0.12f * 5 * Time.fixedDeltaTime, Body("Player1").velocity.x, 5);
    }

    [Fact]
    public void ContactsPlayAWoodHitOrTheJumperClipAtMostOncePerCooldown()
    {
        NewGame("New Game");
        var player = Find<Player>("Player1");
        Run("enter Player1 MovingPlatform", "enter Player1 Jumper");
        // Both contacts fall in one cooldown, so only the platform's wood hit plays, pitched
        // between 1.25 and 1.4.
        Assert.Single(player.audS.played);
        Assert.StartsWith("Wood", player.audS.played[0].name);
        Assert.InRange(player.audS.pitch, 1.25f, 1.4f);
        // Six frames later the Jumper plays its own clip, and the SlowArea contact in that same
        // frame adds none.
        Run("frames 6", "enter Player1 Jumper", "enter Player1 SlowArea");
        Assert.Equal(2, player.audS.played.Count);
        Assert.Same(player.jumperSound, player.audS.played[1]);
    }

    [Fact]
    public void JumperReflectsTheIncomingVelocityOrAddsToOneAlongTheNormal()
    {
        NewGame("New Game");
        Body("Player1").velocity = new Vector2(0, -5);
        Run("frames 1", "hit Player1 Jumper 0 1");
        // Falling at 5 onto an upward normal bounces back at 6; already rising at 5, the speed
        // grows to 6.5.
        Assert.Equal(new Vector2(0, 6), Body("Player1").velocity);
        Body("Player1").velocity = new Vector2(0, 5);
        Run("frames 1", "hit Player1 Jumper 0 1");
        Assert.Equal(new Vector2(0, 6.5f), Body("Player1").velocity);
    }

    [Fact]
    public void TeleportMovesByOneUnitStoresAndReturns()
    {
        NewGame("New Game");
        // T held for one frame and then released toggles the mode once; the same steps at the end
        // toggle it off.
        Run("keys T", "frames 1", "keys", "frames 1");
        Assert.Contains("Teleport", GUI.labels);
        var start = Find("Player1").transform.position;
        Run("keys V", "frames 1", "keys I", "frames 2", "keys L", "frames 1");
        var moved = Find("Player1").transform.position;
        Assert.Equal(start.x + 1, moved.x, 2);
        Assert.Equal(start.y + 2, moved.y, 1);
        Run("keys C", "frames 1");
        Assert.Equal(start.x, Find("Player1").transform.position.x, 2);
        Run("keys T", "frames 1", "keys", "frames 1");
        Assert.DoesNotContain("Teleport", GUI.labels);
    }

    [Fact]
    public void CameraFollowsTheMiddleWithLookOffsetWidensTheViewAndHoldsAtMaxDepth()
    {
        NewGame("Local", "New Game 2P");
        var camera = Find<Camera>("Main Camera");
        void Place(float y1, float y2, string keys = "")
        {
            // Kinematic bodies at zero velocity stay where they are put, so the camera sees
            // exactly these two heights.
            Body("Player1").isKinematic = Body("Player2").isKinematic = true;
            Body("Player1").velocity = Body("Player2").velocity = Vector2.zero;
            Find("Player1").transform.position = new Vector3(0, y1);
            Find("Player2").transform.position = new Vector3(0, y2);
            Run("keys " + keys, "frames 1");
        }
        Place(0, 2);
        // Heights 0 and 2 put the middle at 1, and this small gap keeps both cameras at a view of
        // 64.
        Assert.Equal(1, camera.transform.position.y, 3);
        Assert.Equal(64, camera.fieldOfView, 3);
        Assert.Equal(64, Find<Camera>("Front Camera").fieldOfView, 3);
        Place(0, 10);
        Assert.Equal(70, camera.fieldOfView, 3);
        Place(0, 30);
        Assert.Equal(80, camera.fieldOfView, 3);
        Place(0, 10, "W");
        // One frame of W adds √0.06 × 3 ≈ 0.73, three times the square root of the axis value,
        // above the middle at 5.
        Assert.Equal(5 + Mathf.Sqrt(0.06f) * 3, camera.transform.position.y, 3);
        Place(-40, -36);
        // The middle at -38 lies below the deepest point the camera follows, so it holds at -30.
        Assert.Equal(-30, camera.transform.position.y, 3);
        Assert.Equal(64, camera.fieldOfView, 3);
    }

    [Fact]
    public void SavingContinuingAndTheTimer()
    {
        NewGame("New Game");
        Run("frames 48", "keys D", "frames 10", "keys Escape", "frames 1", "keys");
        // Once the pause panel is open, slot 0 holds the player's position, rotation and velocity
        // from that moment.
        Assert.NotNull(Find("Pause Panel"));
        var position = Find("Player1").transform.position;
        var data = SaveSystem.LoadOptions();
        Assert.Equal(position.x, data.Local[0].posX, 4);
        Assert.Equal(position.y, data.Local[0].posY, 4);
        Assert.Equal(Find("Player1").transform.eulerAngles.z, data.Local[0].rotationZ, 3);
        Assert.Equal(Body("Player1").velocity.x, data.Local[0].velocityX, 4);
        // 1.2 seconds is shown as 00:00:01:200; one frame after Continue adds 0.02, giving
        // 00:00:01:220.
        Assert.Equal(1.2f, data.lastTime, 3);
        Assert.Equal("00:00:01:200", Find<TMP_Text>("Timer Text").text);

        Run("click Main Menu", "frames 1");
        var menu = Find<Menumanager>("Menu Manager");
        // A single-player save enables the first continue button with fully opaque text and leaves
        // the third disabled.
        Assert.False(menu.cntnBtns[2].interactable);
        Assert.True(menu.cntnBtns[0].interactable);
        Assert.Equal(1, menu.cntnTxts[0].color.a);
        Run("click Continue", "frames 1");
        Assert.Equal(position.x, Find("Player1").transform.position.x, 2);
        Run("frames 1");
        Assert.Equal("00:00:01:220", Find<TMP_Text>("Timer Text").text);

        Assert.False(Find<TMP_Text>("Timer Text").enabled);
        Run("keys Escape", "frames 1", "keys", "click Options", "click Timer");
        Assert.True(Find<TMP_Text>("Timer Text").enabled);
    }

    [Theory]
    [InlineData("3 Players", 3)]
    [InlineData("4 Players", 6)]
    public void EachPlayerCountSavesIntoItsOwnSlots(string scene, int first)
    {
        NewGame();
        Engine.Start(scene);
        // Three players use slots 3 to 5 and four players use slots 6 to 9; first is the first
        // slot and count is the number of players.
        int count = first == 3 ? 3 : 4;
        for (int i = 0; i < count; i++) Find("Player" + (i + 1)).transform.position = new Vector3(i + 10, 0);
        Run("keys LeftAlt", "frames 1", "keys");
        var data = SaveSystem.LoadOptions();
        // Player i goes to slot first + i with x = 10 + i, so for four players slot 7 holds 11;
        // every other slot keeps 6.
        for (int i = 0; i < 11; i++)
            Assert.Equal(i >= first && i < first + count ? i - first + 10 : 6, data.Local[i].posX, 1);
    }

    [Fact]
    public void SaberKeepsItsProgressInSlotTen()
    {
        NewGame();
        var gm = Find<GameManager>("Game Manager");
        gm.skin = 2;
        gm.Save();
        Engine.Start("Single Player Saber");
        Find("Player1").transform.position = new Vector3(20, 0);
        Run("keys LeftAlt", "frames 1", "keys");
        var data = SaveSystem.LoadOptions();
        // The Saber scene saves into slot 10 and leaves slot 0 at 6, and starting it again
        // restores x = 20 from that slot.
        Assert.Equal(20, data.Local[10].posX, 1);
        Assert.Equal(6, data.Local[0].posX);
        Engine.Start("Single Player Saber");
        Assert.Equal(20, Find("Player1").transform.position.x, 1);
    }

    [Fact]
    public void RestartClearsThisCountsProgressAndReloadsAndFromCreditsStartsSinglePlayer()
    {
        NewGame("Local", "New Game 2P");
        Find("Player2").transform.position = new Vector3(30, 0);
        // LeftAlt saves Player2 at 30 into slot 2; R then resets that slot to 6 and reloads the
        // scene with Player2 back at 6.
        Run("keys LeftAlt", "frames 1", "keys R", "frames 1", "keys", "frames 1");
        Assert.Equal(6, SaveSystem.LoadOptions().Local[2].posX);
        Assert.Equal("2 Players", SceneManager.GetActiveScene().name);
        Assert.Equal(6, Find("Player2").transform.position.x, 1);

        Engine.Start("Credits");
        Run("keys R", "frames 1", "keys", "frames 1");
        Assert.Equal("Single Player", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapeOpensAndClosesPauseAndItsMainMenuButtonLeaves()
    {
        NewGame("New Game");
        // Each Escape is pressed for one frame and released so it counts once; opening Options
        // hides the pause panel.
        Run("keys Escape", "frames 1", "keys", "frames 1", "click Options");
        Assert.Null(Find("Pause Panel"));
        Run("keys Escape", "frames 1", "keys", "frames 1");
        Assert.NotNull(Find("Pause Panel"));
        Assert.Null(Find("Options Panel"));
        Run("keys Escape", "frames 1", "keys", "frames 1");
        Assert.Null(Find("Pause Panel"));
        Run("keys Escape", "frames 1", "keys", "frames 1", "click Main Menu", "frames 1");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EveryPlayerInThePotEndsTheLevelThroughCreditsBackToTheMainMenu()
    {
        NewGame("Local", "New Game 2P");
        // RightArrow still turns Player2, but Player1 in the pot is parented to it, kinematic and
        // has its Player component off, so it stops turning.
        Run("enter Pot Player1", "keys RightArrow", "frames 1");
        Assert.Equal(0, Body("Player1").angularVelocity);
        Assert.NotEqual(0, Body("Player2").angularVelocity);
        Assert.Same(Find("Pot").transform, Find("Player1").transform.parent);
        Assert.True(Body("Player1").isKinematic);
        Assert.False(Find<Player>("Player1").enabled);
        Run("frames 100");
        Assert.Equal("2 Players", SceneManager.GetActiveScene().name);

        // With both players in, the end screen shows after 51 frames, Credits loads within 100
        // more and the Main Menu within 251 after that.
        Run("enter Pot Player2", "frames 51");
        Assert.NotNull(Find("End Screen"));
        Run("frames 100");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("Thanks"));
        Run("frames 251");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheTimerStopsWhenTheLevelEnds()
    {
        NewGame("New Game");
        Run("frames 10", "enter Pot Player1");
        string stopped = Find<TMP_Text>("Timer Text").text;
        Run("frames 10");
        Assert.Equal(stopped, Find<TMP_Text>("Timer Text").text);
        // Ten frames at 0.02 seconds each leave the frozen reading in the 0.2-second range.
        Assert.StartsWith("00:00:00:2", stopped);
    }

    [Fact]
    public void LevelFurniture()
    {
        NewGame("New Game");
        Run("frames 1");
        var moving = Find("MovingPlatform").transform;
        Assert.True(Body("MovingPlatform").velocity.x > 0);
        Run("frames 400");
        Assert.True(Find<MovingPlatforms>("MovingPlatform").oldDP == 1 || Body("MovingPlatform").velocity.y < 0);
        float z = Find("TurningPlatform").transform.eulerAngles.z;
        Run("frames 1");
        // The platform turns 45 degrees a second; DeltaAngle keeps a wrap past 360 from breaking
        // this one-step check.
        Assert.Equal(45 * Time.fixedDeltaTime, Mathf.DeltaAngle(z, Find("TurningPlatform").transform.eulerAngles.z), 3);

        Run("enter SlowArea Player1");
        // SlowArea holds speed at 0 while the player is inside and restores 5 on leaving.
        Assert.Equal(0, Find<Player>("Player1").speed);
        Run("leave SlowArea Player1");
        Assert.Equal(5, Find<Player>("Player1").speed);

        Run("enter TutorialArea Player1", "frames 10");
        // Ten frames in the tutorial area bring the text and sprite alpha to 0.4, and the hint
        // animation starts within 20 more.
        Assert.Equal(0.4f, Find<TextMeshPro>("TutorialText").color.a, 3);
        Assert.Equal(0.4f, Find<SpriteRenderer>("TutorialSprite").color.a, 3);
        Assert.False(Find<Animator>("TutorialHint").enabled);
        Run("frames 20");
        Assert.True(Find<Animator>("TutorialHint").enabled);
        Run("leave TutorialArea Player1", "frames 5");
        Assert.False(Find<Animator>("TutorialHint").enabled);
        Assert.True(Find<TextMeshPro>("TutorialText").color.a < 1);

        Run("enter LevelArea Player1");
        Assert.Equal("The Climb", Find<TMP_Text>("Level Title").text);
        Run("frames 101");
        Assert.Null(Find("Level Title"));

        Assert.InRange(Object.FindObjectsOfType<Transform>().Count(t => t.name == "TrailCopy(Clone)"), 7, 9);
        Run("enter SecretTrigger Player1");
        Assert.NotNull(Find("Secret"));
    }

    [Fact]
    public void DebugMoverFollowsTheCustomOrTheLegacyAxis()
    {
        NewGame("New Game");
        Run("keys D", "frames 5");
        // 0.9 is the sum of the axis values over the five held frames: 0.06 + 0.12 + 0.18 + 0.24 +
        // 0.3.
        Assert.Equal(new Vector3(0.9f, -2), Find("DebugMover").transform.position);
        Find<move>("DebugMover").asd = true;
        Run("frames 1");
        Assert.Equal(new Vector3(1.08f, 0), Find("DebugMover").transform.position);
    }
}
