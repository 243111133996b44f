using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script should fade game level during it's start or end

public class Fading : MonoBehaviour
{
    public static bool isFading;

    /// <summary>
    /// Alpha change per second of scaled time; a full fade from 1 to 0 takes 1.25 s.
    /// </summary>
    float fadeSpeed = 0.8f;         // Fading speed
    /// <summary>
    /// Lower GUI.depth draws on top, so -1000 keeps the cover above other OnGUI elements.
    /// </summary>
    int drawDepth = -1000;          // Texture depth order (lower number - in front of other textures)
    /// <summary>
    /// Starts at 1 with fadeDir -1 so every scene opens black and fades in.
    /// </summary>
    float alpha = 1.0f;             // Texture alpha value
    int fadeDir = -1;               // Fade direction (in: -1, out: 1)

    float enterAudioDelay = 5.0f;          // Delay in seocnds for activation of the sound
    float exitAudioDelay = 1.0f;           // Delay in seocnds for deactivation of the sound
    
    [SerializeField] Texture2D fadeOutTexture;      // Texture that is going to be faded


    void Start()
    {
        // Muted on scene start so the FadeSound(1) ramp begins from silence and reaches full
        // volume after 5 s.
        AudioListener.volume = 0.0f;
        StartCoroutine(FadeSound(1));
        isFading = false;
    }

    void OnGUI()
    {
        // Fading screen in and out ove time
        alpha += fadeDir * fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha);

       // Set color and alpha values to GUI 
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), fadeOutTexture);
    }

    // Method that is used to fade screen and audio
    public float BeginFade(int direction)
    {
        isFading = true;
        StartCoroutine(FadeSound(-1));
        fadeDir = direction;

        // Returns the seconds a full fade takes, which the caller waits.
        return 1.0f / fadeSpeed;
    }

    // Making the background sounds fade in or out
    IEnumerator FadeSound(int fadeDirection)
    {
        float elapsedTime = 0.0f;
        // Both ramps start from the current volume, so a fade out begun during the fade in goes
        // down from the partial level.
        float currentVolume = AudioListener.volume;
        

        // Fading and muting background noise (music, ambience, etc.)
        if (fadeDirection == -1)
        {
            while (elapsedTime < exitAudioDelay)
            {
                elapsedTime += Time.deltaTime;
                // The lerp factor passes 1 on the last step and Mathf.Lerp clamps it, so the
                // volume ends exactly at the target.
                AudioListener.volume = Mathf.Lerp(currentVolume, 0.0f, (elapsedTime / exitAudioDelay));
                yield return null;
            }

            // Not needed, but added just to clarify that background noises are completely muted
            yield break;
        }
        

        else
        {
            while (elapsedTime < enterAudioDelay)
            {
                elapsedTime += Time.deltaTime;
                AudioListener.volume = Mathf.Lerp(currentVolume, 1.0f, (elapsedTime / enterAudioDelay));
                yield return null;
            }
        }
    }
}
