/*
 * A debug stat row: the Text on this object shows the name, and the Text on its first child shows
 * the value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
	public class DebugStatItem : MonoBehaviour {
		
		private Text m_name;
		private Text m_value;
		
		public string Name 
		{
			set { m_name.text = value; }
		}

		public string Value 
		{
			set { m_value.text = value; }
		}

		void Awake()
		{
			m_name = GetComponent<Text> ();
			m_value = transform.GetChild (0).GetComponent<Text> ();
		}

	}
}
