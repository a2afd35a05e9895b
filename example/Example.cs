// The start: does the Unity host's part with the stand-ins in stubs/. It creates the assets, builds
// the menu and "SampleScene" from the game's own components, reads key lines from standard input,
// runs frames and prints what the players would see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripting.Variables;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Shared asset objects: Build creates them once, and the scene builders hand the same
    /// instances to several components, so a value one component sets is what the others and Print
    /// read. They must exist before any scene is loaded.
    /// </summary>
    public static BoolVariable leftClicked, rightClicked, paused, gameOver, WinL, WinR, isSeenL, isSeenR, goEat;
    public static IntVariable Lamount, Ramount, winValue;
    public static TeamContainer teams;
    public static ScheduleManager schedule;
    public static ProjectedAudioRuntimeSet audio;
    /// <summary>
    /// Print looks up each of these names with Find, so each must name a GameObject that Thing
    /// makes in SampleScene; if one is absent, Find throws.
    /// </summary>
    static readonly string[] objects = { "Poster", "Trophy", "Radio", "Speaker", "Lamp", "Bell" };

    public static void Main()
    {
        Build();
        Run(Console.In, Console.Out);
    }

    public static void Build()
    {
        // Clears what Host keeps (objects, routines, keys, scene builders and time) and reseeds
        // Random with 1, so a second Build starts from the same state as the first.
        Host.Reset();
        leftClicked = Bool("leftClicked"); rightClicked = Bool("rightClicked"); paused = Bool("paused");
        gameOver = Bool("gameOver"); WinL = Bool("WinL"); WinR = Bool("WinR");
        isSeenL = Bool("isSeenL"); isSeenR = Bool("isSeenR"); goEat = Bool("goEat");
        Lamount = ScriptableObject.CreateInstance<IntVariable>();
        Ramount = ScriptableObject.CreateInstance<IntVariable>();
        winValue = ScriptableObject.CreateInstance<IntVariable>();
        winValue.Value = 50;
        teams = ScriptableObject.CreateInstance<TeamContainer>();
        teams.Lamount = Lamount; teams.Ramount = Ramount; teams.winValue = winValue;
        schedule = ScriptableObject.CreateInstance<ScheduleManager>();
        // Each group holds two items with stayDuration 10; the group names are the same strings
        // later passed as scheduleName to Location and Pupil.
        schedule.groups.Add(Group("class"));
        schedule.groups.Add(Group("yard"));
        audio = ScriptableObject.CreateInstance<ProjectedAudioRuntimeSet>();
        // Scenes are registered as builder delegates. Host.Load clears the objects and calls the
        // builder, so LoadScene on the next line builds the menu at once, and a later load of
        // SampleScene rebuilds it from scratch.
        Host.scenes["Menu"] = Menu;
        Host.scenes["SampleScene"] = SampleScene;
        SceneManager.LoadScene("Menu");
    }

    static BoolVariable Bool(string name)
    {
        var v = ScriptableObject.CreateInstance<BoolVariable>();
        v.name = name;
        return v;
    }

    static ScheduleGroup Group(string name) => new ScheduleGroup
    {
        Name = name,
        items = new List<ScheduleItem> { new ScheduleItem { stayDuration = 10 }, new ScheduleItem { stayDuration = 10 } }
    };

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// The sample count is seconds times the 44100 Hz rate, so the clip's length comes back in
    /// seconds: 0.1 s gives 4410 samples and a length of 0.1. The cast drops any fraction of a
    /// sample.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Runs the setter on the component and returns that same component, so creating a component
    /// and setting it up fit in one expression.
    /// </summary>
    static T With<T>(this T component, Action<T> set)
    {
        set(component);
        return component;
    }

    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        var go = new GameObject(name);
        // The parent is set before the position, and position is in world space, so a child lands
        // at the given (x, y) wherever its parent is; null leaves the object at the root.
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static void Menu()
    {
        Make("Manager", 0, 0).AddComponent<Manager>().With(m => { m.leftClicked = leftClicked; m.rightClicked = rightClicked; });
        Button("LeftButton", "L", leftClicked);
        Button("RightButton", "R", rightClicked);
    }

    static void Button(string name, string side, BoolVariable pressed)
    {
        var go = Make(name, 0, 0);
        go.AddComponent<Image>();
        // The sprite names, such as LPressed and LUp, are what Print shows for the buttons.
        go.AddComponent<ImageSwapper>().With(s => { s.pressed = Art(side + "Pressed"); s.notPressed = Art(side + "Up"); s.isPressed = pressed; });
    }

    static void SampleScene()
    {
        // Do finds this object by the name GameManagement; in a scene without it, the pause and
        // end commands are refused.
        Make("GameManagement", 0, 0).AddComponent<GameManagement>().With(g =>
        {
            g.schedules = schedule; g.teamsManager = teams; g.paused = paused; g.gameOver = gameOver; g.WinL = WinL; g.WinR = WinR;
        });
        // Playing finds this object by name and lists the AudioSources of its children.
        Make("AudioProjector", 0, 0).AddComponent<AudioProjector>().With(p => { p.requestRuntimeSet = audio; p.isGameover = gameOver; });
        Player("PlayerL", -4, 0, true, isSeenL);
        Player("PlayerR", 4, 0, false, isSeenR);

        Thing("Poster", -4, 3);
        Thing("Trophy", 4, -3).With(i =>
        {
            i.oneOff = true; i.flippable = false;
            i.inactiveSprite = Art("trophy"); i.activeLSprite = Art("trophyL"); i.activeRSprite = Art("trophyR");
        });
        // The Radio's Animator sits on the Radio object itself. Print reads its state integer for
        // the Radio instead of a sprite, and the Speaker below gets this Interactable as its
        // controlingUnit.
        var radio = Thing("Radio", -4, -3).With(i => { i.soundsL.Add(Clip("radioL", 2)); i.soundsR.Add(Clip("radioR", 2)); });
        radio.gameObject.AddComponent<Animator>();
        Thing("Speaker", 4, 3).With(i => { i.remoteActivation = true; i.controlingUnit = radio; });
        Thing("Lamp", -7, 0).With(i => { i.selfTurnOf = true; i.soundsL.Add(Clip("humL", 1)); i.soundsR.Add(Clip("humR", 1)); });
        Thing("Bell", 7, 0).With(i => { i.variableActivationOnly = true; i.variable = goEat; });

        Location("DeskR", 1, 3, "class", 0);
        Location("DeskL", -1, 3, "class", 1);
        Location("YardA", -1, -3, "yard", 0);
        Location("YardB", 1, -3, "yard", 1);
        Pupil("Pupil1", 1, 3, "class");
        Pupil("Pupil2", -1, -3, "yard");
        var office = Location("Office", 0, 7, "", 0);
        var messHall = Location("MessHall", 0, -7, "", 0);
        Walker("Headmaster", 0, 7, 2).AddComponent<HeadmasterBrain>().With(h =>
        {
            h.office = office; h.messHall = messHall; h.goEat = goEat; h.Steps.Add(Clip("step", 0.1f));
        });
        // The wall has the default radius 0.5, so it spans x 1.7 to 2.7 on the line y = 3. That
        // places it between DeskR and Pupil1 at x = 1 and the Speaker at x = 4.
        var wall = Make("Wall", 2.2f, 3);
        wall.layer = LayerMask.NameToLayer("Walls");
        wall.AddComponent<CircleCollider2D>();

        Canvas("PauseCanvas", paused);
        Canvas("GameOverCanvas", gameOver);
        Canvas("WinLCanvas", WinL);
        Canvas("WinRCanvas", WinR);
        Ui("SeenL", isSeenL, "TeamSliderL", Lamount);
        Ui("SeenR", isSeenR, "TeamSliderR", Ramount);
    }

    static void Player(string name, float x, float y, bool left, BoolVariable seen)
    {
        var p = Make(name, x, y);
        p.AddComponent<Rigidbody2D>().drag = 10;
        p.AddComponent<CircleCollider2D>().radius = 0.4f;
        p.AddComponent<ProjectingAudioSource>().requestRuntimeSet = audio;
        p.AddComponent<CharacterBrain>().With(b =>
        {
            b.speed = 30; b.LeftPlayer = left; b.isSeenvariable = seen;
            b.Steps.Add(Clip("step", 0.1f)); b.success.Add(Clip("success", 0.5f)); b.interrupted.Add(Clip("interrupted", 0.3f));
        });
        // The avatar child carries the Animator and SpriteRenderer whose moving flag and flipX
        // Print reports for the player.
        var avatar = Make(name + "Avatar", x, y, p);
        avatar.AddComponent<SpriteRenderer>();
        avatar.AddComponent<Animator>();
        // The indicator and progress bar sit 1 and 1.5 units above the player; as children, they
        // follow the player when it moves.
        var indicator = Make(name + "Indicator", x, y + 1, p);
        indicator.AddComponent<SpriteRenderer>();
        indicator.AddComponent<InteractIndicator>();
        var progress = Make(name + "Progress", x, y + 1.5f, p);
        progress.AddComponent<Slider>();
        progress.AddComponent<Image>();
        progress.AddComponent<InterractionSliderControler>();
        Make(name + "Ear", x, y, p).AddComponent<VirtualAudioListener>().With(l => { l.requestRuntimeSet = audio; l.StereoPan = left ? -1 : 1; });
    }

    static Interactable Thing(string name, float x, float y)
    {
        var go = Make(name, x, y);
        // The trigger radius 0.8 overlaps a player's 0.4 collider when their centres are at most
        // 1.2 apart, and the player's Rigidbody2D is what lets such a pair raise trigger messages.
        // At the start, the Poster at (-4, 3) is 3 from PlayerL, so no trigger is touching.
        go.tag = "Interactable";
        go.AddComponent<CircleCollider2D>().With(c => { c.isTrigger = true; c.radius = 0.8f; });
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<ProjectingAudioSource>().requestRuntimeSet = audio;
        Make(name + "Eye", x, y, go).tag = "RaycastSource";
        // Returns the Interactable rather than the GameObject, so callers can chain With to set
        // the fields that differ from thing to thing.
        return go.AddComponent<Interactable>().With(i => { i.timeForActivation = 2; i.enemySpotDistance = 4; });
    }

    static ScheduleLocation Location(string name, float x, float y, string group, int order) =>
        Make(name, x, y).AddComponent<ScheduleLocation>().With(l => { l.scheduleName = group; l.scheduler = schedule; l.scheduleOrder = order; });

    static GameObject Walker(string name, float x, float y, float speed)
    {
        var go = Make(name, x, y);
        go.layer = LayerMask.NameToLayer("Enemy");
        go.AddComponent<CircleCollider2D>();
        go.AddComponent<ProjectingAudioSource>().requestRuntimeSet = audio;
        go.AddComponent<AIDestinationSetter>();
        go.AddComponent<AIPath>().maxSpeed = speed;
        var avatar = Make(name + "Avatar", x, y, go);
        avatar.AddComponent<SpriteRenderer>();
        avatar.AddComponent<Animator>();
        return go;
    }

    static void Pupil(string name, float x, float y, string group)
    {
        var go = Walker(name, x, y, 1);
        go.AddComponent<NPCBrain>().With(b =>
        {
            b.scheduleName = group; b.schedule = schedule; b.teamsManager = teams; b.speedVariation = 0.2f; b.Steps.Add(Clip("step", 0.1f));
        });
        var opinion = Make(name + "Opinion", x, y + 1, go);
        opinion.AddComponent<SpriteRenderer>();
        // Blue and red are two of the three colours Print's Shade names; the third is white.
        opinion.AddComponent<OpinionColorSetter>().With(c => { c.active1 = Color.blue; c.active2 = Color.red; });
        Make(name + "Frame", x, y + 1, opinion).AddComponent<SpriteRenderer>();
    }

    static void Canvas(string name, BoolVariable visible)
    {
        var go = Make(name, 0, 0);
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasVisibilitControler>().Visible = visible;
    }

    static void Ui(string seenName, BoolVariable seen, string sliderName, IntVariable amount)
    {
        var go = Make(seenName, 0, 0);
        go.AddComponent<Image>();
        go.AddComponent<IsSeenIndicator>().With(s => { s.seen = Art("seen"); s.notSeen = Art("unseen"); s.isSeen = seen; });
        var slider = Make(sliderName, 0, 0);
        slider.AddComponent<Slider>();
        slider.AddComponent<SliderController>().With(s => { s.amount = amount; s.maxValue = winValue; });
    }

    /// <summary>
    /// Each non-empty input line is one command. After a command succeeds, Run prints a snapshot,
    /// or "quit" once Application.Quit has fired. A FormatException or ArgumentException reports
    /// the line and skips the snapshot, and any other exception leaves Run. Reading stops at end of
    /// input or after quitting.
    /// </summary>
    public static void Run(TextReader input, TextWriter output)
    {
        var quit = false;
        Application.quitting += () => quit = true;
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                Do(words);
            }
            catch (Exception e) when (e is FormatException or ArgumentException)
            {
                output.WriteLine($"cannot read '{line}': {e.Message}");
                continue;
            }
            if (quit) output.WriteLine("quit");
            else Print(output);
        }
    }

    /// <summary>
    /// A line is Unpause, ReatartScene or Quit, spelt exactly so and case-sensitive, or a frame
    /// count followed by key names: "10 D W" holds D and W for 10 frames, then releases them. A
    /// count that is not a number makes int.Parse throw FormatException, and an unknown key makes
    /// Enum.Parse throw ArgumentException; Run reports both.
    /// </summary>
    static void Do(string[] words)
    {
        var game = GameObject.Find("GameManagement")?.GetComponent<GameManagement>();
        // The Menu scene has no GameManagement, so these commands throw here instead of
        // dereferencing null below.
        if (words[0] is "Unpause" or "ReatartScene" or "Quit" && game == null)
            throw new ArgumentException("no pause or end menu in this scene");
        switch (words[0])
        {
            // Host performs a load queued with LoadSceneAsync only at the end of a frame, so one
            // frame runs before the snapshot.
            case "Unpause": game.Unpause(); Host.Frames(1); return;
            case "ReatartScene": game.ReatartScene(); Host.Frames(1); return;
            // No frame runs: Application.Quit fires quitting, which sets Run's quit flag.
            case "Quit": game.Quit(); return;
        }
        // A count of zero or less runs no frames, so such a line just prints the current state.
        var frames = int.Parse(words[0]);
        var keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToList();
        Host.keys.UnionWith(keys);
        Host.Frames(frames);
        // Keys are held only for this command's frames; without Clear, they would stay pressed
        // into the next line.
        Host.keys.Clear();
    }

    /// <summary>
    /// Throws NullReferenceException when no object of that name exists in the active scene.
    /// </summary>
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static List<AudioSource> Playing()
    {
        var pool = GameObject.Find("AudioProjector").transform;
        // Lists only sources whose isPlaying is still true, so a finished clip drops out of the
        // audio line.
        return Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).GetComponent<AudioSource>()).Where(s => s.isPlaying).ToList();
    }

    static string At(GameObject go) => $"({go.transform.position.x:0.0},{go.transform.position.y:0.0})";

    static string OnOff(bool on) => on ? "on" : "off";

    /// <summary>
    /// Alpha is ignored when naming: a red at alpha 0.3 prints as red, while any other colour
    /// prints through Color.ToString with its alpha.
    /// </summary>
    static string Shade(Color c)
    {
        var solid = c with { a = 1 };
        return solid == Color.red ? "red" : solid == Color.blue ? "blue" : solid == Color.white ? "white" : c.ToString();
    }

    /// <summary>
    /// In the Menu, only the button sprites are printed. In SampleScene, every line looks objects
    /// up by name, so all those names must exist there.
    /// </summary>
    public static void Print(TextWriter o)
    {
        var scene = SceneManager.GetActiveScene().name;
        o.WriteLine($"-- {scene} t={Time.time:0.00} timeScale={Time.timeScale}");
        if (scene == "Menu")
        {
            o.WriteLine($"LeftButton={Find<Image>("LeftButton").sprite?.name} RightButton={Find<Image>("RightButton").sprite?.name}");
            return;
        }
        foreach (var (p, seen) in new[] { ("PlayerL", "SeenL"), ("PlayerR", "SeenR") })
        {
            var animator = Find<Animator>(p + "Avatar");
            o.WriteLine($"{p} {At(GameObject.Find(p))} {Find<Image>(seen).sprite?.name} indicator={OnOff(Find<SpriteRenderer>(p + "Indicator").enabled)}" +
                $" progress={Find<Slider>(p + "Progress").value:0.00} moving={animator.GetBool("moving")} flipX={Find<SpriteRenderer>(p + "Avatar").flipX}");
        }
        o.WriteLine("objects: " + string.Join(" ", objects.Select(name =>
        {
            var i = Find<Interactable>(name);
            // The Radio's state comes from its Animator. The other things print their sprite name
            // or, when the sprite is null, the shade of their renderer's colour.
            var shows = name == "Radio" ? "state " + Find<Animator>(name).GetInteger("state")
                : Find<SpriteRenderer>(name).sprite?.name ?? Shade(Find<SpriteRenderer>(name).color);
            // A currentState of a space prints as '-'.
            return $"{name}={(i.currentState == ' ' ? '-' : i.currentState)}({shows})";
        })) + $" goEat={goEat.Value}");
        o.WriteLine(string.Join("  ", new[] { "Pupil1", "Pupil2" }.Select(n =>
        {
            var shown = Find<SpriteRenderer>(n + "Opinion").color;
            return $"{n} {At(GameObject.Find(n))} opinion={Find<NPCBrain>(n).opinion} shows {Shade(shown)}@{shown.a:0.00}" +
                $" frame={OnOff(Find<SpriteRenderer>(n + "Frame").enabled)}";
        })) + $"  Headmaster {At(GameObject.Find("Headmaster"))}");
        o.WriteLine($"teams L={Lamount.Value} R={Ramount.Value} sliders {Find<Slider>("TeamSliderL").value:0.00} {Find<Slider>("TeamSliderR").value:0.00}" +
            " canvases: " + string.Join(" ", new[] { "Pause", "GameOver", "WinL", "WinR" }.Select(c => $"{c}={OnOff(Find<Canvas>(c + "Canvas").enabled)}")));
        var sounds = Playing().Select(s => $"{s.clip.name} vol={s.volume:0.00} pan={s.panStereo}");
        o.WriteLine("audio: " + (sounds.Any() ? string.Join(" | ", sounds) : "none"));
    }
}
