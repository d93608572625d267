/*
 * Flies a rocket around the object named Body: A and D turn it, Space thrusts, and Left Shift and
 * Left Control step Time.timeScale between 1 and 5. Each physics step adds gravity and thrust to
 * velocity, then moves the rocket. While thrusting, throttled by game time, and once on release,
 * it derives orbital elements from position and velocity, redraws the predicted ellipse and moves
 * the apoapsis and periapsis markers. Touching any trigger marks the rocket dead and reloads the
 * scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Rocket : MonoBehaviour
{

    SpacialBody orbitedBody;
    Vector2 velocity;
    Vector2 thrust;
    LineRenderer lineRenderer;
    public OrbitalParameters orbitParams;
    AudioSource thrustSource;
    bool thrusting; // Space was held at the last physics step
    /// <summary>
    /// Heading in degrees; the sprite is drawn at angle + 90, and thrust points opposite the (cos,
    /// sin) direction of angle.
    /// </summary>
    float angle;

    // Time Manipulation Stuff
    [Range(1, 5)] public int timescale = 1;
    public Sprite markerSprite; // Marker for Apoapsis and Periapsis
    GameObject apoapsisMarker;
    GameObject periapsisMarker;
    /// <summary>
    /// Scales thrust between half and full strength: 0 gives a factor of 0.5, and 1 gives 1.
    /// </summary>
    [Range(0f, 1f)] public float thrustPower = 1f;
    public Text timescaleText;

    // Game Over Stuff
    public Sprite explosionSprite;

    // Rocket trail
    public Sprite rocketActive;
    public Sprite rocketInactive;


    void Start()
    {
        // Time.timeScale is global and survives scene loads, so a reload after a crash would
        // otherwise keep the last speed-up.
        Time.timeScale = 1;
        timescale = 1;
        timescaleText.text = timescale.ToString();
        angle = -90;
        transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
        // At -90 degrees, (cos, sin) is (0, -1), so thrust starts as (0, 1) with the sprite
        // unrotated.
        thrust = new Vector2(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle)) * -1f;
        lineRenderer = gameObject.GetComponent<LineRenderer>();
        if (lineRenderer == null)
        {
            lineRenderer = this.gameObject.AddComponent<LineRenderer>();
        }
        thrustSource = this.gameObject.GetComponent<AudioSource>();
        orbitedBody = GameObject.Find("Body").GetComponent<SpacialBody>();
        // The start velocity is at right angles to the position measured from the world origin,
        // with 0.1 added to its x component, and it is scaled to circular-orbit speed for the
        // current distance.
        Vector2 startVelocity = new Vector2(-this.transform.position.y + 0.1f, this.transform.position.x).normalized * 
            orbitedBody.orbitalVelocity(transform.position);
        velocity += startVelocity;
        // Fills orbitParams, which the marker placement below reads, so this call must run before
        // it.
        calculateFuturePositions(orbitedBody);

        // Creating Apoapsis and Periapsis markers
        apoapsisMarker = new GameObject("Apoapsis Marker", typeof(SpriteRenderer));
        periapsisMarker = new GameObject("Periapsis Marker", typeof(SpriteRenderer));
        apoapsisMarker.transform.position = orbitParams.Apoapsis;
        periapsisMarker.transform.position = orbitParams.Periapsis;
        apoapsisMarker.GetComponent<SpriteRenderer>().sprite = markerSprite;
        periapsisMarker.GetComponent<SpriteRenderer>().sprite = markerSprite;
        periapsisMarker.GetComponent<SpriteRenderer>().color = Color.blue;
        apoapsisMarker.GetComponent<SpriteRenderer>().color = Color.cyan;
        periapsisMarker.GetComponent<SpriteRenderer>().sortingOrder = 1;
        apoapsisMarker.GetComponent<SpriteRenderer>().sortingOrder = 1;

        lastUpdate = Time.time;

        timescaleText.text = timescale.ToString();
        thrustSource.volume = 0.25f;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {// Timescale
            timescale = Mathf.Clamp(timescale + 1, 1, 5);
            Time.timeScale = timescale;
            timescaleText.text = timescale.ToString();
        }
        else if(Input.GetKeyDown(KeyCode.LeftControl))
        {
            timescale = Mathf.Clamp(timescale - 1, 1, 5);
            Time.timeScale = timescale;
            timescaleText.text = timescale.ToString();
        }
    }
    float lastUpdate= -1;
    void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.A))
        {
            // Turns at 100 degrees per simulated second, and thrust follows the new angle.
            angle += 100f * Time.fixedDeltaTime;
            // The C# remainder keeps the sign, so the angle stays within (-360, 360); cos and sin
            // give the same results either way.
            angle %= 360;
            transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
            thrust.x = Mathf.Cos(Mathf.Deg2Rad * angle);
            thrust.y = Mathf.Sin(Mathf.Deg2Rad * angle);
            thrust *= -1f;
        } else if(Input.GetKey(KeyCode.D))
        {
            angle -= 100f * Time.fixedDeltaTime;
            angle %= 360;
            transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
            thrust.x = Mathf.Cos(Mathf.Deg2Rad * angle);
            thrust.y = Mathf.Sin(Mathf.Deg2Rad * angle);
            thrust *= -1f;
        }
        Vector2 acceleration = new Vector2(0,0);
        acceleration += orbitedBody.InfluenceAcceleration(this.transform.position);
        // At this point thrusting still holds the previous step's Space state, so this branch
        // fires only on the step Space goes down, and the release branch fires only on the step it
        // comes up.
        if (Input.GetKey(KeyCode.Space) && !thrusting)
        {
            // PlayThrustSound
            thrustSource.Play();
            gameObject.GetComponent<SpriteRenderer>().sprite = rocketActive;
        }
        if (Input.GetKey(KeyCode.Space))
        {
            // With thrustPower 1 this adds 0.01 units/s² along thrust; with thrustPower 0 it adds
            // 0.005.
            acceleration += thrust * Constants.THRUST_POWER * ((thrustPower / 2f) + 0.5f);
        }
        if (!Input.GetKey(KeyCode.Space) && thrusting)
        {
            thrustSource.Stop();
            gameObject.GetComponent<SpriteRenderer>().sprite = rocketInactive;
        }
        // Velocity is updated before position, so the move uses the new velocity (semi-implicit
        // Euler).
        velocity += acceleration * Time.fixedDeltaTime;
        this.transform.position += (Vector3)velocity * Time.fixedDeltaTime;

        // Recomputes at most once per 0.016 s of game time while Space is held, and once more on
        // the release step so the drawn orbit matches the final coast.
        if (((Input.GetKey(KeyCode.Space) && Time.time > lastUpdate + 0.016) || (!Input.GetKey(KeyCode.Space) && thrusting)))
        {
            lastUpdate = Time.time;
            orbitParams = calculateOrbitalParameters(orbitedBody);
            calculateFuturePositions(orbitedBody);
            apoapsisMarker.transform.position = orbitParams.Apoapsis;
            periapsisMarker.transform.position = orbitParams.Periapsis;
        }
        thrusting = Input.GetKey(KeyCode.Space);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        collision.gameObject.SetActive(false);

        // Destroy Rocket
        GameObject.Find("WinCondition").GetComponent<WinCondition>().rocketAlive = false;
        gameObject.GetComponent<SpriteRenderer>().sprite = explosionSprite;
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        // Hides the explosion after 1 s and reloads the current scene by build index after 3 s;
        // both methods are called by name.
        Invoke("removeSprite", 1f);
        Invoke("reloadScene", 3f);
    }

    void reloadScene()
    {
        Debug.Log("Reloading scene");
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void removeSprite()
    {
        gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// Uses the rocket's world position as the radius vector, so the formulas treat the world
    /// origin as the body's centre. The eccentricity vector is ((v²/μ − 1/r)r − (r·v)v/μ) with μ =
    /// G·mass; it points toward periapsis.
    /// </summary>
    private OrbitalParameters calculateOrbitalParameters(SpacialBody body)
    {
        OrbitalParameters parameters = new OrbitalParameters();
        Vector2 position = this.transform.position;
        float gravParam = body.mass * Constants.GRAVITATIONAL_CONSTANT;
        // Calculating Eccentricity
        parameters.Eccentricity = (velocity.sqrMagnitude / gravParam - 1 / position.magnitude) * position - Vector2.Dot(position, velocity) / (gravParam) * (velocity);
        // Rounding to three decimals makes near-circular orbits exact: a component of 0.0004
        // becomes 0, which lets the circular branch below be taken.
        parameters.Eccentricity.x = (float) System.Math.Round(parameters.Eccentricity.x, 3);
        parameters.Eccentricity.y = (float) System.Math.Round(parameters.Eccentricity.y, 3);
        // Calculating Semi-Major and Semi-Minor axis
        float specificMechanicalEnergy = (velocity.sqrMagnitude / 2) - (gravParam / position.magnitude);
        parameters.SemiMajorAxis = -gravParam / (2 * (specificMechanicalEnergy));
        parameters.linearEccentricity = parameters.SemiMajorAxis * parameters.Eccentricity.magnitude;
        // The periapsis distance is a(1 − e); the semi-minor axis becomes NaN when e exceeds 1.
        float periapsisDistance = parameters.SemiMajorAxis - parameters.linearEccentricity;
        parameters.SemiMinorAxis = parameters.SemiMajorAxis * Mathf.Sqrt(1 - parameters.Eccentricity.sqrMagnitude);
       
        // Calculating Apoapsis and Periapsis
        if(parameters.linearEccentricity == 0)
        {
            parameters.Apoapsis = new Vector2(parameters.SemiMajorAxis, 0);
            parameters.Periapsis = new Vector2(-parameters.SemiMajorAxis, 0);
        }
        else {
            // Example: a = 10 and e = 0.5 give c = 5, periapsis 5 along the eccentricity vector,
            // apoapsis 15 opposite it, and the centre 5 opposite it.
            parameters.Periapsis = parameters.Eccentricity.normalized * periapsisDistance;
            parameters.Apoapsis = -1 * parameters.Eccentricity.normalized * (2 * parameters.SemiMajorAxis - periapsisDistance);
        }

        // Calculating Ellipse Center 
        parameters.Center = (parameters.Eccentricity * (-1)).normalized * parameters.linearEccentricity;

        // Calculating Foci
        parameters.foci1 = body.transform.position;
        parameters.foci2 = parameters.Center - (Vector2)body.transform.position;

        // Apoapsis minus centre has length a, so arg is the cosine of the major-axis direction;
        // Acos gives 0 to 180 degrees, mirrored when the apoapsis lies below the x axis, and
        // values outside [-1, 1] fall back to 90.
        float arg = (parameters.Apoapsis.x - parameters.Center.x) / parameters.SemiMajorAxis;
        if (arg < -1 || arg > 1)
        {
            parameters.Angle = 90;
        }
        else {
            parameters.Angle = Mathf.Acos(arg) * Mathf.Rad2Deg;
            if (parameters.Apoapsis.normalized.y < 0)
            {
                parameters.Angle = 360 - parameters.Angle;
            }
        }
        return parameters;
    }

    /// <summary>
    /// Redraws the path only for ellipses (e &lt; 1); open orbits leave the line renderer showing
    /// its previous path.
    /// </summary>
    void calculateFuturePositions(SpacialBody body)
    {
        orbitParams = calculateOrbitalParameters(body);

        // Check if the orbit is an ellipse
        if (orbitParams.Eccentricity.sqrMagnitude < 1)
        {
            float semiMajorAxis = orbitParams.SemiMajorAxis;
            float semiMinorAxis = orbitParams.SemiMinorAxis;
            float ellipseCenterX = orbitParams.Center.x;
            float ellipseCenterY = orbitParams.Center.y;
            float ellipseAngle = orbitParams.Angle % 360;

            // Generate points along the ellipse
            int numPoints = 1000;
            Vector3[] points = new Vector3[numPoints + 1]; // +1 to close the loop

            // Define rotation quaternion
            Quaternion rotation = Quaternion.AngleAxis(ellipseAngle, Vector3.forward);

            // Define translation vector
            Vector3 translation = new Vector3(ellipseCenterX, ellipseCenterY, 0);

            // Sweeps theta from 0 to 2π over 1001 points, so the last point repeats the first;
            // each point is rotated by Angle about z and then moved to the centre.
            for (int i = 0; i <= numPoints; i++)
            {
                float theta = (float)i / numPoints * 2 * Mathf.PI;
                points[i] = new Vector3(
                    semiMajorAxis * Mathf.Cos(theta),
                    semiMinorAxis * Mathf.Sin(theta),
                    0
                );

                // Apply rotation and translation
                points[i] = rotation * points[i] + translation;
            }

            // Set positions for rendering
            lineRenderer.positionCount = points.Count();
            lineRenderer.SetPositions(points);
            lineRenderer.Simplify(0.01f);
        }
    }

}

[System.Serializable]
public struct OrbitalParameters
{
    public Vector2 Eccentricity;
    public float linearEccentricity;
    public Vector2 Apoapsis;
    public Vector2 Periapsis;
    public Vector2 Center;
    public Vector2 foci1;
    public Vector2 foci2;
    public float Angle;
    public float SemiMajorAxis;  // a
    public float SemiMinorAxis;  // b
}
