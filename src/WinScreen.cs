/*
 * Handles the Win scene buttons using the scene name saved under LastScene: restart that scene, go
 * to the main menu, or advance from LevelN to Level N+1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WinScreen : MonoBehaviour
{
    public void LoadNextLevel()
    {
        int nextLevel = 0;
        // Only Level1 to Level9 have a successor; any other saved name, including Level10, returns
        // to Main.
        switch(PlayerPrefs.GetString("LastScene"))
        {
            case "Level1":
                nextLevel = 2;
                break;
            case "Level2":
                nextLevel = 3;
                break;
            case "Level3":
                nextLevel = 4;
                break;
            case "Level4":
                nextLevel = 5;
                break;
            case "Level5":
                nextLevel = 6;
                break;
            case "Level6":
                nextLevel = 7;
                break;
            case "Level7":
                nextLevel = 8;
                break;
            case "Level8":
                nextLevel = 9;
                break;
            case "Level9":
                nextLevel = 10;
                break;
            default:
                SceneManager.LoadScene("Main");
                return;
        }
        SceneManager.LoadScene("Level" + nextLevel);
    }

    public void RestartLastLevel()
    {
        // Loads whatever name was saved, so it relies on WinCondition having written LastScene.
        SceneManager.LoadScene(PlayerPrefs.GetString("LastScene"));
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Main");
    }
}
