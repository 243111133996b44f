using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This script is associated with the solar system simulation. it tracks 3 objectives and displays them. it also starts the
// final results screen, and saves the game progress
public class SolarSystem : MonoBehaviour
{
    // the header for the planets section in the inspector
    [Header("planets")]
    [SerializeField] private Transform sun;
    [SerializeField] private Transform mecury;
    [SerializeField] private Transform venus;
    [SerializeField] private Transform earth;
    [SerializeField] private Transform mars;
    [SerializeField] private Transform jupiter;
    [SerializeField] private Transform saturn;
    [SerializeField] private Transform uranus;
    [SerializeField] private Transform neptune;
    [SerializeField] private Push asteroidBelt;

    // the header for the UI elements section in the inspector
    [Header("UI Elements")]
    [SerializeField] private Text objective1Text;
    [SerializeField] private Text objective1StateText;
    [SerializeField] private Text objective2StateText;
    [SerializeField] private Text objective3StateText;

    // the header for the UI Results section in the inspector
    [Header("UI Results")]
    [SerializeField] private GameObject simulationOverScreen; // the game object of the unneeded screen at the start of level, it'd be enabled at the end of the level
    [SerializeField] private Text resultState;
    [SerializeField] private Image objective1ResultStar;
    [SerializeField] private Text objective1ResultText;
    [SerializeField] private Image objective2ResultStar;
    [SerializeField] private Text objective2ResultText;
    [SerializeField] private Image objective3ResultStar;
    [SerializeField] private Text objective3ResultText;
    [SerializeField] private Button mainMenuButton; // the button on the final results screen where the player goes back to the level select screen

    // the header for the variables
    [Header("Variables")]
    private bool objective1Completed = false;
    private bool objective1Failed = false;
    public bool objective2Failed = false;
    public bool objective3Failed = false;
    private bool simulationOver = false;

    // colors
    Color32 green = new Color32(0, 255, 0, 255);
    Color32 red = new Color32(255, 0, 0, 255);

    // the header for game variables
    [Header("Game Variables")]
    float minHabitableZone = 1200f;
    float maxHabitableZone = 1800f;
    [SerializeField] private float timeLeft = 300;

    // built in function for when the program start executing
    private void Start()
    {
        objective1Text.text = "Keep The Earth in a habitable zone for " + timeLeft.ToString() + " seconds " +
                       "(" + (minHabitableZone / 10).ToString() + " million km" + " - " + (maxHabitableZone / 10).ToString() + " million km" + ")"; 
    }

    // built in function called every frame to update the GameObject
    void Update()
    {
        Timer();

        // slow start for asteroid belt animation (looks better)
        if(SimulationManager.simulationStarted == true && asteroidBelt.speed == 0)
        {
            asteroidBelt.speed = 0.5f;
        }

        // The Earth can be destroyed by a collision, so the check skips the per-frame distance
        // logic once it is gone.
        if(earth != null)
        {
            // calculates the distance between the earth and the sun
            float earthSunDistance = Vector3.Distance(sun.position, earth.position);

            // EndSimulation sets simulationOver right away, so repeated calls from later frames
            // are blocked.
            if (objective1Failed == true)
            {
                if (simulationOver == false)
                {
                    StartCoroutine(EndSimulation(false, 3f));
                }

                objective1StateText.text = "Failed\n(Earth left The Sun's habitable zone)";
                objective1StateText.color = red;
            }

            // displays the current distance while the level is active
            else if (objective1Completed == false)
            {
                // One scene unit is shown as 100000 km. For example, 1500 units is 150,000,000 km.
                float distance = earthSunDistance * 100000;

                objective1StateText.text = "Current Distance: " + distance.ToString("n0") + " km" + "\nTime Left: "
                                                + Mathf.Round(timeLeft).ToString() + " s";
            }

            // once the earth gets out of the habitable zone, it fails the mission
            if(earthSunDistance < minHabitableZone || earthSunDistance > maxHabitableZone)
            {
                objective1Failed = true;
            }
        }
    }

    // function for when planets collide with each other, only the second objective fails
    public void PlanetCollision(string planet, string collidedToPlanet)
    {
        objective2Failed = true;
        objective2StateText.text = "Failed\n(" + planet + " collided with " + collidedToPlanet + ")";
        objective2StateText.color = red;
    }

