/*
 * Checks the quick save and quick load buttons against the file they write, in a temporary save
 * folder that is new for each test. The constructor points Application.persistentDataPath at that
 * folder and Dispose points it back, so every SavePath and ReadSave call during a test lands
 * inside it. Each test presses buttons and runs frames, then reads quicksave.xml through
 * XmlSerializer and compares it with the live player, class and horse. Tests that load change the
 * world first: position, class, health, scene or depth. They then expect the save to bring back
 * what was stored.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Beldavik.Saving;
using UnityEngine;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>Quick save and quick load through the scene's buttons, in a temporary save folder.</summary>
public class SaveTests : SceneTest, IDisposable
{
    /// <summary>
    /// Format "N" gives 32 hex digits with no hyphens, so each test instance gets its own folder
    /// name.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "save-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the base constructor, so this holds the path from before
    /// SceneTest builds the scene.
    /// </summary>
    readonly string m_previousFolder = Application.persistentDataPath;

    public SaveTests()
    {
        Directory.CreateDirectory(m_folder);
        // The constructor body runs after the base constructor, so the scene is built first and
        // only the saves that follow use the temporary folder.
        Application.persistentDataPath = m_folder;
    }

    /// <summary>
    /// The class lists IDisposable again, so the interface maps to this method and not the hidden
    /// base one; it still calls the base to reset the engine.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        Application.persistentDataPath = m_previousFolder;
        // The path is restored before the recursive delete, which also removes quicksave.xml.
        Directory.Delete(m_folder, true);
    }

    static PlayerController Player { get { return PlayerController.GetInstance(); } }

    /// <summary>
    /// Rebuilt on each access, so it follows whatever persistentDataPath is at that moment.
    /// </summary>
    static string SavePath { get { return Path.Combine(Application.persistentDataPath, "quicksave.xml"); } }

    /// <summary>
    /// Reads the file again on each call, so it always reflects the latest save, not a cached copy.
    /// </summary>
    static SaveState ReadSave()
    {
        using (StreamReader reader = new StreamReader(SavePath))
        {
            return (SaveState)new XmlSerializer(typeof(SaveState)).Deserialize(reader);
        }
    }

    static HorseController SummonHorse()
    {
        Press("SummonHorse");
        // 120 frames give the summon time to finish before the horse must be active.
        Frames(120);
        Assert.True(HorseManager.LoadedHorse.IsActive);
        return HorseManager.LoadedHorse;
    }

    [Fact]
    public void QuickSaveWritesTheGameUnlessTheAnimatorForbids()
    {
        Frames(2);
        HorseController horse = SummonHorse();
        string log = Capture(() => Press("Quicksave"));
        Assert.Contains(SavePath, log);
        Assert.Equal("Game saved.", GameObject.Find("UI/Interface/Notification").GetComponent<UnityEngine.UI.Text>().text);

        SaveState saved = ReadSave();
        Assert.Equal("Main", saved.sceneName);
        Assert.Equal(Player.transform.position.x, saved.position.x);
        Assert.Equal(PlayerClassType.Warrior, saved.currentClass);
        Assert.Equal(3, saved.classes.Count);
        Assert.Equal(Player.CurrentClass.Health, saved.classes[0].health);
        Assert.Null(saved.swimmingSaveData);
        Assert.Equal("Horses/Brown", saved.horseSaveData.resourcePath);
        Assert.Equal(horse.RootTransform.position.z, saved.horseSaveData.position.z);
        Assert.Equal(horse.RootTransform.rotation.y, saved.horseSaveData.rotation.y);

        // Deleting the file first is what lets the final File.Exists check prove that the refused
        // save wrote nothing.
        File.Delete(SavePath);
        Player.CurrentClass.controller.GetComponent<Animator>().SetBool("Saving_Allowed", false);
        log = Capture(() => Press("Quicksave"));
        Assert.Contains("[error] Can't save the game right now!", log);
        Assert.False(File.Exists(SavePath));
    }

    [Fact]
    public void QuickLoadRestoresTheSceneClassPoseAndHorse()
    {
        Frames(2);
        HorseController horse = SummonHorse();
        Player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Press("Quicksave");
        Vector3 horsePosition = ReadSave().horseSaveData.position;
        Quaternion horseRotation = ReadSave().horseSaveData.rotation;

        PlayerClass warrior = Player.CurrentClass;
        int health = warrior.Health;
        warrior.Health = 10;
        Player.transform.position = new Vector3(30f, 0f, 0f);
        Frames(30);
        Assert.True(Player.IsSwimming);
        GameObject.Find("Player/Warrior").GetComponent<PlayerSwimmingMotor>().DesiredDepth = -3f;
        Frames(30);
        Press("Class_Ranger");
        horse.OnDespawn(false);
        // The game is left in another scene, so a working quick load has to change scenes back to
        // Main.
        UnitySceneManager.LoadScene("Forest");
        string log = Capture(() => Press("Quickload"));

        Assert.DoesNotContain("[exception]", log);
        Assert.Equal("Main", UnitySceneManager.GetActiveScene().name);
        // Assert.Same expects the original warrior object back, not a new class built from the
        // save.
        Assert.Same(warrior, Player.CurrentClass);
        Assert.Equal(health, warrior.Health);
        Assert.Equal(0f, Player.transform.position.x, 2);
        Assert.Equal(0f, Player.transform.position.z, 2);
        // Only the y component of the quaternion is compared; for a 90 degree yaw it is about
        // 0.7071.
        Assert.Equal(Quaternion.Euler(0f, 90f, 0f).y, Player.transform.rotation.y, 4);
        Frames(2);
        Assert.False(Player.IsSwimming);
        Assert.False(warrior.model.GetComponent<Animator>().GetBool("IsUnderWater"));

        HorseController loaded = HorseManager.LoadedHorse;
        Assert.True(loaded.IsActive);
        Assert.Equal(horseRotation.y, loaded.RootTransform.rotation.y, 4);
        Player.transform.position = new Vector3(10f, 0f, 10f);
        Frames(30);
        Assert.Equal(horsePosition.x, loaded.RootTransform.position.x, 3);
        Assert.Equal(horsePosition.z, loaded.RootTransform.position.z, 3);
    }

    [Fact]
    public void QuickLoadPutsASwimmerBackAtDepthWithItsAir()
    {
        Frames(2);
        PlayerSwimmingMotor motor = GameObject.Find("Player/Warrior").GetComponent<PlayerSwimmingMotor>();
        PlayerBreathController breath = GameScene.Player.GetComponent<PlayerBreathController>();
        Player.transform.position = new Vector3(30f, 0f, 0f);
        Frames(30);
        motor.DesiredDepth = -3f;
        Frames(90);
        Assert.True(Player.CurrentClass.controller.IsUnderWater);
        float air = breath.GetAirSupply();
        Press("Quicksave");
        Assert.Equal(-3f, ReadSave().swimmingSaveData.desiredDepth);

        motor.DesiredDepth = -1.2f;
        Frames(60);
        Assert.False(Player.CurrentClass.controller.IsUnderWater);
        Press("Quickload");

        Assert.True(Player.IsSwimming);
        Assert.True(Player.CurrentClass.controller.IsUnderWater);
        Assert.Equal(-3f, motor.DesiredDepth);
        Assert.Equal(-3f, Player.transform.position.y, 2);
        // Loading may lose at most 0.01 of the air that was saved, and it must not add any.
        Assert.InRange(breath.GetAirSupply(), air - 0.01f, air);
        Assert.True(GameObject.Find("UI/Interface/BreathMeter").activeSelf);
    }

    [Fact]
    public void QuickLoadWithoutASaveChangesNothing()
    {
        Frames(2);
        Press("Class_Ranger");
        Player.transform.position = new Vector3(3f, 0f, 3f);
        // Each test instance has a new empty folder, so no quicksave.xml exists here.
        string log = Capture(() => Press("Quickload"));
        Assert.Contains("No quick save to load.", log);
        Assert.Equal(PlayerClassType.Ranger, Player.CurrentClass.Type);
        Assert.Equal(3f, Player.transform.position.x, 2);
    }

    [Fact]
    public void HorseDataRules()
    {
        // A loaded horse that is not spawned is not saved.
        Frames(2);
        HorseManager.CacheEquippedHorse("Horses/Brown");
        Press("Quicksave");
        // The horse was only cached, never summoned, so the save has no horse data.
        Assert.Null(ReadSave().horseSaveData);

        // Saved in Main, then saves elsewhere without the horse keep it for Main.
        HorseController horse = SummonHorse();
        Press("Quicksave");
        UnitySceneManager.LoadScene("Forest");
        horse.OnDespawn(false);
        Press("Quicksave");
        SaveState saved = ReadSave();
        Assert.Equal("Forest", saved.sceneName);
        // The save from Forest keeps the horse data written by the earlier save in Main, including
        // its scene name.
        Assert.Equal("Main", saved.horseSaveData.sceneName);
        Press("Quickload");
        Assert.Null(HorseManager.LoadedHorse);

        // In its own scene the data brings the horse back once.
        UnitySceneManager.LoadScene("Main");
        // Loads the in-memory object read earlier, not the file, so the next assert can see its
        // horse data being cleared.
        HorseManager.Load(saved);
        Assert.True(HorseManager.LoadedHorse.IsActive);
        Assert.Null(saved.horseSaveData);
        HorseManager.LoadedHorse.OnDespawn(false);
        // The same object now has null horse data, so a second load brings no horse back.
        HorseManager.Load(saved);
        Assert.Null(HorseManager.LoadedHorse);
    }
}
