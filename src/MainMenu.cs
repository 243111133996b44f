using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// this script is responsible for handling the input on the very first screen of the game. It fades to black to move the next scene
public class MainMenu : MonoBehaviour
{
    private void Update()
    {
        // Pressing Enter again during the fade starts another ChangeScene coroutine.
        if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            StartCoroutine(ChangeScene("LevelSelect"));
        }
    }

    IEnumerator ChangeScene(string destination)
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}
