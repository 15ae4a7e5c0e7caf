/*
 * The host's part that Unity plays for the game scripts: it builds the levels they load (Main,
 * Game and Tutorial) on the engine stand-in, then runs frames from typed commands and prints one
 * line of what the screen shows after each. All art is a blank placeholder texture with a name.
 */
using System.Linq;
using UnityEngine;

public static class Levels
{
    /// <summary>
    /// Prefabs: made before any level is loaded, so they stay out of the scene and only copies run.
    /// </summary>
    public static Transform bullet, debris, blood, platform, enemy;
    public static Transform cursor, gui;
    public static Tutorial tutorial;
    static readonly Vector3 hidden = Vector3.up * 1000;
    static Texture digits;

    public static void Register()
    {
        // Bullets, debris and blood (layer 8) pass through each other.
        Physics.IgnoreLayerCollision(8, 8);
        digits = new Texture2D(480, 48) { name = "Digits" };
        bullet = Piece("Bullet", false).AddComponent<Bullets>().transform;
        debris = Piece("Debris", true).AddComponent<Disappearing>().transform;
        blood = Piece("Blood", true).AddComponent<Disappearing>().transform;
        platform = new GameObject("Platform") { tag = "floor" }.transform;
        platform.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 2);
        enemy = Character<AI>("Enemy", "ai");
        Engine.levels["Main"] = BuildMain;
        Engine.levels["Game"] = BuildGame;
        Engine.levels["Tutorial"] = BuildTutorial;
    }

    static void BuildMain()
    {
        cursor = new GameObject("Cursor").transform;
        cursor.position = Vector3.left * 3 + Vector3.down * 3.7f;
        new GameObject("MainMenu").AddComponent<MainMenu>().cursor = cursor;
    }

    static void BuildGame()
    {
        Arena();
        new GameObject("LevelCreation").AddComponent<LevelCreation>().platform = platform;
        var guiStuff = new GameObject("GUI").AddComponent<GUIStuff>();
        guiStuff.ai = enemy;
        gui = guiStuff.transform;
        var timebox = Child(gui, "Timebox", new Vector3(0, 4, 15));
        var scorebox = Child(gui, "Scorebox", new Vector3(4, -4, 15));
        for (var i = 0; i < 9; i++)
        {
            if (i < 2)
            {
                Digit(timebox, "Time" + i);
            }
            Digit(scorebox, "Score" + i);
        }
        Child(gui, "Win", hidden);
        Child(gui, "GameOver", hidden);
    }

    static void BuildTutorial()
    {
        tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
        // The enemy's held spot, 20 forward of this, lies on the floor in the player's plane.
        tutorial.transform.position = new Vector3(5, 7.95f, -20);
        tutorial.player = Arena();
        tutorial.tutorialMessages = Enumerable.Range(0, 8).Select(i => (Texture)new Texture2D(480, 48) { name = "Message" + i }).ToArray();
        Child(tutorial.transform, "Exit", Vector3.zero);
        Child(tutorial.transform, "Circle", Vector3.zero);
        Child(tutorial.transform, "MainMessage", Vector3.zero).gameObject.AddComponent<Renderer>().material.mainTexture = tutorial.tutorialMessages[0];
        tutorial.ai = (Transform)Object.Instantiate(enemy, new Vector3(10, 1, 0), Quaternion.identity);
    }

    /// <summary>
    /// The player, the camera following it, the pools' ManagerSet and the floor.
    /// </summary>
    static Transform Arena()
    {
        var player = Character<Player>("Player", "Player");
        player.position = Vector3.up;
        var view = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<CameraFollow>();
        view.player = player;
        view.transform.position = new Vector3(0, 3, -20);
        var managers = new GameObject("ManagerSet").AddComponent<ManagerSet>();
        managers.bullet = bullet;
        managers.disappearingBullet = debris;
        managers.bloodSpill = blood;
        var floor = new GameObject("Floor") { tag = "floor" };
        floor.AddComponent<BoxCollider>().size = new Vector3(200, 1, 10);
        floor.transform.position = Vector3.down * 0.5f;
        return player;
    }

    /// <summary>
    /// A character driven by T (Player or AI), with the rifle and the jointed head Controls finds.
    /// </summary>
    static Transform Character<T>(string name, string tag) where T : Component, new()
    {
        var character = new GameObject(name) { tag = tag };
        character.AddComponent<T>();
        var body = character.AddComponent<Rigidbody>();
        body.mass = 20;
        body.constraints = RigidbodyConstraints.FreezePositionZ;
        character.AddComponent<BoxCollider>().size = new Vector3(1, 2, 2);
        var head = Child(character.transform, "Head", Vector3.up * 1.4f).gameObject;
        head.AddComponent<Rigidbody>().useGravity = false;
        head.AddComponent<CharacterJoint>();
        Child(Child(Child(character.transform, "Rifle", Vector3.zero), "RifleProp", Vector3.zero), "RifleTip", Vector3.forward * 1.5f);
        character.AddComponent<Controls>();
        character.AddComponent<DeathTimer>();
        return character.transform;
    }

    static GameObject Piece(string name, bool gravity)
    {
        var piece = new GameObject(name) { layer = 8 };
        piece.AddComponent<Rigidbody>().useGravity = gravity;
        piece.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        return piece;
    }

    static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name).transform;
        child.parent = parent;
        child.localPosition = localPosition;
        return child;
    }

    static void Digit(Transform parent, string name)
    {
        var quad = Child(parent, name, Vector3.zero).gameObject;
        quad.AddComponent<MeshFilter>().mesh.vertices = new Vector3[4];
        quad.AddComponent<Renderer>().material.mainTexture = digits;
    }

    /// <summary>
    /// The digit a quad's UVs point at: its cell of the ten on the sheet.
    /// </summary>
    static string ReadDigit(string path)
    {
        var uv = gui.FindChild(path).GetComponent<MeshFilter>().mesh.uv;
        return uv == null ? "-" : ((int)System.Math.Round(uv.Min(p => p.x) * 10)).ToString();
    }

    /// <summary>
    /// One line of what the screen shows.
    /// </summary>
    public static string Screen()
    {
        var level = Application.loadedLevelName;
        if (level == "Main")
        {
            return "Main: cursor on " + (cursor.position.y > -2 ? "Tutorial" : "Game");
        }
        var player = GameObject.FindGameObjectWithTag("Player");
        var health = $"health {player.GetComponent<Controls>().health} {(player.GetComponent<Player>().alive ? "alive" : "dead")}";
        if (level == "Tutorial")
        {
            var message = tutorial.transform.FindChild("MainMessage").renderer.material.mainTexture.name;
            return $"Tutorial: timer {tutorial.timer:0.00} message {message} {health} enemy {(tutorial.ai == null ? "gone" : "health " + tutorial.ai.GetComponent<Controls>().health)}";
        }
        var score = string.Concat(Enumerable.Range(0, 9).Select(i => ReadDigit("Scorebox/Score" + i)));
        var shown = gui.FindChild("Win").localPosition != hidden ? " Win" : gui.FindChild("GameOver").localPosition != hidden ? " GameOver" : "";
        var living = Player.AIs.Where(ai => ai.GetComponent<Controls>().health > 0).ToList();
        var left = living.Count(ai => ai.transform.position.x < player.transform.position.x);
        return $"Game: time {ReadDigit("Timebox/Time1")}{ReadDigit("Timebox/Time0")} score {score} {health} enemies {living.Count} (left {left}, right {living.Count - left}){shown}";
    }
}

public static class Program
{
    static readonly string[] buttons = { "LEFT", "RIGHT", "UP", "DOWN", "BUTTON", "BUTTON2", "ESC" };

    /// <summary>
    /// Each line: the buttons to hold through it and a number of frames of 0.02 s, 1 if none.
    /// </summary>
    public static void Main()
    {
        Levels.Register();
        Engine.Load("Main");
        System.Console.WriteLine(Levels.Screen());
        string line;
        while (!Application.quitting && (line = System.Console.ReadLine()) != null)
        {
            var words = line.ToUpperInvariant().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            var unknown = words.FirstOrDefault(w => !buttons.Contains(w) && !int.TryParse(w, out _));
            if (unknown != null)
            {
                System.Console.WriteLine("unknown: " + unknown);
                continue;
            }
            Input.Hold(words.Where(buttons.Contains).Select(w => w == "ESC" ? "Escape" : w).ToArray());
            var frames = words.Where(w => int.TryParse(w, out _)).Select(int.Parse).DefaultIfEmpty(1).Sum();
            for (var i = 0; i < frames && !Application.quitting; i++)
            {
                Engine.Frame();
            }
            System.Console.WriteLine(Levels.Screen());
        }
    }
}
