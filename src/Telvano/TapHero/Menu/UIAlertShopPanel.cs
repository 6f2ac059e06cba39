/*
 * Rolls alert markers for the shop menu up four tiers. Per-item dictionaries for the four
 * equipment slots and for gizmos feed category flags, and each equipment category sets its subtab
 * flag and marker. The four subtabs combine into the equipment tab, and the equipment and gizmos
 * tabs combine into the shop accordion marker. Each update step calls the next tier up, so one
 * slot change refreshes its subtab, then the equipment tab, then the accordion. The mega powers
 * tab marker is switched off in Start and not touched elsewhere in this class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero {
	public class UIAlertShopPanel : Singleton<UIAlertShopPanel>
	{

		[Header("LVL 0")]
		public GameObject ShopAccordionAlert;

		[Header("LVL 1 TABS")]
		public GameObject EquipmentAlertTab;
		public GameObject MegaPowersAlertTab;
		public GameObject GizmosAlertTab;

		[Header("LVL 2 SUBTABS")]
		public GameObject EquipHeadAlertSubTab;
		public GameObject EquipBodyAlertSubTab;
		public GameObject EquipWeaponAlertSubTab;
		public GameObject EquipTrailAlertSubTab;

		/// <summary>
		/// Tab flags combined by UpdateShopAccordionAlert; a true in either one shows the accordion
		/// marker.
		/// </summary>
		private bool m_EquipmentTabHasAlert = false;
		private bool m_GizmosTabHasAlert = false;

		/// <summary>
		/// Subtab flags, each copied from the matching category flag and combined with OR into
		/// m_EquipmentTabHasAlert.
		/// </summary>
		private bool m_EquipHeadPanelAlert = false;
		private bool m_EquipBodyPanelAlert = false;
		private bool m_EquipWeaponPanelAlert = false;
		private bool m_EquipTrailPanelAlert = false;

		/// <summary>
		/// Category flags, each recomputed from its dictionary by the matching Set...PanelActive or
		/// Set...Alert method.
		/// </summary>
		private bool m_EquipHeadsAlert = false;
		private bool m_EquipBodiesAlert = false;
		private bool m_EquipWeaponsAlert = false;
		private bool m_EquipTrailsAlert = false;
		private bool m_GizmosAlert = false;


		[Header("LVL 3 PANELS")]
		public Dictionary<GameObject, bool> EquipHeadAlerts = new Dictionary<GameObject, bool>();
		public Dictionary<GameObject, bool> EquipBodyAlerts = new Dictionary<GameObject, bool>();
		public Dictionary<GameObject, bool> EquipWeaponAlerts = new Dictionary<GameObject, bool>();
		public Dictionary<GameObject, bool> EquipTrailAlerts = new Dictionary<GameObject, bool>();
		public Dictionary<GameObject, bool> GizmosAlerts = new Dictionary<GameObject, bool>();

		// Use this for initialization
		void Start()
		{
			UIAlertUtils.EnableAlert(MegaPowersAlertTab, false);
		}

		private void UpdateShopAccordionAlert()
		{
			UIAlertUtils.EnableAlert(ShopAccordionAlert, m_EquipmentTabHasAlert || m_GizmosTabHasAlert);
		}

		public void SetEquipmentTabActive()
		{
			// Refreshes the four subtabs from their current category flags without re-reading any
			// dictionary. Each call also recomputes the equipment tab and the accordion, so after
			// the last call they reflect all four.
			UpdateEquipHeadPanelAlert();
			UpdateEquipBodyPanelAlert();
			UpdateEquipWeaponPanelAlert();
			UpdateEquipTrailPanelAlert();
		}

		private void UpdateEquipmentTab(){
			// Example: only the weapon subtab flagged gives true, so the equipment tab marker and
			// the accordion marker are both shown.
			m_EquipmentTabHasAlert = m_EquipHeadPanelAlert || m_EquipBodyPanelAlert || m_EquipWeaponPanelAlert || m_EquipTrailPanelAlert;
			UIAlertUtils.EnableAlert(EquipmentAlertTab, m_EquipmentTabHasAlert);
			UpdateShopAccordionAlert();
		}

		//GIZZYTAB///////////////////////////////////////////////////
		public void SetGizmosTabActive(){
			m_GizmosAlert = UIAlertUtils.CheckAlertsOn(GizmosAlerts);
			UpdateGizmosTab();
		}

		private void UpdateGizmosTab(){
			m_GizmosTabHasAlert = m_GizmosAlert;
			UIAlertUtils.EnableAlert(GizmosAlertTab, m_GizmosTabHasAlert);
			UpdateShopAccordionAlert();
		}

		public void SetGizmosTab(bool value){
			// Takes the gizmos flag directly from the caller instead of reading GizmosAlerts; a
			// later SetGizmosTabActive overwrites it from the dictionary.
			m_GizmosAlert = value;
			UpdateGizmosTab();
		}

		///////EQUIPMENT PANEL



		//HEAD///////////////////////////////////////////////////
		private void UpdateEquipHeadPanelAlert()
		{
			m_EquipHeadPanelAlert = m_EquipHeadsAlert;
			UIAlertUtils.EnableAlert(EquipHeadAlertSubTab, m_EquipHeadPanelAlert);
			UpdateEquipmentTab();
		}

		public void SetEquipHeadPanelActive()
		{
			// The slot's flag is re-read from its dictionary before the subtab, the equipment tab
			// and the accordion are refreshed.
			m_EquipHeadsAlert = UIAlertUtils.CheckAlertsOn(EquipHeadAlerts);
			UpdateEquipHeadPanelAlert();
		}

		public void SetEquipHeadPanelDisabled(){
			// Changes only the dictionary; the subtab, tab and accordion markers keep their state
			// until the next Set...PanelActive or Set...Alert call.
			UIAlertUtils.DisableAlerts(EquipHeadAlerts);
		}

		public void SetEquipHeadAlert(GameObject g, bool value){
			UIAlertUtils.SetAlert(EquipHeadAlerts, g, value);
			// Recomputed from the whole dictionary after this item's value is stored, not taken
			// from value itself.
			m_EquipHeadsAlert = UIAlertUtils.CheckAlerts(EquipHeadAlerts);
			UpdateEquipHeadPanelAlert();
		}

		//BODY///////////////////////////////////////////////////
		private void UpdateEquipBodyPanelAlert()
		{
			m_EquipBodyPanelAlert = m_EquipBodiesAlert;
			UIAlertUtils.EnableAlert(EquipBodyAlertSubTab, m_EquipBodyPanelAlert);
			UpdateEquipmentTab();
		}

		public void SetEquipBodyPanelActive()
		{
			m_EquipBodiesAlert = UIAlertUtils.CheckAlertsOn(EquipBodyAlerts);
			UpdateEquipBodyPanelAlert();
		}

		public void SetEquipBodyPanelDisabled()
		{
			UIAlertUtils.DisableAlerts(EquipBodyAlerts);
		}

		public void SetEquipBodyAlert(GameObject g, bool value)
		{
			UIAlertUtils.SetAlert(EquipBodyAlerts, g, value);
			m_EquipBodiesAlert = UIAlertUtils.CheckAlerts(EquipBodyAlerts);
			UpdateEquipBodyPanelAlert();
		}

		//WEAPON///////////////////////////////////////////////////
		private void UpdateEquipWeaponPanelAlert()
		{
			m_EquipWeaponPanelAlert = m_EquipWeaponsAlert;
			UIAlertUtils.EnableAlert(EquipWeaponAlertSubTab, m_EquipWeaponPanelAlert);
			UpdateEquipmentTab();
		}

		public void SetEquipWeaponPanelActive()
		{
			m_EquipWeaponsAlert = UIAlertUtils.CheckAlertsOn(EquipWeaponAlerts);
			UpdateEquipWeaponPanelAlert();
		}

		public void SetEquipWeaponPanelDisabled()
		{
			UIAlertUtils.DisableAlerts(EquipWeaponAlerts);
		}

		public void SetEquipWeaponAlert(GameObject g, bool value)
		{
			UIAlertUtils.SetAlert(EquipWeaponAlerts, g, value);
			m_EquipWeaponsAlert = UIAlertUtils.CheckAlerts(EquipWeaponAlerts);
			UpdateEquipWeaponPanelAlert();
		}

		//TRAIL///////////////////////////////////////////////////
		private void UpdateEquipTrailPanelAlert()
		{
			m_EquipTrailPanelAlert = m_EquipTrailsAlert;
			UIAlertUtils.EnableAlert(EquipTrailAlertSubTab, m_EquipTrailPanelAlert);
			UpdateEquipmentTab();
		}

		public void SetEquipTrailPanelActive()
		{
			m_EquipTrailsAlert = UIAlertUtils.CheckAlertsOn(EquipTrailAlerts);
			UpdateEquipTrailPanelAlert();
		}

		public void SetEquipTrailPanelDisabled()
		{
			UIAlertUtils.DisableAlerts(EquipTrailAlerts);
		}

		public void SetEquipTrailAlert(GameObject g, bool value)
		{
			UIAlertUtils.SetAlert(EquipTrailAlerts, g, value);
			m_EquipTrailsAlert = UIAlertUtils.CheckAlerts(EquipTrailAlerts);
			UpdateEquipTrailPanelAlert();
		}

}
}
