using UnityEngine;

// This script rotates object around the center along the true orbital path

public class Push : MonoBehaviour
{
    [SerializeField] Transform center;

    public float speed;

    void Start()
    {
        if (center == null)
        {
            // GameObject.Find returns null when no "Sun" exists, which leaves center null for the
            // check below.
            center = GameObject.Find("Sun")?.GetComponent<Transform>();
            if (center == null)
            {
                enabled = false;
            }
        }
    }


    void Update()
    {
        if (center != null)
        {
            // Speed is in degrees per second about the world up axis through the center; it
            // follows scaled time, so a pause stops the motion.
            transform.RotateAround(center.position, Vector3.up, speed * Time.deltaTime);
        }
    }
}
