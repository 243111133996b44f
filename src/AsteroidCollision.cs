using System.Collections.Generic;
using UnityEngine;

// this script handles what happens when an asteroid collides with a planet
public class AsteroidCollision : MonoBehaviour
{
    [SerializeField] private GameObject explosion; // explosion prefab 
    [SerializeField] private SolarSystem solarSystem; // the solar system script. it is needed to track the objective

    // built in function called when an asteroid collides with the sun or any planet;
    private void OnTriggerEnter(Collider other)
    {
        // making sure it only works whe the asteroid has smaller scale than the planet it collided to
        if(transform.localScale.x < other.gameObject.transform.localScale.x)
        {
            // removes the asteroid from the attractors' list so that other planets don't attract it
            if (gameObject.name != "Asteroid" && other.gameObject.name != "Asteroid")
            {
                Attractor attractor = gameObject.GetComponent<Attractor>();

                if(attractor != null)
                {
                    Attractor.attractors.Remove(attractor);
                }
                solarSystem.SunCollision(gameObject.name, other.gameObject.name);
            }

            else
            {
                solarSystem.PlanetCollision(gameObject.name, other.gameObject.name);
            }

            // doesn't instantiate the explosion prefab when the sun collides with something
            if(gameObject.CompareTag("star") == false && other.gameObject.CompareTag("star") == false)
            {
                // An all-zero quaternion is passed as the rotation here.
                GameObject explosionInstance = Instantiate(explosion, gameObject.transform.position,
                                                    new Quaternion(0, 0, 0, 0));
                // sets the proper scale for the explosion instance and sets it the parent of the collided object
                explosionInstance.transform.localScale = transform.localScale;
                // Parenting makes the explosion follow the body that was hit. The explosion is
                // removed after 20 s.
                explosionInstance.transform.parent = other.gameObject.transform;
                Destroy(explosionInstance, 20);
            }
            Destroy(gameObject);
        }
    }
}
