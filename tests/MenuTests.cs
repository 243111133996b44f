/*
 * Drives the MainMenu and LevelSelect scenes and the screen fade around level changes. A level
 * change waits for the fade: right after Enter the scene is unchanged, and 1.3 s of frames later
 * it has switched, so tests wait that long before reading the active scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void MainMenuEnterFadesOutThenLoadsLevelSelect()
    {
        Game.Load("MainMenu");
        Game.Press(KeyCode.Return);
        Assert.Equal("MainMenu", Scene);
        Game.Frames(1.3f);
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void LevelFadesInWithRisingSoundAndFadesOutMuted()
    {
        Game.Load("EarthMoon");
        // Just after loading, the screen is almost fully covered and the sound almost silent; five
        // seconds later the fade-in has ended at alpha 0 and volume 1.
        Assert.True(GUI.color.a > 0.9f);
        Assert.True(AudioListener.volume < 0.1f);
        Game.Frames(5f);
        Assert.Equal(0f, GUI.color.a);
        Assert.Equal(1f, AudioListener.volume);

        // A fade-out mutes the sound within 1.1 s while the cover is still over 0.7 alpha.
        Game.Object("Manager").GetComponent<Fading>().BeginFade(1);
        Assert.True(Fading.isFading);
        Game.Frames(1.1f);
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(GUI.color.a > 0.7f);
    }

    // Saved results light that many stars and unlock the level's buttons; none saved, none lit.
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void SavedStarsAreLitAndUnlockButtons(int stars)
    {
        // MainMenu is loaded first because Game.Load clears PlayerPrefs; the count saved
        // afterwards must last until LevelSelect is built.
        Game.Load("MainMenu");
        PlayerPrefs.SetInt("EarthMoon", stars);
        SceneManager.LoadScene("LevelSelect");
        Engine.Frame();
        Image[] images = { Game.Named<Image>("Earth and Moon Star 1"), Game.Named<Image>("Earth and Moon Star 2"), Game.Named<Image>("Earth and Moon Star 3") };
        Assert.Equal(stars, images.Count(i => i.color == Color.white));
        // Any saved EarthMoon star unlocks Solar System; the sandbox Solar System stays locked in
        // both rows, with nothing saved for SolarSystem.
        Assert.Equal(stars > 0, Game.Named<Button>("Solar System").interactable);
        Assert.Equal(stars > 0, Game.Named<Text>("Solar System Text").color == Color.white);
        Assert.False(Game.Named<Button>("Solar System (Sandbox)").interactable);
    }

    [Theory]
    [InlineData("Earth and Moon", "Play Earth and Moon Simulation", false, "EarthMoon")]
    [InlineData("Empty Universe", "Play Empty Universe (Sandbox) Simulation", true, "EmptyUniverse")]
    [InlineData("Solar System", "Play Solar System Simulation", false, "SolarSystem")]
    [InlineData("Solar System (Sandbox)", "Play Solar System (Sandbox) Simulation", true, "SolarSystem_Sandbox")]
    public void ChoosingALevelHighlightsItSetsPlayAndSandboxThenPlayLoadsIt(string button, string play, bool sandbox, string scene)
    {
        Game.Load("MainMenu");
        PlayerPrefs.SetInt("EarthMoon", 1);
        PlayerPrefs.SetInt("SolarSystem", 1);
        SceneManager.LoadScene("LevelSelect");
        Engine.Frame();
        // A level of the other kind is chosen first, so choosing the tested one must switch the
        // sandbox flag, not just keep it.
        Game.Click(sandbox ? "Earth and Moon" : "Empty Universe");
        Game.Click(button);
        Color32 orange = new Color32(255, 128, 0, 255);
        // Only the chosen level's text turns orange; every other level text stays white.
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.name.EndsWith(" Text") && t.name != "Play Text"))
        {
            Assert.Equal(text.name == button + " Text" ? (Color)orange : Color.white, text.color);
        }
        Assert.Equal(play, Game.Text("Play Text"));
        Assert.Equal(sandbox, SimulationManager.sandboxMode);
        Game.Click("Play");
        Game.Frames(1.3f);
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void PlayStaysOffUntilALevelIsChosenThenEnterLoadsIt()
    {
        Game.Load("LevelSelect");
        Game.Press(KeyCode.Return);
        Game.Frames(1.3f);
        Assert.Equal("LevelSelect", Scene);
        Assert.False(Game.Named<Button>("Play").interactable);
        Game.Click("Earth and Moon");
        Assert.True(Game.Named<Button>("Play").interactable);
        Game.Press(KeyCode.Return);
        Game.Frames(1.3f);
        Assert.Equal("EarthMoon", Scene);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Game.Load("LevelSelect");
        bool quit = false;
        System.Action onQuit = () => quit = true;
        // The quitting event is static and outlives this test, so the handler is removed before
        // asserting.
        Application.quitting += onQuit;
        Game.Click("Quit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
