/*
 * Tests online play after a lobby is hosted. Host starts a hosted lobby from the main menu with
 * green set to 0.5 and presses Start to load the "Multiplayer" scene. Any client ids passed to it
 * replace NetworkManager.ConnectedClientsIds beforehand, so each one acts as a connected peer. The
 * tests then check how players and pots are spawned, area triggers, movement and camera follow for
 * the owned player, the level end and a lost connection. ServerPlayer instead builds a small scene
 * in code around PlayerOnline and spawns it as host or client for a chosen owner; the last two
 * tests use it.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OnlineTests : Harness
{
    static NetworkManager Net => NetworkManager.Singleton;

    /// <summary>Hosts a lobby and starts the online level; other client ids stand for peers that finished loading.</summary>
    List<PlayerOnlineNoP> Host(params ulong[] clients)
    {
        Engine.Start("Main Menu");
        Run("frames 1", "click Online", "frames 1", "slide Green 0.5", "click Host", "frames 2");
        if (clients.Length > 0)
        {
            // The list is replaced, not appended to, so the host's id 0 is present only if passed,
            // yet the host's player still comes after the listed clients.
            Net.ConnectedClientsIds.Clear();
            Net.ConnectedClientsIds.AddRange(clients);
        }
        Run("click Start", "frames 2");
        return Object.FindObjectsOfType<PlayerOnlineNoP>().ToList();
    }

    /// <summary>
    /// Looks the object up by name on each use, so it returns the current scene's GameManager.
    /// </summary>
    static GameManager Manager => GameObject.Find("Game Manager").GetComponent<GameManager>();

    [Fact]
    public void StartSpawnsTheHostsPlayerWithItsColourAndCameraAndOnePot()
    {
        var players = Host();
        Assert.Equal("Multiplayer", SceneManager.GetActiveScene().name);
        var player = Assert.Single(players);
        Assert.True(player.IsOwner);
        Assert.Same(player.gameObject, Find<CamOnline>("Main Camera").target);
        // Green at 0.5 with red and blue left at 1 gives (1, 0.5, 1) on the spawned sprite.
        Assert.Equal(new Color(1, 0.5f, 1), player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(1, Manager.potCount);
        Assert.Equal(new Vector3(0, 40), Assert.Single(Object.FindObjectsOfType<potEndController>()).transform.position);
    }

    [Fact]
    public void EveryFinishedClientGetsAPlayerAndAPotAndTheHostItsOwnPlayer()
    {
        var players = Host(5, 6, 7, 8);
        // Four listed clients give four players in order, then the host's own player with owner id
        // 0.
        Assert.Equal(new ulong[] { 5, 6, 7, 8, 0 }, players.Select(p => p.GetComponent<NetworkObject>().OwnerClientId));
        Assert.Single(players, p => p.IsOwner);
        // Pots alternate around 0 in steps of 0.422 (0, 0.422, -0.422, 0.844), one per listed
        // client.
        Assert.Equal(new[] { 0, 0.422f, -0.422f, 0.844f }, Object.FindObjectsOfType<potEndController>().Select(p => p.transform.position.x));
        Assert.All(Object.FindObjectsOfType<potEndController>(), p => Assert.Equal("Pots", p.transform.parent.name));
        Assert.Equal(4, Manager.potCount);
    }

    [Fact]
    public void ARunningHostRefusesToStartAgainAndASceneLoadInProgressIsNotRepeated()
    {
        Engine.Start("Main Menu");
        // Repeated Host and Start clicks must still yield one player and one pot, and StartClient
        // is refused while the host runs.
        Run("click Online", "click Host", "click Host", "frames 2", "click Start", "click Start", "frames 1");
        Assert.Single(Object.FindObjectsOfType<PlayerOnlineNoP>());
        Assert.Equal(1, Manager.potCount);
        Assert.False(Net.StartClient());
    }

    [Fact]
    public void AreasReactToTheLocalOwnersPlayerOnly()
    {
        // Passing 0 explicitly keeps the listed order, so index 1 belongs to the local host and
        // index 0 to client 5.
        var players = Host(5, 0);
        var (mine, other) = (players[1], players[0]);
        // Entering the areas with another client's player must change nothing here: no title, the
        // tutorial text stays clear and its speed stays 5.
        foreach (var area in new[] { "LevelArea", "TutorialArea", "SlowArea" })
            Find(area).SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
        Run("frames 1");
        Assert.Null(Find("Level Title"));
        Assert.Equal(0, Find<TextMeshPro>("TutorialText").color.a);
        Assert.Equal(5, other.speed);
        foreach (var area in new[] { "LevelArea", "TutorialArea", "SlowArea" })
            Find(area).SendMessage("OnTriggerEnter2D", mine.GetComponent<Collider2D>());
        Run("frames 1");
        Assert.NotNull(Find("Level Title"));
        Assert.True(Find<TextMeshPro>("TutorialText").color.a > 0);
        Assert.Equal(0, mine.speed);
    }

    [Fact]
    public void TheOwnersPlayerMovesOnTheCustomKeysSoundsAndBounces()
    {
        var player = Host()[0];
        var body = player.GetComponent<Rigidbody2D>();
        Run("keys D", "frames 1");
        // After one frame of D the axis reads 0.06, so spin is 0.06 × -300 = -18 and x velocity is
        // 0.06 × 5 × 4 × fixedDeltaTime; the pitch 18/720 uses the same 18.
        Assert.Equal(0.06f * -300, body.angularVelocity, 3);
        Assert.Equal(0.06f * 5 * 4 * Time.fixedDeltaTime, body.velocity.x, 5);
        Assert.Equal(18f / 720, player.spinAudS.pitch, 4);
        Run("keys D LeftShift", "frames 1");
        // LeftShift doubles the input to 0.12 and switches to -600, giving -72.
        Assert.Equal(0.12f * -600, body.angularVelocity, 3);

        Run("keys", "enter OnlinePlayer(Clone) Jumper");
        // Entering the Jumper plays jumperSound exactly once.
        Assert.Same(player.jumperSound, player.audS.played.Single());
        body.velocity = new Vector2(0, -5);
        // The hit replaces the downward velocity of -5 with a fixed (0, 6).
        Run("frames 1", "hit OnlinePlayer(Clone) Jumper 0 1");
        Assert.Equal(new Vector2(0, 6), body.velocity);
    }

    [Fact]
    public void TheCameraFollowsItsTargetWithTheLookOffsetAndHoldsAtMaxDepth()
    {
        var player = Host()[0];
        // A kinematic body at rest stays where it is placed, so only the camera moves.
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        player.transform.position = new Vector3(0, 10);
        Run("keys W", "frames 1");
        // Holding W adds a look offset of sqrt(0.06) × 3, about 0.73, above the player's y of 10.
        Assert.Equal(10 + Mathf.Sqrt(0.06f) * 3, Find("Main Camera").transform.position.y, 3);
        player.transform.position = new Vector3(0, -40);
        Run("frames 1");
        // With the player at -40 the camera stops at -30, its lowest y.
        Assert.Equal(-30, Find("Main Camera").transform.position.y);
    }

    [Fact]
    public void ReachingThePotShowsThePlaceholderInThePlayersColourAndEndsBackInTheMainMenu()
    {
        var player = Host()[0];
        Run("enter Pot(Clone) OnlinePlayer(Clone)");
        Assert.False(player.gameObject.activeSelf);
        Assert.False(player.enabled);
        Assert.Equal(player.GetComponent<SpriteRenderer>().color, Find<SpriteRenderer>("PotPlaceholder").color);
        // After 101 frames the level has returned to the Main Menu, still with a single
        // LobbyManager.
        Run("frames 101");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Single(Object.FindObjectsOfType<LobbyManager>());
    }

    [Fact]
    public void ALostConnectionReturnsToTheMainMenu()
    {
        Host();
        // The drop is logged first, and the Main Menu follows a frame later.
        Run("net drop", "frames 1");
        Assert.Contains("Connection lost, returning to main menu...", output.ToString());
        Run("frames 1");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Single(Object.FindObjectsOfType<NetworkManager>());
    }

    /// <summary>A scene with a player that uses the server-authoritative PlayerOnline.</summary>
    static PlayerOnline ServerPlayer(bool host, ulong owner)
    {
        // Builds the scene in code: a tagged Network object with a NetworkManager and a white
        // PlayerCustomize, a CamOnline camera, and a Player with a body, a sprite, two audio
        // sources and a PlayerOnline set up with player one's axis, spin button and speeds.
        Engine.Register("PlayerOnline", () =>
        {
            var network = new GameObject("Network") { tag = "Network" };
            network.AddComponent<NetworkManager>();
            network.AddComponent<PlayerCustomize>().playerColor = Color.white;
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<CamOnline>();
            var player = new GameObject("Player");
            player.AddComponent<NetworkObject>();
            player.AddComponent<Rigidbody2D>().gravityScale = 0;
            player.AddComponent<SpriteRenderer>();
            player.AddComponent<AudioSource>();
            var online = player.AddComponent<PlayerOnline>();
            (online.inputAxis, online.spinButton, online.turnSpeed, online.fastTurnSpeed, online.speed) = ("Player1Axis", "Player1Spin", -300, -600, 5);
            online.spinAudS = player.AddComponent<AudioSource>();
        });
        Engine.Start("PlayerOnline");
        // Starting as host or client, together with the owner id, decides which side of
        // PlayerOnline's logic runs locally.
        if (host) NetworkManager.Singleton.StartHost();
        else NetworkManager.Singleton.StartClient();
        var p = GameObject.Find("Player");
        p.GetComponent<NetworkObject>().SpawnAsPlayerObject(owner);
        return p.GetComponent<PlayerOnline>();
    }

    [Fact]
    public void PlayerOnlineAsOwnerAndServerPublishesInputAndDrivesTheBody()
    {
        var player = ServerPlayer(true, 0);
        var body = player.GetComponent<Rigidbody2D>();
        Run("keys D", "frames 1");
        // The owner publishes the smoothed (0.06) and raw (1) axis and the boost flag; the server
        // gives spin -300 × 0.06 = -18 and x velocity 0.06 × 5 × fixedDeltaTime, without the
        // factor 4 seen in PlayerOnlineNoP.
        Assert.Equal(0.06f, player.cliVeloInpt.Value, 4);
        Assert.Equal(1, player.cliVeloInptRaw.Value);
        Assert.False(player.cliBoostInpt.Value);
        Assert.Equal(-18, body.angularVelocity, 3);
        Assert.Equal(0.06f * 5 * Time.fixedDeltaTime, body.velocity.x, 5);
        Run("keys D LeftShift", "frames 1");
        Assert.True(player.cliBoostInpt.Value);
        Assert.Equal(0.12f * -600, body.angularVelocity, 3);
        Assert.Equal(body.angularVelocity, player.cliAnguVelo.Value);
        // The published position is the current one minus one fixed step of velocity, so it comes
        // from before the last physics step.
        Assert.Equal((Vector2)player.transform.position - body.velocity * Time.fixedDeltaTime, player.cliPosition.Value);
    }

    [Fact]
    public void PlayerOnlineElsewhereEasesTowardThePublishedState()
    {
        // A client with owner 7 is neither owner nor server, so the player follows the published
        // values.
        var player = ServerPlayer(false, 7);
        Run("frames 1");
        var body = player.GetComponent<Rigidbody2D>();
        player.transform.rotation = Quaternion.Euler(0, 0, 10);
        player.cliPosition.Value = new Vector2(1.25f, 0);
        player.cliRotation.Value = new Vector3(0, 0, 350);
        player.cliVelocity.Value = new Vector2(3, 4);
        player.cliAnguVelo.Value = -75;
        Run("frames 1");
        // Position moves halfway toward 1.25 (0.625) plus one step at x velocity 3. Rotation turns
        // a third of the short way from 10 to 350 (-20 / 3). Angular velocity is halved to -37.5
        // and also applied for one step, and velocity is copied exactly.
        Assert.Equal(0.625f + 3 * Time.fixedDeltaTime, player.transform.position.x, 4);
        Assert.Equal(10 - 20 / 3f - 37.5f * Time.fixedDeltaTime, player.transform.eulerAngles.z, 1);
        Assert.Equal(new Vector2(3, 4), body.velocity);
        Assert.Equal(-37.5f, body.angularVelocity, 3);

        // A target as far away as 100 is jumped to directly instead of halved, and one step of
        // velocity is then added.
        player.cliPosition.Value = new Vector2(100, 0);
        Run("frames 1");
        Assert.Equal(100 + 3 * Time.fixedDeltaTime, player.transform.position.x, 3);
    }
}
