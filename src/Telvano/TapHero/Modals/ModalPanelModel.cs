/*
 * Owns the modal prefabs and creates every modal under the UIModals transform. Each typed Create
 * method calls CreatePanel, fetches the panel component, initializes it and returns it.
 * Instantiation already runs the panel's Awake, which registers it in the static AllPanels list
 * through AddPanel before InitPanel is called. The loss and fragment-explanation panels also
 * persist a "shown" flag in PlayerPrefs, and Awake reads it back on the next launch. A
 * PlayfabManager maintenance event opens a maintenance panel through OnMaintenance.
 */
using UnityEngine;

using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;



namespace Telvano.TapHero
{
	public class ModalPanelModel : Singleton<ModalPanelModel>
	{
		public GameObject EquipmentConfirmationPrefab;
		public GameObject FundingPanelPrefab;
		public GameObject HeroPassivesPrefab;
		public GameObject ActiveSkillPrefab;
		public GameObject PlayerModalPanelPrefab;
		public GameObject ChangeNameModalPanelPrefab;
		public GameObject AmuletModalPanelPrefab;
		public GameObject OfflineGoldVideoRewardModalPanelprefab;
		public GameObject GraduationModalPanelPrefab;

		public GameObject SuccessIAPModalPanelPrefab;
		public GameObject FailedModalPanelPrefab;

		public GameObject ConnectionLostModalPanelPrefab;
		public GameObject ConnectionRetryModelPanelPrefab;

		public GameObject WatchVideoModalPanelPrefab;
		public GameObject LossFightBossPanelPrefab;
		public GameObject MaintenanceModalPanelPrefab;
		public GameObject FragmentExplanationModalPanelPrefab;
		public GameObject GizmoPresentationModalPanelPrefab;
		public GameObject CalificationModalPanelPrefab;
		public GameObject SupportModalPanelPrefab;
		public GameObject RankingModalPanelPrefab;
		public GameObject StatsModalPanelPrefab;
		public GameObject AgreementModalPanelPrefab;
		public GameObject ConfirmPurchasePanelPrefab;

		public Transform UIModals;

		/// <summary>
		/// Static, so panels register through AddPanel and RemovePanel without needing the
		/// instance; Awake recreates it, so it only exists once this component has awoken.
		/// </summary>
		public static List<GameObject> AllPanels { get; private set; }

		public bool LossPanelShown;
		public bool FragmentExplanationShown;

		private void Awake()
		{
			// The singleton instance is assigned directly in Awake, so panels can reach
			// ModalPanelModel.Instance from their own lifecycle methods.
			Singleton<ModalPanelModel>.m_instance = this;
			AllPanels = new List<GameObject> ();

			// Flags are stored as the strings "true" or "false" and parsed with bool.Parse; the
			// default "false" covers the first launch.
			LossPanelShown = bool.Parse(PlayerPrefs.GetString("LossPanelShown", "false"));
			FragmentExplanationShown = bool.Parse(PlayerPrefs.GetString("FragmentExplanationShown", "false"));

			// Each maintenance event opens a new maintenance panel; the handler is removed again
			// in OnDestroy.
			RenmeNex.PlayfabManager.Instance.OnMaintenanceEnabled += OnMaintenance;
		}
		private void OnDestroy()
		{
			RenmeNex.PlayfabManager.Instance.OnMaintenanceEnabled -= OnMaintenance;
		}

		public static void AddPanel(GameObject panel)
		{
			AllPanels.Add (panel);
		}

		public static void RemovePanel(GameObject panel)
		{
			AllPanels.Remove (panel);
		}

