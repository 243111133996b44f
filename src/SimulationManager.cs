using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This script should start simulation and provide absence of unnecesseary forces on planets. 
// It should allow manage time of simulation and resetting level.

public class SimulationManager : MonoBehaviour
{
    // Script that is responsible for starting and reseting simulation

    [HeaderAttribute("Variables")]

    // Distance multiplier between planets compared to the real distance
    public float distanceMultiplier = 1.0f;
    // Diameter of planet multiplier compared to the real diameter
    public float diameterMultiplier = 1.0f;
    // Planet mass multiplier (because in Unity Engine mass is measured in different units)
    public float massMultiplier = 1.0f;

    /// <summary>
    /// Static so Attractor and EditPlanets can read it without a reference; Awake clears it to
    /// false on every scene load.
    /// </summary>
    public static bool simulationStarted;
    /// <summary>
    /// Static and never set here; edit mode after the start and the sandbox branch of EditButton
    /// depend on it being true.
    /// </summary>
    public static bool sandboxMode;
    /// <summary>
    /// True only while R is held with time running; cleared in the same frame the key is no longer
    /// held.
    /// </summary>
    public static bool isResetting;
    public static bool isQuitting;


    [HeaderAttribute("UI Elements")]

    [SerializeField] GameObject startText;
    [SerializeField] GameObject resettingWarningText;
    [SerializeField] GameObject quittingWarningText;
    [SerializeField] GameObject speedHelpText;
    [SerializeField] Button speedSlowButton;
    [SerializeField] Text speedSlowText;
    [SerializeField] Button speedNormalButton;
    [SerializeField] Text speedNormalText;
    [SerializeField] Button speedFastButton;
    [SerializeField] Text speedFastText;

    [HeaderAttribute("Scripts")]

    // Rigidbodies that influence other objects gravitationaly
    [SerializeField] Rigidbody[] disabledRigidbodies;

    // Scripts that control gravitaiton caused by objects and creating physical interactions between them
    [SerializeField] Attractor[] disabledPhysics;

    // Scripts that helps us rotate objects
    [SerializeField] Rotate[] disablesScripts;
    EditPlanets[] editPlanets;

    [HeaderAttribute("Animators")]

    Animator resettingAnimator;
    Animator quittingAnimator;

    // Colors that are used in UI
    [HeaderAttribute("Colors")]
    private Color32 whiteColor = new Color32(255, 255, 255, 255);
    private Color32 orangeColor = new Color32(255, 255, 0, 255);

    // Speed of simulation <slow, normal, fast>
    [SerializeField] float slowSpeed = 1.0f;
    [SerializeField] float normalSpeed = 2.0f;
    [SerializeField] float fastSpeed = 5.0f;

    /// <summary>
    /// Seconds of real time the reset or quit key must be held; it is decremented by scaled
    /// deltaTime, so it is rescaled by timeScale when a key goes down or up.
    /// </summary>
    float resetTime = 1.5f;


    /// <summary>
    /// Awake runs before any Attractor.OnEnable in this scene, so clearing the static list here
    /// drops attractors left over from the previous scene.
    /// </summary>
    private void Awake()
    {
        // Clear attractors so planets don't attract each other
        Attractor.attractors = null;
        simulationStarted = false;
    }

    private void Start()
    {
        // At the start of game start at slow speed
        Time.timeScale = slowSpeed;

        // Both warning texts must carry an Animator, or the speed assignments in Update throw.
        resettingAnimator = resettingWarningText.GetComponent<Animator>();
        quittingAnimator = quittingWarningText.GetComponent<Animator>();


        // Freeze rigidbodies until the simulation is started
        foreach (Rigidbody rb in disabledRigidbodies)
        {
            // Kinematic bodies ignore AddForce, so attraction and launch speeds have no effect
            // until StartSimulation turns this off.
            rb.isKinematic = true;
        }
    }


    void Update()
    {
        // Level resetting and quitting logic
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyDown(KeyCode.R) || Input.GetKeyUp(KeyCode.R))
        {
            // If the key has been pressed or released,
            // then reset time back to it's original value.

            if (Time.timeScale == 0)
            {
                resetTime = 1.5f;
            }

            else
            {
                // deltaTime is scaled, so the budget is scaled too to keep the hold at 1.5 real
                // seconds; at timeScale 5 the budget is 7.5 and drains 5 times faster.
                resetTime = 1.5f * Time.timeScale;
            }
        }


