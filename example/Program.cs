using System;
using System.Globalization;
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The start: does what Unity did for the game, from commands on standard input.</summary>
public static class Program
{
    public static void RegisterScenes()
    {
        Engine.Register("Main Menu", MainMenuScene.Build);
        Engine.Register("Single Player", () => LevelScenes.Level(1));
        Engine.Register("Single Player Saber", () => LevelScenes.Level(1, true));
        for (int n = 2; n <= 4; n++)
        {
            int count = n;
            Engine.Register(n + " Players", () => LevelScenes.Level(count));
        }
        Engine.Register("Credits", LevelScenes.Credits);
        Engine.Register("Multiplayer", MultiplayerScene.Build);
    }

    public static void Main(string[] args)
    {
        RegisterScenes();
        Engine.Start(args.Length > 0 ? string.Join(" ", args) : "Main Menu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Runs one command line.</summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = string.Join(" ", words.Skip(1));
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "keys": Engine.Hold(words.Skip(1).Select(k => Enum.Parse<KeyCode>(k, true)).ToArray()); break;
                case "frames": Engine.Frames(int.Parse(words[1])); break;
                case "click": Click(rest); break;
                case "slide": Find(string.Join(" ", words.Skip(1).SkipLast(1))).GetComponent<Slider>().value = Number(words.Length - 1); break;
                case "type": Type(words.Skip(1).ToArray()); break;
                case "enter": Touch(words[1], words[2], "OnTriggerEnter2D"); break;
                case "leave": Touch(words[1], words[2], "OnTriggerExit2D"); break;
                case "hit":
                    var normal = new Vector2(Number(3), Number(4));
                    Find(words[1]).SendMessage("OnCollisionEnter2D", new Collision2D(Find(words[2]), normal));
                    Find(words[2]).SendMessage("OnCollisionEnter2D", new Collision2D(Find(words[1]), -normal));
                    break;
                case "steam": Steam(words); break;
                case "net" when rest == "drop": Unity.Netcode.NetworkManager.Singleton.Shutdown(); break;
                case "show": Show(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            Console.WriteLine("cannot: " + line + " (" + e.Message + ")");
        }
    }

    /// <summary>An active object by name; names with spaces may be written with underscores.</summary>
    static GameObject Find(string name) =>
        GameObject.Find(name) ?? GameObject.Find(name.Replace('_', ' ')) ?? throw new ArgumentException("no active object " + name);

    static void Click(string name)
    {
        var button = Find(name).GetComponent<Button>() ?? throw new ArgumentException(name + " is not a button");
        if (button.interactable && button.enabled) button.onClick.Invoke();
        else Console.WriteLine(name + " is not interactable");
    }

    /// <summary>type NAME TEXT: the longest active name that the words start with takes the rest as text.</summary>
    static void Type(string[] words)
    {
        for (int n = words.Length; n > 0; n--)
        {
            var go = GameObject.Find(string.Join(" ", words.Take(n)));
            if (go == null) continue;
            go.GetComponent<TMP_InputField>().text = string.Join(" ", words.Skip(n));
            return;
        }
        throw new ArgumentException("no active input field");
    }

    static void Touch(string a, string b, string message)
    {
        GameObject first = Find(a), second = Find(b);
        first.SendMessage(message, second.GetComponent<Collider2D>());
        second.SendMessage(message, first.GetComponent<Collider2D>());
    }

    static void Steam(string[] words)
    {
        string user = words.Length > 2 ? words[2] : "Friend";
        switch (words.Length > 1 ? words[1] : "")
        {
            case "open": Console.WriteLine("lobby " + SteamService.OpenLobby(user).Id); break;
            case "join": SteamService.Join(user); break;
            case "leave": SteamService.Leave(user); break;
            case "say": SteamService.Say(user, string.Join(" ", words.Skip(3))); break;
            case "invite": SteamService.Invite(user); break;
            default: Console.WriteLine("steam open|join|leave|say|invite USER [TEXT]"); break;
        }
    }

    static void Show()
    {
        Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            var text = t.GetComponent<TMP_Text>();
            var p = t.position;
            Console.WriteLine($"{t.name} ({p.x:0.00}, {p.y:0.00}) {t.eulerAngles.z:0.0}°" + (text != null && text.enabled ? ": " + text.text : ""));
        }
        foreach (var label in GUI.labels) Console.WriteLine("label: " + label);
    }
}
