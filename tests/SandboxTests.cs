/*
 * Plays the sandbox levels: the T spawn menu, spawning bodies in front of the camera, editing
 * mass, diameter and launch speed, collapse into a black hole, deletion, and collisions. Spawn
 * clicks a "Spawn X" button and returns the newest shown "X(Clone)"; Bodies lists shown objects by
 * name, so a destroyed body drops out of it. Which bodies still pull is read from the shared
 * Attractor.attractors list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SandboxTests
{
    static GameObject Spawn(string name)
    {
        Game.Click("Spawn " + name);
        return Game.Object(name + "(Clone)");
    }

    static GameObject[] Bodies(string name) => Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();

    [Fact]
    public void TOpensTheSpawnMenuThenPausesAndEscapeBacksOut()
    {
        Game.Load("EmptyUniverse", true);
        // The menu opens at once but the pause comes later: the time scale is still 1 right after
        // T and 0 half a second on.
        Game.Press(KeyCode.T);
        Assert.True(Game.Object("Spawn Menu Borders").activeSelf);
        Assert.True(Game.Object("Spawn Menu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Game.Frames(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Each submenu replaces the spawn menu, and its close button brings the spawn menu back.
        foreach (string menu in new[] { "Planets", "Stars", "Miscellaneous" })
        {
            Game.Click(menu);
            Assert.True(Game.Object(menu + " Menu").activeSelf);
            Assert.False(Game.Object("Spawn Menu").activeSelf);
            Game.Click("Close " + menu + " Menu");
            Assert.True(Game.Object("Spawn Menu").activeSelf);
        }
        Game.Click("Stars");
        // Escape steps back one level at a time: first the submenu, then the whole menu, which
        // restores time scale 1.
        Game.Press(KeyCode.Escape);
        Assert.False(Game.Object("Stars Menu").activeSelf);
        Assert.True(Game.Object("Spawn Menu").activeSelf);
        Game.Press(KeyCode.Escape);
        Assert.False(Game.Object("Spawn Menu Borders").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Closed before its pause is due, the menu leaves the game running at its speed.
        Game.Press(KeyCode.Return);
        // After the start Q raises the scale from 1 to 2; the menu closed at once leaves it at 2.
        Game.Press(KeyCode.Q);
        Game.Press(KeyCode.T);
        Game.Click("Close Spawn Menu");
        Game.Frames(1f);
        Assert.Equal(2f, Time.timeScale);
    }

    [Theory]
    [InlineData(false, 1f)]
    [InlineData(true, 0f)]
    public void TIsRefusedWhilePausedOrOutsideSandbox(bool sandbox, float timeScale)
    {
        Game.Load("EmptyUniverse", sandbox);
        // A scale of 0 pauses the game; either that or a non-sandbox load keeps the menu shut.
        Time.timeScale = timeScale;
        Game.Press(KeyCode.T);
        Assert.False(Game.Object("Spawn Menu Borders").activeSelf);
    }

    // Each of the fourteen bodies lands in front of the player at its distance and is put in edit mode.
    [Fact]
    public void EachBodyIsSpawnedInFrontOfThePlayerInEditMode()
    {
        Game.Load("EmptyUniverse", true);
        Transform player = GameObject.FindGameObjectWithTag("MainCamera").transform;
        // Turned 90° about y, the camera faces +x, so the expected spot lies along x.
        player.rotation = Quaternion.Euler(0f, 90f, 0f);
        string[] names = { "Star", "Red Dwarf", "Mercury", "Venus", "Earth", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Custom Planet", "Moon", "Asteroid", "Black Hole" };
        foreach (string name in names)
        {
            Game.Press(KeyCode.T);
            GameObject body = Spawn(name);
            Assert.False(Game.Object("Spawn Menu Borders").activeSelf);
            Assert.True(EditPlanets.isEditing);
            Assert.Equal(0f, Time.timeScale);
            // The name without (Clone) finds the template body, whose scale sets the distance:
            // Earth at 12.742 lands 12.742 × 1.5 + 2 = 21.113 units ahead.
            float scale = Game.Object(name).transform.localScale.x;
            Assert.Equal(player.position + player.forward * (scale * 1.5f + 2f), body.transform.position);
            // Applying the edit leaves edit mode, and the camera moves 1000 units on z so the next
            // body lands clear of this one.
            Game.Click(name + " Edit");
            Game.Move(player.position + new Vector3(0f, 0f, 1000f));
        }
        Assert.Equal(14, Attractor.attractors.Count);
    }

    // Past a scale of 490 the distance is capped at 1.3 × scale + 99.
    [Fact]
    public void SpawnDistanceIsCappedForHugeBodies()
    {
        Game.Load("EmptyUniverse", true);
        Game.Object("Star").transform.localScale = new Vector3(1000f, 1000f, 1000f);
        Vector3 player = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        // A scale of 1000 gives 1.3 × 1000 + 99 = 1399 instead of the uncapped 1.5 × 1000 + 2 =
        // 1502.
        Assert.Equal(1399f, Vector3.Distance(player, Spawn("Star").transform.position), 2);
    }

    [Fact]
    public void NearABodyItsInfoShowsAndETogglesEditModeAfterTheStart()
    {
        Game.Load("SolarSystem_Sandbox", true);
        Assert.Equal("Distance to The Sun:\n149,600,000 km", Game.Text("Earth Distance"));
        Assert.True(Game.Object("Earth Info").activeSelf);
        Game.Press(KeyCode.Return);
        // Placed 40 units behind the Earth on z, the camera is close enough for its edit prompt.
        Game.Move(Game.Object("Earth").transform.position + new Vector3(0f, 0f, -40f));
        Assert.True(Game.Object("Earth Edit Prompt").activeSelf);
        Game.Press(KeyCode.E);
        Assert.True(EditPlanets.isEditing);
        // E toggles edit mode, and Escape also leaves it, restoring time scale 1.
        Game.Press(KeyCode.E);
        Assert.False(EditPlanets.isEditing);
        Game.Press(KeyCode.E);
        Game.Press(KeyCode.Escape);
        Assert.False(EditPlanets.isEditing);
        Assert.Equal(1f, Time.timeScale);
    }

    // The Edit button sets the mass, the size and reach, and shows the surface gravity.
    [Theory]
    [InlineData("Earth", "5.97", "24", "12742", 238.8f, 12.742f, "Surface gravity: 9.8")]
    [InlineData("Star", "1.989", "30", "1392700", 7.956e7f, 464.23334f, "Surface gravity: 273")]
    [InlineData("Earth", "", "24", "12742", 0f, 12.742f, "Surface gravity: 0 m / s2")]
    [InlineData("Earth", "5.97", "24", "", 238.8f, 12.742f, "")]
    [InlineData("Earth", "5.97", "24", "big", 238.8f, 12.742f, "Surface gravity: 9.8")]
    public void EditButtonSetsMassSizeAndShowsGravity(string name, string mass, string power, string diameter, float rbMass, float scale, string gravity)
    {
        Game.Load("EmptyUniverse", true);
        GameObject body = Spawn(name);
        // Mass is typed as a mantissa and a power of ten, 5.97 and 24 meaning 5.97e24; the
        // rigidbody gets that times 4e-23, 238.8 for the Earth and 7.956e7 for the Star. The
        // Earth's scale is its diameter over 1000, while the Star's 1392700 gives 464.233, a third
        // of that. Gravity 9.8 agrees with G·M/r² for 5.97e24 kg at r = 6,371,000 m.
        Game.Type(name + " Mass", mass);
        Game.Type(name + " Mass Power", power);
        Game.Type(name + " Diameter", diameter);
        Game.Click(name + " Edit");
        // The tolerance is 0.1% of the expected mass, and exactly zero for an empty mass field.
        Assert.Equal(rbMass, body.GetComponent<Rigidbody>().mass, rbMass / 1000f);
        Assert.Equal(scale, body.transform.localScale.x, 3);
        // An empty expected text matches any text, so the row with no diameter checks only that
        // the field is refilled with 12742 and the scale kept.
        Assert.StartsWith(gravity, Game.Text(name + " Gravity"));
        if (diameter == "")
        {
            Assert.Equal("12742", Game.Text(name + " Diameter"));
        }
    }

    [Fact]
    public void NonNumericInputIsReportedAndChangesNothingFurther()
    {
        Game.Load("EmptyUniverse", true);
        GameObject earth = Spawn("Earth");
        Game.Type("Earth Mass", "heavy");
        Game.Type("Earth Diameter", "1");
        Game.Click("Earth Edit");
        // A mass that is not a number still ends edit mode, yet the diameter of 1 is not applied.
        Assert.False(EditPlanets.isEditing);
        Assert.Equal(12.742f, earth.transform.localScale.x, 3);
    }

    [Fact]
    public void LaunchSpeedAfterTheStartResetsMotionAndPushes()
    {
        Game.Load("EmptyUniverse", true);
        GameObject earth = Spawn("Earth");
        Game.Click("Earth Edit");
        Game.Press(KeyCode.Return);
        earth.GetComponent<Rigidbody>().velocity = new Vector3(7f, 0f, 0f);
        Game.Press(KeyCode.E);
        Game.Type("Earth Speed", "1000");
        Game.Click("Earth Edit");
        // The velocity set by hand is replaced, not added to: a speed of 1000 becomes 1000 × 0.02
        // = 20 along z.
        Assert.Equal(new Vector3(0f, 0f, 20f), earth.GetComponent<Rigidbody>().velocity);
    }

    // Below its Schwarzschild size a body becomes the black hole.
    [Theory]
    [InlineData("0.000001", true)]
    [InlineData("0.00001", false)]
    public void ABodyTooDenseBecomesABlackHole(string diameter, bool collapses)
    {
        Game.Load("EmptyUniverse", true);
        GameObject earth = Spawn("Earth");
        // The two rows bracket the collapse threshold: 0.000001 collapses, 0.00001 does not.
        Game.Type("Earth Diameter", diameter);
        Game.Click("Earth Edit");
        Assert.Equal(collapses, earth == null);
        Assert.Equal(collapses, Bodies("Black Hole(Clone)").Length == 1);
        // Exactly one body pulls afterwards: the black hole that replaced the Earth, or the Earth
        // itself.
        Assert.Equal(collapses ? "Black Hole(Clone)" : "Earth(Clone)", Assert.Single(Attractor.attractors).name);
    }

    [Fact]
    public void DeleteRemovesTheBodyAndItsPull()
    {
        Game.Load("EmptyUniverse", true);
        GameObject earth = Spawn("Earth");
        Game.Click("Earth Delete");
        Assert.True(earth == null);
        Assert.Empty(Attractor.attractors);
        Assert.False(EditPlanets.isEditing);
    }

    /// <summary>
    /// Each body is spawned, its edit applied and the camera moved 15 units along x, so the next
    /// one appears offset; after Enter, 3 s of frames let the bodies meet.
    /// </summary>
    static void Spawned(params string[] names)
    {
        Game.Load("EmptyUniverse", true);
        foreach (string name in names)
        {
            Spawn(name);
            Game.Click(name + " Edit");
            Game.Move(GameObject.FindGameObjectWithTag("MainCamera").transform.position + new Vector3(15f, 0f, 0f));
        }
        Game.Press(KeyCode.Return);
        Game.Frames(3f);
    }

    [Fact]
    public void TheSmallerBodyIsDestroyedWithAnExplosionOnTheSurvivor()
    {
        Spawned("Earth", "Moon");
        GameObject earth = Game.Object("Earth(Clone)");
        Assert.Empty(Bodies("Moon(Clone)"));
        Assert.Single(Attractor.attractors);
        // The one explosion is parented to the surviving Earth; its local scale 6.948 is twice
        // 3.474.
        Transform explosion = Bodies("Explosion(Clone)").Single().transform;
        Assert.Equal(earth.transform, explosion.parent);
        Assert.Equal(3.474f * 2f, explosion.localScale.x, 3);
    }

    [Fact]
    public void OfTwoBodiesTheSameSizeOnlyOneGoes()
    {
        Spawned("Earth", "Earth");
        Assert.Single(Bodies("Earth(Clone)"));
        Assert.Single(Attractor.attractors);
    }

    [Fact]
    public void ABodyHittingABlackHoleGoesWithoutAnExplosion()
    {
        Spawned("Black Hole", "Earth");
        GameObject earth = Game.Object("Earth(Clone)");
        // Made kinematic so it stays put, the Earth is placed 5 units from the black hole and one
        // frame runs the overlap check.
        earth.GetComponent<Rigidbody>().isKinematic = true;
        earth.transform.position = Game.Object("Black Hole(Clone)").transform.position + new Vector3(5f, 0f, 0f);
        Engine.Frame();
        Assert.Single(Bodies("Black Hole(Clone)"));
        Assert.Empty(Bodies("Earth(Clone)"));
        Assert.Empty(Bodies("Explosion(Clone)"));
    }

    // The sandbox's own solar system keeps its orbits once its fields are applied at the start.
    [Fact]
    public void SolarSystemSandboxStartsWithOrbitingBodies()
    {
        Game.Load("SolarSystem_Sandbox", true);
        Game.Press(KeyCode.Return);
        // At the start the Earth's mass field is applied: 5.97e24 × 4e-23 = 238.8.
        Assert.Equal(5.97e24f * 4e-23f, Game.Object("Earth").GetComponent<Rigidbody>().mass, 1);
        Game.Frames(20f);
        Assert.InRange(Vector3.Distance(Game.Object("Sun").transform.position, Game.Object("Earth").transform.position), 1300f, 1700f);
        Assert.Equal(9, Attractor.attractors.Count);
    }
}
