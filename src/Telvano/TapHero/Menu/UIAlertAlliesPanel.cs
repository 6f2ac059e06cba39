/*
 * Tracks alert markers for the allies menu in two tiers: a dictionary of per-item flags rolls up
 * into one panel flag, which drives the panel marker and then the accordion marker. The setter and
 * the check methods recompute that flag and call UpdateAlliesPanel, which refreshes both markers
 * in that order. SetAlliesPanelDisabled changes only the dictionary and leaves the markers as they
 * are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero {
public class UIAlertAlliesPanel : Singleton<UIAlertAlliesPanel>
{

    //ALIES ALERTS
    [Header("LVL 0")]
    public GameObject AlliesAccordionAlert;

	[Header("LVL 1")]
    public GameObject AlliesAlertPanel;
    private bool m_AlliesPanelHasAlert = false;

	[Header("LVL 3")]
    public Dictionary <GameObject, bool>  AlliesAlert = new Dictionary<GameObject, bool>();

	private void UpdateAlliesMainAlert(){

		UIAlertUtils.EnableAlert(AlliesAccordionAlert, m_AlliesPanelHasAlert);

	}

    public void SetAlliesPanelActive(){

        m_AlliesPanelHasAlert = UIAlertUtils.CheckAlertsOn(AlliesAlert);
        UpdateAlliesPanel();

    }

    public void SetAlliesPanelDisabled(){
        UIAlertUtils.DisableAlerts(AlliesAlert);
    }

    public void CheckForUpdatesAlliesPanel(){
        m_AlliesPanelHasAlert = UIAlertUtils.CheckAlerts(AlliesAlert);
        UpdateAlliesPanel();
    }

    private void UpdateAlliesPanel(){
        UIAlertUtils.EnableAlert(AlliesAlertPanel, m_AlliesPanelHasAlert);
        UpdateAlliesMainAlert();
    }

    public void SetAllyAlert(GameObject g, bool value){

        // Stores this item's flag, then recomputes the panel flag from the whole dictionary rather
        // than taking value itself.
        UIAlertUtils.SetAlert(AlliesAlert, g, value);
        m_AlliesPanelHasAlert = UIAlertUtils.CheckAlerts(AlliesAlert);
        UpdateAlliesPanel();

    }


}
}