		public GameObject CreatePanel(GameObject panelPrefab)
		{
			return CreatePanel(panelPrefab, Vector2.zero);
		}
		public GameObject CreatePanel(GameObject panelPrefab, Vector2 position)
		{
			// Instantiate runs the panel's Awake, and with it Show, before this method returns;
			// Start, with its second UpdateLanguage call, runs later, after the caller's
			// InitPanel.
			GameObject panel = UnityEngine.Object.Instantiate (panelPrefab, new Vector3(position.x, position.y, 0), Quaternion.identity, UIModals);

			panel.transform.localPosition = new Vector3 (position.x, position.y, 0);
			// A zero sizeDelta makes the rect exactly the size of its anchor area, so a prefab
			// stretched to all anchors fills UIModals.
			panel.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			panel.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;

			// Local scale is reset to one so the panel is not affected by the parent's scale.
			panel.transform.localScale = Vector3.one;
			return panel;
		}
		#region CreatePanel methods

		public ActiveSkillModalPanel CreateActiveSkillModalPanel(int skillID)
		{
			ActiveSkillModalPanel panel = CreatePanel (ActiveSkillPrefab).GetComponent<ActiveSkillModalPanel>();
			panel.InitPanel (skillID);
			return panel;
		}

		/// <summary>
		/// Uses the same prefab as CreateAlertModalPanel but attaches no No delegate; the button
		/// labels are localized and upper-cased here rather than by the panel.
		/// </summary>
		public AlertModalPanel CreateEquipmentConfirmationPanel(AlertModalPanel.YesButtonDelegate yesButtonDelegate, AlertModalPanel.CloseButtonDelegate closeButtonDelegate, string title, string description)
		{
			AlertModalPanel panel = CreatePanel (EquipmentConfirmationPrefab).GetComponent<AlertModalPanel>();

			panel.SetTitle(title);
			panel.SetDescription(description);
			panel.YesButtonText.Text = LocalizationModel.Instance.GetLocalizedString ("ALERT_YES").ToUpper();
			panel.NoButtonText.Text = LocalizationModel.Instance.GetLocalizedString ("ALERT_NO").ToUpper();

			//Give the delegate to the panel
			panel.yesButtonDelegate += yesButtonDelegate;
			// Delegates are combined with += onto a freshly created panel, so it carries only the
			// ones passed in; a null argument leaves the field as it was.
			panel.closeButtonDelegate += closeButtonDelegate;

			return panel;
		}

		public AlertModalPanel CreateAlertModalPanel(AlertModalPanel.YesButtonDelegate yesButtonDelegate, AlertModalPanel.NoButtonDelegate noButtonDelegate, AlertModalPanel.CloseButtonDelegate closeButtonDelegate, string title, string description)
		{
			AlertModalPanel panel = CreatePanel (EquipmentConfirmationPrefab).GetComponent<AlertModalPanel>();

			panel.SetTitle(title);
			panel.SetDescription(description);
			panel.YesButtonText.Text = LocalizationModel.Instance.GetLocalizedString ("ALERT_YES").ToUpper();
			panel.NoButtonText.Text = LocalizationModel.Instance.GetLocalizedString ("ALERT_NO").ToUpper();

			//Give the delegate to the panel
			panel.yesButtonDelegate += yesButtonDelegate;
			panel.noButtonDelegate += noButtonDelegate;
			panel.closeButtonDelegate += closeButtonDelegate;

			return panel;
		}

		public FundingModalPanel CreateFundingPanel(int stillNeedDiamondAmount, string conversionItem)
		{
			FundingModalPanel panel = CreatePanel (FundingPanelPrefab).GetComponent<FundingModalPanel>();
			panel.InitPanel (stillNeedDiamondAmount, conversionItem);

			return panel;
		}

		public HeroPassivesModalPanel CreateHeroPassivesPanel(HeroID heroID)
		{
			HeroPassivesModalPanel panel = CreatePanel (HeroPassivesPrefab).GetComponent<HeroPassivesModalPanel>();
			panel.InitPanel(heroID);
			return panel;
		}

		public PlayerModalPanel CreatePlayerModalPanel(Action closeButtonDelegate)
		{

			PlayerModalPanel panel = CreatePanel (PlayerModalPanelPrefab).GetComponent<PlayerModalPanel>();
			// Assigned with = and before InitPanel, so the delegate is already in place while the
			// panel sets itself up.
			panel.closeButtonDelegate = closeButtonDelegate;
			panel.InitPanel ();
			return panel;
		}

