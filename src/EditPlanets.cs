using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// This script handles what is sent to UI panel right when user interacts with certain objects

[RequireComponent(typeof(Rigidbody))]
public class EditPlanets : MonoBehaviour
{
    SimulationManager simulationManager;

    [HeaderAttribute("Player")]

    [SerializeField] Transform player;


    [HeaderAttribute("Prefabs")]

    [SerializeField] GameObject blackHole;
    [SerializeField] Text massText;
    [SerializeField] Text massPowerText;
    [SerializeField] Text diameterText;
    [SerializeField] Text speedText;
    [SerializeField] Text gravityText;
    [SerializeField] Transform orbitCenterObject;
    [SerializeField] Text distanceText;


    [HeaderAttribute("UI Objects")]

    [SerializeField] GameObject editScreen;
    [SerializeField] GameObject speedSettings;
    [SerializeField] Button editButton;
    [SerializeField] GameObject editText;
    [SerializeField] Button helpButton;
    [SerializeField] GameObject gameTipsObject;
    [SerializeField] GameObject editTipsObject;


    [HeaderAttribute("Editable Variables")]
    [SerializeField] bool isEditable = true;


    [HeaderAttribute("Variables")]
    public static bool isEditing = false;


    Rigidbody rb;
    float speed = 0.0f;             // Player input speed of the planet
    float showInfoDistance = 120.0f;  // Distance at which showing info is possible
    float allowEditDistance = 50.0f;  // Distance at which editing is possible
    float previousTimeScale = 1.0f;   // Time scale in case if the player when to switch planets


    private void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        if (rb == null)
        {
            Debug.Log("Error: Failed to get access to rigidbody component on " + gameObject);
            // Sets enabled to true, so the component stays active even when rb is null.
            enabled = true;
        }

