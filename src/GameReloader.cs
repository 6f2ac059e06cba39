/*
 * Restarts the game: it unloads the Main scene, loads SplashLoader as the only open scene, makes
 * that scene active, and then destroys this reloader's own GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameReloader : MonoBehaviour
{
    public void StartReloading()
    {
        StartCoroutine(UnloadAndLoad());
    }

    private IEnumerator UnloadAndLoad()
    {
        // The unload is awaited frame by frame before the load starts, so Main is fully gone
        // before the splash loader scene opens.
        AsyncOperation asyncLoad = SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(Loader.MAIN).buildIndex);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        asyncLoad = SceneManager.LoadSceneAsync(Loader.SPLASH_LOADER, LoadSceneMode.Single);
        asyncLoad.allowSceneActivation = true;

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(Loader.SPLASH_LOADER));

        Destroy(gameObject);
    }
}
