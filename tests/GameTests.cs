/*
 * Builds the beach or menu scene through Scene, then drives it with Engine.Step and Engine.Run, or
 * with one-frame actions passed through Scene.Play. It checks what is shown, where objects move,
 * gull states, turtle counts, posted sound events and the UI text. The engine's object list,
 * GameStage's wave and saved counters, the score and the sound lists are all static. The
 * constructor therefore resets them before each test, and parallel test runs are switched off.
 * Times are read from the stub clock, which advances 0.02 s per Step.
 */
using System;
using System.IO;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test lays out the example's scene and runs it through the stand-in frame loop.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from an empty scene at time
    /// 0.
    /// </summary>
    public GameTests() => Reset();

    static void Reset()
    {
        Console.SetOut(TextWriter.Null);
        Engine.Clear();
        GameStage.wave = 1;
        GameStage.turtlesSaved = 0;
        UITurtleCount.score = 0;
        AkSoundEngine.posted.Clear();
        AkSoundEngine.rtpcs.Clear();
    }

    static bool Shown(Transform t) => t.gameObject.activeSelf;
    static void Show(params Transform[] groups) => Array.ForEach(groups, g => g.gameObject.SetActive(true));
    static AICharacterControl[] Turtles(Transform group) => group.Cast<Transform>().Select(t => t.GetComponent<AICharacterControl>()).ToArray();
    static int Posted(string name) => AkSoundEngine.posted.Count(p => p.name == name);
    /// <summary>
    /// Runs up to an absolute time on the stub clock, so At(start + 7) after an Act lands seven
    /// seconds after the action's frame.
    /// </summary>
    static void At(float time) => Engine.Run(time - Time.time);
    // One frame of the example's input: "trigger", "space" or "swat NAME [VX VY VZ]".
    static void Act(GameObject hand, string action) => Scene.Play(hand, new[] { ("0 " + action).Split(' ') }, Time.time + 0.01f);
    static AIFlyingCharacterControl Gull(Transform group, int i) => group.GetChild(i).GetComponent<AIFlyingCharacterControl>();
    static AICharacterControl Turtle(Transform group, int i) => group.GetChild(i).GetComponent<AICharacterControl>();

    static GameStage Beach(bool fps = false)
    {
        GameStage stage = Scene.Beach(fps);
        // One Step lets Awake and Start run, which posts the start noises the first test checks.
        Engine.Step();
        return stage;
    }

    // Gull 1-1, alone in its wave, dives at Turtle 1-15 and grabs a turtle.
    static (AIFlyingCharacterControl, AICharacterControl) Grab(GameStage stage)
    {
        // Only Gull 1-1 of wave 1 stays active, so no other gull of the wave takes part.
        for (int i = 1; i < 6; i++) stage.Seagulls1.GetChild(i).gameObject.SetActive(false);
        Show(stage.Seagulls1, stage.Turtles1);
        AIFlyingCharacterControl gull = Gull(stage.Seagulls1, 0);
        gull.grabDuration = 100;
        // Turtle 1-15, the last of wave 1, stands at (7, 0, -2), and the gull starts at (6, 6, 9).
        gull.SetTarget(stage.Turtles1.GetChild(14));
        gull.state = 1;
        Engine.Run(5);
        // The first turtle in the gull's way is the one grabbed.
        return (gull, Turtles(stage.Turtles1).Single(t => t.grabbedPlaceHolder != null));
    }

    [Fact]
    public void StartScreenPlaysNoisesHidesTheGameAndFadesInTheTitle()
    {
        GameStage stage = Beach();
        Assert.Equal(new[] { "PLAY_BACKGROUNDNOISE", "PLAY_OCEAN_NOISE" }, AkSoundEngine.posted.Select(p => p.name));
        Assert.All(new[] { stage.MotherTurtle, stage.Turtles1, stage.Seagulls1, stage.Turtles4, stage.Seagulls4 }, t => Assert.False(Shown(t)));

        Renderer title = stage.StartGameUI.GetChild(0).GetComponent<Renderer>();
        Engine.Run(5);
        Assert.InRange(title.material.color.a, 0.4f, 0.6f);
        Assert.False(Shown(stage.StartGameUI.GetChild(1)));
        Engine.Run(6);
        Assert.True(title.material.color.a >= 1);
        Assert.True(Shown(stage.StartGameUI.GetChild(1)));
    }

    [Fact]
    public void TriggerStartsTheGameInVrAndSpaceInFpsOnce()
    {
        GameStage stage = Beach();
        // usingVR is true when fps is false, so here only the trigger starts the game, and the
        // second trigger has no further effect.
        Act(stage.rightController, "space");
        Assert.True(Shown(stage.StartGameUI));
        Act(stage.rightController, "trigger");
        Act(stage.rightController, "trigger");
        Assert.False(Shown(stage.StartGameUI));
        Assert.True(Shown(stage.MotherTurtle));
        Assert.Equal(1, Posted("PLAY_STORYBOARDNOISES"));

        Reset();
        stage = Beach(true);
        Act(stage.rightController, "trigger");
        Assert.False(Shown(stage.MotherTurtle));
        Act(stage.rightController, "space");
        Assert.True(Shown(stage.MotherTurtle));
    }

    [Fact]
    public void MotherWalksToHerTargetFacesThePlayerAndWalksOffAtTheEnd()
    {
        GameStage stage = Beach();
        Act(stage.rightController, "trigger");
        Transform mother = stage.MotherTurtle, target = mother.GetComponent<AICharacterControl>().target;
        // The mother starts 5 from her target. The stub walker covers 1 unit a second and
        // AICharacterControl stops within 1 of the target, so about 4 seconds suffice.
        Engine.Run(7);
        Assert.True(Vector3.Distance(mother.position, target.position) < 1);
        Vector3 toPlayer = stage.Player.position - mother.position;
        // Flattened, so only the horizontal direction is compared.
        toPlayer.y = 0;
        Assert.True(Vector3.Distance(mother.forward, toPlayer.normalized) < 0.01f);

        Engine.Run(143);
        Assert.True(mother.position.z > target.position.z + 3);
        Assert.True(Vector3.Distance(mother.forward, new Vector3(0, 0, 1)) < 0.01f);
    }

    [Fact]
    public void StoryWavesAndEndScreen()
    {
        GameStage stage = Beach();
        Act(stage.rightController, "trigger");
        float start = Time.time;
        At(start + 7);
        Assert.True(Shown(stage.MotherTurtle.GetChild(1)));
        At(start + 17);
        Assert.False(Shown(stage.MotherTurtle.GetChild(5)));
        Assert.Equal(7, Posted("PLAY_STORYBOARDNOISES"));
        Assert.True(Shown(stage.Seagulls1));
        At(start + 22);
        Assert.True(Shown(stage.Turtles1));
        At(start + 52);
        Assert.All(stage.Seagulls1.Cast<Transform>(), g => Assert.Equal(4, g.GetComponent<AIFlyingCharacterControl>().state));
        At(start + 54);
        Assert.True(Shown(stage.Seagulls2) && Shown(stage.Turtles2));
        At(start + 76);
        Assert.True(Shown(stage.Seagulls3));
        Assert.Same(stage.Seagulls3, stage.EnterCollider.GetComponent<TurtleEnter>().SeagullAIs);
        At(start + 118);
        Assert.All(stage.Seagulls3.Cast<Transform>(), g => Assert.Equal(4, g.GetComponent<AIFlyingCharacterControl>().state));
        Assert.True(Shown(stage.Seagulls4) && Shown(stage.Turtles4));
        Assert.Equal(20, AkSoundEngine.rtpcs["RoundNumber"]);
        At(start + 143);
        Assert.True(Shown(stage.MotherTurtle.GetChild(6)));

        At(start + 150);
        // Waves of 15, 20, 15 and 20 turtles make 70. The count comes from the safe flags and must
        // be neither none nor all.
        int saved = new[] { stage.Turtles1, stage.Turtles2, stage.Turtles3, stage.Turtles4 }.SelectMany(Turtles).Count(t => t.safe);
        Assert.InRange(saved, 1, 69);
        Assert.Equal("TURTLES SAVED: " + saved + "/70", stage.EndGameUI.GetChild(0).GetComponent<TextMesh>().text);
        Assert.Equal(1, Posted("STOP_BACKGROUNDNOISE"));
        Assert.Equal(1, Posted("PLAY_ENDMENU"));
    }

    [Fact]
    public void GullFlightStates()
    {
        GameStage stage = Beach();
        Show(stage.Seagulls1, stage.Seagulls2);
        AIFlyingCharacterControl[] gulls = Enumerable.Range(0, 6).Select(i => Gull(stage.Seagulls1, i)).ToArray();
        AIFlyingCharacterControl diver = Gull(stage.Seagulls2, 0);
        // A diving gull whose target is already safe or already held is expected to leave state 1
        // after a single Step.
        Turtle(stage.Turtles1, 0).safe = true;
        Turtle(stage.Turtles1, 1).grabbedPlaceHolder = stage.Player;
        for (int i = 1; i < 3; i++)
        {
            gulls[i].SetTarget(stage.Turtles1.GetChild(i - 1));
            gulls[i].state = 1;
        }
        // Gulls 1-4, 1-5 and 1-6 start in states 2, 3 and 4.
        for (int i = 3; i < 6; i++) gulls[i].state = i - 1;

        // Gull 1-1 starts 6 east of its centre: the offset turned left sends it south, reversed north.
        float z = gulls[0].transform.position.z;
        Engine.Step();
        Assert.True(gulls[0].transform.position.z < z);
        Assert.Equal(1, diver.state);
        Assert.True(gulls[1].state == 2 && gulls[2].state == 2);
        z = gulls[0].transform.position.z;
        gulls[0].flyingClockwise = true;
        Engine.Step();
        Assert.True(gulls[0].transform.position.z > z);

        // Counting the two earlier Steps, gull 1-4 is still in state 2 at 1.84 s and has moved to
        // 3 by 2.04 s.
        Engine.Run(1.8f);
        Assert.Equal(2, gulls[3].state);
        Engine.Run(0.2f);
        Assert.Equal(3, gulls[3].state);
        Engine.Run(5);
        // The state 3 gull has been destroyed and so has left Engine.objects, while the state 4
        // gull remains.
        Assert.DoesNotContain(gulls[4].gameObject, Engine.objects);
        Assert.Contains(gulls[5].gameObject, Engine.objects);
        // Gull 1-1 keeps circling near its ring of radius 6.
        Assert.InRange(Vector3.Distance(gulls[0].transform.position, gulls[0].target.position), 5, 10);
        Assert.True(Vector3.Distance(diver.transform.position, diver.target.position) < 0.2f);
        Assert.True(diver.OveridingCharacterAnimator.GetBool("grabbing"));
    }

    [Fact]
    public void GullGrabsATurtleAndCarriesIt()
    {
        var (gull, turtle) = Grab(Beach());
        // The claws are child 1 of the gull, and the grab point is their only child.
        Transform grabPoint = gull.transform.GetChild(1).GetChild(0);
        Assert.Same(grabPoint, turtle.grabbedPlaceHolder);
        Assert.Equal(2, gull.state);
        Assert.True(turtle.GetComponent<Animator>().GetBool("Grabbed"));
        float height = grabPoint.position.y;
        Engine.Run(1);
        // The turtle follows the grab point a frame behind.
        Assert.True(Vector3.Distance(grabPoint.position, turtle.transform.position) < 0.05f);
        Assert.InRange(turtle.transform.position.y, height + 0.9f, height + 1);
    }

    [Fact]
    public void GrabNeedsADivingGullThatIsNotBeingHit()
    {
        GameStage stage = Beach();
        Show(stage.Turtles1, stage.Seagulls1);
        AIFlyingCharacterControl hit = Gull(stage.Seagulls1, 0), idle = Gull(stage.Seagulls1, 1);
        // A gull being hit is not expected to grab, even on reaching its target turtle.
        hit.GetComponent<FlyingCharacter>().gettingHit = true;
        hit.SetTarget(stage.Turtles1.GetChild(7));
        hit.state = 1;
        // Gull 1-2 sits idle in state 0 on Turtle 1-11, showing that touching a turtle is not
        // enough to grab it.
        idle.transform.position = stage.Turtles1.GetChild(10).position;
        // TurtleEnter now scans wave 2's gulls, so it cannot send the idle wave 1 gull at a
        // turtle.
        stage.EnterCollider.GetComponent<TurtleEnter>().SeagullAIs = stage.Seagulls2;
        Engine.Run(5);
        Assert.Equal(1, hit.state);
        Assert.True(Vector3.Distance(hit.transform.position, hit.target.position) < 1);
        Assert.Equal(0, Posted("PLAY_TURTLEPICKUP"));
        Assert.All(Turtles(stage.Turtles1), t => Assert.Null(t.grabbedPlaceHolder));
    }

    [Fact]
    public void TurtlesReachTheSeaAndAreCountedOnceUnlessHeld()
    {
        GameStage stage = Beach();
        Show(stage.Turtles1);
        AICharacterControl held = Turtle(stage.Turtles1, 0);
        held.grabbedPlaceHolder = stage.Player;
        // The turtles start within x = ±7 and z = 0 to -2 and walk at 1 unit a second to the sea
        // target at (0, 0, 25). The farthest, at (7, 0, -2), is about 27.9 away and becomes safe
        // within 1 of the target, so 30 s is enough.
        Engine.Run(30);
        Assert.All(Turtles(stage.Turtles1).Skip(1), t => Assert.True(t.safe));
        Assert.False(held.safe);
        // The held turtle copies the player's position each Update instead of walking.
        Assert.Equal(stage.Player.position.z, held.transform.position.z);
        // One more second checks that safe turtles are not counted again.
        Engine.Run(1);
        Assert.Equal(14, GameStage.turtlesSaved);
        Assert.Equal(14, UITurtleCount.score);
    }

    [Fact]
    public void TurtleEnterSendsTheFirstAttackableIdleGull()
    {
        GameStage stage = Beach();
        AIFlyingCharacterControl[] gulls = Enumerable.Range(0, 3).Select(i => Gull(stage.Seagulls1, i)).ToArray();
        // Gull 1-1 is not marked as in the area, and gull 1-2 is marked but in state 4, so gull
        // 1-3 is the first that TurtleEnter accepts.
        gulls[1].inAttackableArea = gulls[2].inAttackableArea = true;
        gulls[1].state = 4;
        // Wave 1's gulls stay hidden and so join no trigger pairs in the stub physics pass, though
        // TurtleEnter still walks all their transforms.
        Show(stage.Turtles1);
        Transform turtle = stage.Turtles1.GetChild(7), circle = gulls[0].target;
        // Placing Turtle 1-8 at the collider's centre makes its sphere enter in the next Step's
        // physics pass.
        turtle.position = stage.EnterCollider.transform.position;
        Engine.Step();
        Assert.Same(turtle, gulls[2].target);
        Assert.Equal(1, gulls[2].state);
        Assert.True(gulls[0].state == 0 && gulls[0].target == circle && gulls[1].target == circle);
    }

    [Fact]
    public void SwatReleasesTheTurtlePushesTheGullAndSendsItOff()
    {
        GameStage stage = Beach();
        var (gull, turtle) = Grab(stage);
        // Swats Gull 1-1 with a hand velocity of (1, 2, 0) for one frame.
        Act(stage.rightController, "swat Gull 1-1 1 2 0");
        Assert.Null(turtle.grabbedPlaceHolder);
        Assert.False(turtle.GetComponent<Animator>().GetBool("Grabbed"));
        Assert.Equal(1, Posted("PLAY_SEAGULLSHOO"));
        Vector3 push = gull.GetComponent<Rigidbody>().velocity;
        Assert.Equal((5f, 11f, 0f), (push.x, push.y, push.z));
        Assert.True(gull.GetComponent<FlyingCharacter>().gettingHit);
        Engine.Run(0.6f);
        Assert.Equal(2, gull.state);
        Engine.Run(0.1f);
        Assert.Equal(3, gull.state);
        Assert.False(gull.GetComponent<FlyingCharacter>().gettingHit);
    }

    [Fact]
    public void SwatTakesOneHpAtATimeAndPushesAlongTheHandWithoutVr()
    {
        GameStage stage = Beach();
        Show(stage.Seagulls1);
        FlyingCharacter tough = Gull(stage.Seagulls1, 0).GetComponent<FlyingCharacter>();
        tough.hp = 2;
        Act(stage.rightController, "swat Gull 1-1 1 2 0");
        Assert.Equal(1, tough.hp);
        Assert.Equal(Vector3.zero, tough.GetComponent<Rigidbody>().velocity);
        Assert.False(tough.gettingHit);

        Reset();
        stage = Beach(true);
        Show(stage.Seagulls1);
        // Without VR no velocity is given. The controller has never been turned, so its stub
        // forward is (0, 0, 1).
        Act(stage.rightController, "swat Gull 1-1");
        Vector3 push = Gull(stage.Seagulls1, 0).GetComponent<Rigidbody>().velocity;
        Assert.Equal((0f, 5f, 1f), (push.x, push.y, push.z));
    }

    [Fact]
    public void AttackableAreaMarksTypeBGullsAndPlaysTurtleSounds()
    {
        GameStage stage = Beach();
        Show(stage.Seagulls1, stage.Seagulls2, stage.Turtles1);
        // Gull 1-5 starts at (-3, 6, 3.8), about 6.8 from the area's centre (0, 0, 3), within the
        // 9.5 the two radii add up to. Gull 1-1, at (6, 6, 9), is about 10.4 away.
        AIFlyingCharacterControl inside = Gull(stage.Seagulls1, 4), typeA = Gull(stage.Seagulls2, 0);
        // The type A gull is moved inside the area at (0, 0, 0) but is not expected to be marked.
        typeA.transform.position = stage.Turtles1.position;
        Engine.Step();
        Assert.True(inside.inAttackableArea);
        Assert.False(Gull(stage.Seagulls1, 0).inAttackableArea || typeA.inAttackableArea);
        // Every wave 1 turtle starts within 9.5 of (0, 0, 3), at most about 8.6 away, so all 15
        // enter in the same Step.
        Assert.Equal(15, Posted("PLAY_TURTLEHATCH"));
        Assert.Equal(15, Posted("PLAY_TURTLECRAWL"));
        // This is about 27.7 from the area's centre, so the pair's overlap ends and OnTriggerExit
        // is sent.
        inside.transform.position = new Vector3(0, 6, 30);
        Engine.Step();
        Assert.False(inside.inAttackableArea);
    }

    [Fact]
    public void ScoreTextShowsTheCount()
    {
        Beach();
        UITurtleCount.score = 7;
        // One Step lets the score text pick up the new count.
        Engine.Step();
        Assert.Equal("Score: 7", GameObject.FindGameObjectWithTag("FinalScore").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void ProgressBarAdvancesBySecondsUpToItsMaximum()
    {
        Beach();
        Slider bar = GameObject.FindGameObjectWithTag("Progress Bar").GetComponent<Slider>();
        // Lowered to 1 so the clamp is reached within the test.
        bar.maxValue = 1;
        Engine.Run(0.5f);
        // Beach's Step plus 25 more make 26 frames of 0.02 s, up to 0.52.
        Assert.InRange(bar.value, 0.49f, 0.53f);
        Engine.Run(1);
        Assert.Equal(1, bar.value);
    }

    [Fact]
    public void MainMenuTriggerHidesTheTitleAndActivatesTheMother()
    {
        GameObject controller = Scene.Menu();
        Engine.Step();
        // The Title is the only object with a TextMesh in the menu scene.
        Transform title = UnityEngine.Object.FindObjectOfType<TextMesh>().transform;
        // The Mother Turtle starts inactive, so no tag lookup finds it.
        Assert.Null(GameObject.FindGameObjectWithTag("Mother Turtle"));
        // The trigger action presses Device1 too, which is the menu controller's index.
        Act(controller, "trigger");
        Assert.False(Shown(title));
        Assert.True(GameObject.FindGameObjectWithTag("Mother Turtle").activeSelf);
    }
}
