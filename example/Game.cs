//the host's part: builds the scene the editor would hold, spawns the players as the network host would,
//turns typed input into frames and shows what the screen would show
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// One Text per score slot; Build makes five, the last preset to "Score Error", and Show pairs
    /// players[i] with scores[i].
    /// </summary>
    public static Text[] scores;
    public static Text clock, end_text;
    public static GameObject[] items;
    /// <summary>
    /// The bullet prefab that Player copies into each controller's bullet_prefab field, so Build
    /// must create it before any player.
    /// </summary>
    static PlayerBullet bullet;
    public static MainMenu menu;
    public static PlayerController[] players;

    /// <summary>
    /// Reads one line per turn until input ends or Application.isQuitting is set, steps the scene
    /// and prints a one-line state after each turn.
    /// </summary>
    static void Main()
    {
        Build();
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(Show());
        }
    }

    public static void Build()
    {
        // Clears the engine's static scene, timers and net id counter, so every Build (each test
        // runs one) starts empty and ids count again from 1: clock 1, flag 2, players 3 and 4.
        Host.Reset();
        var canvas = new GameObject("Canvas");
        var player_scores = Child(canvas, "Player Scores");
        scores = Enumerable.Range(0, 5).Select(i => Child(player_scores, "Score", typeof(Text)).GetComponent<Text>()).ToArray();
        scores[4].text = "Score Error";
        end_text = Child(canvas, "End Game Text", typeof(Text)).GetComponent<Text>();
        var clock_object = new GameObject("Clock", typeof(Text), typeof(GameClock));
        clock = clock_object.GetComponent<Text>();
        NetworkServer.Spawn(clock_object);
        var flag = new GameObject("Flag", typeof(ParticleSystem));
        Child(flag, "Flag Pole", typeof(FlagController), typeof(BoxCollider2D));
        // The pole child has no offset, so it sits at (8, 0), where player two spawns; the
        // one-unit overlap test has them touching from the first frame.
        flag.transform.position = new Vector3(8, 0, 0);
        NetworkServer.Spawn(flag);
        items = new[] { Prefab("Bullet Item", typeof(BulletItem)), Prefab("Speed Item", typeof(SpeedItem)) };
        // Private fields are written by reflection through Set.
        Set(items[1].GetComponent<SpeedItem>(), "speed_multiplier", 2f);
        Set(new GameObject("Item Spawner", typeof(ItemSpawner)).GetComponent<ItemSpawner>(), "spawnable_items", items);
        bullet = Prefab("Bullet", typeof(PlayerBullet), typeof(Rigidbody2D)).GetComponent<PlayerBullet>();
        new GameObject("Network Manager", typeof(NetworkController));
        menu = new GameObject("Main Menu", typeof(MainMenu)).GetComponent<MainMenu>();
        // Player one at x 0 is the local one that typed input moves; player two at x 8 is not.
        players = new[] { Player(0, true), Player(8, false) };
    }

    public static PlayerController Player(float x, bool local)
    {
        var player = new GameObject("Player", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Animator), typeof(PlayerController)) { tag = "Player" };
        player.transform.position = new Vector3(x, 0, 0);
        player.GetComponent<NetworkIdentity>().isLocalPlayer = local;
        var controller = player.GetComponent<PlayerController>();
        controller.move_speed = 4;
        Set(controller, "bullet_prefab", bullet);
        NetworkServer.Spawn(player);
        return controller;
    }

    static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var child = new GameObject(name, types);
        child.transform.SetParent(parent.transform);
        return child;
    }

    //a prefab is an asset, not part of the scene
    static GameObject Prefab(string name, params Type[] types)
    {
        var prefab = new GameObject(name, types.Append(typeof(SpriteRenderer)).Append(typeof(BoxCollider2D)).ToArray());
        // new GameObject adds itself to Host.scene; taking it out keeps Step from running its
        // scripts or colliding it, while Instantiate copies of it still join the scene.
        Host.scene.Remove(prefab);
        return prefab;
    }

    /// <summary>
    /// Writes a private instance field; a name with no such field makes GetField return null and
    /// the call throw NullReferenceException.
    /// </summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    //a line: [frames] [W A S D B] [click X Y], or quit
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // "quit" anywhere in the line wins, and no frame is stepped.
        if (words.Contains("quit")) { menu.quit(); return; }
        int click = Array.IndexOf(words, "click");
        Input.click = click >= 0;
        // "click" must be followed by two numbers; a missing one throws IndexOutOfRangeException,
        // and a non-numeric one throws FormatException.
        if (Input.click) Input.mousePosition = new Vector3(float.Parse(words[click + 1]), float.Parse(words[click + 2]), 0);
        // Words match KeyCode names case-sensitively, so "w" presses nothing.
        Input.held = Enum.GetValues<KeyCode>().Where(k => words.Contains(k.ToString())).ToHashSet();
        // down starts as a copy of held and, like click, is cleared after the first frame, so key
        // presses and clicks register once per line while held keys last every frame.
        Input.down = new(Input.held);
        // The frame count is the first word if it parses as an int, else 1; "26 D W" steps 26
        // frames of 0.02 s (0.52 s), and a count of 0 or less steps none.
        for (int i = words.Length > 0 && int.TryParse(words[0], out var frames) ? frames : 1; i > 0; i--)
        {
            Host.Step(0.02f);
            Input.down.Clear();
            Input.click = false;
        }
    }

    public static string Show()
    {
        var flag = FlagController.local_flag_instance;
        // Prefabs were taken out of the scene, so only items that were placed or spawned are
        // listed.
        var shown_items = Host.scene.Where(g => g.GetComponent<BulletItem>() || g.GetComponent<SpeedItem>());
        // Newlines in the end text become spaces so the whole state stays on one line.
        return $"clock {clock.text} | " + string.Join(" | ", players.Select((p, i) => $"player {p.name} at {p.transform.position} {p.GetComponent<SpriteRenderer>().color} score '{scores[i].text}'"))
            + $" | flag held by {flag.holding_player?.name ?? "nobody"} at {flag.transform.position} | items: {string.Join(", ", shown_items.Select(g => g.name + " at " + g.transform.position))}"
            + $" | end '{end_text.text.Replace('\n', ' ')}'";
    }
}
