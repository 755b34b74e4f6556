using System.Collections.Generic;
using Netcode.Transports.Facepunch;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using static Kit;

/// <summary>The "Main Menu" scene, and the options and language windows that the levels share.</summary>
public static class MainMenuScene
{
    // Each player's five keys: the axis within the player's three that binds it, and whether it is the negative key.
    static readonly (string name, int axis, bool negative)[] keys =
        { ("Right", 0, false), ("Left", 0, true), ("Spin", 1, false), ("Up", 2, false), ("Down", 2, true) };

    /// <summary>The GameManager with its camera, options panel, press-a-key window, language window and DictionaryManager.</summary>
    public static (GameManager gm, DictionaryManager dm, GameObject options, GameObject cam) Manager(GameObject canvas, bool mainMenu, List<DictionaryManager.TextElement> texts)
    {
        var gm = Obj("Game Manager").AddComponent<GameManager>();
        var dm = Add<DictionaryManager>(Obj("Dictionary Manager"), ("GM", gm),
            ("langDic", new[] { Asset<LanguageDictionary>("Languages/English"), Asset<LanguageDictionary>("Languages/Turkish") }));
        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<UniversalAdditionalCameraData>();
        Obj("Event System").AddComponent<EventSystem>();
        Obj("Steam").AddComponent<SteamIntegration>();
        var mixer = new AudioMixer { name = "Master" };

        var options = Obj("Options Panel", canvas, false);
        var pressKey = Obj("Press Key Window", canvas, false);
        var languages = Obj("Language Window", canvas, false);
        Label(Text("Press Key", pressKey, "Press a key"), "PressKey", texts);
        Label(Button("VSync", options, gm.VsyncOption).GetComponent<TMP_Text>(), "VSync", texts);
        Label(Button("AA", options, gm.AntiAOption).GetComponent<TMP_Text>(), "AA", texts);
        Label(Button("Timer", options, gm.TimerOption).GetComponent<TMP_Text>(), "Timer", texts);
        Label(Button("Delete Save", options, gm.Delete).GetComponent<TMP_Text>(), "DeleteSave", texts);
        var sliders = new List<Slider>();
        foreach (var mix in new[] { "Player", "Ambiance", "Music" })
            sliders.Add(Slider(mix + " Volume", options, 1, s => { gm.AudioMDet(mix); gm.AudioChange(s); }));
        var keyTexts = new List<TextMeshProUGUI>();
        var inputM = Asset<CustomInputManager>("CustomInputManager");
        for (int i = 0; i < 21; i++)
        {
            int number = i + 1;
            var (keyName, index, negative) = keys[i % 5];
            string name = i == 20 ? "Restart Key" : "P" + (i / 5 + 1) + " " + keyName;
            var axis = inputM.axis[i == 20 ? 12 : 3 * (i / 5) + index];
            var key = Text(name, options, (negative ? axis.negativeKey : axis.positiveKey).ToString()).gameObject;
            key.AddComponent<Button>().onClick.AddListener(() =>
            {
                gm.InputTextChange(key);
                gm.InputChange(number);
                options.SetActive(false);
                pressKey.SetActive(true);
            });
            keyTexts.Add(key.GetComponent<TextMeshProUGUI>());
        }
        var language = Button("Language", options, () => languages.SetActive(true)).GetComponent<TMP_Text>();
        Label(language, "Language", texts);
        foreach (var (dictionary, shown) in new[] { (dm.langDic[0], "English"), (dm.langDic[1], "Türkçe") })
            Button(dictionary.name, languages, () =>
            {
                dm.UpdateTexts(dictionary);
                dm.LanguageTextInOption(shown);
                languages.SetActive(false);
            });

        Set(dm, ("LangTxt", language));
        Set(gm, ("inputM", inputM), ("opMenu", options), ("pbWind", pressKey),
            ("LanguageWindow", languages), ("vSimage", Obj("VSync Check", options, false)), ("AAimage", Obj("AA Check", options, false)),
            ("Timerimage", Obj("Timer Check", options, false)), ("sliders", sliders.ToArray()), ("pInputTexts", keyTexts.ToArray()),
            ("MasterMixer", mixer), ("mainMenu", mainMenu), ("cam", cam), ("players", new GameObject[0]));
        return (gm, dm, options, cam);
    }

    /// <summary>Lists a text for DictionaryManager under its key; the list is read when the scene starts.</summary>
    public static void Label(TMP_Text text, string key, List<DictionaryManager.TextElement> texts) =>
        texts.Add(new DictionaryManager.TextElement { text = text, key = key });

