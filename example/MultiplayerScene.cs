using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using static Kit;

/// <summary>The online level "Multiplayer": the host spawns a player and a pot for each peer.</summary>
public static class MultiplayerScene
{
    public static void Build()
    {
        var (gm, cam) = LevelScenes.Base(0);
        var input = gm.inputM;
        Add<CamOnline>(cam, ("inputM", input), ("verticalAxis", "Player1Vertical"), ("camMaxLookDist", 3f), ("maxDepth", -30f), ("camZPos", -10f));
        var achievements = Obj("Achievements").AddComponent<Achivements>();

        var player = Engine.Prefab("OnlinePlayer");
        player.tag = "OnlinePlayer";
        player.AddComponent<NetworkObject>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Collider2D>();
        player.AddComponent<AudioSource>();
        Add<PlayerOnlineNoP>(player, ("inputM", input), ("inputAxis", "Player1Axis"), ("spinButton", "Player1Spin"), ("turnSpeed", -300f),
            ("fastTurnSpeed", -600f), ("speed", 5f), ("woodHitSounds", new List<AudioClip> { new AudioClip { name = "Wood 1" } }),
            ("jumperSound", new AudioClip { name = "Jumper Sound" }), ("spinAudS", player.AddComponent<AudioSource>()), ("cdt", 0.1f));

        var pot = Engine.Prefab("Pot");
        Add<Collider2D>(pot, ("isTrigger", true));
        var placeholder = Obj("PotPlaceholder", pot, false);
        placeholder.AddComponent<SpriteRenderer>();
        Add<potEndController>(pot, ("placeholder", placeholder));

        var spawner = Obj("Spawner");
        spawner.AddComponent<NetworkObject>();
        Add<OnlinePlayerSpawn>(spawner, ("SpawnPrefab", player), ("gameScene", "Multiplayer"), ("spawnPosition", new Vector3(6, 0)),
            ("potParent", Obj("Pots")), ("potPrefab", pot), ("potPosition", new Vector3(0, 40)), ("gameManager", gm));

        var end = Obj("End");
        Add<AnimationManager>(end, ("GM", gm), ("ach", "ACHIEVEMENT_2"), ("Achiev", achievements));
        var endAnimator = end.AddComponent<Animator>();
        endAnimator.enabled = false;
        endAnimator.clips.Add(Clip("EndAnim", (1, "EndAhiev", null), (2, "ExitGame", null)));
        Set(gm, ("endAnimator", endAnimator));
        LevelScenes.Areas();
    }
}
