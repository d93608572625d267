using UnityEngine;
using UnityEngine.SceneManagement;

public class WinScreen : MonoBehaviour
{
    /// <summary>
    /// Maps "LevelN" to "Level" plus N+1, up to Level10. Any other or missing name goes back to
    /// "Main".
    /// </summary>
    public void LoadNextLevel()
    {
        int sceneIndex = 0;
        switch(PlayerPrefs.GetString("LastScene"))
        {
            case "Level1":
                sceneIndex = 2;
                break;
            case "Level2":
                sceneIndex = 3;
                break;
            case "Level3":
                sceneIndex = 4;
                break;
            case "Level4":
                sceneIndex = 5;
                break;
            case "Level5":
                sceneIndex = 6;
                break;
            case "Level6":
                sceneIndex = 7;
                break;
            case "Level7":
                sceneIndex = 8;
                break;
            case "Level8":
                sceneIndex = 9;
                break;
            case "Level9":
                sceneIndex = 10;
                break;
            default:
                SceneManager.LoadScene("Main");
                return;
        }
        SceneManager.LoadScene("Level" + sceneIndex);
    }

    public void RestartLastLevel()
    {
        SceneManager.LoadScene(PlayerPrefs.GetString("LastScene"));
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Main");
    }
}
