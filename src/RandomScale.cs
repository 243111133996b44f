using UnityEngine;

// This script applies non-uniform scaling to the object

public class RandomScale : MonoBehaviour
{
    [HeaderAttribute("Editable Scale Values")]

    [SerializeField] float minScale = 1.0f;
    [SerializeField] float maxScale = 5.0f;


    void Start()
    {
        // The float Range includes the maximum, so each axis is 1 to 5 with the default values.
        gameObject.transform.localScale = new Vector3(Random.Range(minScale, maxScale), Random.Range(minScale, maxScale), Random.Range(minScale, maxScale));
    }
}
