/*
 * Starts the game on the stand-in engine, doing the host's part: it builds the menu, match and
 * two win scenes in code with only the objects and fields the scripts look up, and blank
 * placeholder art (named clips with no samples, plain materials, an empty explosion effect). It
 * loads level 0, then reads one command a line: wait S, an input axis and its value, key, the menu
 * buttons Play, Mute and Quit, and show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Play
{
    public static readonly string[] powerupNames = { "Speed", "Knife", "Stealth", "Mirror", "Tracker", "Inverter", "Bomb" };
    private static readonly string[] axisNames = { "Horizontal", "Vertical", "SHorizontal", "SVertical", "2Horizontal", "2Vertical", "2SHorizontal", "2SVertical" };

    public static void Main()
    {
        // Register has to come first: Load picks its entry from the registered levels, and First
        // throws when none matches.
        Register();
        Engine.Load(0);
        // Input ends at the end of the stream or once Application.Quit has set Engine.quit, which
        // is checked before each read.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            Do(line);
        }
    }

    public static void Register()
    {
        Engine.Register(0, "Menu", MenuScene);
        Engine.Register(1, "Game", GameScene);
        // Load matches a level by index or by name, so LoadLevel(2) and LoadLevel("Player1Wins")
        // build the same scene.
        Engine.Register(2, "Player1Wins", () => WinScene("Player 1 wins with the {0}!"));
        Engine.Register(3, "Player2Wins", () => WinScene("Player 2 wins with the {0}!"));
    }

    public static void Do(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless; a blank line yields no words
        // and passes every branch without output.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // This is null outside the menu scene, where Play, Mute and Quit then end as unknown
        // commands.
        Menu menu = Engine.Active<Menu>().FirstOrDefault();
        if (words.Length == 2 && words[0] == "wait")
        {
            // The invariant culture fixes the dot as the decimal mark. Run makes whole 0.02 s
            // steps, so "wait 1" runs 50 frames. Text that float.Parse rejects throws out of Do.
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words.Length == 2 && axisNames.Contains(words[0]))
        {
            // The value holds until another command sets that axis, across all later waits.
            Engine.axes[words[0]] = float.Parse(words[1], CultureInfo.InvariantCulture);
        }
        else if (line == "key")
        {
            Engine.Press();
        }
        else if ((line == "Play" || line == "Mute" || line == "Quit") && menu != null)
        {
            // GetMethod finds only a public instance method named as the command. The Frame after
            // it applies any level load the call requested, since loads wait for the end of a
            // frame.
            typeof(Menu).GetMethod(line).Invoke(menu, null);
            Engine.Frame();
        }
        else if (line == "show")
        {
            // Only active objects are listed, in creation order. Positions print to one decimal
            // and Text colours to three, so a grey HUD label shows RGBA(0.196, 0.196, 0.196,
            // 1.000).
            foreach (GameObject obj in Engine.scene.Where(o => o.activeInHierarchy))
            {
                Text text = obj.GetComponent<Text>();
                Console.WriteLine(obj.name + " " + obj.transform.position + (text != null ? " \"" + text.text + "\" " + text.color : ""));
            }
        }
        else if (words.Length > 0)
        {
            Console.WriteLine("unknown command: " + line);
        }
    }

    private static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        return camera;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static GameObject Box(GameObject obj, Vector3 size, bool isTrigger, int layer)
    {
        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        obj.layer = layer;
        return obj;
    }

    private static void MenuScene()
    {
        MainCamera();
        GameObject title = new GameObject("Title");
        GameObject music = new GameObject("Menu");
        music.AddComponent<AudioSource>().clip = new AudioClip("music");
        Menu menu = music.AddComponent<Menu>();
        menu.toHide = title;
        menu.lr = new GameObject("Spectrum").AddComponent<LineRenderer>();
    }

    private static void GameScene()
    {
        MainCamera().AddComponent<AudioSource>();
        Player("Player1", true, new Vector3(-9, 1, -9));
        Player("Player2", false, new Vector3(9, 1, 9));
        Child(new GameObject("Player1Ghost"), "Line").AddComponent<LineRenderer>();
        Child(new GameObject("Player2Ghost"), "Line").AddComponent<LineRenderer>();

        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<AudioSource>();
        GameManager game = manager.AddComponent<GameManager>();
        game.s = new AudioClip("s");
        game.b = new AudioClip("b");
        game.p = new AudioClip("p");
        game.hurt = new AudioClip("hurt");
        game.timeText = new GameObject("Time").AddComponent<Text>();

        GameObject wave = new GameObject("Wave");
        // Prefab takes the wave and its Graphics child out of the scene, so neither steps nor
        // collides; Instantiate maps the graphics field onto each copy's own child.
        wave.AddComponent<Wave>().graphics = Box(Child(wave, "Graphics"), Vector3.one, false, 2).transform;
        game.wavePrefab = Engine.Prefab(wave).transform;

        game.powerupPrefabs = new List<Transform>();
        foreach (string name in powerupNames)
        {
            GameObject crate = Box(new GameObject(name), Vector3.one, true, 0);
            crate.AddComponent<Powerup>().name = name;
            if (name == "Bomb")
            {
                Bomb bomb = crate.AddComponent<Bomb>();
                bomb.explosion = new AudioClip("explosion");
                bomb.tictic = new AudioClip("tictic");
                bomb.explosionFX = Engine.Prefab(new GameObject("Explosion"));
                Box(Child(crate, "Blast"), new Vector3(5, 1, 5), false, 2);
            }
            // Prefabs are kept in powerupNames order, so powerupPrefabs[6] is the Bomb crate,
            // whose Blast child left the scene with it.
            game.powerupPrefabs.Add(Engine.Prefab(crate).transform);
        }

        // Each wall is 44 long and 1 thick at ±21, so the inner faces sit at ±20.5 and the walls
        // overlap at the corners.
        Box(new GameObject("Wall"), new Vector3(44, 2, 1), false, 0).transform.position = new Vector3(0, 1, 21);
        Box(new GameObject("Wall"), new Vector3(44, 2, 1), false, 0).transform.position = new Vector3(0, 1, -21);
        Box(new GameObject("Wall"), new Vector3(1, 2, 44), false, 0).transform.position = new Vector3(21, 1, 0);
        Box(new GameObject("Wall"), new Vector3(1, 2, 44), false, 0).transform.position = new Vector3(-21, 1, 0);
    }

    private static void Player(string name, bool p1, Vector3 position)
    {
        // A plain box: walls are plain too, so a player gets no trigger message from them, only
        // from trigger boxes such as crates.
        GameObject player = Box(new GameObject(name), Vector3.one, false, 0);
        player.transform.position = position;
        Movement movement = player.AddComponent<Movement>();
        movement.p1 = p1;
        movement.pos = new List<Vector3>();
        Shooting shooting = player.AddComponent<Shooting>();
        shooting.p1 = p1;
        shooting.laserMat = new Material();
        shooting.shootSound = new AudioClip("shoot");
        Powerups powerups = player.AddComponent<Powerups>();
        foreach (string powerup in powerupNames)
        {
            // Labels are named like Player1Speed; Color32(50, 50, 50, 255) becomes 50 / 255 ≈
            // 0.196 per colour channel.
            Text hud = new GameObject(name + powerup).AddComponent<Text>();
            hud.text = powerup;
            hud.color = new Color32(50, 50, 50, 255);
            // "Tracker" becomes trackerText; GetField sees only public instance fields, so
            // Powerups needs one such field per entry of powerupNames.
            typeof(Powerups).GetField(powerup.ToLower() + "Text").SetValue(powerups, hud);
        }

        // Created inactive, so the 4×4 trigger takes no part in frames or trigger tests until it
        // is switched on.
        GameObject knife = Box(Child(player, "Knife"), new Vector3(4, 1, 4), true, 2);
        knife.AddComponent<Knife>();
        knife.SetActive(false);
        Box(Child(player, "Mirror"), new Vector3(1.5f, 1.5f, 1.5f), false, 0).SetActive(false);
    }

    private static void WinScene(string format)
    {
        MainCamera();
        Text text = new GameObject("Text").AddComponent<Text>();
        // The Text holds the format itself, {0} included.
        text.text = format;
        new GameObject("Restart").AddComponent<SpaceToRestart>().text = text;
    }
}
