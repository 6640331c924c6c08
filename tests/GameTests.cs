/*
 * Drives the Game scene from the menu and checks levels, stars, game over, free mode, pause,
 * continue and the three boosts by stepping frames, tapping and swiping. Every test enters through
 * Play, which loads the Menu, presses a start button and returns the scene's single
 * CameraController. The tests then read or set that controller's public fields. Helpers step
 * frames until a condition holds, tap objects at their screen positions, and clear stars or cubes
 * first so that a tap reaches only its target. The base class resets saved data, time scale and
 * frame time before each test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : SceneTest
{
    /// <summary>
    /// Loads the Menu and presses the given button, "Play" or "Free", so the Game scene starts in
    /// that mode. Find throws unless exactly one CameraController exists.
    /// </summary>
    static CameraController Play(string button = "Play")
    {
        Load("Menu");
        Click(button);
        return Find<CameraController>();
    }

    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    /// <summary>Plays frames until the condition holds, for at most the given game seconds.</summary>
    static bool PlayUntil(Func<bool> condition, float seconds = 30)
    {
        // The frame budget is seconds divided by frame time. With the default 0.02 and 30 seconds,
        // that is up to 1500 frames. No frame runs if the condition already holds.
        for (int frame = 0; frame < seconds / Engine.frameTime && !condition(); frame++)
            Engine.Frame();
        // The condition is checked once more after the loop, so the result tells whether it held
        // within the budget. A true result does not mean the time ran out.
        return condition();
    }

    static void TapOn(GameObject obj)
    {
        // Taps at the object's screen position. Anything else under that point can catch the tap,
        // which is why the helpers below clear the other kind first.
        var at = Program.OnScreen(obj);
        Program.Tap(at.x, at.y);
    }

    /// <summary>A falling star with the cubes cleared, so that a tap on it meets no cube's box.</summary>
    static GameObject StarAlone()
    {
        foreach (var cube in Tagged("IceCube"))
            UnityEngine.Object.Destroy(cube);
        // Destroy is deferred, so a second passes before the remaining stars are read. The first
        // one is returned, and callers first wait until a star exists.
        Program.Wait(1);
        return Tagged("Star")[0];
    }

    /// <summary>The first falling tap cube, with the stars cleared, so that a tap on it meets no star's box.</summary>
    static GameObject CubeAlone()
    {
        // Fails the test unless a cube appears within the default 30 seconds.
        Assert.True(PlayUntil(() => Tagged("IceCube").Length > 0));
        foreach (var star in Tagged("Star"))
            UnityEngine.Object.Destroy(star);
        // One frame lets the destroyed stars go before the caller taps.
        Engine.Frame();
        return Tagged("IceCube")[0];
    }

    /// <summary>Taps every tap cube that still has its ice.</summary>
    static bool CatchAll()
    {
        foreach (var ice in Tagged("IceCube").Where(Ice))
            TapOn(ice);
        // Returns true so it can sit inside a && chain in a PlayUntil condition. It then taps
        // every frame the condition is evaluated.
        return true;
    }

    static bool Ice(GameObject cube) => cube.GetComponent<IceCube>().RenderIce.enabled;

    [Fact]
    public void TappedToysFillTheBagAndTheQuotaBringsTheNextLevel()
    {
        var game = Play();
        Program.Wait(1.5f);
        Assert.Empty(Tagged("IceCube"));
        var cube = CubeAlone();
        Assert.Contains("sound: ice_break", Output(() => TapOn(cube)));
        Assert.False(Ice(cube));
        Assert.NotNull(Named("IceParticles"));
        Assert.True(PlayUntil(() => Shown("Score") == "SCORE: 1", 5));
        Assert.Equal("ALL GIFTS: 1/5", Shown("Count"));
        Assert.Null(Named("IceParticles"));

        // && short-circuits, so cubes are tapped only while CountSpawn is at most MaxCount, and
        // the level is checked only after that tap pass.
        Assert.True(PlayUntil(() => game.CountSpawn <= game.MaxCount && CatchAll() && game.LevelNum == 2));
        Assert.Equal(("LEVEL 2", "ALL GIFTS: 0/10", "SCORE: 5"), (Shown("Level"), Shown("Count"), Shown("Score")));
        // The test expects these values once level 2 starts.
        Assert.Equal((1.25f, 1.35f, 4), (game.MaxSpeed, game.MaxTimeSpawn, game.MaxRand));
        // Right after a level starts, no cube falls for at least 1.5 seconds. One does fall later.
        Program.Wait(1.5f);
        Assert.Empty(Tagged("IceCube"));
        Assert.True(PlayUntil(() => Tagged("IceCube").Length > 0));
    }

    [Fact]
    public void TapsAreSeenWhenFramesOutrunThePhysicsSteps()
    {
        Play();
        // Halves the 0.02 frame time set by the base constructor, so taps land between shorter
        // frames.
        Engine.frameTime = 0.01f;
        Assert.True(PlayUntil(() => Tagged("IceCube").Count(Ice) >= 2));
        foreach (var star in Tagged("Star"))
            UnityEngine.Object.Destroy(star);
        // A single frame after each tap must already show the ice gone.
        foreach (var cube in Tagged("IceCube").Take(2))
        {
            TapOn(cube);
            Engine.Frame();
            Assert.False(Ice(cube));
        }
    }

    [Fact]
    public void SpheresFromLevelThreeBreakOnlyUnderASwipeThatLeavesATrail()
    {
        var game = Play();
        // Sets the level directly, so the scene runs level 3 without playing through levels 1 and
        // 2.
        game.LevelNum = 3;
        // CatchAll clears tap cubes each frame while waiting for a sphere to come on screen. The
        // wait allows 120 seconds.
        Assert.True(PlayUntil(() => CatchAll() && Tagged("IceCubeSwipe").Any(s => Program.OnScreen(s).y < 900), 120));
        var sphere = Tagged("IceCubeSwipe").First(s => Program.OnScreen(s).y < 900);
        TapOn(sphere);
        // A plain tap leaves a sphere's ice, while a 300-pixel horizontal swipe through its centre
        // breaks it.
        Assert.True(Ice(sphere));
        var at = Program.OnScreen(sphere);
        Program.Swipe(at.x - 150, at.y, at.x + 150, at.y);
        Assert.False(Ice(sphere));

        // Writes raw touches instead of going through Program.Swipe, to watch the trail through
        // each touch phase.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(100, 300) } };
        Engine.Frame();
        Assert.NotNull(Named("Trail"));
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(200, 300) } };
        Engine.Frame();
        Engine.Frame();
        // Two frames after the move, the trail's x matches the touch's world x to 3 decimal
        // places.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector2(200, 300)).x, Named("Trail").transform.position.x, 3);
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(200, 300) } };
        Engine.Frame();
        Assert.Null(Named("Trail"));
    }

    [Fact]
    public void TappedStarFliesToTheCounterAndIsSavedOnTheWayToTheMenu()
    {
        // Starts with 4 saved stars. After the tap the label shows 5, but the saved value stays 4
        // until the scene is left for the Menu.
        PlayerPrefs.SetInt("StarsOne", 4);
        Play();
        Assert.True(PlayUntil(() => Tagged("Star").Length > 0));
        var star = StarAlone();
        Assert.Equal("star0", star.GetComponent<Star>().RenderSprite.sprite.name);
        TapOn(star);
        Assert.True(PlayUntil(() => Tagged("Star").Length == 0, 5));
        Assert.Equal(("5", 4), (Shown("Stars"), PlayerPrefs.GetInt("StarsOne")));
        Click("Pause");
        Click("Menu");
        Assert.Equal(("Menu", "5"), (Engine.sceneName, Shown("Stars")));
    }

    [Fact]
    public void StarIsWorthNumRekPlusOneDuringTheAdWaitAndGoesAtTheBottomUntouched()
    {
        PlayerPrefs.SetInt("StartBoostStar", 1);
        PlayerPrefs.SetInt("NumRek", 2);
        // Stores the present moment in the DateTime.ToBinary form, so the ad wait is just
        // starting. With NumRek 2, the star shows "star2" and is worth 2 + 1 = 3.
        PlayerPrefs.SetString("sysString2", DateTime.Now.ToBinary().ToString());
        var game = Play();
        Assert.True(PlayUntil(() => Tagged("Star").Length > 0));
        var star = StarAlone();
        Assert.Equal("star2", star.GetComponent<Star>().RenderSprite.sprite.name);
        TapOn(star);
        Assert.True(PlayUntil(() => Tagged("Star").Length == 0, 5));
        Assert.Equal(3, game.Stars);

        // Drops a fresh star from the given point at speed 5. It leaves the screen untapped and
        // adds nothing, so Stars stays 3.
        var falling = UnityEngine.Object.Instantiate(game.PrefabStar, new Vector2(0, 5.493f), Quaternion.identity);
        falling.GetComponent<Star>().Speed = 5;
        Assert.True(PlayUntil(() => Tagged("Star").Length == 0, 5));
        Assert.Equal(3, game.Stars);
    }

    [Fact]
    public void IceAtTheBottomEndsTheLevelGameWithANewBest()
    {
        PlayerPrefs.SetInt("BestScore", 0);
        var game = Play();
        // One cube is tapped for a score of 1. Play then runs until Mode reaches 2, the game-over
        // state this test checks.
        TapOn(CubeAlone());
        string output = Output(() => PlayUntil(() => game.Mode == 2));
        Assert.Contains("ad: banner shown at the bottom", output);
        Assert.Contains("sound: game_over", output);
        Assert.Equal(("SCORE: 1", "BEST SCORE: 1"), (Shown("OverScore"), Shown("OverBestScore")));
        Assert.StartsWith("TIME: ", Shown("OverTime"));
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        // One more frame after game over removes the remaining cubes.
        Engine.Frame();
        Assert.Empty(Tagged("IceCube"));
    }

    [Fact]
    public void FreeModeLetsIceGoAndEndsAfterThreeMinutesThenContinueResetsTheClock()
    {
        var game = Play("Free");
        Program.Wait(2.5f);
        // After 2.5 seconds, the free-mode clock shows 2:59 from its three minutes.
        Assert.Equal(("FREE MODE!", "Time: 2:59"), (Shown("Level"), Shown("Count")));
        Assert.True(PlayUntil(() => Tagged("IceCube").Concat(Tagged("IceCubeSwipe")).Any()));
        var first = Tagged("IceCube").Concat(Tagged("IceCubeSwipe")).First();
        // Waits up to 15 seconds for the first piece to leave untapped. Mode must stay 1, so
        // letting ice go does not end free mode.
        Assert.True(PlayUntil(() => !Tagged(first.tag).Contains(first), 15));
        Assert.Equal(1, game.Mode);
        // Allows the full 180 seconds of the clock.
        Assert.True(PlayUntil(() => game.Mode == 2, 180));
        Assert.Equal("Time: 0:0", Shown("Count"));

        Click("Continue");
        // Continue resets Mode, Over and both timer fields to zero.
        Assert.Equal((0, 0, 0f, 0f), (game.Mode, game.Over, game.tmm1, game.tmm2));
        Program.Wait(2.5f);
        Assert.Equal("Time: 2:59", Shown("Count"));
    }

    [Fact]
    public void PauseStopsTimeAndItsButtonsResumeRestartAndLeave()
    {
        var game = Play();
        var music = GameObject.FindWithTag("Music");
        Assert.True(PlayUntil(() => Tagged("IceCube").Length > 0));
        var cube = Tagged("IceCube")[0];
        Click("Pause");
        // Pause sets the time scale to 0 and enables the Resume button.
        Assert.Equal((0f, true), (Time.timeScale, Pressable("Resume")));
        var at = cube.transform.position;
        TapOn(cube);
        Program.Wait(1);
        // While paused, a tap and a second of frames leave the cube in place with its ice.
        Assert.Equal((at.y, true), (cube.transform.position.y, Ice(cube)));
        Click("Resume");
        Assert.Equal((1f, false), (Time.timeScale, Pressable("Resume")));

        Click("Pause");
        Click("Restart");
        Assert.NotSame(game, Find<CameraController>());
        // Restart builds a new controller but keeps the same Music object. Leaving for the Menu
        // yields a different one.
        Assert.Same(music, GameObject.FindWithTag("Music"));

        Click("Pause");
        string output = Output(() => Click("Menu"));
        Assert.Contains("ad: banner hidden", output);
        Assert.Contains("ad: interstitial shown", output);
        Assert.Equal(("Menu", 1f), (Engine.sceneName, Time.timeScale));
        Assert.NotSame(music, GameObject.FindWithTag("Music"));
    }

    [Fact]
    public void ContinueAfterTheRewardedVideoRestartsTheSameLevel()
    {
        var game = Play();
        TapOn(CubeAlone());
        Assert.True(PlayUntil(() => game.Mode == 2));
        Click("Continue");
        // After continuing, the counters and mode are cleared and LevelAnim is 1, while Score and
        // LevelNum keep their values.
        Assert.Equal((0, 0, 1, 0, 0), (game.Mode, game.Over, game.LevelAnim, game.Count, game.CountSpawn));
        Assert.Equal((1, 1), (game.Score, game.LevelNum));
        Assert.True(PlayUntil(() => Tagged("IceCube").Length > 0, 5));
    }

    [Fact]
    public void SlowTimeBoostUsesItsStockAndSurvivesAPause()
    {
        PlayerPrefs.SetInt("CountBoostTime", 1);
        var game = Play();
        Click("BoostTime");
        // One stocked boost slows time to 0.6, uses up the stock, and dims the button through its
        // alpha.
        Assert.Equal((0.6f, 0, "boost_time, dimmed"), (Time.timeScale, PlayerPrefs.GetInt("CountBoostTime"), Dimmed("BoostTime")));
        Click("Pause");
        Click("Resume");
        // Resuming from pause restores 0.6, not 1.
        Assert.Equal(0.6f, Time.timeScale);
        Program.Wait(2);
        Assert.StartsWith("1.", Shown("TimeCooldown"));
        Program.Wait(3);
        // About five seconds later the boost ends: time is back to 1 and the cooldown label is
        // hidden. With no stock left, pressing again changes nothing.
        Assert.Equal((1f, null, "boost_time"), (Time.timeScale, Shown("TimeCooldown"), Dimmed("BoostTime")));
        Click("BoostTime");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EnergyBreaksEveryCubeAndRocketAtMostFour()
    {
        PlayerPrefs.SetInt("CountBoostEnergy", 1);
        PlayerPrefs.SetInt("CountBoostRocket", 1);
        var game = Play();
        // Waits until every cube of level 1 has spawned. That makes five cubes, and the rocket
        // breaks four of them.
        Assert.True(PlayUntil(() => game.CountSpawn == game.MaxCount));
        Click("BoostRocket");
        Assert.Equal((4, 1, 0), (Tagged("IceCube").Count(c => !Ice(c)), Tagged("IceCube").Count(Ice), PlayerPrefs.GetInt("CountBoostRocket")));
        Click("BoostEnergy");
        // Energy breaks the ice on every cube and starts a cooldown shown as "10".
        Assert.Equal((0, 0, "10"), (Tagged("IceCube").Count(Ice), PlayerPrefs.GetInt("CountBoostEnergy"), Shown("EnergyCooldown")));
        Program.Wait(10);
        Assert.Equal((null, null, 0), (Shown("EnergyCooldown"), Shown("RocketCooldown"), game.EnergyMode));
        Click("BoostEnergy");
        // With no stock left, pressing Energy does not restart EnergyMode.
        Assert.Equal(0, game.EnergyMode);
    }

    static string Dimmed(string name)
    {
        var image = Named(name).GetComponent<UnityEngine.UI.Image>();
        // Adds ", dimmed" when the image's alpha is below 1.
        return image.sprite.name + (image.color.a < 1 ? ", dimmed" : "");
    }

    [Fact]
    public void SwipeLogsItsDirection()
    {
        Play();
        // From (100, 500) to (400, 520) the move is 300 across and 20 up, so it is logged as
        // right. From (300, 200) to (290, 700) it is 10 back and 500 up, so it is logged as up.
        Assert.Contains("right swipe", Output(() => Program.Swipe(100, 500, 400, 520)));
        Assert.Contains("up swipe", Output(() => Program.Swipe(300, 200, 290, 700)));
    }
}
