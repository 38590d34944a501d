// The start: does the engine's part for the game's scripts on the stand-ins in stubs/. It builds the scenes in code, as
// the scene and prefab files would hold them, runs frames and plays from standard input, one command a line (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Taltalor.Kubikos;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
SceneManager.LoadScene(args.Length > 0 ? args[0] : "Game");
Engine.Frame();
Console.WriteLine(Scenes.Status());
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length == 0)
        continue;
    Console.WriteLine(Scenes.Command(line) ?? Scenes.Status());
}

/// <summary>What the host and the tests reach in the loaded scene.</summary>
public class SceneRefs
{
    public Button StartButton, RestartButton;
    public Text LevelText, TapText;
    public CanvasGroup Menu;
    public RectTransform Panel;
    public Renderer Background, MotionVectors;
    public Camera Camera;
    public AudioSource Audio;
    public LoadSceneByName Loader;
    public Rigidbody Wheel;
}

public static class Scenes
{
    public static SceneRefs Current;

    // Three small levels seen from above, up the page is +z: S start, P exit portal, # ground.
    static readonly string[][] Maps =
    {
        new[] { "#.P", "#.#", "S##" },
        new[] { "##P", "#..", "S.." },
        new[] { "P#.", ".#.", ".##", "..S" },
    };

    static readonly Dictionary<string, KeyCode> Arrows = new Dictionary<string, KeyCode>
    {
        ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
    };

    public static void Register()
    {
        SceneManager.Register("Game", BuildGame);
        SceneManager.Register("Wheel", BuildWheel);
    }