    public static void Build()
    {
        var texts = new List<DictionaryManager.TextElement>();
        var canvas = Obj("Canvas");
        var (gm, dm, options, _) = Manager(canvas, true, texts);
        var menu = Add<Menumanager>(Obj("Menu Manager"), ("GM", gm), ("CIM", gm.inputM));
        var network = Obj("Network");
        network.tag = "Network";
        network.AddComponent<NetworkManager>();
        network.AddComponent<FacepunchTransport>();
        var lobby = network.AddComponent<LobbyManager>();
        var customize = Add<PlayerCustomize>(network, ("playerColor", Color.white));

        var main = Obj("Main Panel", canvas);
        var local = Obj("Local Panel", canvas, false);
        var skins = Obj("Skins Panel", canvas, false);
        var online = Obj("Online Panel", canvas, false);
        Set(gm, ("escMenu", main), ("localmMenu", local), ("skinMenu", skins));

        // New games forget the Network object, which only online scenes keep.
        System.Action newGame(int players, string scene) => () => { lobby.DestroyOnLoad(); menu.ResetGameMode(players); menu.SceneLoader(scene); };
        System.Action resume(string scene) => () => { lobby.DestroyOnLoad(); menu.SceneLoader(scene); };
        var newGames = new[] { Button("New Game", main, newGame(1, "Single Player")), Button("New Game Saber", main, newGame(1, "Single Player Saber")) };
        var continues = new List<Button> { Button("Continue", main, resume("Single Player")) };
        Label(newGames[0].GetComponent<TMP_Text>(), "NewGame", texts);
        Label(continues[0].GetComponent<TMP_Text>(), "Continue", texts);
        for (int n = 2; n <= 4; n++)
        {
            Button("New Game " + n + "P", local, newGame(n, n + " Players"));
            continues.Add(Button("Continue " + n + "P", local, resume(n + " Players")));
        }
        continues.Add(Button("Continue Saber", main, resume("Single Player Saber")));
        Set(menu, ("nwgmeBtns", newGames), ("cntnBtns", continues.ToArray()),
            ("cntnTxts", continues.ConvertAll(b => b.GetComponent<TextMeshProUGUI>()).ToArray()));
        Label(Button("Local", main, () => { main.SetActive(false); local.SetActive(true); }).GetComponent<TMP_Text>(), "Local", texts);
        var skinsButton = Button("Skins", main, () => { main.SetActive(false); skins.SetActive(true); });
        Label(skinsButton.GetComponent<TMP_Text>(), "Skins", texts);
        Label(Button("Online", main, () => online.SetActive(true)).GetComponent<TMP_Text>(), "Online", texts);
        Label(Button("Options", main, () => { main.SetActive(false); options.SetActive(true); }).GetComponent<TMP_Text>(), "Options", texts);
        Label(Button("Exit", main, menu.ExitGame).GetComponent<TMP_Text>(), "Exit", texts);

        var skinManager = Obj("Skin Manager").AddComponent<SkinManager>();
        var line = Obj("Skin Line", skins);
        line.AddComponent<RectTransform>();
        var skinButtons = new List<GameObject>();
        var skinAchievements = new List<SkinManager.SkinAchievement>();
        foreach (var (skin, achievement) in new[] { (1, "ACHIEVEMENT_2"), (2, "ACHIEVEMENT_5"), (3, "ACHIEVEMENT_6") })
        {
            var button = Button("Skin " + skin, skins, () => skinManager.changeSkin(skin)).gameObject;
            skinButtons.Add(button);
            skinAchievements.Add(new SkinManager.SkinAchievement { name = achievement, skinPrewObj = button });
        }
        Set(skinManager, ("gM", gm), ("line", line), ("menuManager", menu), ("skinsButton", skinsButton.gameObject),
            ("skinPreviews", skinButtons.ToArray()), ("skinAchs", skinAchievements.ToArray()));

        OnlinePanel(online, main, customize);
        Set(dm, ("textElements", texts.ToArray()));
    }

    /// <summary>The lobby menus with SteamManager, and the colour sliders of the Network object's PlayerCustomize.</summary>
    static void OnlinePanel(GameObject online, GameObject main, PlayerCustomize customize)
    {
        var steam = online.AddComponent<SteamManager>();
        var onlineMenu = Obj("Online Menu", online);
        var lobbyMenu = Obj("Lobby Menu", online, false);
        var loading = Text("Loading", online, "Loading...", false).gameObject;
        Button("Host", onlineMenu, steam.HostLobby);
        var idInput = Obj("Lobby ID Input", onlineMenu).AddComponent<TMP_InputField>();
        Button("Join", onlineMenu, steam.JoinLobbyWithId);
        Button("Back", onlineMenu, () => { online.SetActive(false); main.SetActive(true); });
        var lobbyId = Text("Lobby ID", lobbyMenu, "ID:");
        Button("Copy", lobbyMenu, steam.CopyId);
        var cards = Obj("Cards", lobbyMenu);
        var chat = Obj("Chat", lobbyMenu);
        var message = Obj("Message Input", lobbyMenu).AddComponent<TMP_InputField>();
        var start = Button("Start", lobbyMenu, steam.StartGame);
        Button("Leave", lobbyMenu, () => { steam.LeaveLobby(); steam.ClearChat(); steam.ClearPlayerCards(); });

        var messagePrefab = Engine.Prefab("Message").AddComponent<TextMeshProUGUI>();
        var card = Engine.Prefab("Card");
        var picture = Obj("Card Picture", card);
        picture.AddComponent<Image>();
        Add<PlayerInfo>(card, ("playerName", Text("Card Name", card, "")), ("pp", picture));

        Set(steam, ("onlineScene", "Multiplayer"), ("messageInput", message), ("messagePrefab", messagePrefab), ("chatField", chat),
            ("cardField", cards), ("cardPrefab", card), ("lobbyIdInput", idInput), ("lobbyId", lobbyId), ("startButton", start.gameObject),
            ("startTxt", start.GetComponent<TextMeshProUGUI>()), ("MainMenu", main), ("OnlineMenu", onlineMenu), ("LobbyMenu", lobbyMenu),
            ("loadingText", loading));

        var preview = Obj("Player Preview", online);
        preview.AddComponent<Image>();
        Set(customize, ("playerPreview", preview), ("sliderR", Slider("Red", online, 1, s => customize.ValueChanged())),
            ("sliderG", Slider("Green", online, 1, s => customize.ValueChanged())), ("sliderB", Slider("Blue", online, 1, s => customize.ValueChanged())));
    }
}
