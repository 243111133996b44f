using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This script is responsible for managing the Earth and Moon simulation. it tracks two different objectives, displays them
// on the UI, and initiates an ending screen based on the outcome of the simulation. it also manages the explosion particles.
public class MoonEarth : MonoBehaviour
{
    // the header for the planet section in the inspector
    [Header("Planets")]
    [SerializeField] private Transform earth;
    [SerializeField] private Transform moon;
    [SerializeField] private Transform sun;

    // the header for the game variables in the inspector
    [Header("Game Variables")]
    [SerializeField] private float timeLeft = 300;
    /// <summary>
    /// Distances are in kilometres, compared against the scene distance times 1000, so 360000 km is
    /// 360 scene units between the Earth and Moon positions.
    /// </summary>
    [SerializeField] private float minDistance = 360000;
    [SerializeField] private float maxDistance = 420000;
    /// <summary>
    /// Passing this distance fails objective 1 and ends the level as a failure, even if the timer
    /// is still running.
    /// </summary>
    [SerializeField] private float leaveOrbitDistance = 1000000;

    // the header for the UI elements section in the inspector
    [Header("UI Elements")]
    [SerializeField] private Text objective1Text;
    [SerializeField] private Text objective1StateText;
    [SerializeField] private Text objective2StateText;
    [SerializeField] private Text objective3Text;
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
    bool Objective1Completed = false;
    bool Objective1Failed = false;
    bool Objective2Failed = false;
    bool Objective3Failed = false;
    bool simulationOver = false;
    /// <summary>
    /// Set only by ChangeScene and never cleared, because the scene is replaced soon after.
    /// </summary>
    bool isLoadingNewScene = false; // when press a button to restart or go to main menu, used to set the time scale properly

    // the header section for the particle effects
    [Header("Particle Effects")]
    [SerializeField] private GameObject explosion; // a particle effect prefab to be instantiated upon destruction of planets
    private bool explosionOccurred;

    // colors
    Color32 green = new Color32(0, 255, 0, 255);
    Color32 red = new Color32(255, 0, 0, 255);

    // built in function for when the program start executing
    private void Start()
    {
        // timeLeft is read here before Update decrements it, so the text shows the full starting
        // value.
        objective1Text.text = "Stay in The Earth's orbit for " + timeLeft.ToString() + " seconds"; 
        objective3Text.text = "Keep The Moon between " + minDistance.ToString()
                              + "km and " + maxDistance.ToString() + "km distance from The Earth"; 
    }

    // built in function called every frame to update the game
    private void Update()
    {
        // Timer runs before CheckDistance, so a frame that both finishes the timer and crosses a
        // limit marks objective 1 completed first.
        Timer(); // functionality of first objective
        CheckDistance(); // functionality of two other objectives
        
        // this if statement makes the timeScale gradually slow down after the objective 2 fails
        if(Objective2Failed == true)
        {
            // After the collision the world runs slowly until the results screen appears. It is
            // paused once the screen is shown and no fade is running. It returns to normal speed
            // while a fade or scene change is in progress, so the fade is not stretched out.
            if(simulationOverScreen.activeSelf == true && Fading.isFading == false)
            {
                Time.timeScale = 0;
            }
            else if(isLoadingNewScene == true || SimulationManager.isResetting == true || SimulationManager.isQuitting == true || Fading.isFading == true)
            {
                Time.timeScale = 1;
            }
            else if(!simulationOverScreen.activeSelf)
            {
                Time.timeScale = 0.2f;
            }
        }
    }

    // this function is for the timer of the objective1
    private void Timer()
    {
        // decrements the timer till it reaches 0 
        if(SimulationManager.simulationStarted == true)
        {
            // Time.deltaTime is scaled, so the countdown slows with the 0.2 time scale and stops
            // at 0.
            timeLeft -= Time.deltaTime;
        }

        // when timer reaches 0 it makes objective 1 completed, and declares simulation over for objective 1
        if(timeLeft < 0 && simulationOver == false)
        {
            Objective1Completed = true;
            objective1StateText.text = "Completed";
            objective1StateText.color = green;

            simulationOver = true; // stops the same behavior from repeating every frame
            StartCoroutine(EndSimulation(true, 1f));
        }

        // changes the state text in the UI to represent the time left of the mission
        if(Objective1Completed == false && Objective1Failed == false)
        {
            objective1StateText.text = "Time Left: " + Mathf.Round(timeLeft).ToString() + " s";
        }
    }

