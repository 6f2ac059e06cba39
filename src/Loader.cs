/*
 * Drives startup. On Start it waits one frame, loads the Main scene additively and makes it
 * active. It then polls every frame until GameController reports the game loaded or StopLoading is
 * called. Finally it hides its canvas and unloads the SplashLoader scene. GameReloader uses the
 * two scene-name constants to come back to this scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Telvano.TapHero;

public class Loader : Singleton<Loader>
{
    public const string SPLASH_LOADER = "SplashLoader";
    public const string MAIN = "Main";

    public Canvas Canvas;

    public GameObject UpdateGamePanel;

    private bool m_StopLoading;

    private void Start()
    {
        StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        // The single frame's wait lets the splash scene render once before the heavier load
        // begins.
        yield return null;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(MAIN, LoadSceneMode.Additive);
        asyncLoad.allowSceneActivation = true;

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(MAIN));

        // The loop keeps waiting while no GameController exists. Once one exists, either
        // IsGameLoaded or a StopLoading call ends the wait.
        while (GameController.Instance == null || (GameController.Instance != null && !GameController.Instance.IsGameLoaded && !m_StopLoading))
        {
            yield return null;
        }

        StartCoroutine(UnloadSplashLoader());
    }

    /// <summary>
    /// Show update game panel
    /// </summary>
    public void ShowUpdateGamePanel()
    {
        UpdateGamePanel.SetActive(true);
    }

    public void StopLoading()
    {
        m_StopLoading = true;
    }

    private IEnumerator UnloadSplashLoader()
    {
        Canvas.gameObject.SetActive(false);
        AsyncOperation asyncLoad = SceneManager.UnloadSceneAsync(SPLASH_LOADER);
        yield return asyncLoad;
    }
}
