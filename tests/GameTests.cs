using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes on the stand-in engine with typed commands, as a user of the start would.
/// Level 1, seen from above: S at (-1,-1) with ground to (1,-1), up to the exit portal at (1,1); a dead end at (-1,1).
/// </summary>
public class GameTests
{
    /// <summary>
    /// Spawn point on level 1 at the S square (-1,-1) of the map above, whose second coordinate is
    /// world z, so the vector is (x -1, y 1, z -1).
    /// </summary>
    static readonly Vector3 Start1 = new Vector3(-1, 1, -1);

    /// <summary>
    /// savedLevel 0 writes no key, so the game reads the default; a positive value is stored under
    /// CurrentLevel before the scene is built, so the first frame already sees it.
    /// </summary>
    static SceneRefs Load(string scene = "Game", int savedLevel = 0)
    {
        Engine.Reset();
        // The prefs path must be set before DeleteAll, otherwise the wipe and later saves would
        // reach the file in the user's data folder.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        PlayerPrefs.DeleteAll();
        if (savedLevel > 0)
            PlayerPrefs.SetInt("CurrentLevel", savedLevel);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // One frame runs before returning, so each test starts from the scene after its first
        // update.
        Engine.Frame();
        return Scenes.Current;
    }

    static void Do(params string[] commands)
    {
        // Each command must come back null from Scenes.Command; any other result fails the test at
        // that command.
        foreach (var c in commands)
            Assert.Null(Scenes.Command(c));
    }

    static object Get(object target, string field) => Scenes.Field(target, field).GetValue(target);
    static GameObject Level(string slot) => (GameObject)Get(LevelController.Instance, slot);
    static List<Transform> Ground(GameObject level) => (List<Transform>)Get(level.GetComponent<IslandGenerationScript>(), "m_GroundBlocks");
    /// <summary>
    /// Matches on x and z within 0.1 world units; Single throws when no tile or two tiles match, so
    /// a wrong coordinate fails loudly.
    /// </summary>
    static BoxCollider Tile(float x, float z) => Ground(Level("StartLevel")).Select(t => t.GetComponent<BoxCollider>())
        .Single(c => Mathf.Abs(c.transform.position.x - x) < 0.1f && Mathf.Abs(c.transform.position.z - z) < 0.1f);
    static GameController.GameState State => GameController.Instance.CurrentGameState;
    static Vector3 Cube => PlayerController.Instance.transform.position;
    /// <summary>
    /// Compares by distance below 0.01, because positions come out of float rotation and
    /// interpolation.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");

    /// <summary>
    /// A saved level of 2 shows as LEVEL 3, one more than the stored number; the menu fade ends
    /// between 0.2 and 0.3 s after start, and the tap text's alpha is about a quarter at 1.0 s and
    /// near full at 2.0 s.
    /// </summary>
    [Fact]
    public void J1_MenuShowsSavedLevelAndStartButtonFadesItIntoPlay()
    {
        var r = Load(savedLevel: 2);
        Assert.Equal("LEVEL 3", r.LevelText.text);
        Do("start", "wait 0.2");
        Assert.Equal(GameController.GameState.GameEnd, State);
        Assert.True(r.Menu.gameObject.activeSelf);
        Do("wait 0.1");
        Assert.False(r.Menu.gameObject.activeSelf);
        Assert.True(r.RestartButton.gameObject.activeSelf);
        Assert.Equal(GameController.GameState.Play, State);
        Do("wait 0.7");
        Assert.InRange(r.TapText.color.a, 0.2f, 0.3f);
        Do("wait 1");
        Assert.InRange(r.TapText.color.a, 0.95f, 1f);
        // The test expects a pref changed during play to reach the label within 0.02 s: 6 shows as
        // LEVEL 7.
        PlayerPrefs.SetInt(Constants.PlayerPref_CurrentLevel, 6);
        Do("wait 0.02");
        Assert.Equal("LEVEL 7", r.LevelText.text);
    }

