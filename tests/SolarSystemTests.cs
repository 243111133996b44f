/*
 * Plays the SolarSystem scene through the Game and Engine helpers and checks the objective texts
 * and timer, the asteroid belt, collisions between bodies, the level result, the saved star count
 * and how bodies spin and are lit. Some tests load the scene and inspect it before launch, while
 * others call Start, which loads it and presses Return. In the first test, Return starts the belt
 * turning and the countdown. Place freezes a pair of bodies so a collision can be staged at a
 * chosen x offset, and level progress is read back through the SolarSystem PlayerPrefs key.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SolarSystemTests
{
    static GameObject Body(string name) => Game.Object(name);

    // Holds a body still beside another, which stops too.
    static void Place(string body, string other, float offset)
    {
        Body(body).GetComponent<Rigidbody>().isKinematic = true;
        Body(other).GetComponent<Rigidbody>().isKinematic = true;
        // The body moves along world x only, so the offset is the distance between the two
        // centres, and an offset of 0 puts both on the same point.
        Body(body).transform.position = Body(other).transform.position + new Vector3(offset, 0f, 0f);
    }

    /// <summary>
    /// Tests that inspect the scene before launch call Game.Load themselves instead of this helper.
    /// </summary>
    static void Start()
    {
        Game.Load("SolarSystem");
        Game.Press(KeyCode.Return);
    }

    [Fact]
    public void ObjectiveDistanceTimerAndTheBeltStartTurning()
    {
        Game.Load("SolarSystem");
        Assert.Equal("Keep The Earth in a habitable zone for 300 seconds (120 million km - 180 million km)", Game.Text("Objective 1"));
        Assert.Equal(0f, Game.Named<Push>("Asteroid Belt").speed);
        Game.Press(KeyCode.Return);
        // After one second the timer reads 299, and Earth's distance must show 140 to 159 million
        // km with thousands separators.
        Game.Frames(1f);
        Assert.Equal(0.5f, Game.Named<Push>("Asteroid Belt").speed);
        Assert.Matches(@"^Current Distance: 1[45]\d,\d{3},\d{3} km\nTime Left: 299 s$", Game.Text("Objective 1 State"));
    }

    // The planets' preset launch speeds keep every objective for 300 s; a lower count never overwrites a higher.
    [Theory]
    [InlineData(0, 3)]
    [InlineData(3, 3)]
    public void PresetOrbitsCompleteTheLevelAndSaveTheStars(int saved, int expected)
    {
        Start();
        // The count is written after Start. In the case where 3 is stored, Mercury is lost and
        // objective 3 fails, yet the stored count must still read 3.
        PlayerPrefs.SetInt("SolarSystem", saved);
        if (saved > 0)
        {
            // Losing Mercury in the Sun fails objective 3.
            Place("Mercury", "Sun", 0f);
        }
        // Earth's distance to the Sun is checked after each of 300 one-second steps, so a single
        // excursion outside 1200 to 1800 fails the test.
        for (int i = 0; i < 300; i++)
        {
            Game.Frames(1f);
            Assert.InRange(Vector3.Distance(Body("Sun").transform.position, Body("Earth").transform.position), 1200f, 1800f);
        }
        Game.Frames(4f);
        Assert.Equal("Completed", Game.Text("Objective 1 State"));
        Assert.Equal(saved > 0 ? "Failed\n(Mercury collided with The Sun)" : "Completed", Game.Text("Objective 3 Result"));
        Assert.Equal("Completed", Game.Text("Result State"));
        Assert.Equal(expected, PlayerPrefs.GetInt("SolarSystem"));
        Game.Click("Main Menu");
        Game.Frames(1.3f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EarthLeavingTheHabitableZoneFailsTheLevel()
    {
        Game.Load("SolarSystem");
        // With a launch speed of 36000, Earth leaves the zone within three seconds, and the
        // Results panel is active three seconds later.
        Game.Type("Earth Speed", "36000");
        Game.Press(KeyCode.Return);
        Game.Frames(3f);
        Assert.Equal("Failed\n(Earth left The Sun's habitable zone)", Game.Text("Objective 1 State"));
        Game.Frames(3f);
        Assert.True(Game.Object("Results").activeSelf);
        Assert.Equal("Failed", Game.Text("Result State"));
        Assert.Equal(0, PlayerPrefs.GetInt("SolarSystem"));
        Game.Click("Restart");
        Game.Frames(1.3f);
        Assert.Equal("SolarSystem", SceneManager.GetActiveScene().name);
    }

    // Which collision fails which objective, and where the explosion goes.
    [Theory]
    [InlineData("Asteroid", "Earth", 1f, "Objective 2 State", "Failed\n(Asteroid collided with Earth)", true)]
    [InlineData("Mercury", "Venus", 1f, "Objective 3 State", "Failed\n(Mercury collided with Venus)", true)]
    [InlineData("Earth", "Sun", 235f, "Objective 3 State", "Failed\n(Earth collided with Sun)", false)]
    public void CollisionsDestroyTheSmallerBodyAndFailAnObjective(string body, string other, float offset, string objective, string text, bool explodes)
    {
        Start();
        // The attractor is fetched before Place because the body is destroyed afterwards and can
        // no longer be looked up by name.
        Attractor attractor = Body(body).GetComponent<Attractor>();
        // The Earth case uses an offset of 235 from the Sun and still ends in Earth's destruction,
        // but no explosion is spawned.
        Place(body, other, offset);
        Game.Frames(0.1f);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == body);
        // A destroyed body leaves the attractors, asteroids too.
        Assert.DoesNotContain(attractor, Attractor.attractors);
        Assert.Equal(text, Game.Text(objective));
        // Objective 1 fails only in the case where Earth itself is the destroyed body.
        Assert.Equal(body == "Earth", Game.Text("Objective 1 State").StartsWith("Failed"));
        Transform explosion = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Explosion(Clone)");
        Assert.Equal(explodes, explosion != null);
        if (explodes)
        {
            // The explosion is parented to the surviving body, so it follows that body's
            // transform.
            Assert.Equal(Body(other).transform, explosion.parent);
        }
    }

    [Fact]
    public void ABodyWithinHalfTheSunsScaleIsDestroyedBySun()
    {
        Start();
        // Venus's collider is off, so no physics contact occurs, and its destruction at offset 20
        // comes from distance alone.
        Body("Venus").GetComponent<SphereCollider>().enabled = false;
        Place("Venus", "Sun", 20f);
        Game.Frames(0.1f);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Venus");
        Assert.Equal("Failed\n(Venus collided with The Sun)", Game.Text("Objective 3 State"));
    }

    // The belt's asteroids lie in their band around the Sun, each scaled at random, and turn around it.
    [Fact]
    public void AsteroidBeltFillsItsBandAndTurns()
    {
        Game.Load("SolarSystem");
        // One frame lets the belt spawn its asteroids before they are counted.
        Engine.Frame();
        Transform[] asteroids = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Belt Asteroid(Clone)").ToArray();
        Assert.Equal(100, asteroids.Length);
        Vector3 sun = Body("Sun").transform.position;
        foreach (Transform a in asteroids)
        {
            Vector3 offset = a.position - sun;
            // Radius is measured in the xz plane, so an asteroid's height is checked separately.
            Assert.InRange(new Vector3(offset.x, 0f, offset.z).magnitude, 3300f, 4750f);
            Assert.InRange(offset.y, -165f, 165f);
            Assert.InRange(a.localScale.x, 1f, 5f);
            Assert.InRange(a.localScale.z, 1f, 5f);
        }
        // More than 50 distinct x scales among 100 asteroids shows the scales vary rather than
        // share one value.
        Assert.True(asteroids.Select(a => a.localScale.x).Distinct().Count() > 50);
        Vector3 before = asteroids[0].position;
        // Over two seconds, asteroid 0 moves 1 to 200 units yet keeps its distance to the Sun
        // within 0.05, so it travels on a circle around it.
        Game.Frames(2f);
        Assert.InRange(Vector3.Distance(before, asteroids[0].position), 1f, 200f);
        Assert.Equal((before - sun).magnitude, (asteroids[0].position - sun).magnitude, 0.05f);
    }

    [Fact]
    public void BodiesSpinAndTheNightSideLooksAwayFromTheSun()
    {
        Game.Load("SolarSystem");
        Engine.Frame();
        Transform dark = Game.Named<Transform>("Earth Dark Side");
        Vector3 away = (dark.position - Body("Sun").transform.position).normalized;
        // The night-side object faces straight away from the Sun, and its position and forward are
        // passed to Earth's material as _LightPos and _LightDir.
        Assert.True(Vector3.Dot(dark.forward, away) > 0.999f);
        Material material = Body("Earth").GetComponent<Renderer>().material;
        Assert.Equal(dark.position, (Vector3)material.GetVector("_LightPos"));
        Assert.Equal(dark.forward, (Vector3)material.GetVector("_LightDir"));

        Game.Press(KeyCode.Return);
        Quaternion spin = Body("Earth").transform.rotation;
        Game.Frames(1f);
        // The rotation's y component changes while Earth's up axis stays world up, so the spin is
        // only about the vertical axis.
        Assert.NotEqual(spin.y, Body("Earth").transform.rotation.y);
        Assert.Equal(Vector3.up, Body("Earth").transform.rotation * Vector3.up);
    }
}
