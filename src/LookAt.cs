using UnityEngine;

// This script should provide the position that object should be directed at

public class LookAt : MonoBehaviour
{
    [SerializeField] Transform target;

    [SerializeField] bool lookAway = false;

    void Update()
    {
        if (target == null)
        {
            // Falls back to the main camera; throws if no object carries the MainCamera tag.
            target = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Transform>();
        }

        // Rotate object towards the position of the target
        if (lookAway)
        {
            // Mirrors the target through this object, so the forward axis points straight away
            // from the target.
            transform.LookAt(2 * transform.position - target.position);
        }

        else
        {
            transform.LookAt(target);
        }
    }
}
