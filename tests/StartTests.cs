/*
 * The start, the platform meta's cursor, Meta's self-heal, the scene swap and the event hub.
 */
using System.Collections.Generic;
using System.Linq;
using Gnog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// These tests boot the game and check Meta's start-up, cursor handling on focus changes, the scene
/// swap through Utility and event delivery through EventManager.
/// </summary>
public class StartTests : GameTest
{
    /// <summary>
    /// Records the name of its GameObject whenever MsgPause reaches it. The list is static so the
    /// order across objects shows, and the test that uses it clears it first.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public static readonly List<string> heard = new List<string>();
        void MsgPause() { heard.Add(name); }
    }

    [Fact]
    public void BootCreatesMetaOnceSkipsTheStagingAreaAndStartsWithoutVr()
    {
        List<string> loaded = new List<string>();
        // The handler is subscribed before booting so every scene load is recorded in order.
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        GameObject prefab = MetaPrefab.Boot();
        Run(0.5f);

        Assert.Equal(new[] { MetaPrefab.BootScene, "VrStagingArea", "companyLogos" }, loaded.Take(3));
        // The VR staging area is loaded, but no VrStagingArea is left afterwards.
        Assert.Null(Object.FindObjectOfType<VrStagingArea>());
        // Exactly one Meta exists, and only the standalone platform child is kept under it.
        Meta meta = Assert.Single(Object.FindObjectsOfType<Meta>());
        Assert.Null(meta.transform.Find("Platform iOS"));
        Assert.Null(meta.transform.Find("Platform PS4"));
        Assert.NotNull(meta.transform.Find("Platform Standalone"));

        // Without "launchvr" the desktop VR manager removes itself.
        Assert.Contains("[GNOG] Supported standalone VR devices: Oculus, OpenVR.", logs);
        Assert.Contains("[GNOG] No VR required, proceeding to standard mode.", logs);
        Assert.Null(Object.FindObjectOfType<VrManagerStandalone>());
        Assert.False(UnityEngine.XR.XRSettings.enabled);

        // A second Meta destroys itself.
        Object.Instantiate(prefab);
        // The copy removes itself after a frame, and Assert.Same shows the survivor is the first
        // Meta.
        Frame();
        Assert.Same(meta, Assert.Single(Object.FindObjectsOfType<Meta>()));
    }

    [Fact]
    public void TheStandalonePlayerLocksTheCursorAgainWhenTheWindowRegainsFocus()
    {
        MetaPrefab.Boot();
        Run(0.1f);
        Assert.True(Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
        // Each focus change takes effect one frame later. Losing focus frees and shows the cursor,
        // and regaining it locks and hides it again.
        EngineInput.SetFocus(false);
        Frame();
        Assert.True(Cursor.lockState == CursorLockMode.None && Cursor.visible);
        EngineInput.SetFocus(true);
        Frame();
        Assert.True(Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
    }

    [Fact]
    public void ASceneWithoutMetaSpawnsItFromResources()
    {
        MetaPrefab.Build();
        GameObject world = new GameObject("World");
        GameObject content = MetaPrefab.Child(world, "Content");
        // Adding WorldEater with no Meta present brings Meta in and leaves the level's Content
        // child inactive.
        world.AddComponent<WorldEater>().thisLevel = GameLevel.Synth;

        Assert.NotNull(Object.FindObjectOfType<Meta>());
        Assert.False(content.activeSelf);
    }

    static void AddLevel(string scene, GameLevel level)
    {
        // The registered factory builds a root with LevelMaster and a content child left inactive.
        // The swap test then expects that content to be switched on.
        EngineLoop.RegisterScene(scene, () =>
        {
            GameObject root = new GameObject(scene + " root");
            MetaPrefab.Child(root, scene + " content").SetActive(false);
            root.AddComponent<LevelMaster>().thisLevel = level;
        });
    }

    static void SwapTo(string scene)
    {
        // The scene is loaded without activating it, and frames run until the load is done. It is
        // then activated, and one more frame lets it start up.
        AsyncOperation op = Utility.LoadSceneAsync(scene);
        while (!op.isDone) Frame();
        Utility.ActivateNextScene(scene);
        Frame();
    }

    [Fact]
    public void SceneSwapActivatesTheLevelAndTracksCurrentAndPrevious()
    {
        EngineLoop.SetBuildList(MetaPrefab.BuildList);
        Object.Instantiate(MetaPrefab.Build());
        AddLevel("synth", GameLevel.Synth);
        AddLevel("elevator", GameLevel.Elevator);

        SwapTo("synth");
        Assert.Equal("synth", SceneManager.GetActiveScene().name);
        // GameObject.Find only finds active objects, so this proves the level's content was
        // switched on.
        Assert.NotNull(GameObject.Find("synth content"));
        Assert.Equal(GameLevel.Synth, GameLevelObserver.Instance.CurrentLevel);

        SwapTo("elevator");
        Assert.Equal(GameLevel.Elevator, GameLevelObserver.Instance.CurrentLevel);
        Assert.Equal(GameLevel.Synth, GameLevelObserver.Instance.PreviousLevel);
    }

    [Fact]
    public void EventsReachRegisteredObjectsInOrderUntilTheyDeregister()
    {
        Listener.heard.Clear();
        GameObject a = new GameObject("A"), b = new GameObject("B");
        foreach (GameObject go in new[] { a, b })
        {
            go.AddComponent<Listener>();
            Utility.AddSendMessageComponent(go, Events.EvtPause);
        }
        // A is registered twice, yet the first push reaches it only once. The order heard is the
        // order of registration.
        Utility.AddSendMessageComponent(a, Events.EvtPause);

        EventManager.Push(Events.EvtPause.ToString());
        Assert.Equal(new[] { "A", "B" }, Listener.heard);

        Utility.RemoveSendMessageComponent(a, Events.EvtPause);
        // After deregistering and a frame, only B hears the next push.
        Frame();
        EventManager.Push(Events.EvtPause.ToString());
        Assert.Equal(new[] { "A", "B", "B" }, Listener.heard);
    }
}
