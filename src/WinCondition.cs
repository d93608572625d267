/*
 * Decides whether a level is won. Start draws the objective ellipse from objectiveOrbitParams'
 * semi-axes, centred on the origin and unrotated. Update polls the objective until it first holds,
 * then shows a countdown and checks again after secondsToValidate seconds; if it still holds, the
 * Win scene loads, and otherwise polling resumes. The objective comes from the first set flag
 * among lessThan, moreThan, isAlive and isNotAlive, and is compared against the rocket's
 * orbitParams and the rocketAlive flag that the rocket clears when it crashes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(LineRenderer))]
public class WinCondition : MonoBehaviour
{
    public OrbitalParameters objectiveOrbitParams; // Orbit that rocket needs to assume
    [HideInInspector]
    public bool rocketAlive = true;

    Rocket rocket;
    public bool drawOrbit = true;
    public bool equalTo;
    public bool lessThan;
    public bool moreThan;
    public bool isAlive;
    public bool isNotAlive;
    public Text secondsLeft;

    LineRenderer lineRenderer;
    // Objective Details

    public int secondsToValidate = 5;

    /// <summary>
    /// Set by the delayed recheck; once it is true, Update loads the Win scene on the next frame.
    /// </summary>
    bool conditionMetSecond = false;
    bool conditionMet = false;
    void Start()
    {
        rocket = GameObject.Find("Rocket").GetComponent<Rocket>();

        // Initialize the rocket to be alive
        rocketAlive = true;

        if (drawOrbit)
        {
            lineRenderer = this.GetComponent<LineRenderer>();

            // Generate points along the ellipse
            int numPoints = 1000;
            Vector3[] points = new Vector3[numPoints + 1]; // +1 to close the loop

            // Define rotation quaternion
            Quaternion rotation = Quaternion.AngleAxis(0, Vector3.forward);

            // Define translation vector
            Vector3 translation = new Vector3(0, 0, 0);

            for (int i = 0; i <= numPoints; i++)
            {
                float theta = (float)i / numPoints * 2 * Mathf.PI;
                points[i] = new Vector3(
                    objectiveOrbitParams.SemiMajorAxis * Mathf.Cos(theta),
                    objectiveOrbitParams.SemiMinorAxis * Mathf.Sin(theta),
                    0
                );

                // Apply rotation and translation
                points[i] = rotation * points[i] + translation;
            }

            // Set positions for rendering
            lineRenderer.positionCount = points.Length;
            lineRenderer.SetPositions(points);
            lineRenderer.Simplify(0.01f);

        }
    }

    void Update()
    {
        // Comparing with the value before polling finds the frame on which the objective first
        // holds.
        bool wasMet = conditionMet;
        if(!conditionMet)
        {
            setConditions();   
        }
        if(conditionMet && !wasMet)
        {
            // Starts one countdown and one delayed check each time the condition starts to hold.
            StartCoroutine(Countdown());
            Invoke("setConditionsFinal", secondsToValidate);
        }
        if (conditionMetSecond)
        {
            WinScreen();
        }

    }

    IEnumerator Countdown()
    {
        float duration = secondsToValidate;
        float normalizedTime = 0;
        // With secondsToValidate 5, the label shows 6 on the first frame, 3 halfway through, and 1
        // during the final second.
        while (normalizedTime <= 1f)
        {
            secondsLeft.text = ((int)(secondsToValidate - (normalizedTime * secondsToValidate))+1).ToString();
            normalizedTime += Time.deltaTime / duration;
            yield return null;
        }
    }

    /// <summary>
    /// Clearing conditionMet lets Update poll again and start a fresh countdown when the objective
    /// next holds.
    /// </summary>
    void setConditionsFinal()
    {
        if (metConditions())
        {
            conditionMetSecond = true;
        }
        else
        {
            conditionMet = false;
        }
    }

    void setConditions()
    {
        if (metConditions())
        {
            conditionMet = true;
        }
    }

    void reloadScene()
    {
        Debug.Log("Reloading scene");
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Returns true only for lessThan, moreThan or isAlive objectives; an isNotAlive objective
    /// returns false and schedules the win itself one second after the crash.
    /// </summary>
    bool metConditions()
    {
        // A crash fails every objective other than isNotAlive and schedules a reload three seconds
        // later.
        if (!rocketAlive && !isNotAlive)
        {
            Debug.Log("Reload scene?");
            Invoke("reloadScene", 3f);
            return false;
        }
        if (lessThan)
        {

            // A non-positive axis sum never passes; equal axes mean a circular target, which
            // passes when the rocket's apoapsis distance stays inside its radius, and otherwise
            // both rocket axes must be smaller.
            if (this.objectiveOrbitParams.SemiMajorAxis + this.objectiveOrbitParams.SemiMinorAxis > 0)
            {
                if(this.objectiveOrbitParams.SemiMajorAxis == this.objectiveOrbitParams.SemiMinorAxis)
                {
                    if (rocket.orbitParams.Apoapsis.magnitude < this.objectiveOrbitParams.SemiMajorAxis)
                    {
                        return true;
                    }
                }
                else if (rocket.orbitParams.SemiMajorAxis < this.objectiveOrbitParams.SemiMajorAxis
                                         && rocket.orbitParams.SemiMinorAxis < this.objectiveOrbitParams.SemiMinorAxis)
                {
                    return true;
                }
            }
        }
        else if (moreThan)
        {

            if (this.objectiveOrbitParams.SemiMajorAxis + this.objectiveOrbitParams.SemiMinorAxis > 0)
            {
                // For a circular target the periapsis distance must lie outside its radius;
                // otherwise both rocket axes must be larger.
                if (this.objectiveOrbitParams.SemiMajorAxis == this.objectiveOrbitParams.SemiMinorAxis)
                {
                    if (rocket.orbitParams.Periapsis.magnitude > this.objectiveOrbitParams.SemiMajorAxis)
                    {
                        return true;
                    }
                }
                else if (rocket.orbitParams.SemiMajorAxis > this.objectiveOrbitParams.SemiMajorAxis
                                        && rocket.orbitParams.SemiMinorAxis > this.objectiveOrbitParams.SemiMinorAxis)
                {
                    return true;
                }
            }
        }
        else if (isAlive)
        {
            return rocketAlive;
        }
        else if(isNotAlive)
        {
            if(!rocketAlive)
            {
                Invoke("WinScreen", 1f);
            }
        }

        
        return false;
    }

    void WinScreen()
    {
        Debug.Log("Win!");
        // Saves the scene name so the Win scene can restart it or advance from it.
        PlayerPrefs.SetString("LastScene", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("Win");
    }
}
