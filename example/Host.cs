// Does the host's part that Unity would do: the scenes in build order, each a builder of the objects,
// components and inspector values its scene file would hold, and the player's input turned into
// frames of the engine stand-in (stubs/UnityEngine).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Runs once per process, so later calls such as each test's load find the list filled and
    /// return. Build indexes therefore stay fixed: Main is 0, Level1 to Level10 are 1 to 10, and
    /// Win is 11.
    /// </summary>
    public static void RegisterScenes()
    {
        if (SceneManager.scenes.Count > 0)
        {
            return;
        }
        SceneManager.scenes.Add(("Main", BuildMain));
        // All ten levels share one builder, so each level scene starts from the same layout.
        for (int n = 1; n <= 10; n++)
        {
            SceneManager.scenes.Add(("Level" + n, BuildLevel));
        }
        SceneManager.scenes.Add(("Win", () => new GameObject("Win Screen", typeof(WinScreen))));
    }

    /// <summary>
    /// Makes an object holding T first and then the other types, and returns its T. Because
    /// AddComponent sends Awake at once, T wakes before the components listed after it.
    /// </summary>
    static T Add<T>(string name, params Type[] more) where T : Component =>
        new GameObject(name, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();

    static void BuildMain()
    {
        MenuFunctions menu = Add<MenuFunctions>("Menu");
        menu.TitleScreen = new GameObject("Title Screen");
        menu.LevelSelect = new GameObject("Level Select");
        Add<AudioSource>("Music", typeof(MusicManager)).Play();
    }

    static void BuildLevel()
    {
        // The rocket sits 5 units right of the body, beyond their joined radii of 1.3. The
        // asteroid sits 12 units above the body and 13 from the rocket, beyond 1.5 and 0.8. So no
        // pair overlaps on the first physics step.
        Camera camera = Add<Camera>("Main Camera", typeof(CameraControls));
        camera.transform.position = new Vector3(0, 0, -10);
        camera.orthographicSize = 20;
        SpacialBody body = Add<SpacialBody>("Body", typeof(Collider2D));
        body.mass = 1000;
        body.GetComponent<Collider2D>().radius = 1;
        Rocket rocket = Add<Rocket>("Rocket", typeof(SpriteRenderer), typeof(AudioSource), typeof(Collider2D));
        rocket.transform.position = new Vector3(5, 0, 0);
        rocket.GetComponent<Collider2D>().radius = 0.3f;
        rocket.timescaleText = Add<Text>("Timescale");
        rocket.markerSprite = new Sprite { name = "marker" };
        rocket.explosionSprite = new Sprite { name = "explosion" };
        rocket.rocketActive = new Sprite { name = "rocketActive" };
        rocket.rocketInactive = new Sprite { name = "rocketInactive" };
        rocket.GetComponent<SpriteRenderer>().sprite = rocket.rocketInactive;
        WinCondition goal = Add<WinCondition>("WinCondition", typeof(LineRenderer));
        goal.objectiveOrbitParams.SemiMajorAxis = 7;
        goal.objectiveOrbitParams.SemiMinorAxis = 6.5f;
        goal.moreThan = true;
        goal.secondsLeft = Add<Text>("Seconds Left");
        Add<Asteroid>("Asteroid", typeof(Collider2D)).transform.position = new Vector3(0, 12, 0);
    }

    // A command's input lasts its frames; then it is released for one more frame.
    static void Release()
    {
        // Every key is cleared, not only those the command set, so no command leaves input held.
        // The last frame recorded them as held, so this frame reports GetKeyUp for each. Example:
        // Hold(2, Space) gives GetKeyDown in frame one, only GetKey in frame two, and GetKeyUp in
        // the release frame.
        foreach (KeyCode key in Enum.GetValues<KeyCode>())
        {
            Input.SetKey(key, false);
        }
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(1, false);
        Input.mouseScrollDelta = new Vector2(0, 0);
        Engine.Frame();
    }

    public static void Hold(int frames, params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Input.SetKey(key, true);
        }
        // With zero frames only the release frame runs, and Hold(1) with no keys runs two frames.
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        Release();
    }

    public static void Drag(Vector2 from, Vector2 to)
    {
        // The button goes down at from in one frame and is still down when the cursor stands at to
        // in the next; the release frame then lets it go.
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.mousePosition = to;
        Engine.Frame();
        Release();
    }

    public static void RightClick()
    {
        Input.SetMouseButton(1, true);
        Engine.Frame();
        Release();
    }

    public static void Scroll(float delta)
    {
        Input.mouseScrollDelta = new Vector2(0, delta);
        Engine.Frame();
        Release();
    }

    // As a Unity button does: a public method of a behaviour in the scene, with its argument.
    public static bool Click(string method, params object[] args)
    {
        foreach (MonoBehaviour behaviour in Engine.Behaviours())
        {
            // The first behaviour on an active object, in object order and then component order,
            // that declares a public instance method of that name with as many parameters as
            // arguments is called. DeclaredOnly keeps inherited members such as
            // MonoBehaviour.Invoke from matching. A call is followed by one frame and then the
            // release frame. With no match, no frame runs and false comes back.
            MethodInfo target = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (target != null && target.GetParameters().Length == args.Length)
            {
                target.Invoke(behaviour, args);
                Engine.Frame();
                Release();
                return true;
            }
        }
        return false;
    }
}