    [Fact]
    public void J2_ThreeLevelsThenACubeDropsInThroughThePortalEffect()
    {
        Load();
        Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, new[] { "StartLevel", "NextLevel", "NextNextLevel" }.Select(s => Level(s).name));
        Near(Vector3.zero, Level("StartLevel").transform.position);
        // The slots step back diagonally: the start level at the origin, the next at (-12,0,14),
        // then a further (-14,0,16) to (-26,0,30).
        Near(new Vector3(-12, 0, 14), Level("NextLevel").transform.position);
        Near(new Vector3(-26, 0, 30), Level("NextNextLevel").transform.position);
        Do("wait 0.4");
        Assert.NotNull(GameObject.Find("PortalEffect"));
        // While the portal effect plays at 0.4 s the cube's collider is off, so the dropping cube
        // touches nothing; by 1.4 s it is at Start1 in Play with the collider on again.
        Assert.False(PlayerController.Instance.GetComponent<BoxCollider>().enabled);
        Do("wait 1");
        Assert.Equal(GameController.GameState.Play, State);
        Near(Start1, Cube);
        Assert.True(PlayerController.Instance.GetComponent<BoxCollider>().enabled);
    }

    /// <summary>
    /// Three prefabs are used in turn: the start level is prefab (saved mod 3) + 1, e.g. 4 mod 3 =
    /// 1 gives Level 2, and the next two slots follow cyclically.
    /// </summary>
    [Theory]
    [InlineData(2, "Level 3", "Level 1", "Level 2")]
    [InlineData(3, "Level 1", "Level 2", "Level 3")]
    [InlineData(4, "Level 2", "Level 3", "Level 1")]
    public void LevelWrapPicksThePrefabsFromTheSavedLevel(int saved, string start, string next, string nextNext)
    {
        Load(savedLevel: saved);
        Assert.Equal(new[] { start, next, nextNext }, new[] { "StartLevel", "NextLevel", "NextNextLevel" }.Select(s => Level(s).name));
    }

    [Fact]
    public void J3_ArrowSlidesTheCubeOneMoveAtATimeOnlyInPlayAndTilesFallBehind()
    {
        Load();
        // The move at 0.5 s comes before Play, so the cube is still at Start1 a second later.
        Do("wait 0.5", "right", "wait 1");
        Near(Start1, Cube);
        // Up is sent while the right slide is still running and is dropped; the slide alone
        // carries the cube two units, from x -1 to x 1 at the end of the ground row.
        Do("right", "up");
        Assert.NotNull(GameObject.Find("Trail"));
        Do("wait 0.5");
        Near(new Vector3(1, 1, -1), Cube);
        Assert.False(Tile(-1, -1).enabled);
        Assert.True(Tile(-1, -1).transform.position.y < -0.1f);
        Assert.True(Tile(1, -1).enabled);
        var model = ((GameObject)Get(PlayerController.Instance, "Player")).transform;
        // After the move the model's right axis points along world back and its up axis along
        // world down.
        Near(Vector3.back, model.rotation * Vector3.right);
        Near(Vector3.up * -1, model.rotation * Vector3.up);
        Assert.Null(GameObject.Find("Trail"));
    }

    [Fact]
    public void SwipeAngleGivesTheDirectionAndTheGapsRaiseNothing()
    {
        Load();
        Do("wait 1.5");
        var moves = new List<Vector3>();
        InputController.Instance.Action_Move += (direction, rotation) => moves.Add(direction);
        // As (dx, dy) the swipes are (2,1), (200,-200), (200,0), (-200,200), (0,-200),
        // (-200,-200), (200,200); the four diagonals give right, left, back and forward in turn,
        // while the first swipe and the two along an axis add nothing.
        Do("swipe 300 300 302 301", "swipe 100 300 300 100", "swipe 100 100 300 100", "swipe 300 100 100 300",
            "swipe 100 300 100 100", "swipe 300 300 100 100", "swipe 100 100 300 300");
        Assert.Equal(new[] { Vector3.right, Vector3.left, Vector3.back, Vector3.forward }, moves);
    }

    [Fact]
    public void J4_AStrandedCubeIsLostAndTheLevelComesBack()
    {
        var r = Load();
        Do("wait 1.5");
        var level = Level("StartLevel");
        var cube = PlayerController.Instance.transform;
        // Up from S loses the cube within 0.3 s; 0.7 s later it has shrunk to 0.3 and dropped
        // below y 0.
        Do("up", "wait 0.3");
        Assert.Equal(GameController.GameState.GameEnd, State);
        Assert.StartsWith("game over", r.Audio.clip.name);
        Assert.NotNull(GameObject.Find("LoseEffect"));
        Do("wait 0.7");
        Near(Vector3.one * 0.3f, cube.localScale);
        Assert.True(cube.position.y < 0);
        Do("wait 0.5");
        // A destroyed object converts to false, which is how the test sees that the old level is
        // gone while still holding its reference; a fresh Level 1 with every tile enabled takes
        // the slot, and the cube respawns 1.3 s later.
        Assert.False(level);
        Assert.Equal("Level 1", Level("StartLevel").name);
        Assert.All(Ground(Level("StartLevel")), t => Assert.True(t.GetComponent<BoxCollider>().enabled));
        Do("wait 1.3");
        Assert.Equal(GameController.GameState.Play, State);
        Near(Start1, Cube);
    }

    [Fact]
    public void J5_RestartButtonLosesTheCubeAndIsIgnoredWhileOneSpawns()
    {
        Load();
        Do("start", "wait 1.5");
        var last = Level("NextNextLevel");
        // Restart in Play loses the cube, and by 1.6 s even the kept NextNextLevel is destroyed;
        // the second restart, sent while the cube spawns, changes nothing, and 1.2 s later play
        // resumes at Start1.
        Do("restart", "wait 1.6");
        Assert.False(last);
        Assert.Equal(GameController.GameState.GameEnd, State);
        Do("restart", "wait 1.2");
        Assert.Equal(GameController.GameState.Play, State);
        Near(Start1, Cube);
    }

    [Fact]
    public void J6_ExitPortalCompletesTheLevelAndTheNextSlidesIn()
    {
        var r = Load();
        Do("wait 1.5");
        var old = Level("StartLevel");
        var next = Level("NextLevel");
        // Right then up reaches the exit portal at (1,1); the tile under the cube stays enabled
        // and the one it slid over, (1,0), has fallen.
        Do("right", "wait 0.3", "up", "wait 0.3");
        Assert.Equal(GameController.GameState.GameEnd, State);
        Assert.StartsWith("win", r.Audio.clip.name);
        Assert.True(Tile(1, 1).enabled);
        Assert.False(Tile(1, 0).enabled);
        for (int i = 0; i < 85; i++)
            Engine.Frame();
        // After 85 more frames the scroll is about 2.35 ahead of Time.time / 10, which J9 shows to
        // be the plain rate.
        Assert.InRange(r.Background.material.GetTextureOffset("_MainTex").x - Time.time / 10, 2.34f, 2.36f);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.False(old);
        // The next level moves into the start slot at the origin, the slots shift on, with Level 1
        // wrapping in last at (-26,0,30), and the stored level 1 shows as LEVEL 2.
        Assert.Same(next, Level("StartLevel"));
        Near(Vector3.zero, next.transform.position);
        Assert.Equal(new[] { "Level 3", "Level 1" }, new[] { "NextLevel", "NextNextLevel" }.Select(s => Level(s).name));
        Near(new Vector3(-26, 0, 30), Level("NextNextLevel").transform.position);
        Do("wait 1");
        Assert.Equal(GameController.GameState.Play, State);
        Assert.Equal("LEVEL 2", r.LevelText.text);
        Near(Start1, Cube);
    }

    [Fact]
    public void J7_KeyRSkipsALevelAndKeyEWipesProgress()
    {
        var r = Load();
        // Key R acts as a completed level: the stored level becomes 1 and Level 2 sits at the
        // origin 1.1 s later; key E resets the label to LEVEL 1 within 0.02 s.
        Do("wait 1.5", "key R", "wait 1.1");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal("Level 2", Level("StartLevel").name);
        Near(Vector3.zero, Level("StartLevel").transform.position);
        Do("key E", "wait 0.02");
        Assert.Equal("LEVEL 1", r.LevelText.text);
    }

    [Fact]
    public void J8_FloatingIslandHasColumnsALevitatingBlockAndFallingBlocks()
    {
        Load();
        foreach (var tile in Ground(Level("NextNextLevel")))
        {
            // away is twice the larger of |x| and |z|, truncated; a tile at x 1, z 0.5 gives 2, so
            // it may hold 4 to 6 column blocks.
            int away = (int)Mathf.Max(Mathf.Abs(tile.localPosition.x) * 2, Mathf.Abs(tile.localPosition.z) * 2);
            Assert.InRange(tile.childCount, 6 - away, 8 - away);
        }
        Do("wait 0.1");
        var floating = ((IslandLevitationScript)UnityEngine.Object.FindObjectOfType(typeof(IslandLevitationScript))).transform;
        float low = floating.localPosition.y, high = low;
        for (int i = 0; i < 240; i++)
        {
            Engine.Frame();
            low = Math.Min(low, floating.localPosition.y);
            high = Math.Max(high, floating.localPosition.y);
        }
        // Over 240 frames the levitating block's height must vary by 0.1 to 1.05.
        Assert.InRange(high - low, 0.1f, 1.05f);
        // No falling block exists at 0.1 s; one appears by 0.5 s, partly scaled, drops more than
        // 0.5 within the next 0.5 s and is destroyed 4.5 s after that.
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(IslandBlockScript)));
        Do("wait 0.4");
        var falling = (IslandBlockScript)UnityEngine.Object.FindObjectOfType(typeof(IslandBlockScript));
        float y = falling.transform.position.y;
        Assert.InRange(falling.transform.localScale.x, 0.1f, 0.75f);
        Do("wait 0.5");
        Assert.True(falling.transform.position.y < y - 0.5f);
        Do("wait 4.5");
        Assert.False(falling);
    }

    [Fact]
    public void J9_BackgroundScrollsWithTime()
    {
        var r = Load();
        Do("wait 1");
        // The offset equals Time.time / 10 to four decimals, a scroll of 0.1 per second.
        Assert.Equal(Time.time / 10, r.Background.material.GetTextureOffset("_MainTex").x, 4);
    }

    [Fact]
    public void J10_SafeAreaAnchorsCoverTheScreen()
    {
        var r = Load();
        Assert.Equal((0f, 0f, 1f, 1f), (r.Panel.anchorMin.x, r.Panel.anchorMin.y, r.Panel.anchorMax.x, r.Panel.anchorMax.y));
    }

    [Fact]
    public void J11_CameraDepthIsSetOnlyWhenNoModeIs()
    {
        var r = Load();
        Assert.Equal(DepthTextureMode.Depth, r.Camera.depthTextureMode);
        var other = new GameObject("Other", typeof(Camera)).GetComponent<Camera>();
        other.depthTextureMode = DepthTextureMode.MotionVectors;
        // A camera that already has a depth mode keeps it once the component is added, while the
        // scene camera, which had none, ends up with Depth.
        other.gameObject.AddComponent<EnableCameraDepthInForward>();
        Engine.Frame();
        Assert.Equal(DepthTextureMode.MotionVectors, other.depthTextureMode);
    }

    [Fact]
    public void J12_HeldArrowsSpinTheWheelAndSetItsMotionAmount()
    {
        var r = Load("Wheel");
        Do("hold up 1");
        // The motion amount is 0.2 after one second of up, reaches 0.25 after ten seconds, when
        // angularVelocity.x is -100, and has the opposite sign after holding down.
        Assert.Equal(0.2f, r.MotionVectors.material.GetFloat("_MotionAmount"), 3);
        Do("hold up 10");
        Assert.Equal(-100f, r.Wheel.angularVelocity.x, 2);
        Assert.Equal(0.25f, r.MotionVectors.material.GetFloat("_MotionAmount"), 3);
        Do("hold down 20");
        Assert.Equal(-0.25f, r.MotionVectors.material.GetFloat("_MotionAmount"), 3);
    }

    [Fact]
    public void J13_LoadSceneByNameSwapsTheScene()
    {
        Load();
        // Loading Wheel destroys the game scene, so the GameController instance converts to false.
        Do("load Wheel");
        Assert.True(Scenes.Current.Wheel);
        Assert.False(GameController.Instance);
    }

    [Fact]
    public void J14_EnvironmentLightingIsUpdatedOnceAtStart()
    {
        Load();
        Do("wait 1");
        // After a second of play DynamicGI has exactly one environment update request.
        Assert.Equal(1, DynamicGI.requests);
    }

    [Fact]
    public void J15_MaterialFactoryCachesOneMaterialPerShaderAndDisposesThem()
    {
        Engine.Reset();
        Shader.Declare("Hidden/Post FX/Uber Shader");
        var factory = new MaterialFactory();
        var material = factory.Get("Hidden/Post FX/Uber Shader");
        Assert.Same(material, factory.Get("Hidden/Post FX/Uber Shader"));
        // The material's name is built from the shader path, "Hidden/Post FX/Uber Shader" giving
        // "PostFX - Uber Shader", and it carries DontSave.
        Assert.Equal(("PostFX - Uber Shader", HideFlags.DontSave), (material.name, material.hideFlags));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        factory.Dispose();
        // The destroyed material converts to false only after a frame, and the factory then builds
        // a new one for the same shader.
        Engine.Frame();
        Assert.False(material);
        Assert.NotSame(material, factory.Get("Hidden/Post FX/Uber Shader"));
    }

    [Fact]
    public void SingletonRemovesALaterDuplicateComponent()
    {
        Load();
        var first = GameController.Instance;
        // A second GameController component is removed after a frame, while its GameObject
        // survives and the first instance stays current.
        var extra = new GameObject("Extra", typeof(GameController));
        Engine.Frame();
        Assert.Same(first, GameController.Instance);
        Assert.False(extra.GetComponent<GameController>());
        Assert.True(extra);
    }
}
