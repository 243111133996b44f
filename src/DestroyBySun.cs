using System.Collections.Generic;
using UnityEngine;

// This script is for planets that are destroyed with the sun, for example: planets that stray away from the orbit. then when they get too
//    close to the sun, this script will notify the objective tracking script to update the UI.
public class DestroyBySun : MonoBehaviour
{
    [SerializeField] private Transform sun;
    [SerializeField] private SolarSystem solarSystem;

    private void Update()
    {
        // when it gets too close to the sun, it destroys it
        if((sun.position - transform.position).sqrMagnitude < sun.localScale.x * sun.localScale.x / 4)
        {
            solarSystem.SunCollision(gameObject.name, "The Sun");

            // removes it from the attractors' list so that other planets don't attract it for a little bit
            // until it actually gets destroyed
            Attractor.attractors.Remove(gameObject.GetComponent<Attractor>());

            Destroy(gameObject);
        }
    }
}
