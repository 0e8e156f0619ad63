/*
 * Achievements: reporting through Social.Active, the progress achievements the level select awards and
 * the secret watchers each level holds. The watchers read interpolators the level's widgets drive and the
 * grab and release events the cursor pushes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Object = UnityEngine.Object;

public class AchievementTests : GameTest
{
    /// <summary>
    /// Casts the active platform to the stub's Local, which a reset puts back, and reads the
    /// progress it recorded for each achievement id; the cast throws if a test installs another
    /// platform.
    /// </summary>
    static Dictionary<string, double> Reported { get { return ((Local)Social.Active).reportedProgress; } }

    static GnogAchievements Achievements(bool doAchievements = true)
    {
        // The flag is set right after AddComponent, before any frame is run, so the component's
        // start already sees it; the first test shows an off system logging that it is disabled.
        GnogAchievements a = new GameObject("Services").AddComponent<GnogAchievements>();
        a.doAchievements = doAchievements;
        return a;
    }

    /// <summary>The system on, once its start has signed the local user in; awards before that are held.</summary>
    static void SignedIn()
    {
        Achievements();
        // 0.6 s, because the first test finds the user still signed out after 0.4 s and signed in
        // by 0.6 s.
        Run(0.6f);
    }

    static Interpolator Interp(string name) { return new GameObject(name).AddComponent<Interpolator>(); }

    /// <summary>A watcher on its own object with the given inspector fields.</summary>
    static T Watcher<T>(params object[] fields) where T : MonoBehaviour
    {
        GameObject obj = new GameObject(typeof(T).Name);
        // The object stays inactive while the fields are set by name, so the watcher's activation
        // code runs only once they are in place; the arguments alternate name, value.
        obj.SetActive(false);
        T w = obj.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) MetaPrefab.Set(w, (string)fields[i], fields[i + 1]);
        obj.SetActive(true);
        return w;
    }

    /// <summary>
    /// The grabbed object travels as the event's argument; Release pushes null instead.
    /// </summary>
    static void Grab(GameObject obj) { EventManager.Push(Events.EvtGrabbedWidget.ToString(), (object)obj); }

    static void Release() { EventManager.Push(Events.EvtReleasedWidget.ToString(), null); }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AwardsAreReportedOnlyWhileTheSystemIsOn(bool on)
    {
        GnogAchievements a = Achievements(on);
        // Still signed out after 0.4 s; 0.2 s more reaches the sign-in point, which only an
        // enabled system passes.
        Run(0.4f);
        Assert.False(Social.localUser.authenticated);
        Run(0.2f);
        a.AwardAchievement("ACHIEVEMENT_ID_FINISHED_CANDY");
        Assert.Equal(on, Social.localUser.authenticated);
        Assert.Equal(on, Reported.ContainsKey("ACHIEVEMENT_ID_FINISHED_CANDY"));
        if (on)
        {
            // An award reports full progress, 100.
            Assert.Equal(100.0, Reported["ACHIEVEMENT_ID_FINISHED_CANDY"]);
            Assert.Contains("[GNOG] Earned achievement: ACHIEVEMENT_ID_FINISHED_CANDY.", logs);
        }
        else
        {
            Assert.Contains("[GNOG] Achievement system disabled.", logs);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLevelSelectAwardsQueuedSecretsAndUnboxingEverything(bool stayOnLast)
    {
        LevelTests.StartMeta();
        SaveGameSystem.Instance.SetBool("DATA_PLAYED_LVLSEL_INTRO", true);
        LevelProgression progress = Object.FindObjectOfType<LevelProgression>();
        // Eight levels unlocked, plus Elevator as the sequel of Synth, whose end state pushed
        // below leads to ACHIEVEMENT_ID_FINISHED_SYNTH.
        progress.unlockedLevels.AddRange(new[] { GameLevel.Candy, GameLevel.ForestCabin, GameLevel.ForestLog,
            GameLevel.NightBedroom, GameLevel.Science, GameLevel.Shuttle, GameLevel.Synth, GameLevel.WaterSub });
        progress.levelSequels.Add(new LevelProgression.LevelSequels { finishedLevel = GameLevel.Synth, subsequentLevels = new[] { GameLevel.Elevator } });
        // Queued the way the elevator watcher queues it at that level's end, to be reported once
        // the level select opens.
        GnogAchievements.Instance.delayedCheevosToLvlSel.Add("ACHIEVEMENT_ID_ELEVATOR_SECRET");
        EventManager.Push(Events.EvtLevelReachedEndState.ToString(), new object[] { GameLevel.Synth });
        LevelSelectTests.AddCarousel(null, stayOnLast);
        LevelSelectTests.OpenCarousel();
        // After 4 s the queued secret and the Synth finish are reported and the queue is emptied,
        // but unboxing everything needs 4 s more, with either stayOnLast value.
        Run(4f);
        Assert.False(Reported.ContainsKey("ACHIEVEMENT_ID_UNBOXED_EVERYTHING"));
        Assert.Equal(100.0, Reported["ACHIEVEMENT_ID_ELEVATOR_SECRET"]);
        Assert.Equal(100.0, Reported["ACHIEVEMENT_ID_FINISHED_SYNTH"]);
        Assert.Empty(GnogAchievements.Instance.delayedCheevosToLvlSel);
        Run(4f);
        Assert.Equal(100.0, Reported["ACHIEVEMENT_ID_UNBOXED_EVERYTHING"]);
    }

    [Fact]
    public void TheSynthSecretNeedsEachInterpolatorPastItsThresholdOnce()
    {
        SignedIn();
        // Each interpolator only has to cross its threshold once: a goes back to 0 and still
        // counts, and 0.95 is enough for b.
        Interpolator a = Interp("a"), b = Interp("b");
        AchievementWatcherSynthSecret w = Watcher<AchievementWatcherSynthSecret>(
            "watchedInterpolators", new List<Interpolator> { a, b }, "destroyType", Destroyables.GameObject);
        a.Value = 1f;
        Frame();
        a.Value = 0f;
        Frame();
        Assert.Empty(Reported);
        b.Value = 0.95f;
        Frame();
        // Two frames after b crosses, the award is in and the watcher's object is gone, as
        // destroyType GameObject asks.
        Frame();
        Assert.True(Reported.ContainsKey("ACHIEVEMENT_ID_SYNTH_SECRET"));
        Assert.True(w == null);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheCabinSecretNeedsEveryRecipeAndNoFailedOne(bool fail)
    {
        SignedIn();
        Interpolator good1 = Interp("good1"), good2 = Interp("good2"), bad = Interp("bad");
        AchievementWatcherCabinSecret w = Watcher<AchievementWatcherCabinSecret>(
            "failedRecipeInterps", new List<Interpolator> { bad }, "succeedRecipeInterps", new List<Interpolator> { good1, good2 });
        good1.Value = 0.5f;
        Frame();
        // The failed recipe moves in the same frame as the last good one and still blocks the
        // award; 0.5 is enough for each good recipe, 0.2 for the bad one to count.
        if (fail) bad.Value = 0.2f;
        good2.Value = 0.5f;
        Frame();
        Frame();
        Assert.Equal(!fail, Reported.ContainsKey("ACHIEVEMENT_ID_CABIN_SECRET"));
        Assert.True(w == null);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheLogSecretNeedsTheGoodBranchesAndNoBadOne(bool fail)
    {
        SignedIn();
        Interpolator good = Interp("good"), bad = Interp("bad");
        AchievementWatcherLogSecret w = Watcher<AchievementWatcherLogSecret>(
            "badBranchInterp", bad, "goodBranchInterp", new List<Interpolator> { good });
        Frame();
        if (fail) bad.Value = 1f;
        good.Value = 1f;
        Frame();
        Frame();
        Assert.Equal(!fail, Reported.ContainsKey("ACHIEVEMENT_ID_LOG_SECRET"));
        // Either outcome is logged, and the watcher is removed in both.
        Assert.Contains((fail ? "Failed" : "Award") + " achievement ACHIEVEMENT_ID_LOG_SECRET", logs);
        Assert.True(w == null);
    }

    [Fact]
    public void TheSubSecretWaitsForTheDiverAndCanStayWithDestroyablesNone()
    {
        // No SignedIn call here: the two 0.5 s runs take the clock past the 0.6 s sign-in, so an
        // award held before it is reported by the end.
        Achievements();
        Interpolator diver = Interp("diver");
        AchievementWatcherSubSecret w = Watcher<AchievementWatcherSubSecret>("diverInterpolator", diver, "destroyType", Destroyables.None);
        // 0.98 does not earn it but 0.99 does; with Destroyables.None the watcher stays after
        // awarding.
        diver.Value = 0.98f;
        Run(0.5f);
        Assert.Empty(Reported);
        diver.Value = 0.99f;
        Run(0.5f);
        Assert.True(Reported.ContainsKey("ACHIEVEMENT_ID_SUBMARINE_SECRET"));
        Assert.True(w != null);
    }

    [Theory]
    [InlineData(7f, true)]
    [InlineData(9f, false)]
    public void TheCandySecretNeedsTheWinWithinEightSecondsOfTheFirstTap(float winAfter, bool awarded)
    {
        Achievements();
        Interpolator tap = Interp("tap"), win = Interp("win");
        AchievementWatcherCandySecret w = Watcher<AchievementWatcherCandySecret>(
            "chocoWinInterp", win, "chocolateTaps", new List<Interpolator> { Interp("other"), tap });
        // The tap comes at 1 s; a win 7 s later is inside the eight-second window, 9 s later is
        // not; only the second listed tap moves, so it alone starts the clock, and the watcher is
        // removed either way.
        Run(1f);
        tap.Value = 1f;
        Run(winAfter);
        win.Value = 1f;
        Run(0.5f);
        Assert.Equal(awarded, Reported.ContainsKey("ACHIEVEMENT_ID_CANDY_SECRET"));
        Assert.True(w == null);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheElevatorSecretIsQueuedAtTheEndUnlessSomethingWasSpotted(bool spotted)
    {
        GnogAchievements a = Achievements();
        Interpolator spot = Interp("spot");
        AchievementWatcherElevatorSecret w = Watcher<AchievementWatcherElevatorSecret>("spottedInterpolators", new List<Interpolator> { spot });
        Frame();
        if (spotted) spot.Value = 0.5f;
        // Spotting removes the watcher within 0.5 s, so the end state queues nothing; unspotted,
        // the Elevator end state queues the secret for the level select instead of reporting it.
        Run(0.5f);
        Assert.Equal(spotted, w == null);
        EventManager.Push(Events.EvtLevelReachedEndState.ToString(), new object[] { GameLevel.Elevator });
        Frame();
        Assert.Equal(spotted ? new string[0] : new[] { "ACHIEVEMENT_ID_ELEVATOR_SECRET" }, a.delayedCheevosToLvlSel);
        Assert.Empty(Reported);
        Assert.True(w == null);
    }

    [Fact]
    public void TheBedroomSecretNeedsTheFrogGrabbedFiveTimesInARow()
    {
        SignedIn();
        GameObject frog = new GameObject("Frog"), lamp = new GameObject("Lamp");
        AchievementWatcherBedroomSecret w = Watcher<AchievementWatcherBedroomSecret>("frogObj", frog);
        Frame();
        // Three frog grabs, a lamp grab that breaks the run, then four frog grabs: four in a row
        // is not enough.
        foreach (GameObject grabbed in new[] { frog, frog, frog, lamp, frog, frog, frog, frog })
        {
            Grab(grabbed);
            Release();
            Frame();
        }
        Assert.Empty(Reported);
        // The fifth consecutive frog grab awards at once, with no release needed.
        Grab(frog);
        Frame();
        Assert.True(Reported.ContainsKey("ACHIEVEMENT_ID_BEDROOM_SECRET"));
        Assert.True(w == null);
    }

    [Fact]
    public void TheLabSecretNeedsTheChalkboardMovedFarInOneGrab()
    {
        SignedIn();
        GameObject board = new GameObject("Chalkboard");
        Interpolator interp = board.AddComponent<Interpolator>();
        Watcher<AchievementWatcherLabSecret>("chalkboardObj", board, "chalkboardInterp", interp);
        Frame();
        Grab(board);
        // The interpolator swings between 0 and 1 each frame while held; 10 frames in the first
        // grab and 8 in a second are not enough, since releasing starts the count again, but 18
        // within one grab earn it.
        for (int i = 0; i < 10; i++)
        {
            interp.Value = i % 2;
            Frame();
        }
        Release();
        Grab(board);
        for (int i = 0; i < 8; i++)
        {
            interp.Value = i % 2;
            Frame();
        }
        Assert.Empty(Reported);
        for (int i = 0; i < 10; i++)
        {
            interp.Value = i % 2;
            Frame();
        }
        Assert.True(Reported.ContainsKey("ACHIEVEMENT_ID_LAB_SECRET"));
    }

    [Fact]
    public void TheShuttleSecretNeedsOneHoldOfTwentySeconds()
    {
        Achievements();
        GameObject spinner = new GameObject("Spinner");
        Watcher<AchievementWatcherShuttleSecret>("spinObjCollider", spinner);
        Frame();
        Grab(spinner);
        // Two holds of 15 s earn nothing because the release restarts the timer; the second hold
        // earns it once it reaches 21 s, past twenty.
        Run(15f);
        Release();
        Grab(spinner);
        Run(15f);
        Assert.Empty(Reported);
        Run(6f);
        Assert.True(Reported.ContainsKey("ACHIEVEMENT_ID_SHUTTLE_SECRET"));
    }

    [Fact]
    public void TheTestScriptsReportOnBAndSpawnMeta()
    {
        new GameObject("Bedroom test").AddComponent<AchievementBedroomSecret>();
        new GameObject("Flips").AddComponent<AchievementSoManyFlips>();
        // B is pressed twice, each press followed by a frame with the key up, yet the report and
        // its log appear once.
        for (int i = 0; i < 2; i++)
        {
            EngineInput.SetKey(KeyCode.B, true);
            Frame();
            EngineInput.SetKey(KeyCode.B, false);
            Frame();
        }
        Assert.Equal(100.0, Reported["BEDROOM_SECRET"]);
        Assert.Single(logs, "Reported 'BEDROOM_SECRET' achievement, result was True.");

        GameObject testing = new GameObject("Testing");
        testing.SetActive(false);
        // The Testing object is inactive while its meta prefab is set; activating it spawns a Meta
        // into the scene without a frame being run.
        MetaPrefab.Set(testing.AddComponent<AchievementTesting>(), "metaPfb", MetaPrefab.Build());
        testing.SetActive(true);
        Assert.NotNull(Object.FindObjectOfType<Meta>());
    }
}
