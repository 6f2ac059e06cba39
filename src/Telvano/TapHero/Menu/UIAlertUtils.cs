using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero {
	/// <summary>
	/// The alert badges (the "new" icons) of the menus: each list keeps, per badge, whether it has something new.
	/// </summary>
	public static class UIAlertUtils
	{
		/// <summary>
		/// Shows or hides one badge.
		/// </summary>
		public static void EnableAlert(GameObject alert, bool value)
		{
			if (alert != null)
			{
				alert.SetActive(value);
			}
		}

		/// <summary>
		/// Keeps the state of a badge of the list and shows it as such.
		/// </summary>
		public static void SetAlert(Dictionary<GameObject, bool> alerts, GameObject alert, bool value)
		{
			if (alert == null)
				return;

			alerts[alert] = value;
			EnableAlert(alert, value);
		}

		/// <summary>
		/// Whether any badge of the list has something new (badges already destroyed don't count).
		/// </summary>
		public static bool CheckAlerts(Dictionary<GameObject, bool> alerts)
		{
			foreach (KeyValuePair<GameObject, bool> alert in alerts)
			{
				if (alert.Key != null && alert.Value)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Shows again every badge of the list that has something new; tells whether there is any.
		/// </summary>
		public static bool CheckAlertsOn(Dictionary<GameObject, bool> alerts)
		{
			bool any = false;
			foreach (KeyValuePair<GameObject, bool> alert in alerts)
			{
				if (alert.Key == null)
					continue;

				EnableAlert(alert.Key, alert.Value);
				any |= alert.Value;
			}
			return any;
		}

		/// <summary>
		/// Hides every badge of the list, keeping their states.
		/// </summary>
		public static void DisableAlerts(Dictionary<GameObject, bool> alerts)
		{
			foreach (GameObject alert in alerts.Keys)
			{
				EnableAlert(alert, false);
			}
		}
	}
}