    /// <summary>Carries out one typed command; returns what is wrong with it, or null.</summary>
    public static string Command(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) && v >= 0 ? v : -1).ToArray();
        var button = w.Length == 1 && w[0] == "start" ? Current.StartButton : w.Length == 1 && w[0] == "restart" ? Current.RestartButton : null;
        if (button)
        {
            if (!button.gameObject.activeInHierarchy)
                return "the " + w[0] + " button is hidden now";
            button.onClick.Invoke();
        }
        else if (w.Length == 1 && Arrows.TryGetValue(w[0], out var arrow))
            Press(arrow);
        else if (w.Length == 3 && w[0] == "hold" && (w[1] == "up" || w[1] == "down") && n[1] >= 0)
        {
            Input.SetKey(Arrows[w[1]], true);
            Engine.Run(n[1]);
            Input.SetKey(Arrows[w[1]], false);
        }
        else if (w.Length == 5 && w[0] == "swipe" && n.All(v => v >= 0))
        {
            foreach (var (phase, i) in new[] { (TouchPhase.Began, 0), (TouchPhase.Moved, 2), (TouchPhase.Ended, 2) })
            {
                Input.touches = new[] { new Touch { phase = phase, position = new Vector2(n[i], n[i + 1]) } };
                Engine.Frame();
            }
            Input.touches = new Touch[0];
        }
        else if (w.Length == 2 && w[0] == "key" && (w[1] == "R" || w[1] == "E"))
            Press(w[1] == "R" ? KeyCode.R : KeyCode.E);
        else if (w.Length == 2 && w[0] == "load")
        {
            Current.Loader.SceneName = w[1];
            Current.Loader.LoadLevel();
        }
        else if (w.Length == 2 && w[0] == "wait" && n[0] >= 0)
            Engine.Run(n[0]);
        else
            return "unknown or malformed command: " + line.Trim();
        return null;
    }

    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    public static string Status()
    {
        if (Current.Wheel)
            return "wheel: _MotionAmount " + Current.MotionVectors.material.GetFloat("_MotionAmount").ToString("0.###", CultureInfo.InvariantCulture);
        var cube = PlayerController.Instance;
        return GameController.Instance.CurrentGameState + " | " + Current.LevelText.text + " | " + (cube ? "cube at " + cube.transform.position : "no cube");
    }

    /// <summary>A serialized field by name, as the scene file sets it.</summary>
    public static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    static void Set(object target, params object[] nameValues)
    {
        for (int i = 0; i < nameValues.Length; i += 2)
            Field(target, (string)nameValues[i]).SetValue(target, nameValues[i + 1]);
    }

    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var g = new GameObject(name, components.Where(typeof(Transform).IsAssignableFrom).ToArray());
        if (parent)
            g.transform.parent = parent.transform;
        foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            g.AddComponent(type);
        return g;
    }

    static void BuildGame()
    {
        // Prefabs are kept under an inactive holder.
        var prefabs = Obj("Prefabs", null);
        prefabs.SetActive(false);
        var block = Obj("Block", prefabs, typeof(MeshRenderer));
        GameObject Effect(string name)
        {
            var effect = Obj(name, prefabs, typeof(StartPortal));
            effect.GetComponent<StartPortal>().Box = Obj("Box", effect, typeof(MeshRenderer));
            return effect;
        }
        var portalEffect = Effect("PortalEffect");
        var cube = Obj("Cube", prefabs, typeof(PlayerController), typeof(ReturnTime), typeof(BoxCollider), typeof(Rigidbody));
        Set(cube.GetComponent<PlayerController>(), "Player", Obj("Model", cube, typeof(Animator), typeof(MeshRenderer)),
            "ParticleLose", Effect("LoseEffect"), "RunEffect", Obj("Trail", prefabs, typeof(MeshRenderer)));
        var cubeCollider = cube.GetComponent<BoxCollider>();
        cubeCollider.isTrigger = true;
        cubeCollider.enabled = false;
        cubeCollider.size = Vector3.one * 0.9f;
        cube.GetComponent<Rigidbody>().useGravity = false;
        var levels = Maps.Select((map, i) => Level("Level " + (i + 1), map, prefabs, block, cube, portalEffect)).ToList();

        var scene = Obj("Scene", null);
        scene.SetActive(false);
        Obj("GameController", scene, typeof(GameController));
        Obj("InputController", scene, typeof(InputController));
        var music = Obj("Music", scene, typeof(AudioSource), typeof(MusicScript));
        AudioClip[] Clips(string name) => new[] { new AudioClip { name = name + " 1" }, new AudioClip { name = name + " 2" } };
        Set(music.GetComponent<MusicScript>(), "GameOver", Clips("game over"), "WinGame", Clips("win"));
        var background = Obj("Background", scene, typeof(MeshRenderer), typeof(SpawnBackGround));
        background.GetComponent<SpawnBackGround>().tests = background.GetComponent<Renderer>();
        Set(Obj("LevelController", scene, typeof(LevelController)).GetComponent<LevelController>(), "m_LevelPrefabsList", levels);
        var canvas = Obj("Canvas", scene, typeof(RectTransform), typeof(GameMenuScript));
        var panel = Obj("Panel", canvas, typeof(RectTransform), typeof(SetCanvasBounds));
        panel.GetComponent<SetCanvasBounds>().panel = (RectTransform)panel.transform;
        var menu = Obj("StartContainer", panel, typeof(RectTransform), typeof(CanvasGroup));
        var r = Current = new SceneRefs
        {
            StartButton = Obj("StartButton", menu, typeof(RectTransform), typeof(Button)).GetComponent<Button>(),
            TapText = Obj("TapToPlay", menu, typeof(RectTransform), typeof(Text)).GetComponent<Text>(),
            RestartButton = Obj("RestartButton", panel, typeof(RectTransform), typeof(Button)).GetComponent<Button>(),
            LevelText = Obj("LevelText", panel, typeof(RectTransform), typeof(Text)).GetComponent<Text>(),
            Menu = menu.GetComponent<CanvasGroup>(),
            Panel = (RectTransform)panel.transform,
            Background = background.GetComponent<Renderer>(),
            Audio = music.GetComponent<AudioSource>(),
            Camera = Obj("Camera", scene, typeof(Camera), typeof(EnableCameraDepthInForward)).GetComponent<Camera>(),
            Loader = Obj("SceneLoader", scene, typeof(LoadSceneByName)).GetComponent<LoadSceneByName>(),
        };
        Obj("Lighting", scene, typeof(Test));
        r.RestartButton.gameObject.SetActive(false);
        var gameMenu = canvas.GetComponent<GameMenuScript>();
        Set(gameMenu, "m_StartButtonText", r.StartButton, "m_TapToPlayText", r.TapText, "m_StartContainer", menu.transform,
            "RefreshLevelButton", r.RestartButton, "m_TextLevel", r.LevelText);
        r.RestartButton.onClick.AddListener(gameMenu.RestartButton);
        scene.SetActive(true);
    }

    static GameObject Level(string name, string[] map, GameObject prefabs, GameObject block, GameObject cube, GameObject portalEffect)
    {
        var level = Obj(name, prefabs, typeof(LevelScript), typeof(IslandGenerationScript));
        var ground = new List<Transform>();
        Transform start = null;
        for (int row = 0; row < map.Length; row++)
            for (int col = 0; col < map[row].Length; col++)
            {
                if (map[row][col] == '.')
                    continue;
                // The level stands turned half round, so the map's right and up are -x and -z inside it.
                var at = new Vector3((map[row].Length - 1) / 2f - col, 0, row - (map.Length - 1) / 2f);
                var tile = Obj("Ground", level, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(CubeScript));
                tile.transform.localPosition = at;
                var trigger = tile.GetComponent<BoxCollider>();
                trigger.isTrigger = true;
                trigger.center = Vector3.up;
                tile.GetComponent<Rigidbody>().useGravity = false;
                ground.Add(tile.transform);
                if (map[row][col] == 'S')
                    (start = Obj("StartPoint", level).transform).localPosition = at + Vector3.up;
                if (map[row][col] == 'P')
                {
                    Set(tile.GetComponent<CubeScript>(), "m_IsPortalGround", true);
                    var portal = Obj("ExitPortal", level, typeof(BoxCollider), typeof(PortalScript));
                    portal.transform.localPosition = at + Vector3.up;
                    portal.GetComponent<BoxCollider>().isTrigger = true;
                    Set(portal.GetComponent<PortalScript>(), "ParticlePortal", portalEffect);
                }
            }
        Set(level.GetComponent<LevelScript>(), "Player", cube, "ParticlePortal", portalEffect, "StartPosPlayer", start);
        Set(level.GetComponent<IslandGenerationScript>(), "m_BlockPrefab", block, "m_GroundBlocks", ground);
        return level;
    }

    static void BuildWheel()
    {
        var scene = Obj("Scene", null);
        scene.SetActive(false);
        var wheel = Obj("Wheel", scene, typeof(Rigidbody), typeof(ExampleWheelController));
        wheel.GetComponent<Rigidbody>().useGravity = false;
        var controller = wheel.GetComponent<ExampleWheelController>();
        controller.acceleration = 20;
        controller.motionVectorRenderer = Obj("MotionVectors", wheel, typeof(MeshRenderer)).GetComponent<Renderer>();
        Current = new SceneRefs
        {
            Wheel = wheel.GetComponent<Rigidbody>(),
            MotionVectors = controller.motionVectorRenderer,
            Loader = Obj("SceneLoader", scene, typeof(LoadSceneByName)).GetComponent<LoadSceneByName>(),
        };
        scene.SetActive(true);
    }
}
