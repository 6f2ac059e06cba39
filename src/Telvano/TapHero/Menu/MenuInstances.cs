/*
 * Holds editor-assigned references to the game's menu panels behind a singleton, so other code can
 * reach them through one object. Awake registers the instance and hooks
 * GameController.GameLoadedDelegate. When that delegate fires, each panel listed in
 * InitializeAfterGameLoad is initialized once and the handler unhooks itself. The remaining
 * methods fan a single call out to the four equipment panels (head, suit, weapon, trail). They
 * reach either all four or, given an EquipmentGroupID, the one that matches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using TMPro;
using Telvano.TapHero;

namespace Telvano.TapHero
{
	/// <summary>
	/// Reference to all UI menu panels in order to simplify their accessings.
	/// </summary>
	public class MenuInstances : Singleton<MenuInstances>
	{
        /// <summary>
        /// Header only groups the following fields under a heading in the Unity inspector.
        /// </summary>
        [Header("PLAYER PANELS")]
        public PlayerPanel PlayerPanel;
        public SkillsPanel SkillsPanel;
        public PetsPanel PetsPanel;
        public EquipmentPanel EquipmentPanelHead;
        public EquipmentPanel EquipmentPanelSuit;
        public EquipmentPanel EquipmentPanelWeapon;
        public EquipmentPanel EquipmentPanelTrail;
        /// <summary>
        /// FormerlySerializedAs lets scene or prefab data saved under the field name AmuletsPanel
        /// still load into GizmosPanel.
        /// </summary>
        [FormerlySerializedAs("AmuletsPanel")]
        public GizmosPanel GizmosPanel;
        public PerksPanel PerksPanel;
        public AchievementsPanel AchievementsPanel;

        [Header("ALLIES PANELS")]
        public AlliesPanel AlliesPanel;
        public AllyWeaponsPanel WeaponsPanel;
        public HeadQuartersPanel HeadQuartersPanel;
        public ConfigPanel ConfigPanel;
        public InfoPanel InfoPanel;
        public MathsPanel MathsPanel;
        public DebugPanel DebugPanel;

		void Awake()
		{
			// Registers this object as the singleton instance as soon as it wakes.
			m_instance = this;
            // Panel setup is deferred until the game reports that it has loaded, as the comment
            // below explains.
            GameController.GameLoadedDelegate += InitializeAfterGameLoad;
		}
        //We NEED to initialize evertything AFTER game has been fully loaded since some panels depend on
        //correct level load to update their values for the first time.
        private void InitializeAfterGameLoad()
        {
            // Unsubscribing first makes this a one-shot handler, so a later raise of
            // GameLoadedDelegate does not initialize the panels again.
            GameController.GameLoadedDelegate -= InitializeAfterGameLoad;

            // Panels are initialized in this fixed order. MathsPanel and the reference above are
            // not called here; MathsPanel sets itself up in its own Start.
            AlliesPanel.Initialize();
            PlayerPanel.Initialize();
            EquipmentPanelHead.Initialize();
            EquipmentPanelSuit.Initialize();
            EquipmentPanelWeapon.Initialize();
            EquipmentPanelTrail.Initialize();
            SkillsPanel.Initialize();
            PerksPanel.Initialize();
            GizmosPanel.Initialize();
            AchievementsPanel.Initialize();
            ConfigPanel.Initialize();
            InfoPanel.Initialize();
            PetsPanel.Initialize();
            WeaponsPanel.Initialize();
            HeadQuartersPanel.Initialize();
            DebugPanel.Initialize();
        }

        /// <summary>
        /// Refreshes the bonus title on all four equipment panels together.
        /// </summary>
        public void UpdateEquipmentBonuses()
        {
            EquipmentPanelHead.UpdateBonusTitle();
            EquipmentPanelSuit.UpdateBonusTitle();
            EquipmentPanelWeapon.UpdateBonusTitle();
            EquipmentPanelTrail.UpdateBonusTitle();
        }

        void Start()
        {
        }

        /// <summary>
        /// The same group ID goes to all four panels, not just the matching one.
        /// </summary>
        public void CheckEquipmentForStageUnlock(EquipmentGroupID groupID)
        {
            EquipmentPanelHead.CheckItemsForStageUnlock(groupID);
            EquipmentPanelSuit.CheckItemsForStageUnlock(groupID);
            EquipmentPanelWeapon.CheckItemsForStageUnlock(groupID);
            EquipmentPanelTrail.CheckItemsForStageUnlock(groupID);
        }

        public void EquipmentSelected(EquipmentGroupID groupID, int equipmentListItem)
        {
            // Routes to the panel for the given group; a value outside these four cases is
            // ignored.
            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    {
                        EquipmentPanelHead.Selected(equipmentListItem);
                    }
                    break;
                case EquipmentGroupID.Suit:
                    {
                        EquipmentPanelSuit.Selected(equipmentListItem);
                    }
                    break;
                case EquipmentGroupID.Weapon:
                    {
                        EquipmentPanelWeapon.Selected(equipmentListItem);
                    }
                    break;
                case EquipmentGroupID.Trail:
                    {
                        EquipmentPanelTrail.Selected(equipmentListItem);
                    }
                    break;
            }
        }

        public void EquipmentTryToUnlock(EquipmentGroupID groupID, int equipmentListItem)
        {
            // Same routing as EquipmentSelected, applied to unlock attempts.
            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    {
                        EquipmentPanelHead.TryToUnlock(equipmentListItem);
                    }
                    break;
                case EquipmentGroupID.Suit:
                    {
                        EquipmentPanelSuit.TryToUnlock(equipmentListItem);
                    }
                    break;
                case EquipmentGroupID.Weapon:
                    {
                        EquipmentPanelWeapon.TryToUnlock(equipmentListItem);
                    }
                    break;
                case EquipmentGroupID.Trail:
                    {
                        EquipmentPanelTrail.TryToUnlock(equipmentListItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Broadcasts the costume set to all four panels so each updates its set icons.
        /// </summary>
        public void EquipmentUpdateAllSetIcons(EquipmentCostumeID set)
        {
            EquipmentPanelHead.UpdateAllSetIcons(set);
            EquipmentPanelSuit.UpdateAllSetIcons(set);
            EquipmentPanelWeapon.UpdateAllSetIcons(set);
            EquipmentPanelTrail.UpdateAllSetIcons(set);
        }
    }
}