		public ChangeNameModalPanel CreateChangeNameModalPanel(Action closeButtonDelegate)
		{

			ChangeNameModalPanel panel = CreatePanel (ChangeNameModalPanelPrefab).GetComponent<ChangeNameModalPanel>();
			panel.closeButtonDelegate = closeButtonDelegate;
			panel.InitPanel ();
			return panel;
		}

		public GizmosModalPanel CreateAmuletModalPanel (GizmoListItem gizmoItem)
		{
			GizmosModalPanel panel = CreatePanel (AmuletModalPanelPrefab).GetComponent<GizmosModalPanel>();
			panel.InitPanel (gizmoItem);
			return panel;
		}
		public OfflineGoldVideoRewardModalPanel CreateOfflineGoldVideoRewardModalPanel(double offlineTime, double offlineGold, double offlineBonusedGold)
		{
			OfflineGoldVideoRewardModalPanel panel = CreatePanel (OfflineGoldVideoRewardModalPanelprefab).GetComponent<OfflineGoldVideoRewardModalPanel>();
			// The parameter order differs from InitPanel, which takes gold, bonused gold and then
			// time; this call maps the arguments accordingly.
			panel.InitPanel (offlineGold, offlineBonusedGold, offlineTime);
			return panel;
		}

		public GraduationModalPanel CreateGraduationModalPanel()
		{
			GraduationModalPanel panel = CreatePanel (GraduationModalPanelPrefab).GetComponent<GraduationModalPanel>();
			panel.InitPanel ();
			return panel;
		}
			
		public SuccessIAPModalPanel CreateSuccessIAPModalPanel(IAPItemType item, double value)
		{
			SuccessIAPModalPanel panel = CreatePanel (SuccessIAPModalPanelPrefab).GetComponent<SuccessIAPModalPanel>();
			panel.InitPanel (item, value);
			return panel;
		}

		public FailedModalPanel CreateFailedIAPModalPanel()
		{
			// Fixed localization keys for a failed purchase.
			return CreateFailedModalPanel ("IAP_FAILED", "IAP_ERROR_1");
		}

		public FailedModalPanel CreateFailedModalPanel(string keyTitle, string keyDescription)
		{
			FailedModalPanel panel = CreatePanel (FailedModalPanelPrefab).GetComponent<FailedModalPanel>();
			panel.InitPanel (keyTitle, keyDescription);

			return panel;
		}

		public LossFightBossPanel CreateLossFightBossModalPanel()
		{
			LossFightBossPanel panel = CreatePanel (LossFightBossPanelPrefab).GetComponent<LossFightBossPanel>();
			panel.InitPanel ();

			// Saved as a string right away, so Awake restores LossPanelShown as true on the next
			// launch.
			PlayerPrefs.SetString ("LossPanelShown", "true");
			PlayerPrefs.Save ();
			LossPanelShown = true;
			return panel;
		}
			
		public WatchVideoModalPanel CreateWatchVideoModalPanel(Action<ModalPanel> yesButtonDelegate, Action<ModalPanel> closeButtonDelegate, PowerUpInfo powerUpInfo)
		{
			WatchVideoModalPanel panel = CreatePanel (WatchVideoModalPanelPrefab).GetComponent<WatchVideoModalPanel>();
            panel.SetReward(powerUpInfo);

            //Give the delegate to the panel
            panel.yesButtonDelegate += yesButtonDelegate;
			panel.closeButtonDelegate += closeButtonDelegate;

			return panel;
		}

