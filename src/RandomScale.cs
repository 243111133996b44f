using UnityEngine;

// This script applies non-uniform scaling to the object

public class RandomScale : MonoBehaviour
{
    [HeaderAttribute("Editable Scale Values")]

    [SerializeField] float minScale = 1.0f;
    [SerializeField] float maxScale = 5.0f;


    void Start()
    {
        // The float Range includes the maximum, so adding 1 widens the range to 1 to 6 with the
        // default values.
        gameObject.transform.localScale = new Vector3(Random.Range(minScale, maxScale + 1.0f), Random.Range(minScale, maxScale + 1.0f), Random.Range(minScale, maxScale + 1.0f));
    }
}
