using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonFunctionality : MonoBehaviour
{   
    /// <summary>
    /// Quits the build version of the game
    /// </summary>
    public void QuitGame()
    {
        Application.Quit();
        Debug.Log("Quit Game");
    }

    public void LoadScene(int id)
    {
        SceneManager.LoadScene(id);
    }
   
    public void LoadSceneByName(string name)
    {
        SceneManager.LoadScene(name);
    }
}