		//COMMUNICATION MANAGER CALL
		public ConnectionRetryModalPanel CreateConnectionRetryPanel()
		{
			ConnectionRetryModalPanel panel = CreatePanel (ConnectionRetryModelPanelPrefab).GetComponent<ConnectionRetryModalPanel>();
			// Passes an empty title key and only a description key.
			panel.InitPanel (string.Empty, "K_ConnectionRetryDescription");
			return panel;
		}
		public ConnectionLostModalPanel CreateConnectionLostPanel()
		{
			ConnectionLostModalPanel panel = CreatePanel (ConnectionLostModalPanelPrefab).GetComponent<ConnectionLostModalPanel>();
			panel.InitPanel ("K_ConnectionLostTitle", "K_ConnectionLostDescription");
			return panel;
		}

        public void ShowOnDestroyWarningSoon()
        {
        }

        public MaintenanceModalPanel CreateMaintenanceModalPanel(float remainingTime)
		{
			MaintenanceModalPanel panel = CreatePanel (MaintenanceModalPanelPrefab).GetComponent<MaintenanceModalPanel>();
			panel.InitPanel (remainingTime);
			return panel;
		}

		public FragmentExplanationModalPanel CreatefragmentExplanationModalPanel()
		{
			FragmentExplanationModalPanel panel = CreatePanel (FragmentExplanationModalPanelPrefab).GetComponent<FragmentExplanationModalPanel>();
			panel.InitPanel ();

			// Same persistence as the loss panel: the flag is written as "true", saved, and
			// restored by Awake.
			PlayerPrefs.SetString ("FragmentExplanationShown", "true");
			PlayerPrefs.Save ();
			FragmentExplanationShown = true;
			return panel;
		}

		public GizmoPresentationModalPanel CreateGizmoPresentationModalPanel(GizmoID gizmoID)
		{
			GizmoPresentationModalPanel panel = CreatePanel (GizmoPresentationModalPanelPrefab).GetComponent<GizmoPresentationModalPanel>();
			panel.InitPanel (gizmoID);
			return panel;
		}

		public CalificationModalPanel CreateCalificationModalPanel()
		{
			CalificationModalPanel panel = CreatePanel (CalificationModalPanelPrefab).GetComponent<CalificationModalPanel>();
			panel.InitPanel ();
			return panel;
		}

		public SupportModalPanel CreateSupportModalPanel(CalificationModalPanel calificationModalPanelReference)
		{
			SupportModalPanel panel = CreatePanel (SupportModalPanelPrefab).GetComponent<SupportModalPanel>();
			panel.InitPanel (calificationModalPanelReference);
			return panel;
		}

		public RankingModalPanel CreateRankingModalPanel()
		{
			RankingModalPanel panel = CreatePanel (RankingModalPanelPrefab).GetComponent<RankingModalPanel> ();
			panel.InitPanel ();
			return panel;
		}

		public StatsModalPanel CreateStatsModalPanel()
		{
			StatsModalPanel panel = CreatePanel (StatsModalPanelPrefab).GetComponent<StatsModalPanel> ();
			panel.InitPanel ();
			return panel;
		}

		public AgreementModalPanel CreateAgreementModalPanel()
		{
			AgreementModalPanel panel = CreatePanel (AgreementModalPanelPrefab).GetComponent<AgreementModalPanel> ();
			panel.InitPanel ();
			return panel;
		}

		public ConfirmPurchaseModalPanel CreateConfirmPurchaseModalPanel(ConfirmPurchaseModalPanel.PurchaseButtonDelegate purchaseButtonDelegate, ConfirmPurchaseModalPanel.CloseButtonDelegate closeButtonDelegate, EquipmentGroupID equipmentGroupID, int equipmentID, float percent, int price, string title)
		{
			ConfirmPurchaseModalPanel panel = CreatePanel (ConfirmPurchasePanelPrefab).GetComponent<ConfirmPurchaseModalPanel> ();
			panel.InitPanel (purchaseButtonDelegate, closeButtonDelegate, equipmentGroupID, equipmentID, percent, price, title);
			return panel;
		}

        private void OnMaintenance(float remainingTime)
        {
            // Opens a new maintenance panel on each call, even if one is already shown.
            CreateMaintenanceModalPanel(remainingTime);
        }
		#endregion
	}
}
