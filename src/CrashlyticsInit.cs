/*
 * Checks Firebase dependencies when the component starts; if they are available it sets the debug
 * log level and raises Initialized, otherwise it logs the status.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class CrashlyticsInit : MonoBehaviour 
{
	public bool Initialized;

	void Start()
	{
		// Initialized turns true only inside this continuation, after the async check has
		// finished.
		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
			var dependencyStatus = task.Result;
			if (dependencyStatus == Firebase.DependencyStatus.Available) {
				var firebaseAppInstance = Firebase.FirebaseApp.DefaultInstance;
				Firebase.FirebaseApp.LogLevel = Firebase.LogLevel.Debug;
				Initialized = true;

			} else {
				UnityEngine.Debug.LogError(System.String.Format(
					"Could not resolve all Firebase dependencies: {0}", dependencyStatus));
			}
		});
	}
}
