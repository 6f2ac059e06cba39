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
        AsyncOperation asyncLoad = SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("Main").buildIndex);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        asyncLoad = SceneManager.LoadSceneAsync("SplashLoader", LoadSceneMode.Single);
        asyncLoad.allowSceneActivation = true;

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName("SplashLoader"));

        Destroy(gameObject);
    }
}
