// The start: lays out the scene as Unity would and plays typed frames.
using System;
using System.Linq;
using System.Reflection;
using BralaNia.Scripts.FSEvents.SO;
using BralaNia.Scripts.FSUtils.FSGlobalVariables;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Void event channels that the constructor wires to component handlers; Play raises click for
    /// the word Click, and the tests also count raises of tick, hit and win.
    /// </summary>
    public FSVoidEventSO click = new(), tick = new(), hit = new(), drink = new(), win = new();
    public Transform ground, player, pivot, bear, arrow;
    public Transform[] beers;
    public Camera camera;
    public Light light;
    public Animator animator;
    public NavMeshAgent agent;
    public Text text;

    /// <summary>
    /// The parent is set before localPosition, so x, y, z are in the parent's frame: the head at
    /// (0, 0.6, 0) under the player at (0, 1, 0) sits at world height 1.6.
    /// </summary>
    static Transform Make(string name, float x, float y, float z, Transform parent = null)
    {
        var t = new GameObject(name).transform;
        (t.parent, t.localPosition) = (parent, new Vector3(x, y, z));
        return t;
    }

    // Sets serialized fields, private ones too, as Unity's scene loader does.
    static T Add<T>(Component o, params object[] fields) where T : Component, new()
    {
        // AddComponent already sends Awake, so Awake runs before the fields below are set; Start,
        // sent on the next Engine.Frame, sees them set.
        var c = o.gameObject.AddComponent<T>();
        // fields alternates names and values; a name GetField cannot find gives null, and SetValue
        // then throws.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        return c;
    }

    /// <summary>
    /// Listeners are added in argument order, which is the order Invoke calls them: click reaches
    /// ai.OnClickedStartButton before logic.OnClickedStartButton.
    /// </summary>
    static void On(FSVoidEventSO e, params Action[] listeners) => Array.ForEach(listeners, l => e.OnEventRaised += l);

    public Scene()
    {
        // Engine state is static; Reset clears the objects, pending Start calls, coroutines and
        // contacts, sets time to zero and reseeds Random with 1, so each new Scene starts from the
        // same engine state.
        Engine.Reset();
        ground = Make("ground", 0, -0.5f, 0);
        player = Make("player", 0, 1, 0);
        (ground.gameObject.layer, player.gameObject.layer) = (9, 8);
        // Collider sizes are full extents: the ground's top is at -0.5 + 1 / 2 = 0, and the 2-high
        // player centred at y 1 rests on it.
        Add<Collider>(ground, "size", new Vector3(40, 1, 40));
        Add<Collider>(player, "size", new Vector3(1, 2, 1));
        pivot = Make("head", 0, 0.6f, 0, player);
        camera = Add<Camera>(Make("camera", 0, 0, 0, pivot));
        var l = Make("light", 0, 0.5f, 3);
        Add<Collider>(l, "isTrigger", true);
        light = Add<Light>(l, "intensity", 3f);
        var lightBehaviour = Add<LightBehaviour>(l, "upBound", Make("up", 0, 0, 20), "downBound", Make("down", 0, 0, -20),
            "leftBound", Make("left", -20, 0, 0), "rightBound", Make("right", 20, 0, 0));
        // Add<Rigidbody> runs as an argument, so the Rigidbody exists before PlayerMovement is
        // added and wakes.
        var movement = Add<PlayerMovement>(player, "playerMoveSpeed", new FSGlobalFloatSO { value = 5 }, "playerRotateSpeed", new FSGlobalFloatSO { value = 100 },
            "playerCamera", camera, "light", light, "playerRigidBody", Add<Rigidbody>(player));
        var playerDrink = Add<PlayerDrink>(player, "playerTransform", pivot, "light", light, "drinkSound", Add<AudioSource>(Make("drink", 0, 0, 0, player)));

        bear = Make("bear", 0, 1, -10);
        agent = Add<NavMeshAgent>(bear, "speed", 3f);
        animator = Add<Animator>(bear);
        (animator.events["Walking"], animator.events["Attak 0"]) = ("Step", "Growl");
        var ai = Add<AI>(bear, "playerTransform", player, "agent", agent, "onPlayerHitByBear", hit,
            "step", Add<AudioSource>(Make("step", 0, 0, 0, bear)), "growl", Add<AudioSource>(Make("growl", 0, 0, 0, bear)));

        beers = new[] { Make("beer", 0, 0.5f, 8), Make("beer", -6, 0.5f, 6), Make("beer", 8, 0.5f, -8) };
        foreach (var beer in beers)
        {
            Add<Collider>(beer, "isTrigger", true);
            Add<Beer>(beer, "onPlayerDrinkBeer", drink);
        }
        var ui = Make("ui", 0, 0, 0);
        var count = new FSIntEventSO();
        // The count starts at 3, one per beer; BeerUI hears the counts sent on count through the
        // subscription below.
        var handler = Add<BeersHandler>(ui, "beerNumber", 3, "onPlayerDrinkBeerInt", count);
        arrow = Make("arrow", 400, 100, 0);
        var beerUI = Add<BeerUI>(ui, "beerLeftText", text = Add<Text>(ui), "arrow", arrow, "camera", camera, "playerTransform", player, "beersList", beers.ToList());
        var logic = Add<GameLogic>(ui, "onUpdateGameStarted", tick, "onWin", win);

        On(click, ai.OnClickedStartButton, logic.OnClickedStartButton);
        On(tick, ai.OnUpdateGameStarted, beerUI.OnUpdateGameStarted, movement.OnUpdateGameStarted);
        On(drink, handler.OnPlayerDrinkBeer, playerDrink.OnPlayerDrinkBeer);
        On(hit, lightBehaviour.OnPlayerHitByBear);
        On(win, movement.OnWin);
        count.OnEventRaised += beerUI.OnPlayerDrinkBeerInt;
        // A zero-length frame delivers Start to every component added above, so the first typed
        // line finds the scene started while Time.time is still 0.
        Engine.Frame(0);
    }

    public void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        // A leading integer is the frame count, otherwise one frame: "10 W LeftShift" holds two
        // keys for 10 frames, and "Click" raises click once and then plays one frame.
        if (!int.TryParse(words.FirstOrDefault(), out var frames)) frames = 1;
        else words.RemoveAt(0);
        float x = 0, y = 0;
        // Keys stay held for every frame of the line; each frame compares with the previous
        // frame's keys, so a key reads as pressed down only on the line's first frame, and only if
        // the line before did not hold it.
        var keys = words.Where(w => Enum.IsDefined(typeof(KeyCode), w)).Select(Enum.Parse<KeyCode>).ToList();
        foreach (var w in words.Where(w => !Enum.IsDefined(typeof(KeyCode), w)))
            if (w == "Click") click.Invoke();
            else if (!(w.StartsWith("MouseX=") && float.TryParse(w[7..], out x) || w.StartsWith("MouseY=") && float.TryParse(w[7..], out y)))
                Console.WriteLine($"unknown word: {w}");
        // Each frame lasts 0.02 s, so 50 frames are one second of game time.
        for (int i = 0; i < frames; i++) Engine.Frame(0.02f, keys, x, y);
    }

    /// <summary>
    /// Smelling is checked before Walking, so a bear with both bools set reads as sniffs.
    /// </summary>
    public string Status() => $"t={Time.time:F2} player={player.position} bear={bear.position} "
        + (animator.GetBool("Smelling") ? "sniffs" : animator.GetBool("Walking") ? "walks" : "stands")
        + $" beers={text.text} arrow={arrow.localEulerAngles.z:F0} light={light.intensity:F2} "
        + (light.transform.parent != null ? "held" : $"at {light.transform.position}") + $" cursor={Cursor.lockState}";

    static void Main()
    {
        var scene = new Scene();
        // Plays each line read from standard input and prints the status after it, until input
        // ends.
        for (string line; (line = Console.ReadLine()) != null; Console.WriteLine(scene.Status())) scene.Play(line);
    }
}
