/*
 * Gives each MonoBehaviour type T one shared instance, found in the scene on first access and
 * cached afterwards.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T m_instance;

	public static T Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(T)) as T;
				
				if (!m_instance && Application.isEditor)
				{
					Debug.LogError("Instance of " + typeof(T) + " not found.");
				}
			}

			return m_instance;
		}
	}
}
