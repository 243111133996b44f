/*
 * Runs an in-game spawn menu and places prefabs in front of the player. T opens the menu only in
 * sandbox mode, while time is running and the menu is closed; after the border animation's first
 * clip has played, PauseGame frees the cursor and stops time. Escape steps back from a submenu to
 * the main spawn menu, or closes everything from the main menu. Each public spawn method goes
 * through Spawn, which instantiates the prefab, closes the menu to restore the saved time scale,
 * and puts the new object into edit mode.
 */
using UnityEngine;

public class SpawnObjects : MonoBehaviour
{
    [Header("Player")]
    [SerializeField] private Transform player;
    [Header("UI")]
    [SerializeField] private GameObject spawnMenuBorders;
    [SerializeField] private GameObject spawnMenu;
    [SerializeField] private GameObject planetMenu;
    [SerializeField] private GameObject starMenu;
    [SerializeField] private GameObject miscellaneousMenu;
    [Header("Prefabs")]
    [Header("Stars")]
    [SerializeField] private GameObject star;
    [SerializeField] private GameObject redDwarf;

    [Header("planets")]
    [SerializeField] private GameObject mercury;
    [SerializeField] private GameObject venus;
    [SerializeField] private GameObject earth;
    [SerializeField] private GameObject mars;
    [SerializeField] private GameObject jupiter;
    [SerializeField] private GameObject saturn;
    [SerializeField] private GameObject uranus;
    [SerializeField] private GameObject neptune;
    [SerializeField] private GameObject customPlanet;

    [Header("Miscellaneous")]
    [SerializeField] private GameObject moon;
    [SerializeField] private GameObject asteroid;
    [SerializeField] private GameObject blackHole;

    /// <summary>
    /// Time scale to restore on close; it is overwritten both when the menu opens and when the
    /// delayed pause fires.
    /// </summary>
    float previousTimeScale = 1f;
    /// <summary>
    /// Extra gap in world units added beyond 1.5 times the prefab's x scale.
    /// </summary>
    float spawnDistance = 2f;

    private void Update()
    {
        // With timeScale at 0 the key is ignored, so T never opens the menu while the game is
        // paused.
        if (Input.GetKeyDown(KeyCode.T) && !spawnMenuBorders.activeSelf && SimulationManager.sandboxMode && Time.timeScale != 0f)
        {
            OpenSpawnMenu();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (spawnMenuBorders.activeSelf)
            {
                if (spawnMenu.activeSelf)
                {
                    CloseSpawnMenu();
                }
                else
                {
                    // A submenu is showing, so Escape returns to the main spawn menu instead of
                    // closing the whole menu.
                    planetMenu.SetActive(false);
                    starMenu.SetActive(false);
                    miscellaneousMenu.SetActive(false);
                    spawnMenu.SetActive(true);
                }
            }
        }
    }

    //MENUS

    void OpenSpawnMenu()
    {
        spawnMenuBorders.SetActive(true);
        spawnMenu.SetActive(true);
        // Saved now too, so closing before the pause restores the running speed.
        previousTimeScale = Time.timeScale;

        //get animation length
        RuntimeAnimatorController animatorController = spawnMenuBorders.GetComponent<Animator>().runtimeAnimatorController;
        // Only the border animator's first clip is used; its length sets the delay before pausing.
        float time = animatorController.animationClips[0].length;
        Invoke("PauseGame", time);
    }

    void PauseGame()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        // Saved again here because timeScale may have changed while the opening animation played.
        previousTimeScale = Time.timeScale;
        Time.timeScale = 0f;
    }

    public void CloseSpawnMenu()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        spawnMenuBorders.SetActive(false);
        spawnMenu.SetActive(false);
        planetMenu.SetActive(false);
        starMenu.SetActive(false);
        miscellaneousMenu.SetActive(false);
        // A pause still pending from OpenSpawnMenu is cancelled, so closing early can't freeze the game.
        CancelInvoke("PauseGame");
        Time.timeScale = previousTimeScale;
    }
    public void OpenPlanetsMenu()
    {
        spawnMenu.SetActive(false);
        planetMenu.SetActive(true);
    }
    public void ClosePlanetsMenu()
    {
        planetMenu.SetActive(false);
        spawnMenu.SetActive(true);
    }
    public void OpenStarsMenu()
    {
        spawnMenu.SetActive(false);
        starMenu.SetActive(true);
    }
    public void CloseStarsMenu()
    {
        starMenu.SetActive(false);
        spawnMenu.SetActive(true);
    }
    public void OpenMiscellaneousMenu()
    {
        spawnMenu.SetActive(false);
        miscellaneousMenu.SetActive(true);
    }
    public void CloseMiscellaneousMenu()
    {
        miscellaneousMenu.SetActive(false);
        spawnMenu.SetActive(true);
    }


    //PREFABS
    //STARS

    public void SpawnStar()
    {
        Spawn(star);
    }

    public void SpawnRedDwarf()
    {
        Spawn(redDwarf);
    }

    //PLANETS

    public void SpawnMercury()
    {
        Spawn(mercury);
    }

    public void SpawnVenus()
    {
        Spawn(venus);
    }

    public void SpawnEarth()
    {
        Spawn(earth);
    }

    public void SpawnMars()
    {
        Spawn(mars);
    }

    public void SpawnJupiter()
    {
        Spawn(jupiter);
    }

    public void SpawnSaturn()
    {
        Spawn(saturn);
    }

    public void SpawnUranus()
    {
        Spawn(uranus);
    }

    public void SpawnNeptune()
    {
        Spawn(neptune);
    }

    public void SpawnCustomPlanet()
    {
        Spawn(customPlanet);
    }

    //MISCELLANEOUS

    public void SpawnMoon()
    {
        Spawn(moon);
    }

    public void SpawnAsteroid()
    {
        Spawn(asteroid);
    }

    public void SpawnBlackHole()
    {
        Spawn(blackHole);
    }

    void Spawn(GameObject prefab)
    {
        // Example: an x scale of 10 gives 10 * 1.5 + 2 = 17, well under the cap of 10 * 1.3 + 100
        // = 113.
        float distance = prefab.transform.localScale.x * 1.5f + spawnDistance;

        // The cap is only reached when 0.2 * scale + 2 exceeds 100, i.e. an x scale above 490; at
        // 500, 752 > 750, so distance becomes 749.
        if (distance > prefab.transform.localScale.x * 1.3f + 100f)
        {
            distance = prefab.transform.localScale.x * 1.3f + 99f;
        }

        // The object is placed along the player's facing direction but keeps the prefab's own
        // rotation.
        Vector3 position = player.transform.position + player.transform.forward * distance;
        GameObject newPrefab = Instantiate(prefab, position, prefab.transform.rotation);
        // The menu closes, restoring the cursor lock and time scale, before the new object enters
        // edit mode.
        CloseSpawnMenu();
        // Every spawnable prefab needs an EditPlanets component, or this call throws a
        // NullReferenceException.
        newPrefab.GetComponent<EditPlanets>().EditModeOn();
    }
}
