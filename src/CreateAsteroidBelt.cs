using UnityEngine;

// This script should spawn astreroids in the random zone between other planets.
// This zone replicates an asteroid belt between planets.

public class CreateAsteroidBelt : MonoBehaviour
{
    [SerializeField] int count = 10;                            // Number of asteroids to be spawned
    [SerializeField] float minDistance = 3300.0f;               // Minimal distance between other planets
    [SerializeField] float maxDistance = 4750.0f;               // Maximal distance between other planets
    [SerializeField] Transform centerObject;                    // Astreoid's center of the rotation
    [SerializeField] GameObject prefab;                         // Object that is going to be spawned


    void Start()
    {
        // Calculate all needed values
        Vector3 center = centerObject.transform.position;
        for (int i = 0; i < count; i++)
        {
            Vector3 pos = RandomCircle(center, minDistance, maxDistance);
            // Turns each asteroid's local x axis toward the belt center.
            Quaternion rot = Quaternion.FromToRotation(Vector3.right, center - pos);

            // Spawn the prefab with all of the required values
            Instantiate(prefab, pos, rot);
        }
    }


    // Calculate needed distance and position of the asteroids
    Vector3 RandomCircle(Vector3 center, float min, float max)
    {
        // An even angle around the center; radii are drawn separately for x and z, so each spot is
        // off the circle and lands in a band 3300 to 4750 wide, not a ring.
        float ang = Random.value * 360;
        Vector3 pos;
        pos.x = center.x + Random.Range(minDistance, maxDistance) * Mathf.Sin(ang * Mathf.Deg2Rad);
        // Vertical spread is ±minDistance/20, ±165 with the default values, so the belt stays
        // thin.
        pos.y = center.y + Random.Range(minDistance / (-20), minDistance / 20) * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z + Random.Range(minDistance, maxDistance) * Mathf.Cos(ang * Mathf.Deg2Rad);

        return pos;
    }
}