        // Planets are send information to UI if they are in this distance, based upon their size;
        showInfoDistance = gameObject.transform.localScale.x * 1.5f + 250.0f;
        allowEditDistance = gameObject.transform.localScale.x * 1.3f + 100.0f;
    }

    private void OnEnable()
    {
        // Needs an object tagged "manager" carrying a SimulationManager in every scene that has
        // planets.
        simulationManager = GameObject.FindGameObjectWithTag("manager").GetComponent<SimulationManager>();

        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Transform>();
        }

        if (speedSettings == null)
        {
            speedSettings = GameObject.Find("Speed Buttons");
        }

        // Find help button amongst all objects in the scene, including inactive ones
        if (helpButton == null)
        {
            // GameObject.Find skips inactive objects; this search also finds the help button while
            // it is hidden.
            foreach (Button button in Resources.FindObjectsOfTypeAll<Button>())
            {
                if (button.name == "Help Button")
                {
                    helpButton = button;
                    break;
                }
            }
        }

        if (gameTipsObject == null)
        {
            gameTipsObject = GameObject.Find("Game Help Texts");
        }

        if (editTipsObject == null)
        {
            foreach (GameObject gameObj in Resources.FindObjectsOfTypeAll<GameObject>())
            {

                if (gameObj.name == "Edit Help Texts")
                {
                    editTipsObject = gameObj;
                    break;
                }
            }
        }
    }


    void Update()
    {
        // Calculates and displays the distance to orbitCenterObject
        // Usual case is to be displayed along the planet's info.
        if (orbitCenterObject != null)
        {
            float distance = (Vector3.Distance(transform.position, orbitCenterObject.position) * simulationManager.distanceMultiplier);
            // "n0" formats with group separators and no decimals.
            distanceText.text = "Distance to The " + orbitCenterObject.gameObject.name + ":\n" + distance.ToString("n0") + " km";
        }
        else
        {
            distanceText.gameObject.SetActive(false);
        }


        // Show edit UI window if the user is near the planet
        if ((gameObject.transform.position - player.position).sqrMagnitude <= showInfoDistance * showInfoDistance)
        {
            editScreen.SetActive(true);

            // Activate edit mode if planet is editable
            if (SimulationManager.sandboxMode || (!SimulationManager.simulationStarted))
            {
                if ((gameObject.transform.position - player.position).sqrMagnitude < allowEditDistance * allowEditDistance)
                {
                    editText.SetActive(true);
                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        // Check if there are other planets in the area when the player has switched the mode
                        // It prevents mistakenly entering edit mode when player already switched to another edit mode,
                        // but second object is double the distance and therefore this first if statement passed.
                        // With this case player can switch between closets planets edit modes.
                        Collider[] cols = Physics.OverlapSphere(player.transform.position, allowEditDistance);
                        if (cols.Length > 1)
                        {
                            float smallestDistance = allowEditDistance + 1.0f;

                            // Find closest planet distance to the player
                            foreach (Collider col in cols)
                            {
                                // Matches by name, so another object with the same name as this
                                // planet is also skipped.
                                if (col.name != gameObject.name)
                                {
                                    float currentDistance = Vector3.Distance(col.transform.position, player.position);

                                    if (currentDistance < smallestDistance)
                                    {
                                        smallestDistance = currentDistance;
                                    }
                                }
                            }

                            // If this object is closest to the player, then switch UI to edit mode
                            if ((gameObject.transform.position - player.position).sqrMagnitude < smallestDistance * smallestDistance)
                            {
                                ChangeEdit();
                            }
                        }
                        else
                        {
                            ChangeEdit();
                        } 
                    }

                }

                else
                {
                    editText.SetActive(false);
                }
            }

            else
            {
                editText.SetActive(false);
            }
        }


        else
        {
            editScreen.SetActive(false);
            // Out of range, so the Escape handling below does not run for this planet.
            return;
        }


        // Switch to game mode when planets are out of editable distance
        if (isEditing && Input.GetKeyDown(KeyCode.Escape))
        {
            Collider[] cols = Physics.OverlapSphere(player.transform.position, allowEditDistance);
            if (cols.Length > 1)
            {
                float smallestDistance = allowEditDistance + 1.0f;

                foreach (Collider col in cols)
                {
                    if (col.name != gameObject.name)
                    {
                        float currentDistance = Vector3.Distance(col.transform.position, player.position);

                        if (currentDistance < smallestDistance)
                        {
                            smallestDistance = currentDistance;
                        }
                    }
                }
                
                if ((gameObject.transform.position - player.position).sqrMagnitude < smallestDistance * smallestDistance)
                {
                    EditModeOff();
                }
            }
            else
            {
                EditModeOff();
            }
        }
    }



    void ChangeEdit()
    {
        // Activate Editing mode
        if (!isEditing)
        {
            EditModeOn();
        }

        // Activate game mode
        else
        {
            EditModeOff();
        }
    }

    // Method used to activate editing mode
    public void EditModeOn()
    {
        // Prevent editing mode turning on if it hasen't been previously turned off
        if (SimulationManager.simulationStarted && !SimulationManager.sandboxMode)
        {
            return;
        }

        // Static flag shared by all planets, so only one planet can be in edit mode at a time.
        isEditing = true;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        speedSettings.SetActive(false);
        editButton.gameObject.SetActive(true);
        helpButton.gameObject.SetActive(true);

        gameTipsObject.SetActive(false);
        editTipsObject.SetActive(true);

        // Saved so leaving edit mode restores the speed that was in effect; the simulation is
        // frozen while editing.
        previousTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;
    }

    // Method used to deactivate editing mode
    void EditModeOff()
    {
        isEditing = false;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        speedSettings.SetActive(true);
        editButton.gameObject.SetActive(false);
        helpButton.gameObject.SetActive(false);

        gameTipsObject.SetActive(true);
        editTipsObject.SetActive(false);

        // Restores the saved speed even if Escape closes a planet that never entered edit mode;
        // that value was set by StartSimulationForces or defaults to 1.
        Time.timeScale = previousTimeScale;
    }

    // Method that is activated when player is pressing Edit button in sandbox mode
    public void EditButton()
    {
        // Closes the editor first, so an early return below still unpauses the game.
        EditModeOff();

        if (!isEditable)
        {
            return;
        }


        // Add force to the planet 
        if (speed == 0 || SimulationManager.sandboxMode)
        {
            if (speedText.text == "" && !SimulationManager.sandboxMode)
            {
                return;
            }

            // Non-numeric text gives no speed, and the edits below still apply.
            else if (speedText.text != "" && float.TryParse(speedText.text, out speed))
            {
                if (SimulationManager.simulationStarted && SimulationManager.sandboxMode)
                {

                    // Reset planets inertia if it was already going into a specific direction
                    rb.isKinematic = true;
                    rb.isKinematic = false;
                }

                if (SimulationManager.simulationStarted)
                {
                    // Acceleration mode in one step adds speed * fixedDeltaTime to the velocity,
                    // whatever the mass.
                    rb.AddForce(Vector3.forward * speed, ForceMode.Acceleration);
                }
            }
        }


        // Change planet characteristics in sandbox mode
        if (SimulationManager.sandboxMode)
        {
            float massValue = 0.0f;
            float massPowValue = 0.0f;

            // Mass calculation
            if (massText.text != "")
            {
                massValue = float.Parse(massText.text);

                if (massPowerText.text != "")
                {
                    massPowValue = float.Parse(massPowerText.text);
                }
                else
                {
                    massPowValue = 0;
                }

                // Entered as mantissa and power of ten; 5.97 and 24 give 5.97e24 before scaling by
                // massMultiplier.
                float mass = massValue * Mathf.Pow(10.0f, massPowValue) * simulationManager.massMultiplier;
                rb.mass = mass;
            }
            else
            {
                rb.mass = 0.0f;
            }


            if (!gameObject.CompareTag("BlackHole"))
            {
                // Planet diameter formatting
                if (diameterText.text != "")
                {
                    try
                    {
                        float diameter;

                        if (gameObject.CompareTag("star"))
                        {
                            // Stars are stored at a third of their entered size; refilling an
                            // empty field below multiplies by 3 to display the entered value again.
                            diameter = float.Parse(diameterText.text) * simulationManager.diameterMultiplier / 3.0f;
                        }
                        else
                        {
                            diameter = float.Parse(diameterText.text) * simulationManager.diameterMultiplier;
                        }

                        // The entered km turned into m, stars included; 12742 km entered gives
                        // 1.2742e7 m.
                        float realDiameter = float.Parse(diameterText.text) * 1000.0f;

                        // Calculate and see if planet should turn into a black hole
                        if (realDiameter < 1.334816e-10 * (massValue * Mathf.Pow(10.0f, massPowValue)) / Mathf.Pow(2.9979245e+08f, 2.0f))
                        {
                            Instantiate(blackHole, gameObject.transform.position, gameObject.transform.rotation);
                            Attractor.attractors.Remove(gameObject.GetComponent<Attractor>());
                            // Destroy is deferred to the end of the frame, so the lines below
                            // still resize this object.
                            Destroy(gameObject);
                        }

                        // Scale limit
                        if (diameter < 1.0f)
                        {
                            diameter = 1.0f;
                        }

                        transform.localScale = new Vector3(diameter, diameter, diameter);
                        showInfoDistance = diameter * 1.5f + 250.0f;
                        // Uses 1.2 here while Start uses 1.3, so the edit reach changes after the
                        // first resize.
                        allowEditDistance = diameter * 1.2f + 100.0f;
                    }
                    catch (System.Exception)
                    {
                        Debug.Log("Invalid input for planet " + gameObject.name + " diameter");
                    }
                }
                else
                {
                    float diameter;
                    if (gameObject.CompareTag("star"))
                    {
                        diameter = gameObject.transform.localScale.x * (1 / simulationManager.diameterMultiplier) * 3.0f;
                    }
                    else
                    {
                        diameter = gameObject.transform.localScale.x * (1 / simulationManager.diameterMultiplier);
                    }
                    // An empty field is refilled from the current scale, so the next edit starts
                    // from the value shown.
                    diameterText.GetComponentInParent<InputField>().text = diameter.ToString();
                }


                // Gravity calculation
                if (massText.text != "")
                {
                    float radius;

                    // If the user has inputed a new diameter, then use it to calculate gravity.
                    // Otherwise use previous or default values.
                    if (diameterText.text != "")
                    {
                        try
                        {
                            // The km diameter is halved and turned into a radius in m; 12742 km
                            // gives 6.371e6 m.
                            radius = float.Parse(diameterText.text) / 2.0f * 1000.0f;
                        }
                        catch (System.Exception)
                        {
                            // Falls back on the current size, halved and turned into m as well.
                            radius = gameObject.transform.localScale.x * (1 / simulationManager.diameterMultiplier) / 2.0f * 1000.0f;
                        }
                    }
                    else
                    {
                        radius = gameObject.transform.localScale.x * (1 / simulationManager.diameterMultiplier) / 2.0f * 1000.0f;
                    }

                    // Surface gravity g = GM/r²; 5.97e24 kg at 6.371e6 m gives about 9.8 m/s².
                    float g = 6.67f * Mathf.Pow(10.0f, -11.0f) * (massValue * Mathf.Pow(10.0f, massPowValue)) / Mathf.Pow(radius, 2);

                    gravityText.text = "Surface gravity: " + g.ToString() + " m / s2";
                }
                else
                {
                    gravityText.text = "Surface gravity: " + "0 m / s2";
                }
            }
        }
    }

    // Method used to delete planets in sandbox mode
    public void DeletePlanet()
    {
        Attractor script = gameObject.GetComponent<Attractor>();
        // Attractor.attractors.Remove is called right after, so the OnEnable this triggers can
        // re-add the attractor just before it is removed.
        script.enabled = true;
        Attractor.attractors.Remove(script);
        EditModeOff();
        Destroy(gameObject);
    }


    // Method to start planets with right speed at the same time as the simulation starts
    public void StartSimulationForces(float timeScale)
    {
        // Makes leaving edit mode inside EditButton restore slowSpeed instead of the pause value.
        previousTimeScale = timeScale;
        speed = 0.0f;
        // Applies each planet's entered launch speed now that its rigidbody is no longer
        // kinematic.
        EditButton();
    }
}
