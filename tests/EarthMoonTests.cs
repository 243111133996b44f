/*
 * Plays the EarthMoon level through the Game helper, which moves the camera, presses and holds
 * keys, types into fields, clicks buttons and runs frames of 0.02 s. The tests cover the frozen
 * state before the start, edit mode, the Enter start, the Q speed cycle, the hold warnings, the
 * objectives with the stars they save, and the help calculator. Each test begins with Game.Load,
 * which resets the statics an earlier test may have changed, since the tests share them and run
 * one at a time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EarthMoonTests
{
    static Vector3 MoonPosition => Game.Object("Moon").transform.position;

    /// <summary>
    /// Scene distance times 1000, so a gap of 384 units reads 384,000, inside the 360,000–420,000
    /// band the orbit test requires.
    /// </summary>
    static float MoonDistance => Vector3.Distance(Game.Object("Earth").transform.position, MoonPosition) * 1000f;

    /// <summary>
    /// Puts the camera beside the Moon so its edit prompt shows, opens edit mode, types the speed
    /// and applies it; Move runs a frame before E is pressed.
    /// </summary>
    static void EditMoon(string speed)
    {
        Game.Move(new Vector3(384f, 0f, -80f));
        Game.Press(KeyCode.E);
        Game.Type("Moon Speed", speed);
        Game.Click("Moon Edit");
    }

    [Fact]
    public void BodiesStayFrozenUntilStartAndTheMoonCanBeEdited()
    {
        Game.Load("EarthMoon");
        Vector3 moon = MoonPosition;
        // Two seconds before the start must leave the Moon where it was: its rigidbody is
        // kinematic and its pull and spin are off.
        Game.Frames(2f);
        Assert.Equal(moon, MoonPosition);
        Assert.True(Game.Object("Moon").GetComponent<Rigidbody>().isKinematic);
        Assert.False(Game.Object("Moon").GetComponent<Attractor>().enabled);
        Assert.False(Game.Object("Moon").GetComponent<Rotate>().enabled);

        Game.Move(new Vector3(384f, 0f, -80f));
        Assert.True(Game.Object("Moon Edit Prompt").activeInHierarchy);
        Game.Press(KeyCode.E);
        Assert.True(EditPlanets.isEditing);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Object("Edit Help Texts").activeSelf);
        Assert.True(Game.Object("Help Button").activeSelf);
        Assert.False(Game.Object("Speed Buttons").activeSelf);

        // Enter does nothing while a body is being edited.
        Game.Press(KeyCode.Return);
        Assert.False(SimulationManager.simulationStarted);

        Game.Type("Moon Speed", "1018");
        Game.Click("Moon Edit");
        // Applying the edit ends edit mode and brings back time scale 1 and the speed buttons.
        Assert.False(EditPlanets.isEditing);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.Object("Speed Buttons").activeSelf);
    }

    [Fact]
    public void EnterStartsRotationsGravityAndLaunchSpeeds()
    {
        Game.Load("EarthMoon");
        EditMoon("1018");
        Game.Press(KeyCode.Return);
        Assert.True(SimulationManager.simulationStarted);
        Assert.False(Game.Object("Start Text").activeSelf);
        Assert.True(Game.Object("Speed Help Text").activeSelf);
        Assert.True(Game.Object("Earth").GetComponent<Rotate>().enabled);
        Assert.Equal(2, Attractor.attractors.Count);
        // The typed 1018 becomes 1018 × 0.02 = 20.36 along z.
        Assert.InRange(Game.Object("Moon").GetComponent<Rigidbody>().velocity.z, 20.3f, 20.4f);
    }

    [Fact]
    public void QCyclesSlowNormalFastOnlyAfterTheStart()
    {
        Game.Load("EarthMoon");
        Game.Press(KeyCode.Q);
        Assert.Equal(1f, Time.timeScale);
        Game.Press(KeyCode.Return);
        Color32 lit = new Color32(255, 255, 0, 255);
        // After the start the speed is Slow at 1, and each Q moves on: Normal 2, Fast 5, then back
        // to Slow 1.
        foreach ((float scale, string speed) in new[] { (2f, "Normal"), (5f, "Fast"), (1f, "Slow") })
        {
            Game.Press(KeyCode.Q);
            Assert.Equal(scale, Time.timeScale);
            Assert.True(Game.Named<Button>(speed + " Speed").interactable);
            Assert.Equal((Color)lit, Game.Named<Text>(speed + " Speed Text").color);
            // Exactly one speed button is interactable at a time, the current one, with its text
            // lit yellow.
            Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<Button>(), b => b.name.EndsWith(" Speed") && b.interactable));
        }
    }

    // The hold lasts 1.5 s of real time at any speed; letting go early changes nothing.
    [Theory]
    [InlineData(KeyCode.R, "Resetting Warning", 1, 1.0f, "EarthMoon")]
    [InlineData(KeyCode.R, "Resetting Warning", 3, 1.0f, "EarthMoon")]
    [InlineData(KeyCode.R, "Resetting Warning", 1, 1.6f, "EarthMoon")]
    [InlineData(KeyCode.Escape, "Quitting Warning", 1, 1.6f, "LevelSelect")]
    public void HoldingRRestartsAndEscapeLeavesWithAWarning(KeyCode key, string warning, int presses, float seconds, string scene)
    {
        Game.Load("EarthMoon");
        Game.Press(KeyCode.Return);
        // presses = 3 gives two Q presses and time scale 5, yet the 1.0 s row still expects no
        // load.
        for (int i = 1; i < presses; i++)
        {
            Game.Press(KeyCode.Q);
        }
        int loads = Engine.levelsLoaded;
        Input.SetKey(key, true);
        Game.Frames(seconds);
        Assert.True(Game.Object(warning).activeSelf);
        Input.SetKey(key, false);
        Game.Frames(1.3f);
        // 1.6 s passes the 1.5 s hold, and the target is loaded within the 1.3 s that follow; 1.0
        // s loads nothing and keeps EarthMoon.
        Assert.Equal(seconds > 1.5f, Engine.levelsLoaded > loads);
        Assert.Equal(seconds > 1.5f ? scene : "EarthMoon", SceneManager.GetActiveScene().name);
        if (seconds < 1.5f)
        {
            Assert.False(Game.Object(warning).activeSelf);
        }
    }

    // With the calculator's speed the Moon orbits for 300 s: all objectives, three stars, saved.
    [Fact]
    public void MoonLaunchedAtOrbitSpeedCompletesAllObjectives()
    {
        Game.Load("EarthMoon");
        EditMoon("1018");
        Game.Press(KeyCode.Return);
        // After 30 s the 300 s countdown shows 270 left.
        Game.Frames(30f);
        Assert.Equal("Time Left: 270 s", Game.Text("Objective 1 State"));
        Assert.StartsWith("Current Distance: ", Game.Text("Objective 3 State"));
        // 280 more one-second checks take the run to 310 s, past the countdown, with the Moon
        // inside the band every second.
        for (int i = 0; i < 280; i++)
        {
            Game.Frames(1f);
            Assert.InRange(MoonDistance, 360000f, 420000f);
        }
        Assert.Equal("Completed", Game.Text("Objective 1 State"));
        Assert.Equal("Completed", Game.Text("Objective 2 State"));
        Assert.Equal("Completed", Game.Text("Objective 3 State"));
        Assert.Equal("Completed", Game.Text("Result State"));
        // A white star is lit; an unlit one is grey.
        Assert.Equal(Color.white, Game.Named<Image>("Objective 3 Star").color);
        Assert.Equal(3, PlayerPrefs.GetInt("EarthMoon"));
        Game.Click("Main Menu");
        Game.Frames(1.3f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
    }

    // Too fast for the distance range: two stars, which do not lower a saved three.
    [Fact]
    public void AFailedRangeGivesTwoStarsAndNeverLowersTheSavedCount()
    {
        Game.Load("EarthMoon");
        PlayerPrefs.SetInt("EarthMoon", 3);
        EditMoon("1100");
        Game.Press(KeyCode.Return);
        // 302 s runs just past the 300 s countdown.
        Game.Frames(302f);
        Assert.Equal("Completed", Game.Text("Objective 2 State"));
        Assert.Equal("Failed", Game.Text("Objective 3 State"));
        Assert.Equal("Completed", Game.Text("Result State"));
        Assert.Equal(Color.grey, Game.Named<Image>("Objective 3 Star").color);
        // The earlier 3 stays although this run earned 2.
        Assert.Equal(3, PlayerPrefs.GetInt("EarthMoon"));
    }

    // With no launch speed the Moon falls onto the Earth.
    [Fact]
    public void MoonWithNoSpeedCrashesAndTheLevelFails()
    {
        Game.Load("EarthMoon");
        Game.Press(KeyCode.Return);
        Game.Frames(25f);
        Assert.Equal("Failed", Game.Text("Objective 2 State"));
        // On the crash the Moon is frozen, an explosion is made and time slows to 0.2.
        Assert.True(Game.Object("Moon").GetComponent<Rigidbody>().isKinematic);
        Assert.Contains(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.name == "Explosion(Clone)");
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal("Failed", Game.Text("Objective 1 State"));
        // Six seconds later the results show, time stops and Main Menu is disabled; nothing is
        // saved, so the count reads the default 0.
        Game.Frames(6f);
        Assert.True(Game.Object("Results").activeSelf);
        Assert.Equal("Failed", Game.Text("Result State"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Game.Named<Button>("Main Menu").interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("EarthMoon"));
        int loads = Engine.levelsLoaded;
        Game.Click("Restart");
        Game.Frames(1.3f);
        Assert.Equal(loads + 1, Engine.levelsLoaded);
        Assert.Equal("EarthMoon", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("5.97", "24", "384400000", "=   1018  m/s")]
    [InlineData("", "24", "384400000", "=   0  m/s")]
    [InlineData("0", "24", "384400000", "=   0  m/s")]
    [InlineData("1.989", "", "1", "=   0  m/s")]
    public void HelpCalculatorGivesTheCircularOrbitSpeed(string mass, string power, string distance, string answer)
    {
        // The first row matches the circular orbit speed √(G·M/r): 6.674e-11 × 5.97e24 /
        // 384,400,000 ≈ 1.036e6, whose root is about 1018 m/s. An empty or zero mass, or an empty
        // power, gives 0 rather than an error.
        Game.Load("EarthMoon");
        Game.Move(new Vector3(384f, 0f, -80f));
        Game.Press(KeyCode.E);
        Game.Click("Help Button");
        Assert.True(Game.Object("Help Screen").activeSelf);
        Assert.True(Game.Object("Help Calculator").activeSelf);
        Game.Type("Calculator Mass", mass);
        Game.Type("Calculator Mass Power", power);
        Game.Type("Calculator Distance", distance);
        // Typing runs no frame, so one is run for the calculator to update its answer.
        Engine.Frame();
        Assert.Equal(answer, Game.Text("Calculator Answer"));
        Game.Press(KeyCode.E);
        Assert.False(Game.Object("Help Screen").activeSelf);
        Assert.False(Game.Object("Help Calculator").activeSelf);
    }
}
