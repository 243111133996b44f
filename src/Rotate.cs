/*
 * Spins the object at speed degrees per second about its local up axis, or about its back axis
 * when rotationFixer is set.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private bool rotationFixer;

    private void Update()
    {
        if (!rotationFixer)
        {
            transform.Rotate(Vector3.up * Time.deltaTime * speed);
        }
        else 
        {
            transform.Rotate(Vector3.back * Time.deltaTime * speed);
        }
    }
}
