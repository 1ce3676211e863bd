/*
 * Tests the start screen's new game button twice: once in the booted game and once on a bare
 * screen with no next scene name. In the booted game a new game empties the autosave folder and
 * switches to the main menu scene. Without a scene name, nothing loads and an error is logged.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartScreenTests
{
    [Fact]
    public void NewGameEmptiesTheAutosaveFolderAndLoadsTheNextScene()
    {
        World.Boot();
        // The button is used only once the item database reports ready.
        while (!ItemDatabase.Instance.Ready)
            Host.Frame();
        string autosave = Path.Combine(Application.persistentDataPath, "autosave");
        Directory.CreateDirectory(autosave);
        // A file is written into autosave so that an emptied folder shows the button did clear it.
        File.WriteAllText(Path.Combine(autosave, "player.json"), "{}");
        StartScreen screen = Object.FindObjectOfType<StartScreen>();

        World.Get<Button>(screen, "newGame").onClick.Invoke();
        Host.Frame();

        // The next scene's load may make the folder again, empty.
        Assert.True(!Directory.Exists(autosave) || Directory.GetFileSystemEntries(autosave).Length == 0);
        Assert.Equal(Program.MainMenuScene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithoutASceneNameTheButtonsStayInertAndAnErrorIsLogged()
    {
        World.Fresh();
        StartScreen screen = World.Make<StartScreen>("Start screen");
        Button newGame = new GameObject("New game").AddComponent<Button>();
        World.Set(screen, "newGame", newGame);
        screen.gameObject.SetActive(true);
        Host.Frame();

        newGame.onClick.Invoke();
        Host.Frame();

        Assert.Contains("Error: Set Next Scene Name at Start screen", Debug.Logged);
        // An empty active scene name shows that no scene was loaded.
        Assert.Equal("", SceneManager.GetActiveScene().name);
    }
}