    // this function is for the other two objectives
    private void CheckDistance()
    {
        // calculates the distance between the two planets in kilometers
        float distance = Vector3.Distance(earth.position, moon.position) * 1000;

        // if the moon adds much to the distance, then the leave orbit mission will fail
        if(distance > leaveOrbitDistance || Objective2Failed == true)
        {
            Objective1Failed = true;
            objective1StateText.text = "Failed";
            objective1StateText.color = red;

            if (simulationOver == false)
            {
                simulationOver = true; // stops the same behavior from repeating every frame
                StartCoroutine(EndSimulation(false, 1f));
            }
        }

        // if the mission is completed, the other two will be completed
        if (Objective1Completed == true)
        {
            if(Objective2Failed == false)
            {
                objective2StateText.text = "Completed";
                objective2StateText.color = green;
            }
            if(Objective3Failed == false)
            {
                objective3StateText.text = "Completed";
                objective3StateText.color = green;
            }
        }

        else
        {
            // if the earth and moon collided, objective 2 fails
            if(distance < (earth.localScale.x * 1000 / 2) + (moon.localScale.x * 1000 / 2 + 100))
            {
                // makes sure it's only executed once
                if (explosionOccurred == false)
                {
                    explosionOccurred = true;
                    // disables gravity and collider makes the explosion of the earth look better 
                    moon.gameObject.GetComponent<SphereCollider>().enabled = false;
                    // Making the bodies kinematic freezes them in place, so the repeated
                    // explosions below keep spawning at the same point.
                    moon.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                    earth.gameObject.GetComponent<SphereCollider>().enabled = false;
                    earth.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                    // instantiates the explosion prefab
                    Instantiate(explosion, moon.transform.position, Quaternion.Euler(0, -180, 0) * moon.transform.rotation);
                }

                // multiple explosions that has a random chance of appearing for 1 out of 19 every frame
                else if (Random.Range(1, 20) == 1 && simulationOverScreen.activeSelf == false)
                {
                    Instantiate(explosion, moon.transform.position, Quaternion.Euler(0, -180, 0) * moon.transform.rotation);
                }

                Objective2Failed = true;
                objective2StateText.text = "Failed";
                objective2StateText.color = red;
            }

            // Once a distance reading has been shown, it stays until a later frame shows "Failed".
            // The failure is only displayed on the frame after it is detected.
            if (Objective3Failed == false)
            {
                objective3StateText.text = "Current Distance: " + Mathf.Round(distance).ToString() + "km";

                // the objective 3 (distance range objective) fails if they are closer or farther than the allowed range
                if (distance < minDistance || distance > maxDistance)
                {
                    Objective3Failed = true;
                }
            }

            else
            {
                objective3StateText.text = "Failed";
                objective3StateText.color = red;
            }
        }
    }

    // this is a coroutine, it temporarily pauses the execution of the code and resumes after a specified delay (delayTime)
    // it sets all the necessary game values for after simulation finishes
    private IEnumerator EndSimulation(bool success, float delayTime)
    {
        // WaitForSeconds uses scaled time. After a collision at 0.2 time scale, the 1 s delay
        // takes about 5 real seconds.
        yield return new WaitForSeconds(delayTime);

        // activates the final results screen
        simulationOverScreen.SetActive(true);

        // makes the mouse available
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        // stops the simulation
        Time.timeScale = 0f;

        // completion procedure
        if (success == true)
        {
            resultState.text = "Completed";
            resultState.color = green;

            // it disables the gray stars, change the text of the state texts to represent proper text values, sets the color,
            //    and increments the variable totalStarsEarned that is used to decide the level completion stars in the level select screen
            int totalStarsEarned = 0;

            if(Objective1Failed == false)
            {
                objective1ResultStar.color = new Color32(255, 255, 255, 255);
                objective1ResultText.text = "Completed";
                objective1ResultText.color = green;
                totalStarsEarned++;
            }

            if(Objective2Failed == false)
            {

                objective2ResultStar.color = new Color32(255, 255, 255, 255);
                objective2ResultText.text = "Completed";
                objective2ResultText.color = green;
                totalStarsEarned++;
            }

            if(Objective3Failed == false)
            {
                objective3ResultStar.color = new Color32(255, 255, 255, 255);
                objective3ResultText.text = "Completed";
                objective3ResultText.color = green;
                totalStarsEarned++;
            }

            // this saves the total stars number to run time, and increments the level select screen if it earned more stars
            // than the last time. it must be earned in here to show up in the level select screen
            if (totalStarsEarned > PlayerPrefs.GetInt("EarthMoon", 0))
            {
                PlayerPrefs.SetInt("EarthMoon", totalStarsEarned);
            }

            // activates the button on the screen to get back to the main menu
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
        // Time must run at normal speed before the fade starts, because WaitForSeconds below uses
        // scaled time and would stall at a time scale of 0.
        Time.timeScale = 1; // needed to fade to black properly, the timeScale might be very low at this point
        // This flag tells Update to hold the time scale at 1, so it doesn't re-pause the game
        // while the fade runs.
        isLoadingNewScene = true;
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}
