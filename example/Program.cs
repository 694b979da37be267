// The start: does the engine's part. It registers the title (scene 0) and the arena (scene 1),
// built in code from the game's scripts, loads the title and runs the typed commands until the
// input ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Fills Engine.scenes, which Engine.Load reads by index, so registration has to come before the
// first load.
Scenes.Register();
Engine.Load(0);
// ReadLine gives null when input ends, which ends the loop; Do returns an empty string for every
// command except show and a wrong line, so most lines print nothing.
for (string line; (line = Console.ReadLine()) != null; ) Console.Write(Scenes.Do(line));

public static class Scenes {

    public static void Register(){
        // The array index is the scene number that Engine.Load and Application.LoadLevel take: 0
        // only creates a PressAnyButton, and 1 builds the arena with Arena.
        Engine.scenes = new Action[] { () => Make<PressAnyButton>(), Arena };
    }

    /// <summary>
    /// The GameObject constructor adds the object to Engine.objects, so everything made here is in
    /// the running scene at once; templates must be taken out again with Engine.Prefab.
    /// </summary>
    private static T Make<T>(Transform parent = null) where T : Component, new() {
        GameObject o = new GameObject();
        o.transform.SetParent(parent, false);
        return o.AddComponent<T>();
    }

    private static void Arena(){
        App app = Make<App>();
        app.gameRules = new Rules { speed = 8, rotateSpeed = 5, dashPower = 8, dashColdown = 1.5f, dashAttack = 0.3f, diveColdown = 3 };
        app.maxKills = 30;
        // Built with a name so that show lists every live copy; Prefab keeps the template itself
        // out of the scene, and so out of show.
        app.fxDead = Engine.Prefab(new GameObject { name = "fxDead" });
        app.timeSpawnPower = 5;
        PU_Foam foam = Make<PU_Foam>();
        foam.pf = Engine.Prefab(new GameObject { name = "foam" });
        foam.growTime = 0.5f;
        foam.growSize = 3;
        foam.delTime = 2;
        PU_SoapBubble bubble = Make<PU_SoapBubble>();
        bubble.bubblePF = Engine.Prefab(new GameObject { name = "bubble" });
        // Each entry is a pickup template that carries its power component as a second template in
        // pickup.pf.
        app.powers = new[] { Pickup(POWER_UP.FOAM, foam), Pickup(POWER_UP.SOAPBUBBLE, bubble) };

        // Four spawns around the middle, all facing north, none in front of another.
        Vector3[] spawns = { new Vector3(-1, 0, -3), new Vector3(3, 0, -1), new Vector3(1, 0, 3), new Vector3(-3, 0, 1) };
        app.duckSpawns = new Transform[4];
        app.duckList = new GameObject[4];
        app.uiPanels = new GameObject[4];
        UILeaderboard board = Make<UILeaderboard>();
        board.positions = new RectTransform[4];
        for (int i = 0; i < 4; i++) {
            // A bare Transform object serves as a spawn point; only its position is set.
            app.duckSpawns[i] = Make<Transform>();
            app.duckSpawns[i].position = spawns[i];

            PlayerController duck = Make<PlayerController>();
            // Drag 4 makes Frame keep 1 - 4 × 0.02 = 0.92 of the velocity each frame, so a speed
            // of 8 falls below 1 in about 25 frames (half a second).
            duck.gameObject.AddComponent<Rigidbody>().drag = 4;
            duck.gameObject.AddComponent<Collider>();
            // The attack zone is a child 0.8 ahead of the duck's centre; it shares the duck's
            // root, and Frame never checks two colliders with the same root, so it can't touch its
            // own duck.
            duck.attackZone = Make<PlayerAttackZone>(duck.transform).gameObject;
            duck.attackZone.transform.localPosition = new Vector3(0, 0, 0.8f);
            duck.attackZone.AddComponent<Collider>();
            // An inactive object's collider isn't in Live, so the zone takes no part in collisions
            // while it is off.
            duck.attackZone.SetActive(false);
            // The duck with its rigidbody, collider and zone leaves the scene as one template;
            // only copies of it run.
            app.duckList[i] = Engine.Prefab(duck.gameObject);

            UIPlayerPanel panel = Make<UIPlayerPanel>();
            panel.text = panel.gameObject.AddComponent<Text>();
            // Replaces the panel's Transform with a RectTransform, whose anchoredPosition Show
            // sorts the panels by.
            panel.gameObject.AddComponent<RectTransform>();
            app.uiPanels[i] = Engine.Prefab(panel.gameObject);

            // The leaderboard puts the fewest kills at positions[0]: the most show on top.
            board.positions[i] = Make<RectTransform>(board.transform);
            // Slot i sits 60 units above slot i - 1: y is 0, 60, 120 and 180.
            board.positions[i].anchoredPosition = new Vector2(0, 60 * i);
        }

        BloodyWater water = Make<BloodyWater>();
        water.gameObject.AddComponent<Renderer>();
        // The material property that Show reads back with GetColor("_Color").
        water._value = "_Color";
        water.white = new Color(1, 1, 1, 1);
        water.red = new Color(1, 0, 0, 1);

        TimerCanvas timer = Make<TimerCanvas>();
        timer.instruction = timer.gameObject.AddComponent<Text>();
        // GameEnd is a child of the timer object and starts hidden.
        timer.GameEnd = Make<Transform>(timer.transform).gameObject;
        timer.GameEnd.SetActive(false);
    }

