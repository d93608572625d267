/*
 * Switches the main menu between the title and level-select panels; Escape quits from the title
 * and goes back to the title from level select.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

enum CurrentState
{
    Title,
    Level
}

public class MenuFunctions : MonoBehaviour
{
    public GameObject TitleScreen, LevelSelect;
    /// <summary>
    /// Starts as Title, the enum's default value.
    /// </summary>
    CurrentState state;

    public void Quit()
    {
        Application.Quit();
    }

    public void Play()
    {
        TitleScreen.SetActive(false);
        LevelSelect.SetActive(true);
        state = CurrentState.Level;
    }

    public void SelectLevel(int n)
    {
        // Level scenes are loaded by name, so n = 3 loads Level3.
        SceneManager.LoadScene("Level" + n);
    }

    void Start()
    {
        TitleScreen.SetActive(true);
        LevelSelect.SetActive(false);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(state == CurrentState.Title)
            {
                Quit(); 
            }
            else
            {
                TitleScreen.SetActive(true);
                LevelSelect.SetActive(false);
                state = CurrentState.Title;
            }
        }
    }
}
