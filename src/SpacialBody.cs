/*
 * Holds the shared gravity constants and the attracting body, which reports Newtonian gravity and
 * circular-orbit speed at a point and the orbital period for a semi-major axis, and can toggle its
 * LineRenderer.
 */
using UnityEngine;

public static class Constants
{
    public const float GRAVITATIONAL_CONSTANT = 6.67408e-4f;
    public const float THRUST_POWER = 0.01f;
}

public class SpacialBody : MonoBehaviour
{

    public float mass;
    LineRenderer influenceLine;
    bool display = true;

    void Start()
    {
        influenceLine = gameObject.GetComponent<LineRenderer>();
        if (influenceLine == null)
        {
            influenceLine = this.gameObject.AddComponent<LineRenderer>();
        }
    }

    public Vector2 InfluenceAcceleration(Vector2 pos)
    {
        // A zero mass logs a warning and exerts no pull.
        if(mass == 0) {
            Debug.LogWarning("Mass for " + this.gameObject.name + " not set!");
            return new Vector2(0, 0); 
        }
        Vector2 distance = (Vector2)this.transform.position - pos;
        // Mass over distance cubed, times the offset vector, equals G·mass/r² toward the body; for
        // example, mass 1000 at r = 10 gives 0.00667 units/s².
        float acceleration = Constants.GRAVITATIONAL_CONSTANT * (mass / Mathf.Pow(distance.sqrMagnitude, 3/2f));
        return acceleration * distance;
    }

    public float orbitalVelocity(Vector2 pos)
    {
        float distance = ((Vector2)this.transform.position - pos).magnitude;
        // Circular-orbit speed is √(G·mass/r); mass 1000 at r = 10 gives about 0.258.
        return Mathf.Sqrt(Constants.GRAVITATIONAL_CONSTANT * mass  / distance);
    }

    public float orbitalPeriod(float semiMajorAxis)
    {
        return 2f * Mathf.PI * Mathf.Sqrt(Mathf.Pow(semiMajorAxis, 3) / (Constants.GRAVITATIONAL_CONSTANT * mass));
    }

    public void toggleInfluenceDraw()
    {
        if(display)
        {
            this.display = false;
            this.influenceLine.enabled = false;
        }
        else
        {
            this.display = true;
            this.influenceLine.enabled = true;
        }
    }
}
