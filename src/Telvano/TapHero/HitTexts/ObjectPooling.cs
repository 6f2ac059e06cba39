using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
	public class ObjectPooling : MonoBehaviour 
	{
		//Object to spawn when pool is created
		public GameObject Prefab;
		//Container each pooled object will live in.
		public Transform SpawnContainerHierarchy;
		//Size of pool on start.
		public int StartSize = 20;
		//Size of the new free objects pool when refilling.
		public int GrowSize = 5;

		//Free objects available to use.
		List<GameObject> m_FreeObjects;
		//Used objects currently active in our app.
		List<GameObject> m_UsedObjects;

		/// <summary>
		/// Subclasses call base.Awake first so both lists exist before they set their static
		/// instance.
		/// </summary>
		protected virtual void Awake()
		{
			m_FreeObjects = new List<GameObject>();
			m_UsedObjects = new List<GameObject>();
		}

		/// <summary>
		/// The lists already exist from Awake, so a GetAvailable call before Start grows the pool
		/// by GrowSize.
		/// </summary>
		protected void Start()
		{
			//On init, we prefill our pool.
			Preload(StartSize);
		}

		void Preload(int size)
		{
			for (int i = 0; i < size; i++)
			{
				//For each iteration instantiate our prefab.
				GameObject go = Object.Instantiate(Prefab, Vector3.zero, Quaternion.identity, SpawnContainerHierarchy);
				// Pooled objects start hidden; the caller activates them after taking one.
				go.SetActive(false);
				//Add that instantiate object on our available objects pool.
				m_FreeObjects.Add(go);
			}
		}

		/// <summary>
		/// The object comes back still inactive, and the caller must activate it.
		/// </summary>
		public virtual GameObject GetAvailable()
		{
			//If free objects pool is empty, we refill it.
			if (m_FreeObjects.Count == 0)
			{
				Refill();
			}

			//Grab the first object in our available pool.
			var go = m_FreeObjects[0];
			//Move it to the used pool and remove it from the free pool.
			SwapFree(go);
			//Return the object back to the object spawner.
			return go;
		}
        
		//Return an object back to the free pool after it was returned to pool.
		public virtual void Return(GameObject instance)
		{
			// Does not deactivate the object; the caller hides it first.
			SwapUsed(instance);
		}

		//Moves an object from one pool to another.
		void SwapFree(GameObject instance)
		{
			//We add it on our used pool.
			m_UsedObjects.Add(instance);
			//And we remove it from our free pool.
			m_FreeObjects.Remove(instance);
		}

		//Moves an object from one pool to the other.
		void SwapUsed(GameObject instance)
		{
			//We remove it from our used pool.
			m_UsedObjects.Remove(instance);
			//And we add it on our free pool.
			m_FreeObjects.Add(instance);
		}

        /// <summary>
        /// Grows by GrowSize, not StartSize, so each refill adds 5 objects by default.
        /// </summary>
        void Refill()
		{
			//To refill our free pool, we preload GrowSize at run-time.
			Preload(GrowSize);
		}

		/// <summary>
		/// Clears both lists without destroying the instances already created.
		/// </summary>
		void ResetPool()
		{
			//Clear our used pool (assuming every object was returned).
			m_UsedObjects.Clear();
			//Clear our free pool.
			m_FreeObjects.Clear();
			//Preload a new free object pool.
			Preload(StartSize);
		}
	}
}
