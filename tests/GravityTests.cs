using UnityEngine;
using Xunit;

public class GravityTests
{
    // Two bodies pulled together once the simulation is started; the lighter one moves further.
    [Fact]
    public void BodiesPullEachOtherAndTheLighterMovesFurther()
    {
        Game.Load("EarthMoon");
        Vector3 earth = Game.Object("Earth").transform.position, moon = Game.Object("Moon").transform.position;
        Game.Press(KeyCode.Return);
        Game.Frames(1f);
        float earthMoved = Game.Object("Earth").transform.position.x - earth.x;
        float moonMoved = moon.x - Game.Object("Moon").transform.position.x;
        Assert.True(earthMoved > 0f);
        Assert.True(moonMoved > 0f);
        Assert.True(moonMoved > 50f * earthMoved);

        // Switched off and on again, a body is still listed once.
        Attractor attractor = Game.Object("Moon").GetComponent<Attractor>();
        attractor.enabled = false;
        attractor.enabled = true;
        Assert.Single(Attractor.attractors, a => a == attractor);
    }
}
