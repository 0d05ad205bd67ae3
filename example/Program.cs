// The host's part: lays out the beach scene (or, with --menu, the menu scene) as the scene file
// would, runs its frames on the player's actions read from standard input and prints what happens.
using System;
using System.Globalization;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public static class Scene
{
    /// <summary>
    /// x, y and z are local to parent, and the stub's Transform adds them to the parent's world
    /// position, so with a null parent they are world coordinates. The GameObject constructor
    /// registers every object with Engine.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z, string tag = "Untagged")
    {
        GameObject obj = new GameObject(name) { tag = tag };
        obj.transform.SetParent(parent);
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    static void Sphere(GameObject obj, float radius, bool isTrigger)
    {
        SphereCollider sphere = obj.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = isTrigger;
    }

    /// <summary>
    /// Both controllers sit at height 1 and z = 5 beside the player, and usingVR is the negation of
    /// the fps flag.
    /// </summary>
    static GameObject Controller(string name, SteamVR_TrackedObject.EIndex index, float x, bool usingVR)
    {
        GameObject controller = Make(name, null, x, 1, 5);
        controller.AddComponent<SteamVR_TrackedObject>().index = index;
        controller.AddComponent<Shoo>().usingVR = usingVR;
        Sphere(controller, 0.3f, true);
        return controller;
    }

    /// <summary>The beach: the player at x = 15 looks over the turtles' way from the nest (z = 0)
    /// to the sea (z = 25).</summary>
    public static GameStage Beach(bool fps)
    {
        GameStage stage = Make("GameStage", null, 0, 0, 0).AddComponent<GameStage>();
        stage.testingWithFPS = fps;
        stage.SoundBank = Make("SoundBank", null, 0, 0, 0);
        stage.Player = Make("Player", null, 15, 1.6f, 5).transform;
        stage.leftController = Controller("Left Controller", SteamVR_TrackedObject.EIndex.Device1, 14.7f, !fps);
        stage.rightController = Controller("Right Controller", SteamVR_TrackedObject.EIndex.Device2, 15.3f, !fps);

        stage.StartGameUI = Make("StartGameUI", null, 15, 2, 8).transform;
        Make("Title", stage.StartGameUI, 0, 1, 0).AddComponent<Renderer>();
        // Child 1 of StartGameUI, hidden until the tests expect it, after the title (child 0) has
        // faded in.
        Make("Prompt", stage.StartGameUI, 0, 0, 0).SetActive(false);
        stage.EndGameUI = Make("EndGameUI", null, 15, 2, 8).transform;
        // End Text must stay its first child, since Main reads it through GetChild(0).
        stage.EndGameUI.gameObject.SetActive(false);
        Make("End Text", stage.EndGameUI, 0, 0, 0).AddComponent<TextMesh>();

        stage.MotherTurtle = Make("MotherTurtle", null, -10, 0, 0).transform;
        stage.MotherTurtle.gameObject.AddComponent<ThirdPersonCharacter>();
        AICharacterControl mother = stage.MotherTurtle.gameObject.AddComponent<AICharacterControl>();
        // Disabled, so the stub Engine sends it neither Start nor Update until it is enabled.
        mother.enabled = false;
        mother.target = Make("Mother Target", null, -10, 0, 5).transform;
        Make("Mother Body", stage.MotherTurtle, 0, 0, 0);
        // Mother Body is child 0, so the bubbles are children 1 to 6.
        for (int i = 1; i <= 6; i++) Make("Bubble " + i, stage.MotherTurtle, 0, 1, 0).SetActive(false);

        Transform sea = Make("Sea", null, 0, 0, 25).transform;
        Transform[] grounds = { Make("LeftGround", null, -3, 0, 13).transform, Make("MiddleGround", null, 0, 0, 13).transform, Make("RightGround", null, 3, 0, 13).transform };
        Transform sky = Make("GullCircle", null, 0, 6, 9).transform;

        Transform[] turtles = new Transform[5], seagulls = new Transform[5];
        // Slot 0 is unused so the wave number indexes directly. The counts add up to the 70
        // turtles the end screen reports.
        int[] turtleCounts = { 0, 15, 20, 15, 20 };
        for (int w = 1; w <= 4; w++)
        {
            turtles[w] = Make("Turtles" + w, null, 0, 0, 0).transform;
            for (int i = 0; i < turtleCounts[w]; i++)
            {
                // Turtles spread evenly from x = -7 to 7 in rows z = 0, -1, -2: of 15 turtles, i =
                // 1 stands at (-6, 0, -1) and i = 14 at (7, 0, -2).
                GameObject turtle = Make("Turtle " + w + "-" + (i + 1), turtles[w], -7 + 14f*i/(turtleCounts[w] - 1), 0, -(i % 3), "Turtle");
                turtle.AddComponent<ThirdPersonCharacter>();
                AICharacterControl ai = turtle.AddComponent<AICharacterControl>();
                ai.target = sea;
                ai.OveridingCharacterAnimator = turtle.AddComponent<Animator>();
                Sphere(turtle, 0.5f, false);
            }

            // Waves 1 and 3 circle above the beach; waves 2 and 4 dive at the ground markers.
            bool typeB = w % 2 == 1;
            seagulls[w] = Make("Seagulls" + w, null, 0, 0, 0).transform;
            // Six type B gulls for each odd wave, and three type A gulls for each even wave, one
            // per ground marker.
            for (int k = 0; k < (typeB ? 6 : 3); k++)
            {
                string name = "Gull " + w + "-" + (k + 1);
                GameObject gull = typeB
                    ? Make(name, seagulls[w], 6*MathF.Cos(k*MathF.PI/3), 6, 9 + 6*MathF.Sin(k*MathF.PI/3), "SeagullTypeB")
                    : Make(name, seagulls[w], grounds[k].position.x, 12, 30, "SeagullTypeA");
                AIFlyingCharacterControl ai = gull.AddComponent<AIFlyingCharacterControl>();
                ai.target = typeB ? sky : grounds[k];
                ai.flyingClockwise = w == 3;
                ai.OveridingCharacterAnimator = gull.AddComponent<Animator>();
                gull.AddComponent<FlyingCharacter>();
                gull.AddComponent<Rigidbody>();
                Sphere(gull, 0.5f, false);
                // Child order matters: the body is child 0, the claws child 1, and the grab point
                // the claws' only child, which the tests reach through GetChild(1).GetChild(0).
                Make(name + " body", gull.transform, 0, 0, 0);
                GameObject claws = Make(name + " claws", gull.transform, 0, 0, 0);
                claws.AddComponent<GrabTurtle>();
                Sphere(claws, 1, true);
                Make(name + " grab point", claws.transform, 0, -0.3f, 0);
            }
        }
        (stage.Turtles1, stage.Turtles2, stage.Turtles3, stage.Turtles4) = (turtles[1], turtles[2], turtles[3], turtles[4]);
        (stage.Seagulls1, stage.Seagulls2, stage.Seagulls3, stage.Seagulls4) = (seagulls[1], seagulls[2], seagulls[3], seagulls[4]);

        stage.EnterCollider = Make("EnterCollider", null, 0, 0, 9);
        stage.EnterCollider.AddComponent<TurtleEnter>().SeagullAIs = stage.Seagulls1;
        // A turtle's 0.5 sphere enters when its centre comes within 5.5 of (0, 0, 9). The
        // attackable area below counts a sphere of 0.5 within 9.5 of (0, 0, 3).
        Sphere(stage.EnterCollider, 5, true);
        GameObject area = Make("AttackableArea", null, 0, 0, 3);
        area.AddComponent<AttackableArea>();
        Sphere(area, 9, true);

        // Main and the tests find these by tag, and FindGameObjectWithTag returns only active
        // objects.
        GameObject score = Make("FinalScore", null, 15, 3, 8, "FinalScore");
        score.AddComponent<TextMesh>();
        score.AddComponent<CountScore>();
        GameObject bar = Make("Progress Bar", null, 15, 4, 8, "Progress Bar");
        bar.AddComponent<Slider>().maxValue = 150;
        bar.AddComponent<ProgressBar>();
        return stage;
    }

    /// <summary>The menu: a controller, the title text and the mother turtle; returns the controller.</summary>
    public static GameObject Menu()
    {
        GameObject controller = Make("Controller", null, 0, 1, 0);
        controller.AddComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device1;
        controller.AddComponent<MainMenu>();
        controller.AddComponent<ParticleSystem>();
        Make("Title", null, 0, 2, 3).AddComponent<TextMesh>().text = "Baby sea turtles need your help";
        GameObject mother = Make("Mother Turtle", null, 0, 0, 3, "Mother Turtle");
        // Inactive, so no tag lookup finds it; MainMenu gets the reference directly instead.
        mother.SetActive(false);
        controller.GetComponent<MainMenu>().MotherTurtle = mother;
        return controller;
    }

    /// <summary>Runs the frames for the given seconds, applying each `SECONDS ACTION [ARGS]` line in
    /// its frame: `space`, `trigger` (both triggers held) or `swat NAME [VX VY VZ]` (the hand is on
    /// NAME with that velocity, then back at rest).</summary>
    public static void Play(GameObject hand, string[][] actions, float seconds)
    {
        // Input keeps one Device per index, so scripts reading these indices see what is set here.
        SteamVR_Controller.Device left = SteamVR_Controller.Input((int) SteamVR_TrackedObject.EIndex.Device1);
        SteamVR_Controller.Device right = SteamVR_Controller.Input((int) SteamVR_TrackedObject.EIndex.Device2);
        Vector3 rest = hand.transform.position;
        int next = 0;
        // Time.time is frame × 0.02 in float, and the 0.001 margin makes seconds = 3 stop after
        // frame 150 whichever way the product rounds.
        while (Time.time < seconds - 0.001f)
        {
            // Actions must be sorted by time. Each one due by now, within the same margin, is
            // applied before this frame's Step, so "0.5 space" acts in the frame that starts at
            // 0.5.
            for (; next < actions.Length && Number(actions[next][0]) <= Time.time + 0.001f; next++)
            {
                string[] action = actions[next];
                // The key is down for this Step only, since Step empties the key set at its end.
                if (action[1] == "space") Engine.PressKey("space");
                else if (action[1] == "trigger") left.pressed = right.pressed = SteamVR_Controller.ButtonMask.Trigger;
                else if (action[1] == "swat")
                {
                    // Names hold spaces ("Gull 2-3"): three trailing numbers are the velocity.
                    bool moving = action.Length >= 6 && action[^3..].All(t => float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out _));
                    // "0 swat Gull 1-1 1 2 0" gives the name "Gull 1-1" and the velocity (1, 2,
                    // 0).
                    string name = string.Join(" ", action[2..(moving ? action.Length - 3 : action.Length)]);
                    // Destroyed objects have left Engine.objects. Inactive objects can still
                    // match, and the first of duplicate names wins.
                    GameObject target = Engine.objects.FirstOrDefault(o => o.name == name);
                    if (target == null) Engine.Log("nothing called " + name + " to swat");
                    else hand.transform.position = target.transform.position;
                    if (moving) right.velocity = new Vector3(Number(action[^3]), Number(action[^2]), Number(action[^1]));
                }
                else Engine.Log("unknown action " + action[1]);
            }
            Engine.Step();
            // These are reset after each Step, so every action lasts exactly one frame.
            left.pressed = right.pressed = 0;
            right.velocity = Vector3.zero;
            hand.transform.position = rest;
        }
    }

    /// <summary>
    /// Invariant culture reads "0.5" in any locale. Text that is not a number throws, so each input
    /// line must start with its time.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Main(string[] args)
    {
        // Lines with fewer than two tokens, blank ones included, are dropped.
        string[][] actions = Console.In.ReadToEnd().Split('\n').Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Where(a => a.Length >= 2).ToArray();
        if (args.Contains("--menu"))
        {
            // The menu runs until one second past the last action's time, or for one second with
            // no input.
            Play(Menu(), actions, (actions.Length > 0 ? Number(actions[^1][0]) : 0) + 1);
            return;
        }
        GameStage stage = Beach(args.Contains("--fps"));
        // The beach always runs 200 seconds, or 10,000 frames, whatever the input.
        Play(stage.rightController, actions, 200);
        Console.WriteLine("End screen: " + stage.EndGameUI.GetChild(0).GetComponent<TextMesh>().text);
        Console.WriteLine("Score text: " + GameObject.FindGameObjectWithTag("FinalScore").GetComponent<TextMesh>().text);
        Console.WriteLine("Progress bar: " + GameObject.FindGameObjectWithTag("Progress Bar").GetComponent<Slider>().value);
    }
}
