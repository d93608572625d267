using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void BodyPullsByInverseSquareAndGivesCircularSpeedAndPeriod()
    {
        SpacialBody body = new GameObject("Test Body", typeof(SpacialBody)).GetComponent<SpacialBody>();
        body.mass = 1000;
        float gm = Constants.GRAVITATIONAL_CONSTANT * body.mass;
        Vector2 pull = body.InfluenceAcceleration(new Vector2(3, 4));
        Assert.Equal(gm / 25, pull.magnitude, 1e-6f);
        Assert.Equal(-0.6f, pull.normalized.x, 1e-5f);
        Assert.Equal(-0.8f, pull.normalized.y, 1e-5f);
        Assert.Equal(Mathf.Sqrt(gm / 5), body.orbitalVelocity(new Vector2(5, 0)), 1e-6f);
        Assert.Equal(2 * Mathf.PI * Mathf.Sqrt(125 / gm), body.orbitalPeriod(5), 1e-3f);
        body.mass = 0;
        Assert.Equal(0, body.InfluenceAcceleration(new Vector2(3, 4)).magnitude);
    }
}
