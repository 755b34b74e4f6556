using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Kit;

/// <summary>The local levels ("Single Player", "Single Player Saber", "2 Players" to "4 Players") and "Credits".</summary>
public static class LevelScenes
{
    /// <summary>What every level holds: the GameManager with its pause, options and language windows.</summary>
    public static (GameManager gm, GameObject cam) Base(float potCount)
    {
        var texts = new List<DictionaryManager.TextElement>();
        var canvas = Obj("Canvas");
        var (gm, dm, options, cam) = MainMenuScene.Manager(canvas, false, texts);
        var pause = Obj("Pause Panel", canvas, false);
        MainMenuScene.Label(Button("Options", pause, () => { pause.SetActive(false); options.SetActive(true); }).GetComponent<TMP_Text>(), "Options", texts);
        MainMenuScene.Label(Button("Main Menu", pause, gm.Disconnect).GetComponent<TMP_Text>(), "MainMenu", texts);
        Set(dm, ("textElements", texts.ToArray()));
        Set(gm, ("escMenu", pause), ("potCount", potCount));
        return (gm, cam);
    }

    /// <summary>The level title and its area, the tutorial hint, the slow area, a jumper and a wall, local and online alike.</summary>
    public static void Areas()
    {
        var title = Text("Level Title", null, "", false);
        Add<LevelText>(title.gameObject, ("LTObj", title));
        title.gameObject.AddComponent<Animator>().defaultClip = Clip("Title", (2, "TextAnimEnd", null));
        var area = Obj("LevelArea");
        Add<Collider2D>(area, ("isTrigger", true));
        Add<LevelText>(area, ("achName", "ACHIEVEMENT_8"), ("levelText", "The Climb"), ("LTObj", title));

        var hint = Obj("TutorialHint");
        hint.AddComponent<Animator>().enabled = false;
        var hintSprite = Obj("TutorialSprite").AddComponent<SpriteRenderer>();
        hintSprite.color = new Color(1, 1, 1, 0);
        var hintText = Add<TextMeshPro>(Obj("TutorialText"), ("text", "Hold the spin key to turn faster"), ("color", new Color(1, 1, 1, 0)));
        var tutorial = Obj("TutorialArea");
        Add<Collider2D>(tutorial, ("isTrigger", true));
        Add<TutorialText>(tutorial, ("speed", 2f), ("animator", hint), ("renderers", new List<SpriteRenderer> { hintSprite }),
            ("texts", new List<TextMeshPro> { hintText }));

        Add<Collider2D>(Obj("SlowArea"), ("isTrigger", true)).gameObject.AddComponent<MoveSpeedAlterArea>().firstspeed = 5;
        var jumper = Obj("Jumper");
        jumper.tag = "Jumper";
        jumper.AddComponent<Collider2D>();
        Obj("Wall").AddComponent<Collider2D>();
    }

    public static void Credits()
    {
        Base(1);
        var intro = Text("Thanks", null, "Thanks for playing!").gameObject;
        var credits = Obj("Credits");
        Add<AnimationManager>(credits, ("obj", intro));
        credits.AddComponent<Animator>().defaultClip =
            Clip("Credits", (0, "SceneNameChanger", "Main Menu"), (5, "ObjDisable", null), (5, "SceneLoader", null));
    }

