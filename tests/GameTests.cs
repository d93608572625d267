using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // The frame that loads the scene, then the one in which it starts.
    static void Load(string scene)
    {
        Host.RegisterScenes();
        SceneManager.LoadScene(scene);
        Host.Hold(1);
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so a hidden object and a destroyed one both give
    /// null.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);

    static string Scene => SceneManager.GetActiveScene().name;

    static Vector2 At(string name) => Find(name).transform.position;

    [Fact]
    public void BodyPullsByInverseSquareAndGivesCircularSpeedAndPeriod()
    {
        // Built straight into the current object list with no scene load; it stays there until a
        // later load clears unkept objects.
        SpacialBody body = new GameObject("Test Body", typeof(SpacialBody)).GetComponent<SpacialBody>();
        body.mass = 1000;
        float gm = Constants.GRAVITATIONAL_CONSTANT * body.mass;
        // At (3, 4), 5 units from the body, the pull is GM/25 and points back toward it along
        // (-0.6, -0.8). The circular speed at radius 5 is the root of GM/5, and the period is 2π
        // times the root of 5³/GM.
        Vector2 pull = body.InfluenceAcceleration(new Vector2(3, 4));
        Assert.Equal(gm / 25, pull.magnitude, 1e-6f);
        Assert.Equal(-0.6f, pull.normalized.x, 1e-5f);
        Assert.Equal(-0.8f, pull.normalized.y, 1e-5f);
        Assert.Equal(Mathf.Sqrt(gm / 5), body.orbitalVelocity(new Vector2(5, 0)), 1e-6f);
        Assert.Equal(2 * Mathf.PI * Mathf.Sqrt(125 / gm), body.orbitalPeriod(5), 1e-3f);
        body.mass = 0;
        Assert.Equal(0, body.InfluenceAcceleration(new Vector2(3, 4)).magnitude);
    }

    [Fact]
    public void InfluenceToggleHidesThenShowsTheBodysLine()
    {
        Load("Level1");
        LineRenderer influence = Find("Body").GetComponent<LineRenderer>();
        Host.Click("toggleInfluenceDraw");
        Assert.False(influence.enabled);
        Host.Click("toggleInfluenceDraw");
        Assert.True(influence.enabled);
    }

    [Fact]
    public void MenuPlayOpensLevelSelectAndEscapeStepsBackThenQuits()
    {
        Load("Main");
        Assert.NotNull(Find("Title Screen"));
        Assert.Null(Find("Level Select"));
        Host.Click("Play");
        Assert.Null(Find("Title Screen"));
        Assert.NotNull(Find("Level Select"));
        // The first Escape steps back from level select to the title, and a second Escape at the
        // title quits. isPlaying is then set back because it is a static that later tests share.
        Host.Hold(1, KeyCode.Escape);
        Assert.NotNull(Find("Title Screen"));
        Assert.Null(Find("Level Select"));
        Assert.True(Application.isPlaying);
        Host.Hold(1, KeyCode.Escape);
        Assert.False(Application.isPlaying);
        Application.isPlaying = true;
    }

    [Fact]
    public void SelectLevelLoadsThatLevel()
    {
        Load("Main");
        Host.Click("Play");
        // The argument 3 reaches SelectLevel as an int, and Level3 is build index 3.
        Host.Click("SelectLevel", 3);
        Assert.Equal("Level3", Scene);
        Assert.NotNull(Find("Rocket"));
    }

    [Fact]
    public void OneMusicPlayerStaysAcrossLoads()
    {
        Load("Main");
        Load("Level1");
        Load("Main");
        // After Main, Level1 and Main again, exactly one MusicManager exists, the one Instance
        // names, and its source still plays.
        MusicManager[] players = Engine.objects.Select(o => o.GetComponent<MusicManager>()).Where(m => m != null).ToArray();
        Assert.Equal(new[] { MusicManager.Instance }, players);
        Assert.True(players[0].GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void CameraPansUnderTheCursorResetsAndZoomsWithinBounds()
    {
        Load("Level1");
        Camera camera = Camera.main;
        // With size 20 and a 600-pixel-high screen, a pixel is 1/15 unit. Screen point (500, 300)
        // is then world (6.67, 0) around the camera at the origin. After the drag, that same world
        // point must lie under (200, 100).
        Vector3 grabbed = camera.ScreenToWorldPoint(new Vector3(500, 300, 0));
        Host.Drag(new Vector2(500, 300), new Vector2(200, 100));
        Vector2 under = camera.ScreenToWorldPoint(new Vector3(200, 100, 0));
        Assert.Equal(grabbed.x, under.x, 1e-4f);
        Assert.Equal(grabbed.y, under.y, 1e-4f);
        Host.RightClick();
        Assert.Equal(new Vector2(0, 0), (Vector2)camera.transform.position);
        // The test expects scrolls of 100 and -100 to stop the size at 5 and at 55.
        Host.Scroll(100);
        Assert.Equal(5, camera.orthographicSize);
        Host.Scroll(-100);
        Assert.Equal(55, camera.orthographicSize);
        Host.Hold(1, KeyCode.Escape);
        Assert.Equal("Main", Scene);
    }

    [Fact]
    public void ThrustAfterTurningRaisesTheOrbitWithSoundAndSprite()
    {
        Load("Level1");
        // 101 frames with no input: on its starting orbit the rocket stays within 0.05 of radius
        // 5.
        Host.Hold(100);
        Assert.Equal(5, At("Rocket").magnitude, 0.05f);
        float apoapsis = At("Apoapsis Marker").magnitude;
        Host.Hold(1, KeyCode.A);
        // Space is set directly, so it stays held through all 100 frames; Host.Hold(0) later runs
        // just the release frame.
        Input.SetKey(KeyCode.Space, true);
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame();
        }
        SpriteRenderer sprite = Find("Rocket").GetComponent<SpriteRenderer>();
        AudioSource thrustSound = Find("Rocket").GetComponent<AudioSource>();
        Assert.Equal("rocketActive", sprite.sprite.name);
        Assert.True(thrustSound.isPlaying);
        Host.Hold(0);
        Assert.Equal("rocketInactive", sprite.sprite.name);
        Assert.False(thrustSound.isPlaying);
        Assert.True(At("Apoapsis Marker").magnitude > apoapsis + 1);
        Assert.InRange(Find("Rocket").GetComponent<LineRenderer>().positionCount, 10, 1001);
    }

    [Fact]
    public void TimeWarpStepsBetweenOneAndFive()
    {
        Load("Level1");
        for (int i = 0; i < 6; i++)
        {
            // Each Hold gives a press frame and a release frame, so every press is a fresh
            // GetKeyDown. Six presses leave the scale at 5, and one LeftControl press brings it to
            // 4.
            Host.Hold(1, KeyCode.LeftShift);
        }
        Assert.Equal(5, Time.timeScale);
        Assert.Equal("5", Find("Timescale").GetComponent<Text>().text);
        Host.Hold(1, KeyCode.LeftControl);
        Assert.Equal(4, Time.timeScale);
        Assert.Equal("4", Find("Timescale").GetComponent<Text>().text);
    }

    [Fact]
    public void CrashHidesWhatWasHitShowsTheExplosionAndReloads()
    {
        Load("Level1");
        GameObject rocket = Find("Rocket");
        // At x = 0.5 the rocket is 0.5 from the body, within their joined radii of 1 + 0.3. So the
        // first physics step of the next frame makes contact.
        rocket.transform.position = new Vector3(0.5f, 0, 0);
        Host.Hold(1);
        Assert.Null(Find("Body"));
        Assert.False(Find("WinCondition").GetComponent<WinCondition>().rocketAlive);
        SpriteRenderer sprite = rocket.GetComponent<SpriteRenderer>();
        Assert.Equal("explosion", sprite.sprite.name);
        // Hold(50) runs 51 frames before the sprite is checked as hidden. Then 101 more frames
        // reach the reloaded level, which holds a new rocket object.
        Host.Hold(50);
        Assert.False(sprite.enabled);
        Host.Hold(100);
        Assert.Equal("Level1", Scene);
        Assert.NotNull(Find("Body"));
        Assert.NotSame(rocket, Find("Rocket"));
    }

    [Fact]
    public void AsteroidCirclesTheBodyAtDoubleSpeed()
    {
        Load("Level1");
        Vector2 start = At("Asteroid");
        // Hold(99) runs 100 frames, 2 s at time scale 1. The asteroid keeps its radius, and the
        // chord it covers matches double the circular speed over 2 s.
        Host.Hold(99);
        Vector2 end = At("Asteroid");
        float speed = Find("Body").GetComponent<SpacialBody>().orbitalVelocity(start);
        Assert.Equal(start.magnitude, end.magnitude, 0.01f);
        Assert.Equal(2 * speed * 2f, (end - start).magnitude, 0.01f);
    }

    [Fact]
    public void MeetingTheObjectiveCountsDownThenLoadsWin()
    {
        Load("Level1");
        Host.Hold(1, KeyCode.A);
        // 301 frames of thrust follow one frame of turning. The countdown then reads 1 to 5, and
        // 261 more frames bring the Win scene, with the level's name saved under LastScene.
        Host.Hold(300, KeyCode.Space);
        Text secondsLeft = Find("Seconds Left").GetComponent<Text>();
        Assert.InRange(int.Parse(secondsLeft.text), 1, 5);
        Assert.Equal("Level1", Scene);
        Host.Hold(260);
        Assert.Equal("Win", Scene);
        Assert.Equal("Level1", PlayerPrefs.GetString("LastScene"));
    }

    [Fact]
    public void DeathLoadsWinOnlyWhenItIsTheGoal()
    {
        Load("Level2");
        WinCondition goal = Find("WinCondition").GetComponent<WinCondition>();
        goal.moreThan = false;
        // The goal is switched after the level starts so that the rocket's death meets it. 61
        // frames after the crash set-up, the Win scene loads.
        goal.isNotAlive = true;
        Find("Rocket").transform.position = new Vector3(0.5f, 0, 0);
        Host.Hold(60);
        Assert.Equal("Win", Scene);
        Assert.Equal("Level2", PlayerPrefs.GetString("LastScene"));
    }

    [Fact]
    public void CircularLessThanGoalNeedsTheApoapsisInsideAtBothChecks()
    {
        WinCondition LoadLessThanCircle()
        {
            Load("Level1");
            WinCondition goal = Find("WinCondition").GetComponent<WinCondition>();
            goal.moreThan = false;
            goal.lessThan = true;
            goal.objectiveOrbitParams.SemiMajorAxis = goal.objectiveOrbitParams.SemiMinorAxis = 6;
            return goal;
        }
        // After 201 frames of thrust and 101 idle ones, the scene is still Level1.
        WinCondition goal = LoadLessThanCircle();
        Host.Hold(1, KeyCode.A);
        Host.Hold(200, KeyCode.Space);
        Host.Hold(100);
        Assert.Equal("Level1", Scene);
        // Met again after the failed recheck: the win still takes the full time from now.
        goal.objectiveOrbitParams.SemiMajorAxis = goal.objectiveOrbitParams.SemiMinorAxis = 100;
        // 201 frames are not enough after the goal is met again, and 61 more bring Win.
        Host.Hold(200);
        Assert.Equal("Level1", Scene);
        Host.Hold(60);
        Assert.Equal("Win", Scene);
        // A fresh load with no thrust wins within 261 frames.
        LoadLessThanCircle();
        Host.Hold(260);
        Assert.Equal("Win", Scene);
    }

    [Fact]
    public void WinScreenGoesOnRestartsOrReturns()
    {
        // Each Click loads another scene, so Win is loaded again before each button. LastScene
        // picks the level: after Level1 comes Level2, after Level10 comes Main, and restart
        // reloads Level4.
        PlayerPrefs.SetString("LastScene", "Level1");
        Load("Win");
        Host.Click("LoadNextLevel");
        Assert.Equal("Level2", Scene);
        PlayerPrefs.SetString("LastScene", "Level10");
        Load("Win");
        Host.Click("LoadNextLevel");
        Assert.Equal("Main", Scene);
        PlayerPrefs.SetString("LastScene", "Level4");
        Load("Win");
        Host.Click("RestartLastLevel");
        Assert.Equal("Level4", Scene);
        Load("Win");
        Host.Click("LoadMainMenu");
        Assert.Equal("Main", Scene);
    }
}
