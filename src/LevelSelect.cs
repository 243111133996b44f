using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// this script managed the player selecting which simulation to play, and updates the UI based on the selection. it is also
// responsible for loading new scenes.
public class LevelSelect : MonoBehaviour
{
    [SerializeField] private LevelData[] levels;

    // the header for colors
    [Header("Colors")]
    Color32 whiteColor = new Color32(255, 255, 255, 255);
    Color32 orangeColor = new Color32(255, 128, 0, 255);

    // the header for the variables
    [Header("Variables")]
    private string selectedLevel = "";

    // the header for window
    [Header("Play Button")]
    [SerializeField] private Button playButton;
    [SerializeField] private Text playText;

    // built in function to consfigure the game at the start
    private void Awake()
    {
        // makes the mouse visible and available
        Time.timeScale = 1;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    // built in function for when the prgram runs
    private void Start()
    {
        // for each level it check if the starts parameter in the struct are empty or not
        foreach (var level in levels)
        {
            // starsCount is used to index into stars, so the array needs at least as many entries
            // as the highest saved score, up to 3.
            if(level.stars != null)
            {
                // it check the high score of the levels which the game retrieves from run time
                int starsCount = PlayerPrefs.GetInt(level.sceneName, 0);

                // if the level has been played, it unlock the buttons in the struct that need to be unlocked upon 
                // succesful run of the level, it also changes the stars to show how well the user performed
                if (starsCount > 0)
                {
                    // if this struct has buttons to unlock, it does its pupouse here
                    if (level.buttonsToUnlock != null)
                    {
                        foreach (var button in level.buttonsToUnlock)
                        {
                            button.interactable = true;
                            button.gameObject.GetComponentInChildren<Text>().color = whiteColor;
                        }
                    }

                    // changes the stars to corresponding texts
                    for (int i = 0; i < starsCount; i++)
                    {
                        level.stars[i].color = whiteColor; 
                    }
                }
            }
        }
    }

    // built in function called every frame to update the game
    void Update()
    {
        // if the player did not select a level, it disables the play button
        if (selectedLevel == "")
        {
            playButton.interactable = false;
        }

        // if the player pressed enter or the keypad enter, it starts the simulation
        else if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            StartSimulation();
        }
    }

    // this for loop is for each struct which has a level text, it checks the first element in the struct that is
    // a text, and checks its parent button to decide (if interactable) to color it white
    private void ResetTextColors()
    {
        // Every selection clears sandbox mode first, and the sandbox levels set it again after
        // this call.
        SimulationManager.sandboxMode = false;

        foreach (var level in levels)
        {
            // Only unlocked levels have their text reset to white, so locked ones keep their
            // greyed colour.
            if (level.levelText.gameObject.GetComponentInParent<Button>().interactable == true)
            {
                level.levelText.color = whiteColor;
            }
        }
    }

    // function to active the earth moon simulation, it changes the text of play button to fit the simulation, changes it sansdbox
    // to false for proper start of the simulation, it also selects the appropriate scene to load upon play button being pressed
    public void ActivateEarthMoon()
    {
        ResetTextColors();
        // Indexes into levels are fixed to the inspector order: 0 EarthMoon, 1 EmptyUniverse, 2
        // SolarSystem, 3 SolarSystem_Sandbox.
        levels[0].levelText.color = orangeColor;
        playButton.interactable = true;
        playText.text = "Play Earth and Moon Simulation";
        selectedLevel = "EarthMoon";
    }

    // function to activate the solar system simulation
    public void ActivateSolarSystem()
    {
        ResetTextColors();
        levels[2].levelText.color = orangeColor;
        playButton.interactable = true;
        playText.text = "Play Solar System Simulation";
        selectedLevel = "SolarSystem";
    }

    // function to activate the solar system sandbox simulation
    // at the end, it makes sandbox true essential for sandox games other than the universe
    public void ActivateSolarSystemSandbox()
    {
        ResetTextColors();
        levels[3].levelText.color = orangeColor;
        playButton.interactable = true;
        playText.text = "Play Solar System (Sandbox) Simulation";
        selectedLevel = "SolarSystem_Sandbox";
        SimulationManager.sandboxMode = true;
    }

    // function to activate empty universe simulation
    // at the end, it makes sandbox true essential for sandox games other than the universe
    public void ActivateEmptyUniverse()
    {
        ResetTextColors();
        levels[1].levelText.color = orangeColor;
        playButton.interactable = true;
        playText.text = "Play Empty Universe (Sandbox) Simulation";
        selectedLevel = "EmptyUniverse";
        SimulationManager.sandboxMode = true;
    }

    // function to call ChangeScene coroutine with the parameter being the selected level name, before activated certain lines need to be executed
    public void StartSimulation()
    {
        StartCoroutine(ChangeScene(selectedLevel));
    }

    // function to quit the game
    public void QuitGame()
    {
        Application.Quit();
    }

    // coroutine function for changing scene, fades the screen to black, waits for the length of fading time (calculated once fading started),
    // and moved to the wanted scene
    IEnumerator ChangeScene(string destination)
    {
        // This runs at the current time scale. LevelSelect's Awake sets it to 1 so the wait can
        // finish.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}

// a class that is like the struct in C++ (not really class, instead an instantiable group of variables)
// this class is for each button in level select screen, at the inspector view we can see all the variables
// most of them are just assigned none, except the two fields at the end; star and ButtonToUnlock
[System.Serializable]
public class LevelData
{
    public string sceneName;
    public Text levelText;
    public Image[] stars;
    public Button[] buttonsToUnlock;
}