    public static void Level(int count, bool saber = false)
    {
        var (gm, cam) = Base(count);
        var input = gm.inputM;
        var achievements = Obj("Achievements").AddComponent<Achivements>();
        var wood = new List<AudioClip> { new AudioClip { name = "Wood 1" }, new AudioClip { name = "Wood 2" } };
        var jumperSound = new AudioClip { name = "Jumper Sound" };
        var players = new GameObject[count];
        var vertical = new string[count];
        for (int i = 0; i < count; i++)
        {
            var p = players[i] = Obj("Player" + (i + 1));
            p.tag = "Player";
            p.transform.position = new Vector3(6, 0);
            p.AddComponent<Rigidbody2D>();
            p.AddComponent<SpriteRenderer>().color = new Color(0.8f, 0.6f, 0.4f);
            p.AddComponent<Collider2D>();
            p.AddComponent<AudioSource>();
            Add<Player>(p, ("inputM", input), ("inputAxis", "Player" + (i + 1) + "Axis"), ("spinButton", "Player" + (i + 1) + "Spin"),
                ("turnSpeed", -300f), ("fastTurnSpeed", -600f), ("speed", 5f), ("woodHitSounds", wood), ("jumperSound", jumperSound),
                ("spinAudS", p.AddComponent<AudioSource>()), ("cdt", 0.1f), ("ach", achievements));
            vertical[i] = "Player" + (i + 1) + "Vertical";
        }
        var front = Obj("Front Camera").AddComponent<Camera>();
        Add<Cam>(cam, ("CIM", input), ("verticalAxises", vertical), ("targets", players), ("frontCam", front),
            ("maxDepth", -30f), ("camMaxLookDist", 3f), ("camZPos", -10f));

        var pot = Obj("Pot");
        pot.transform.position = new Vector3(0, 40);
        Add<Collider2D>(pot, ("isTrigger", true));
        var placeholder = Obj("PotPlaceholder", pot, false);
        placeholder.AddComponent<SpriteRenderer>();
        Add<potEndController>(pot, ("placeholder", placeholder), ("gameManager", gm));

        var endScreen = Text("End Screen", null, "The End", false).gameObject;
        var end = Obj("End");
        Add<AnimationManager>(end, ("GM", gm), ("obj", endScreen), ("scene", "Credits"), ("ach", "ACHIEVEMENT_2"), ("Achiev", achievements));
        var endAnimator = end.AddComponent<Animator>();
        endAnimator.enabled = false;
        endAnimator.clips.Add(Clip("EndAnim", (1, "ObjEnable", null), (2, "EndAhiev", null), (3, "SceneLoader", null)));

        var sprites = new Sprite[4];
        for (int i = 0; i < sprites.Length; i++) sprites[i] = new Sprite { name = "Skin " + i };
        // The Saber level holds its own look: GameManager leaves the sprite alone for skin 2 with one player.
        if (saber) players[0].GetComponent<SpriteRenderer>().sprite = sprites[2];
        TextMeshProUGUI timer = null;
        if (count == 1)
        {
            timer = Text("Timer Text", null, "00:00:00:000");
            timer.enabled = false;
            Add<Timer>(timer.gameObject, ("time", true), ("timeText", timer));
        }
        Set(gm, ("players", players), ("skinSprites", sprites), ("timer", timer?.GetComponent<Timer>()), ("endAnimator", endAnimator));

        Areas();
        var moving = Obj("MovingPlatform");
        moving.transform.localPosition = new Vector3(-4, 10);
        Add<Rigidbody2D>(moving, ("isKinematic", true), ("gravityScale", 0f));
        moving.AddComponent<Collider2D>();
        Add<MovingPlatforms>(moving, ("moving", true), ("moveSpeed", 2f), ("destinationPoints", new List<Vector2> { Vector2.zero, new Vector2(0, 10) }));
        var turning = Obj("TurningPlatform");
        turning.transform.localPosition = new Vector3(4, 20);
        Add<Rigidbody2D>(turning, ("isKinematic", true), ("gravityScale", 0f));
        turning.AddComponent<Collider2D>();
        Add<MovingPlatforms>(turning, ("turning", true), ("turnSpeed", 45f), ("destinationPoints", new List<Vector2>()));

        var secret = Obj("Secret", null, false);
        Add<Collider2D>(Obj("SecretTrigger"), ("isTrigger", true)).gameObject.AddComponent<Hitboxtrigger>().obj = secret;
        var trail = Engine.Prefab("TrailCopy");
        trail.AddComponent<SpriteRenderer>();
        Add<TrailEffect>(Obj("Trail", players[0]), ("delay", 0.1f), ("trial", trail));
        Add<move>(Obj("DebugMover"), ("inpt", input), ("player", new Player[0]));
    }
}
