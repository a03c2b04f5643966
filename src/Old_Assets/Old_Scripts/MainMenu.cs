/*
 * Exposes a quit method that closes the running application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public void quit()
    {
        Application.Quit();
    }
}
