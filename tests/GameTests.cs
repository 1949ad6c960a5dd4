// The game's tests, on the example's scene.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test builds a fresh Scene; parallel runs
    /// are off because Engine, Input, Time, Cursor and Console are process-wide.
    /// </summary>
    Scene s = new();
    StringWriter output = new();
    int ticks, hits, wins;

    public GameTests()
    {
        // Every printed line, such as the sound plays lines, goes to output for Said to search.
        Console.SetOut(output);
        s.tick.OnEventRaised += () => ticks++;
        s.hit.OnEventRaised += () => hits++;
        s.win.OnEventRaised += () => wins++;
    }

    void Play(params string[] lines) { foreach (var line in lines) s.Play(line); }
    /// <summary>
    /// Counts occurrences in everything printed so far: splitting "a b a" on "a" gives three parts,
    /// so 2.
    /// </summary>
    int Said(string text) => output.ToString().Split(text).Length - 1;
    bool Is(string state) => s.animator.GetBool(state);
    /// <summary>
    /// Height 1 puts a 2-high body on the ground, whose top is at 0.
    /// </summary>
    static void Place(Transform t, float x, float z) => t.position = new Vector3(x, 1, z);

    [Fact]
    public void Start()
    {
        Play("3");
        Assert.Equal(0, ticks);
        // The three frames before Click raise no tick; Click plays one frame and "4" four more,
        // and each of those five is expected to tick.
        Play("Click", "4");
        Assert.Equal((5, true, CursorLockMode.Locked, false), (ticks, Is("Walking"), Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void BearChase()
    {
        Play("Click", "8");
        Assert.Equal(-10, s.bear.position.z);
        // Fifty frames are one second; at agent speed 3 the bear is expected to cover the 3 units
        // from z -10 to -7.
        Play("50");
        Assert.Equal(-7, s.bear.position.z, 2);
    }

    [Fact]
    public void BearPause()
    {
        Play("Click");
        Place(s.bear, 0, -1000);
        // Plays 3-second chunks of 150 frames until STOP has been printed, at most 30 times; the
        // next loop likewise waits for the agent's speed to come back.
        for (int i = 0; i < 30 && Said("STOP") == 0; i++) Play("150");
        Assert.Equal((true, false, 0f), (Is("Smelling"), Is("Walking"), s.agent.speed));
        for (int i = 0; i < 30 && s.agent.speed == 0; i++) Play("150");
        Assert.Equal((false, true, 3f), (Is("Smelling"), Is("Walking"), s.agent.speed));
    }

    [Fact]
    public void BearStrike()
    {
        Play("Click");
        Place(s.bear, 0, -2);
        // The bear starts 2 units behind the player, who stands at the origin; by frame 25, half a
        // second in, no hit is expected, then one hit and one growl within the next 51 frames.
        Play("1");
        Assert.False(Is("Walking"));
        Play("24");
        Assert.Equal(0, hits);
        Play("1", "50");
        Assert.Equal((1, 1), (hits, Said("growl sound plays")));
        Play("1");
        Assert.Equal(2, Said("growl sound plays"));
    }

    [Fact]
    public void BearSounds()
    {
        Play("Click");
        Assert.Equal(1, Said("step sound plays"));
    }

    [Fact]
    public void BeerPickup()
    {
        var box = new GameObject("box");
        box.AddComponent<Collider>();
        box.AddComponent<Rigidbody>();
        // The box has a Rigidbody, so the trigger on the beer at (-6, 6) sees it, and the player
        // enters the beer at z 8 twice; a single drink is expected overall, so the count ends at 3
        // - 1 = 2.
        Place(box.transform, -6, 6);
        foreach (var z in new[] { 8, 0, 8 })
        {
            Place(s.player, 0, z);
            Play("1");
        }
        Assert.Equal("2", s.text.text);
    }

    [Fact]
    public void BeerCountAndWin()
    {
        Assert.Equal("3", s.text.text);
        foreach (var beer in s.beers)
        {
            Assert.Equal(0, wins);
            Place(s.player, beer.position.x, beer.position.z);
            Play("1");
        }
        Assert.Equal(("0", 1), (s.text.text, wins));
    }

    [Fact]
    public void BeerUI()
    {
        Play("Click");
        Assert.Equal(0, s.arrow.localEulerAngles.z);
        // At z 7.2 the player overlaps the beer at z 8, since 2 × 0.8 = 1.6 is below the summed
        // depth 1 + 1.
        Place(s.player, 0, 7.2f);
        Play("1");
        Place(s.player, 0, 0);
        Play("1");
        Assert.InRange(s.arrow.localEulerAngles.z, 10, 90);
    }

    [Fact]
    public void Light()
    {
        var light = s.light.transform;
        s.hit.Invoke();
        Assert.Equal(3, light.position.z);
        Place(s.player, -18, -16);
        Place(light, -18, -16);
        Play("1");
        Assert.Equal(s.player, light.parent);
        // A hit while held is expected to drop the light at height 0.5 inside x -20 to -8 and z
        // -20 to -6; with the ground destroyed, the drop lands at height 0.
        s.hit.Invoke();
        var p = light.position;
        Assert.Equal((null, 0.5f), (light.parent, p.y));
        Assert.InRange(p.x, -20, -8);
        Assert.InRange(p.z, -20, -6);
        light.parent = s.player;
        UnityEngine.Object.Destroy(s.ground.gameObject);
        s.hit.Invoke();
        Assert.Equal(0, light.position.y);
    }

    [Fact]
    public void Drunkenness()
    {
        s.drink.Invoke();
        s.drink.Invoke();
        Assert.Equal(2, s.light.intensity);
        // 151 frames, about 3 s, are expected to bring the head roll to about 2 degrees; (z + 1) %
        // 360 reads both 359.97 and 0.03 as about 1, so the next check expects a roll near 0.
        Play("151");
        Assert.Equal(2, s.pivot.localEulerAngles.z, 1);
        Play("76");
        Assert.Equal(1, (s.pivot.localEulerAngles.z + 1) % 360, 1);
        s.drink.Invoke();
        // The direct call skips BeersHandler and the drink channel; with the three raised drinks
        // that makes four drink sounds, and the intensity is expected to be 1.
        s.player.GetComponent<PlayerDrink>().OnPlayerDrinkBeer();
        Assert.Equal((1, 4), (s.light.intensity, Said("drink sound plays")));
    }

    [Fact]
    public void Movement()
    {
        Play("Click", "10 W", "10 D", "5 S", "MouseX=45", "10 A", "10 W LeftShift", "MouseY=-200");
        Assert.Equal("(2.90, 1.00, 1.50)", s.player.position.ToString());
        Assert.Equal(90, s.camera.transform.localEulerAngles.x, 1);
        // Space is a fresh press on each line, since the "2" line between holds no keys.
        Play("Space", "2", "Space", "16");
        Assert.InRange(s.player.position.y, 1.5f, 2);
        Play("100", "Space", "10");
        Assert.True(s.player.position.y > 1.5f);
        Play("101 W LeftShift");
        var x = s.player.position.x;
        // Ten frames are 0.2 s, so a gain of 1 in x means 5 units per second.
        Play("10 W LeftShift");
        Assert.Equal(1, s.player.position.x - x, 3);
    }

    [Fact]
    public void Win()
    {
        Play("Click");
        for (int i = 0; i < 3; i++) s.drink.Invoke();
        var before = ticks;
        // No tick is expected in any of the 76 frames after the third drink.
        Play("76");
        Assert.Equal((before, CursorLockMode.None, true, 0f), (ticks, Cursor.lockState, Cursor.visible, s.light.intensity));
        Assert.Equal("(0.50, -0.50, 0.00)", s.camera.transform.localPosition.ToString());
        Assert.Equal(270, s.camera.transform.localEulerAngles.z, 1);
    }
}
