/*
 * Moves an asteroid around the object named Body: it starts at circular-orbit speed at right
 * angles to its position, then gravity is integrated every physics step.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{

    SpacialBody orbitedBody;
    Vector2 velocity;
    void Start()
    {
        orbitedBody = GameObject.Find("Body").GetComponent<SpacialBody>();
        Vector2 startVelocity = new Vector2(-this.transform.position.y + 0.1f, this.transform.position.x).normalized *
            orbitedBody.orbitalVelocity(transform.position);
        velocity += startVelocity;
    }

    private void FixedUpdate()
    {
        // Both steps here use twice the fixed timestep.
        velocity += orbitedBody.InfluenceAcceleration(this.transform.position) * Time.fixedDeltaTime * 2f;
        this.transform.position += (Vector3)velocity * Time.fixedDeltaTime * 2f;
    }
}
