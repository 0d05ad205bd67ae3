using System;
using System.IO;
using System.Linq;

using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test lays out the example's scene and runs it through the stand-in frame loop.
public class GameTests
{
    public GameTests()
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

    [Fact]
    public void StartScreenPlaysNoisesHidesTheGameAndFadesInTheTitle()
    {
        GameStage stage = Scene.Beach(false);
        Engine.Step();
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
}
