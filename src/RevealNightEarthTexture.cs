/*
 * Each frame passes darkSide's position and forward vector to this renderer's material; Start
 * disables the component when darkSide is unassigned, so Update never runs.
 */
using UnityEngine;

public class RevealNightEarthTexture : MonoBehaviour
{
    [SerializeField] private Transform darkSide;

    void Start()
    {
        if (!darkSide)
        {
            this.enabled = false;
        }
    }

    void Update()
    {
        GetComponent<Renderer>().material.SetVector("_LightPos", darkSide.position);
        GetComponent<Renderer>().material.SetVector("_LightDir", darkSide.forward);
    }
}
