/*
 * Rolls alert markers for the player menu up three tiers. Per-item dictionaries feed category
 * flags for level, graduation, skills and achievements, those feed three tab flags, and the tabs
 * feed one accordion marker. Each public setter or check updates its dictionary or category flag,
 * then calls its Update...Tab method. That method recomputes the tab flag, toggles that tab's
 * marker and finally refreshes the accordion from all three tab flags. The disable methods change
 * only the dictionaries, so the markers stay until a later check or setter runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero {
public class UIAlertPlayerPanel : Singleton<UIAlertPlayerPanel>
{

	[Header("LVL 0")]
    public GameObject PlayerAccordionAlert;

	[Header("LVL 1 TABS")]
    public GameObject PlayerAlertTab;
    public GameObject SkillsAlertTab;
    public GameObject AchievementsAlertTab;
    
    
    /// <summary>
    /// Tab-level flags; the accordion marker is shown when any of the three is set.
    /// </summary>
    private bool m_PlayerTabHasAlert = false;
    private bool m_SkillsTabHasAlert = false;
    private bool m_AchievementsTabHasAlert = false;

    /// <summary>
    /// Category flags read by the Update...Tab methods: the player tab combines level and
    /// graduation, and the other two tabs each mirror one flag.
    /// </summary>
    private bool m_PlayerLevelAlert = false;
    private bool m_PlayerGraduationAlert = false;
    private bool m_AchievesAlert = false;
    private bool m_SkillsAlert = false;


	[Header("LVL 3 PANELS")]
    public Dictionary < GameObject , bool >  PlayerLvlAlert = new Dictionary<GameObject, bool>();
    public Dictionary < GameObject , bool >  SkillAlerts = new Dictionary<GameObject, bool>();
    public Dictionary < GameObject , bool >  GraduationAlert = new Dictionary<GameObject, bool>();
    public Dictionary < GameObject , bool >  AchievementAlerts = new Dictionary<GameObject, bool>();

    
	
    // Use this for initialization
	void Start () {
		
	}

    private void UpdatePlayerAccordionAlert(){
        bool hasAlert = m_PlayerTabHasAlert || m_SkillsTabHasAlert || m_AchievementsTabHasAlert;
        UIAlertUtils.EnableAlert(PlayerAccordionAlert, hasAlert);
    }

    
    private void UpdatePlayerTab(){
        // Example: level false and graduation true gives true, so the player tab marker and then
        // the accordion marker are switched on.
        m_PlayerTabHasAlert = m_PlayerLevelAlert || m_PlayerGraduationAlert;
        UIAlertUtils.EnableAlert(PlayerAlertTab, m_PlayerTabHasAlert);
        UpdatePlayerAccordionAlert();
    }

    public void CheckPlayerTab(){
        // Both categories are re-read before the tab update, so the tab reflects the current
        // dictionaries rather than older flags.
        m_PlayerLevelAlert = UIAlertUtils.CheckAlertsOn(PlayerLvlAlert);
        m_PlayerGraduationAlert = UIAlertUtils.CheckAlertsOn(GraduationAlert);
        UpdatePlayerTab();
    }

    public void SetPlayerTabActive(bool value)
    {
        Debug.LogWarning("DEPRECATE SETTING PLAYER TAB MANUALLY?????");
        // The level flag takes the caller's value directly instead of reading PlayerLvlAlert,
        // while graduation is still read from its dictionary.
        m_PlayerLevelAlert = value;
        m_PlayerGraduationAlert = UIAlertUtils.CheckAlertsOn(GraduationAlert);
        UpdatePlayerTab();
    }

    public void SetPlayerTabInactive()
    {
        Debug.LogWarning("¿TO DEPRECATE SET PLAYER TAB INACTIVE?");
    }
    
    private void UpdateSkillsTab(){
        m_SkillsTabHasAlert = m_SkillsAlert;
        UIAlertUtils.EnableAlert(SkillsAlertTab, m_SkillsTabHasAlert);
        UpdatePlayerAccordionAlert();
    }

    public void CheckSkillsTab(){
        m_SkillsAlert = UIAlertUtils.CheckAlerts(SkillAlerts);
        UpdateSkillsTab();
    }

    private void UpdateAchievementsTab(){
        m_AchievementsTabHasAlert = m_AchievesAlert;
        UIAlertUtils.EnableAlert(AchievementsAlertTab, m_AchievementsTabHasAlert);
        UpdatePlayerAccordionAlert();
    }

    public void CheckAchievementsTab()
    {
        m_AchievesAlert = UIAlertUtils.CheckAlertsOn(AchievementAlerts);
        UpdateAchievementsTab();
    }


    /////////////////////////////////PLAYERPANEL//////////////////////////////

    public void SetPlayerPanelDisabled(){
        UIAlertUtils.DisableAlerts(PlayerLvlAlert);
        UIAlertUtils.DisableAlerts(SkillAlerts);
        UIAlertUtils.DisableAlerts(GraduationAlert);
        UIAlertUtils.DisableAlerts(AchievementAlerts);
    }

    public void SetPlayerLvlAlert(GameObject g, bool value){
        // The flag is recomputed from the whole dictionary after this item's value is stored, not
        // taken from value itself.
        UIAlertUtils.SetAlert(PlayerLvlAlert, g, value);
        m_PlayerLevelAlert = UIAlertUtils.CheckAlerts(PlayerLvlAlert);
        UpdatePlayerTab();

    }

    public void SetPlayerGraduation(GameObject g, bool value){
        UIAlertUtils.SetAlert(GraduationAlert, g, value);
        m_PlayerGraduationAlert = UIAlertUtils.CheckAlerts(GraduationAlert);
        UpdatePlayerTab();
    }



    /////////////////////////////////PLAYERPANEL//////////////////////////////


    /////////////////////////////////ACHIEVESSSS//////////////////////////////

    public void UnknownAchieveUnlocked()
    {
        //Must be called UNLESS specific achieve is on the list
        PlayerMainPanel.Instance.CheckFTUEWithAchievements();
        // Sets the achievements flag directly without touching AchievementAlerts; a later
        // CheckAchievementsTab or SetAchievementsAlert overwrites it from the dictionary.
        m_AchievesAlert = true;
        UpdateAchievementsTab();
    }
    
    public void SetAchievementPanelDisabled(){
        UIAlertUtils.DisableAlerts(AchievementAlerts);
    }



    /////////////////////////////////ACHIEVESSSS//////////////////////////////



    /////////////////////////////////SKILLSSSSSSSSSSS//////////////////////////////

    public void SetSkillAlert(GameObject g, bool value){
        UIAlertUtils.SetAlert(SkillAlerts, g, value);
        m_SkillsAlert = UIAlertUtils.CheckAlerts(SkillAlerts);
        UpdateSkillsTab();
    }



    /////////////////////////////////SKILLSSSSSSSSSSS//////////////////////////////

    /////////////////////////////////ACHIEVESSSS//////////////////////////////

    public void SetAchievementsAlert(GameObject g, bool value){
        UIAlertUtils.SetAlert(AchievementAlerts, g, value);
        m_AchievesAlert = UIAlertUtils.CheckAlerts(AchievementAlerts);
        UpdateAchievementsTab();
    }

    /////////////////////////////////ACHIEVESSSS//////////////////////////////

}
}