        // Exit active level and return to the level selection screen
        if (Input.GetKey(KeyCode.Escape) && Time.timeScale != 0)
        {
            isQuitting = true;
            // Plays the warning animation at real speed; at timeScale 2 the animator speed is 0.5,
            // which cancels the doubled scaled time.
            quittingAnimator.speed = (1.0f / Time.timeScale);

            if (!quittingWarningText.activeSelf)
            {
                quittingWarningText.SetActive(true);
                resettingWarningText.SetActive(false);
            }

            // Escape is checked first, so holding both keys quits rather than resets.
            resetTime -= Time.deltaTime;

            // Once the fade has begun, a key still held starts no second scene change.
            if (resetTime < 0.0f && !Fading.isFading)
            {
                StartCoroutine(ChangeScene("LevelSelect"));
            }
        }

        // Reset active level
        else if (Input.GetKey(KeyCode.R) && Time.timeScale != 0)
        {
            isResetting = true;
            resettingAnimator.speed = (1.0f / Time.timeScale);

            if (!resettingWarningText.activeSelf)
            {
                resettingWarningText.SetActive(true);
                quittingWarningText.SetActive(false);
            }

            resetTime -= Time.deltaTime;

            if (resetTime < 0.0f && !Fading.isFading)
            {
                StartCoroutine(ChangeScene(SceneManager.GetActiveScene().name));
            }
        }


        // If nothing is pressed then disable warning messages and deactivate animations
        else
        {
            isResetting = false;
            isQuitting = false;

            if (resettingWarningText.activeSelf || quittingWarningText.activeSelf)
            {
                resettingWarningText.SetActive(false);
                quittingWarningText.SetActive(false);
            }
        }


        // Start simulation when Enter is pressed, nothing is being edited and simulation has not been started yet
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            // Enter is ignored while a planet is being edited, because edit mode sets timeScale to
            // 0 and owns the cursor.
            if (!simulationStarted && !EditPlanets.isEditing)
            {
                StartSimulation();
            }
        }


        // Press Q to change speed of the simulation;

        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Don't change speed if it's the first frame after previewing the help image;
            if (Time.timeScale == 0 || !simulationStarted)
            {
                // Paused time means a help or edit screen is open; before the start, speed stays
                // at slowSpeed.
                return;
            }

            speedSlowButton.interactable = false;
            speedNormalButton.interactable = false;
            speedFastButton.interactable = false;

            speedSlowText.color = whiteColor;
            speedNormalText.color = whiteColor;
            speedFastText.color = whiteColor;

            // Change speed value with the next one
            if (Time.timeScale == slowSpeed)
            {
                speedNormalButton.interactable = true;
                speedNormalText.color = orangeColor;
                Time.timeScale = normalSpeed;
            }

            // Change speed value with the next one
            else if (Time.timeScale == normalSpeed)
            {
                speedFastButton.interactable = true;
                speedFastText.color = orangeColor;
                Time.timeScale = fastSpeed;
            }

            // Change speed value back to the slowest one
            else
            {
                speedSlowButton.interactable = true;
                speedSlowText.color = orangeColor;
                Time.timeScale = slowSpeed;
            }
        }
    }


    // Start simulaiton by turning on all forces
    public void StartSimulation()
    {
        simulationStarted = true;
        startText.SetActive(false);
        speedHelpText.SetActive(true);

        // Enable specific forces
        foreach (Rotate rt in disablesScripts)
        {
            // Entries in these arrays can be destroyed by collisions before the start; the catch
            // logs them and goes on instead of aborting the loop.
            try
            {
                rt.enabled = true;
            }
            catch (System.Exception)
            {
                Debug.Log("Script is no longer available, therefore it can not be activated");
            }
        }

        foreach (Attractor at in disabledPhysics)
        {
            try
            {
                at.enabled = true;
            }
            catch (System.Exception)
            {
                Debug.Log("Script is no longer available, therefore it can not be activated");
            }
        }

        foreach (Rigidbody rb in disabledRigidbodies)
        {

            try
            {
                rb.isKinematic = false;
            }
            catch (System.Exception)
            {
                Debug.Log("Rigidbody is no longer available, therefore it can not be activated");
            }
        }

        // Searched at start time because planets can be deleted or replaced by black holes during
        // editing.
        editPlanets = FindObjectsOfType<EditPlanets>();
        foreach (EditPlanets planet in editPlanets)
        {
            // Passes slowSpeed so that leaving edit mode later restores the speed the simulation
            // starts at.
            planet.StartSimulationForces(slowSpeed);
        }
    }


    IEnumerator ChangeScene(string destination)
    {
        // Change speed back to it's normal value
        Time.timeScale = 1.0f;

        // BeginFade returns the 1.25 s that a full fade takes, so loading begins once the screen is
        // black.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);

        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}
