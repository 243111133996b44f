using System.Collections.Generic;
using UnityEngine;

// This script should destroy objects if they collide with another object that is bigger or has greater mass

public class CollisionManager : MonoBehaviour
{
    [SerializeField] GameObject explosion;


    void OnCollisionEnter(Collision collider)
    {
        // A black hole hit by an ordinary body does nothing here; the other body destroys itself
        // from its own handler.
        if (gameObject.CompareTag("BlackHole") && !collider.gameObject.CompareTag("BlackHole"))
        {
            return;
        }


        else if (collider.gameObject.CompareTag("BlackHole") && !gameObject.CompareTag("BlackHole"))
        {
            DestroyGameObject(collider);
        }

        else if (collider != null)
        {
            // If the object is smaller than the other one it should be destroyed
            if (transform.localScale.x < collider.transform.localScale.x)
            {
                DestroyGameObject(collider);
            }

            // If the two objects are same size they should compare their instance ID's and compare them.
            // Object with smaller ID will be destroyed. This is done to prevent the attraction and collision calculations.
            else if (transform.localScale.x == collider.transform.localScale.x)
            {
                // Instance IDs differ, so only one of two equal-size bodies is removed.
                if (gameObject.GetInstanceID() < collider.gameObject.GetInstanceID())
                {
                    DestroyGameObject(collider);
                }
            }
        }
    }

    void DestroyGameObject(Collision collider)
    {
        // No explosion when a star or black hole is involved.
        if (!gameObject.CompareTag("star") && !collider.gameObject.CompareTag("star"))
        {
            if (!gameObject.CompareTag("BlackHole") && !collider.gameObject.CompareTag("BlackHole"))
            {
                if (explosion != null)
                {
                    // Parented to the survivor so the effect moves with it, and removed after 20
                    // s.
                    GameObject expl = Instantiate(explosion, transform.position, new Quaternion(0, 0, 0, 0));
                    expl.transform.localScale = transform.localScale * 2.0f;
                    expl.transform.parent = collider.transform;
                    Destroy(expl, 20.0f);
                }
            }
        }

        Attractor attractor = gameObject.GetComponent<Attractor>();
        if (attractor != null)
        {
            // Gives one last pull toward the survivor before removal; when an ordinary body hits a
            // black hole, this step is skipped.
            if (!collider.gameObject.CompareTag("BlackHole") || gameObject.CompareTag("BlackHole"))
            {
                if (collider.gameObject.CompareTag("BlackHole") || !gameObject.CompareTag("BlackHole"))
                {
                    // Throws if the survivor has no Attractor, which would skip the removal and
                    // Destroy below.
                    attractor.Attract(collider.gameObject.GetComponent<Attractor>());
                }
            }
            // Removed at once, so nothing is pulled toward it before the Destroy at the end of the
            // frame.
            Attractor.attractors.Remove(attractor);
        }
        Destroy(gameObject);
    }
}
