using System.Collections.Generic;
using UnityEngine;

// This script provides gravity and attraction force for the objects inside their radius of attraction
// Everything in galaxies and planetary systems revolves around objects with creater mass

[RequireComponent(typeof(Rigidbody))]
public class Attractor : MonoBehaviour
{
    /// <summary>
    /// Shared across all attractors; filled in OnEnable and emptied in OnDisable, which also runs
    /// when a planet is destroyed.
    /// </summary>
    public static List<Attractor> attractors;

    Rigidbody rb;

    // The force of gravity in Unity Engine
    float G = 6.67f;


    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        if (rb == null)
        {
            Debug.Log("Error: Failed to get access to rigidbody component on " + gameObject);
            enabled = false;
        }
    }

    // Store all planets with specific mass in array every time they're activated
    void OnEnable()
    {
        if (attractors == null)
        {
            attractors = new List<Attractor>();
        }

        attractors.Add(this);
    }

    // Remove planets from the array every time they're deactivated or destroyed
    void OnDisable()
    {
        if (attractors != null)
        {
            attractors.Remove(this);
        }
    }


    void FixedUpdate()
    {
        // Each attractor pushes force onto every other one, so each pair is handled from both
        // sides each physics step.
        if (SimulationManager.simulationStarted && attractors != null)
        {
            foreach (Attractor attractor in attractors)
            {
                if (attractor != this)
                {
                    Attract(attractor);
                }
            }
        }
    }


    // The method that handles the amount of force that an object is gonna attract others with
    public void Attract(Attractor objToAttract)
    {
        Rigidbody rbToAttract = objToAttract.rb;

        Vector3 direction = rb.position - rbToAttract.position;
        float distance = direction.magnitude;

        // Inverse square law: doubling the distance cuts the force to a quarter; at distance 0
        // this divides by zero and the force is not finite.
        float forceMagnitude = (G * (rb.mass * rbToAttract.mass) / Mathf.Pow(distance, 2));
        // The direction points from the other body toward this one, so the force pulls the other
        // body in.
        Vector3 gravityForce = direction.normalized * forceMagnitude;
        rbToAttract.AddForce(gravityForce);
    }
}
