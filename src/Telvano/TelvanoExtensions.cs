using UnityEngine;

namespace Telvano
{
	public static class TelvanoExtensions
	{
		/// <summary>
		/// Destroys every child of the transform.
		/// </summary>
		public static void ClearChildren(this Transform transform)
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				GameObject child = transform.GetChild(i).gameObject;
				child.transform.SetParent(null);
				Object.Destroy(child);
			}
		}
	}
}