    // function for when planets collide with the sun, the third objective fails, and the first one too when it is the Earth
    public void SunCollision(string planet, string collidedToPlanet)
    {
        // Losing the Earth ends the level early as a failure. Any other body hitting the sun only
        // fails objective 3.
        if(planet == "Earth")
        {
            objective1Failed = true;

            if (simulationOver == false)
            {
                StartCoroutine(EndSimulation(false, 3f));
            }

            objective1StateText.text = "Failed\n(" + planet + " collided with " + collidedToPlanet + ")";
            objective1StateText.color = red;
        }

        objective3Failed = true;
        objective3StateText.text = "Failed\n(" + planet + " collided with " + collidedToPlanet + ")";
        objective3StateText.color = red;
    }

    // this is for the survive objective, it starts decremeinting the time at start, and checks if the second objective is completed
    // to compelte the mission
    private void Timer()
    {
        // prevents working before level actually starts
        if(SimulationManager.simulationStarted == true)
        {
            timeLeft -= Time.deltaTime;
        }

        // after enough time passes, it checks which objectives are failed 
        // then those which might be failed remains the same, otherwise they become complete, also end the simulation
        if (timeLeft < 0 && simulationOver == false)
        {
            objective1Completed = true;
            objective1StateText.text = "Completed";
            objective1StateText.color = green;

            if (objective2Failed == false)
            {
                objective2StateText.text = "Completed";
                objective2StateText.color = green;
            }

            if (objective3Failed == false)
            {
                objective3StateText.text = "Completed";
                objective3StateText.color = green;
            }

            if (simulationOver == false)
            {
                StartCoroutine(EndSimulation(true, 3f));
            }
        }
    }

    // this is a coroutine function, that temporarily pauses the code and resumes after a specified delay (delayTime)
    // it makes the final results screen, and sets all the approriate values finishes
    private IEnumerator EndSimulation(bool success, float delayTime)
    {
        simulationOver = true; // prevents repetition of same behavior every frame

        yield return new WaitForSeconds(delayTime);

        simulationOverScreen.SetActive(true);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        Time.timeScale = 0f;

        // sets the objective state text at the proper locations
        objective1ResultText.text = objective1StateText.text;
        objective2ResultText.text = objective2StateText.text;
        objective3ResultText.text = objective3StateText.text;

        // sets the values to failed, when the simulation ends faster than these values are assigned to objective state text
        if(objective2ResultText.text == "")
        {
            objective2ResultText.text = "Failed";
        }
        if(objective3ResultText.text == "")
        {
            objective3ResultText.text = "Failed";
        }

        // if succeeded, sets the state text to successful, removes the gray stars, and gives value to the total number of stars
        if (success == true)
        {
            resultState.text = "Completed";
            resultState.color = green;

            // increments the variable totalStarsEarned for each objective not failed
            int totalStarsEarned = 0;

            if (objective1Failed == false)
            {
                objective1ResultStar.color = new Color32(255, 255, 255, 255);
                objective1ResultText.color = green;
                totalStarsEarned++;
            }

            if (objective2Failed == false)
            {

                objective2ResultStar.color = new Color32(255, 255, 255, 255);
                objective2ResultText.color = green;
                totalStarsEarned++;
            }

            if (objective3Failed == false)
            {
                objective3ResultStar.color = new Color32(255, 255, 255, 255);
                objective3ResultText.color = green;
                totalStarsEarned++;
            }

            // saves the number of stars into memory, and assigns it in the level select screen once GO HOME button is pressed,
            // as it should not override the stars count when the player does not perform as well
            if (totalStarsEarned > PlayerPrefs.GetInt("SolarSystem", 0))
            {
                PlayerPrefs.SetInt("SolarSystem", totalStarsEarned);
            }

            mainMenuButton.interactable = true;
        }
    }

    // function to fade the screen to black and go back to the level select screen
    public void MainMenu()
    {
        StartCoroutine(ChangeScene("LevelSelect"));
    }

    // function to fade the screen to black and restart the level
    public void Restart()
    {
        // gets the active scene
        StartCoroutine(ChangeScene(SceneManager.GetActiveScene().name));
    }

    // coroutine to set the timeScale properly, fade the screen to black, and move to the destination scene
    IEnumerator ChangeScene(string destination)
    {
        // Without this, the fade wait would never finish after the game is paused at a time scale
        // of 0.
        Time.timeScale = 1;
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}