    private static GameObject Pickup(POWER_UP power, PU_Core core){
        core.power = power;
        PU_Collector pickup = Make<PU_Collector>();
        pickup.gameObject.AddComponent<Collider>();
        pickup.gameObject.name = "pickup " + power;
        pickup.power = power;
        // The core object was put in the scene by Make; here it leaves it and lives on only as the
        // pickup's template.
        pickup.pf = Engine.Prefab(core.gameObject);
        return Engine.Prefab(pickup.gameObject);
    }

    /// <summary>
    /// Runs one typed command and returns what it prints; a wrong line gets a short message.
    /// </summary>
    public static string Do(string line){
        // RemoveEmptyEntries lets words be split by several spaces; an empty or all-space line
        // leaves no words, so words[0] throws IndexOutOfRangeException and the line gets the
        // unknown-command message.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try {
            switch (words[0]) {
                case "press":
                    // Names must match a KeyCode exactly, such as Joystick1Button0; Enum.Parse
                    // throws ArgumentException for any other.
                    Input.keys.Add(Enum.Parse<KeyCode>(words[1]));
                    // Frame clears anyKeyDown at its end, so a press counts as new only on the
                    // first frame of the next run.
                    Input.anyKeyDown = true;
                    return "";
                case "release":
                    Input.keys.Remove(Enum.Parse<KeyCode>(words[1]));
                    return "";
                case "axis":
                    // The value stays until set again; invariant culture makes 0.5 parse the same
                    // on every machine.
                    Input.axes[words[1]] = float.Parse(words[2], CultureInfo.InvariantCulture);
                    return "";
                case "run":
                    // Seconds become whole frames of 0.02: run 0.5 gives 25 frames, run 0.26 gives
                    // 13, and anything below 0.01 gives none.
                    for (int n = (int)MathF.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime); n > 0; n--) Engine.Frame();
                    return "";
                case "show":
                    return Show();
            }
        } catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
        }
        // Reached both for an unknown first word and for every parse or missing-word error caught
        // above.
        return "unknown command: " + line + "\n";
    }

    private static string Show(){
        string s = "scene " + Application.loadedLevel;
        App app = Object.FindObjectOfType<App>();
        // The title scene has no App, so only the scene number is printed.
        if (!app) return s + "\n";
        s += "  timer " + Object.FindObjectOfType<TimerCanvas>().instruction.text + "\n";
        // Object's bool conversion skips players whose controller is null or destroyed; the same
        // test prints none for an empty or destroyed inventory.
        foreach (Player p in app.playerList.Where(p => p.controller)) {
            PU_Core power = p.controller.inventory;
            s += p.name + " at " + p.instance.transform.position + "  kills " + p.stats.kills + "  deads " + p.stats.deads + "  power " + (power ? power.power.ToString() : "none") + "\n";
        }
        // Only named objects in the running scene appear: Prefab took the named templates out of
        // Engine.objects, while their copies keep the name.
        foreach (GameObject o in Engine.objects.Where(o => o.name != null)) {
            s += o.name + " at " + o.transform.position + "  scale " + o.transform.localScale.x.ToString("0.00") + "\n";
        }
        // Highest anchoredPosition first, so panels print top to bottom, each folded onto one
        // line.
        foreach (UIPlayerPanel panel in Object.FindObjectOfType<UILeaderboard>().panels.OrderByDescending(p => p.GetComponent<RectTransform>().anchoredPosition.y)) {
            s += "panel " + panel.text.text.Replace(Environment.NewLine, "  ") + "\n";
        }
        // A material that never got _Color gives the all-zero colour.
        return s + "water " + Object.FindObjectOfType<BloodyWater>().GetComponent<Renderer>().material.GetColor("_Color") + "\n";
    }
}
