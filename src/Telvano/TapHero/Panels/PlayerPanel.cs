/*
 * Builds and maintains the player tab's scrolling list. Initialize creates a player row and a
 * graduation row, and the refresh handlers also iterate a dictionary of active-skill rows. Static
 * GameController events for gold, stats, skill state and level-ups keep the rows current. The gold
 * handler decides whether the player row's new icon shows, then hides it
 * TimeBeforePlayerNotifDissapear seconds after the panel is visible and remembers that it was
 * seen. Initialize must run before the gold handler, OnEnable or RefreshButtonPriceFactored,
 * because they dereference the rows it creates without null checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;


namespace Telvano.TapHero
{
    public class PlayerPanel : Panel
    {

        #region PUBLIC_FIELDS

        public GameObject PlayerScrollListItemPrefab;
        public GameObject RebirthListItemPrefab;
        public GameObject StatsListItemPrefab;
        /// <summary>
        /// Seconds the player row's new icon stays visible once the active panel is showing it.
        /// </summary>
        public float TimeBeforePlayerNotifDissapear = 0.75f;
        public MultiplicatorBarItem Multiplicator;

        //graduation item
        private RebirthListItem m_rebirthListItem;

        //stats item
        private StatsItem m_statsItem;

        #endregion

        #region PUBLIC_PROPERTIES

        public static bool Scrolling = false;

        #endregion

        #region PRIVATE_FIELDS

        private float m_scrollPos;
        private bool m_initialized;
        private int m_showNewIconLevelAndGraduation;
        /// <summary>
        /// Set once the icon has been seen. It stops CheckIfCanBuyPlayerLevels from showing the
        /// icon again until ResetPlayerNewIconNotification clears it.
        /// </summary>
        private bool m_playerNewIconViewed = false;

        #endregion

        #region PUBLIC_PROPERTIES

        public PlayerListItem PlayerListItem { get; private set; }

        #endregion

        #region PRIVATE_PROPERTIES

        /// <summary>
        /// Keyed by SkillID so SkillStateChangedHandler can refresh a single row. Initialize
        /// replaces it with an empty dictionary.
        /// </summary>
        private Dictionary<int, ActiveSkillListItem> m_activeSkillListItems = new Dictionary<int, ActiveSkillListItem>();

        #endregion
        // Use this for initialization

        void Start()
        {
            //PlayerPanel - Events
            GameController.GoldUpdateDelegate += HandlePlayerGoldUpdated;
            GameController.PlayerStatsUpdatedDelegate += PlayerStatsUpdatedHandler;
            GameController.SkillStateChangedDelegate += SkillStateChangedHandler;
            GameController.PlayerLevelUpgradedDelegate += PlayerLevelUpgradedHandler;
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;

            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerTabInactive();
        }

        /// <summary>
        /// Removes every subscription added in Start. Removing PlayerLevelUpgradedHandler after it
        /// has already unsubscribed itself leaves the delegate unchanged.
        /// </summary>
        void OnDestroy()
        {
            //PlayerPanel - UnEvents
            GameController.GoldUpdateDelegate -= HandlePlayerGoldUpdated;
            GameController.PlayerStatsUpdatedDelegate -= PlayerStatsUpdatedHandler;
            GameController.SkillStateChangedDelegate -= SkillStateChangedHandler;
            GameController.PlayerLevelUpgradedDelegate -= PlayerLevelUpgradedHandler;
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        /// <summary>
        /// Each time the panel becomes visible, the multiplier bar is shown and a pending new icon
        /// starts its hide timer. PlayerListItem must already exist at this point.
        /// </summary>
        void OnEnable()
        {
            Multiplicator.Show();
            SetPlayerNotifViewed();
            Singleton<UIAlertPlayerPanel>.Instance.CheckPlayerTab();
        }

        void OnDisable()
        {
            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerPanelDisabled();
        }

        #region PUBLIC_FUNCTIONS

        /// <summary>
        /// Starts the hide timer only while the row is showing its icon. Repeated calls while the
        /// icon shows can start more than one timer, and each performs the same hide.
        /// </summary>
        private void SetPlayerNotifViewed()
        {
            if (PlayerListItem.IsShowingNewIcon)
            {
                StartCoroutine(WaitToDisablePlayerNotification());
            }
        }

        /// <summary>
        /// Unity stops this coroutine if the panel is deactivated before the delay ends. In that
        /// case the icon stays shown and is not marked as viewed.
        /// </summary>
        private IEnumerator WaitToDisablePlayerNotification()
        {
            yield return new WaitForSeconds(TimeBeforePlayerNotifDissapear);
            if (PlayerListItem != null)
            {
                PlayerListItem.ShowNewIcon(false);
                m_playerNewIconViewed = true;
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch. The bonus text is the current damage times UIMultiplier
        /// in short form, and existing items are cleared first. The player row is added before the
        /// graduation row, which fixes their order. m_initialized is set last, so
        /// RefreshButtonsAnimation ignores calls until both rows exist.
        /// </summary>
        public void Initialize()
        {
            BonusValue = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.PlayerInfo.CurrentDamage * GameVarsModel.UIMultiplier);
            PlayerMainPanel.Instance.UpdateLanguage();

            ClearItems();

            m_activeSkillListItems = new Dictionary<int, ActiveSkillListItem>();

            // linea de jugador
            GameObject listItemGO = Instantiate<GameObject>(PlayerScrollListItemPrefab);
            AddItem(listItemGO, true);
            PlayerListItem = listItemGO.GetComponent<PlayerListItem>();
            PlayerListItem.InitializePlayerListItem(this);

            //linea de graduacion
            AddGraduationItem();

            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerTabInactive();
            UpdateLanguage();

            m_initialized = true;
        }

        /// <summary>
        /// m_statsItem is set only by AddStatsItem, so this does nothing until that method has run.
        /// </summary>
        private void UpdateLanguage()
        {
            if(m_statsItem != null)
                m_statsItem.UpdateLanguage();
        }

        public void ResetRebornButton()
        {
            m_rebirthListItem.RefreshItem();
        }

        private void AddGraduationItem()
        {
            GameObject rebirthListItemGo = Instantiate(RebirthListItemPrefab);
            AddItem(rebirthListItemGo, true);
            m_rebirthListItem = rebirthListItemGo.GetComponent<RebirthListItem>();
        }

        /// <summary>
        /// Fills the stats row immediately after it is created.
        /// </summary>
        private void AddStatsItem()
        {
            GameObject statsItemGo = Instantiate(StatsListItemPrefab);
            AddItem(statsItemGo, true);
            m_statsItem = statsItemGo.GetComponent<StatsItem>();
            m_statsItem.SetItems();
        }

        #endregion

        #region CALLBACK_HANDLERS

        /// <summary>
        /// Relies on Initialize having run, since the graduation row is refreshed without a null
        /// check.
        /// </summary>
        private void HandlePlayerGoldUpdated()
        {
            CheckIfCanBuyPlayerLevels();

            m_rebirthListItem.RefreshItem();
        }

        /// <summary>
        /// Example: with Gold 500 and NextUpgradeCost 400, the icon shows unless it was already
        /// viewed, and if the panel is on screen its hide timer starts. The multiplier price is
        /// refreshed only when the next level is affordable.
        /// </summary>
        private void CheckIfCanBuyPlayerLevels()
        {
            PlayerListItem.UpdateGoldAndCheck(Singleton<PlayerModel>.Instance.Gold);
            bool canBuyNextUpgrade = (Singleton<PlayerModel>.Instance.Gold >= Singleton<PlayerModel>.Instance.PlayerInfo.NextUpgradeCost);
            PlayerListItem.ShowNewIcon(canBuyNextUpgrade && !m_playerNewIconViewed);
            if (gameObject.activeInHierarchy)
            {
                SetPlayerNotifViewed();
            }

            //Refresh Multiplicator
            if (canBuyNextUpgrade)
            {
                RefreshButtonPriceFactored();
            }
        }

        /// <summary>
        /// Lets the next affordable upgrade show the icon again.
        /// </summary>
        public void ResetPlayerNewIconNotification()
        {
            m_playerNewIconViewed = false;
        }

        /// <summary>
        /// Skipped until Initialize finishes; it also refreshes the graduation row.
        /// </summary>
        public override void RefreshButtonsAnimation()
        {
            if (!m_initialized)
                return;

            PlayerListItem.RefreshButtonAnimation();

            foreach (ActiveSkillListItem item in m_activeSkillListItems.Values)
                item.RefreshButtonAnimation();

            ResetRebornButton();
        }

        /// <summary>
        /// Copies the multiplier bar's factor and max flag onto the player row before asking the
        /// row to reprice.
        /// </summary>
        public override void RefreshButtonPriceFactored()
        {
            PlayerListItem.MultiplyFactor = Multiplicator.Factor;
            PlayerListItem.MultiplyIsMax = Multiplicator.IsMax;
            PlayerListItem.RefreshButtonPriceFactored();
        }

        /// <summary>
        /// Null-safe for both rows, so it can run before Initialize. The graduation row is
        /// refreshed only once PlayerLevel reaches UnlockGraduationLevel.
        /// </summary>
        private void PlayerStatsUpdatedHandler()
        {
            if (PlayerListItem != null)
            {
                BonusValue = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.PlayerInfo.CurrentDamage * GameVarsModel.UIMultiplier);
                PlayerMainPanel.Instance.UpdateLanguage();
                PlayerListItem.RefreshPlayerListItem();
            }
            foreach (ActiveSkillListItem item in m_activeSkillListItems.Values)
            {
                item.RefreshListItem();
            }
            if (Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel >= GameVarsModel.UnlockGraduationLevel &&
                m_rebirthListItem != null)
            {
                m_rebirthListItem.RefreshItem();
            }
        }

        /// <summary>
        /// Ignores skills that have no row in the dictionary.
        /// </summary>
        private void SkillStateChangedHandler(SkillInfo iSkillInfo)
        {
            if (!m_activeSkillListItems.ContainsKey(iSkillInfo.SkillID))
                return;

            m_activeSkillListItems[iSkillInfo.SkillID].RefreshListItem();
        }

        /// <summary>
        /// Once PlayerLevel reaches the level returned by LevelTo2ndCurveUpgradeCost, it shows the
        /// multiplier bar and unsubscribes itself, so the effect happens once per panel instance.
        /// Below that level it does nothing.
        /// </summary>
        private void PlayerLevelUpgradedHandler()
        {
            if (Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel >= Singleton<PlayerModel>.Instance.PlayerInfo.LevelTo2ndCurveUpgradeCost())
            {
                Multiplicator.Show();
                GameController.PlayerLevelUpgradedDelegate -= PlayerLevelUpgradedHandler;
            }
        }

        #endregion
    }
}
