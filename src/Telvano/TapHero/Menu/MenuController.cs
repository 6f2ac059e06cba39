/*
 * Tracks first-time-user steps as a bitmask and gates the player, allies and shop buttons on them.
 * On game load it reads the saved mask, blocks all three buttons, and subscribes an unlock check
 * to gold or diamond updates for each step not yet reached. It also runs every check once right
 * away. Each check unlocks its button, unsubscribes itself and records its step. The show methods
 * keep at most one docked panel open and make the button highlights match it. After the allies
 * step, a coroutine keeps spawning a reward until the reward video step is recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;
using System.Collections;

namespace Telvano.TapHero
{
    public class MenuController : Singleton<MenuController>
    {
        /// <summary>
        /// The values are powers of two, so steps combine with bitwise OR into one int;
        /// FirstTimePlaying sets no bit.
        /// </summary>
        public enum FTUEEvent
        {
            FirstTimePlaying = 0,
            MainPlayer = 1,
            MainAllies = 2,
            MainShop = 4,
            RewardVideo = 8,
            Fragments = 16
        }    

        public GameObject TutorialHandPrefab;

        public GameObject MainPlayerButton;
        public GameObject MainAlliesButton;
        public GameObject MainShopButton;
        public Button SettingsButton;
        public Button ShopButton;

        /// <summary>
        /// Mask of reached steps, loaded from GameModel when the game loads and written back by
        /// every SetFTUEEvent.
        /// </summary>
        int FTUECurrentStep = 0;

        public bool m_menuInteractable = false;

        //FTUE

        public void SetFTUEEvent(FTUEEvent ftueEvent)
        {
            // OR makes setting a step twice harmless; MainPlayer (1) then MainAllies (2) gives 3.
            FTUECurrentStep |= (int)ftueEvent;
            Singleton<GameModel>.Instance.FTUECurrentStep = FTUECurrentStep;
        }

        public bool CheckFTUEEvent(FTUEEvent ftueEvent)
        {
            int ftueEventInt = (int)ftueEvent;

            // True only when every bit of the event is present; with mask 3, MainShop (4) gives 3
            // & 4 = 0, so false.
            return ((FTUECurrentStep & ftueEventInt) == ftueEventInt);
        }

        public bool CheckFTUEEvents(FTUEEvent[] ftueEvents)
        {
            // All listed steps must be reached; an empty array gives mask 0, which returns true.
            int ftueEventInt = 0;

            foreach(FTUEEvent ftueEvent in ftueEvents)
            {
                ftueEventInt |= (int)ftueEvent;
            }

            return ((FTUECurrentStep & ftueEventInt) == ftueEventInt);
        }

        void Start()
        {
            // Deferred to game load, where CheckInitialFTUE reads the saved mask and the model
            // values.
            GameController.GameLoadedDelegate += CheckInitialFTUE;        
        }

        void CheckInitialFTUE()
        {
            // Unsubscribes itself so the setup runs once.
            GameController.GameLoadedDelegate -= CheckInitialFTUE;        

            FTUECurrentStep = Singleton<GameModel>.Instance.FTUECurrentStep;

            // All three start blocked; the checks below unblock those whose conditions already
            // hold.
            MainPlayerButton.GetComponent<ActivableButtons>().SetBlocked(true);
            MainPlayerButton.GetComponent<Button>().interactable = false;

            MainAlliesButton.GetComponent<ActivableButtons>().SetBlocked(true);
            MainAlliesButton.GetComponent<Button>().interactable = false;

            MainShopButton.GetComponent<ActivableButtons>().SetBlocked(true);
            MainShopButton.GetComponent<Button>().interactable = false;

            // Listeners are added only for steps not yet reached, and each check removes its own
            // once it fires.
            if(!CheckFTUEEvent(FTUEEvent.MainPlayer))
            {
                GameController.GoldUpdateDelegate += CheckFTUEPlayerMainButtonActivation;
            }

            if(!CheckFTUEEvent(FTUEEvent.MainAllies))
            {
                GameController.GoldUpdateDelegate += CheckFTUEAlliesMainButtonActivation;
            }

            if(!CheckFTUEEvent(FTUEEvent.MainShop))
            {
                GameController.DiamondUpdateDelegate += CheckFTUEShopMainButtonActivation;
            }

            // Each check runs once now, so conditions already met unlock without waiting for the
            // next currency change. Removing a listener that was never added does nothing.
            CheckFTUEPlayerMainButtonActivation();
            CheckFTUEAlliesMainButtonActivation();
            CheckFTUEShopMainButtonActivation();
            CheckFTUERewardVideoActivation();

            // The panels are hidden one after another through completion callbacks, and the
            // equipment panels are disabled only after the last hide finishes.
            PlayerMainPanel.Instance.HidePanel(()=>
            {
                AlliesMainPanel.Instance.HidePanel(()=>
                {
                    ShopMainPanel.Instance.HidePanel(()=>
                    {
                        PrepareEquipmentPanelsForInit();
                    });
                });
            });
        }

        void PrepareEquipmentPanelsForInit()
        {
            Singleton<MenuInstances>.Instance.EquipmentPanelSuit.gameObject.SetActive(false);
            Singleton<MenuInstances>.Instance.EquipmentPanelWeapon.gameObject.SetActive(false);
            Singleton<MenuInstances>.Instance.EquipmentPanelTrail.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            GameController.GoldUpdateDelegate -= CheckFTUEPlayerMainButtonActivation;
            GameController.GoldUpdateDelegate -= CheckFTUEAlliesMainButtonActivation;
            GameController.DiamondUpdateDelegate -= CheckFTUEShopMainButtonActivation;
            GameController.GameLoadedDelegate -= CheckInitialFTUE;
        }

        /// <summary>
        /// Turns all menu input on or off together, including the skills and the attack and skip
        /// buttons.
        /// </summary>
        public void SetMenuInteractable(bool value)
        {
            m_menuInteractable = value;
            MainPlayerButton.GetComponent<Button>().interactable = value;
            MainAlliesButton.GetComponent<Button>().interactable = value;
            MainShopButton.GetComponent<Button>().interactable = value;
            SettingsButton.interactable = value;
            ShopButton.interactable = value;

            Singleton<SkillButtonsPanel>.Instance.EnableSkills(value);
            Singleton<ProgressPanel>.Instance.SetAttackSkipButtonsInteractable(value);
        }

        /// <summary>
        /// Toggle: if the player panel is docked it closes. Another docked panel closes first and
        /// opens this one in its callback. With none docked it opens directly. The other two
        /// highlights are always cleared.
        /// </summary>
        public void ShowPlayerPanel()
        {
            if(DockablePanel.CurrentDockablePanel)
            {
                if(DockablePanel.CurrentDockablePanel == PlayerMainPanel.Instance)
                {
                    DockablePanel.CurrentDockablePanel.HidePanel();
                    MainPlayerButton.GetComponent<ActivableButtons>().Activate(false);
                }
                else
                {
                    DockablePanel.CurrentDockablePanel.HidePanel(PlayerMainPanel.Instance.ShowPanel);
                    MainPlayerButton.GetComponent<ActivableButtons>().Activate(true);
                }
            }
            else
            {            
                PlayerMainPanel.Instance.ShowPanel();
                MainPlayerButton.GetComponent<ActivableButtons>().Activate(true);
            }

            MainAlliesButton.GetComponent<ActivableButtons>().Activate(false);
            MainShopButton.GetComponent<ActivableButtons>().Activate(false);
        }

        /// <summary>
        /// Same toggle as ShowPlayerPanel, for the allies panel.
        /// </summary>
        public void ShowAlliesPanel()
        {
            if(DockablePanel.CurrentDockablePanel)
            {
                if(DockablePanel.CurrentDockablePanel == AlliesMainPanel.Instance)
                {
                    DockablePanel.CurrentDockablePanel.HidePanel();
                    MainAlliesButton.GetComponent<ActivableButtons>().Activate(false);
                }
                else
                {
                    DockablePanel.CurrentDockablePanel.HidePanel(AlliesMainPanel.Instance.ShowPanel);
                    MainAlliesButton.GetComponent<ActivableButtons>().Activate(true);
                }
            }
            else
            {            
                AlliesMainPanel.Instance.ShowPanel();
                MainAlliesButton.GetComponent<ActivableButtons>().Activate(true);
            }

            MainPlayerButton.GetComponent<ActivableButtons>().Activate(false);
            MainShopButton.GetComponent<ActivableButtons>().Activate(false);
        }

        /// <summary>
        /// Same toggle as ShowPlayerPanel, for the shop panel.
        /// </summary>
        public void ShowShopPanel()
        {
            if(DockablePanel.CurrentDockablePanel)
            {
                if(DockablePanel.CurrentDockablePanel == ShopMainPanel.Instance)
                {
                    DockablePanel.CurrentDockablePanel.HidePanel();
                    MainShopButton.GetComponent<ActivableButtons>().Activate(false);
                }
                else
                {
                    DockablePanel.CurrentDockablePanel.HidePanel(ShopMainPanel.Instance.ShowPanel);
                    MainShopButton.GetComponent<ActivableButtons>().Activate(true);
                }
            }
            else
            {            
                ShopMainPanel.Instance.ShowPanel();
                MainShopButton.GetComponent<ActivableButtons>().Activate(true);
            }

            MainPlayerButton.GetComponent<ActivableButtons>().Activate(false);
            MainAlliesButton.GetComponent<ActivableButtons>().Activate(false);
        }

        /// <summary>
        /// Closes whatever panel is docked and clears all three highlights.
        /// </summary>
        public void HideAnyMainPanel()
        {        
            if(DockablePanel.CurrentDockablePanel)
            {
                DockablePanel.CurrentDockablePanel.HidePanel();
            }
            
            MainPlayerButton.GetComponent<ActivableButtons>().Activate(false);
            MainAlliesButton.GetComponent<ActivableButtons>().Activate(false);
            MainShopButton.GetComponent<ActivableButtons>().Activate(false);
        }

        void ActivatePlayerMainButton()
        {
            MainPlayerButton.GetComponent<ActivableButtons>().SetBlocked(false);
            MainPlayerButton.GetComponent<Button>().interactable = true;
        }

        void ActivateAlliesMainButton()
        {
            // If the player panel is open when allies unlocks, it is closed.
            if(DockablePanel.CurrentDockablePanel == PlayerMainPanel.Instance)
            {
                PlayerMainPanel.Instance.HidePanel();
            }

            MainAlliesButton.GetComponent<ActivableButtons>().SetBlocked(false);
            MainAlliesButton.GetComponent<Button>().interactable = true;
        }

        void ActivateShopMainButton()
        {
            // Closes the allies panel if it is docked when the shop unlocks.
            if(DockablePanel.CurrentDockablePanel == AlliesMainPanel.Instance)
            {
                AlliesMainPanel.Instance.HidePanel();
            }

            if(DockablePanel.CurrentDockablePanel == AlliesMainPanel.Instance)
            {
                AlliesMainPanel.Instance.HidePanel();
            }

            MainShopButton.GetComponent<ActivableButtons>().SetBlocked(false);
            MainShopButton.GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// When the player level is above 1 or the step is already recorded, this unlocks without
        /// recording anything. Otherwise it unlocks once gold covers the level-1 upgrade cost, for
        /// example gold 50 against cost 40, and records MainPlayer.
        /// </summary>
        public void CheckFTUEPlayerMainButtonActivation()
        {        
            double gold     = Singleton<PlayerModel>.Instance.Gold;
            double upgCost  = Singleton<PlayerModel>.Instance.PlayerInfo.GetUpgradeCostByLevel(1);    
            bool   upgraded = Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel > 1;

            if(upgraded || CheckFTUEEvent(FTUEEvent.MainPlayer))
            {
                ActivatePlayerMainButton();
                GameController.GoldUpdateDelegate -= CheckFTUEPlayerMainButtonActivation;
            }
            else if(gold >= upgCost)
            {
                ActivatePlayerMainButton();
                GameController.GoldUpdateDelegate -= CheckFTUEPlayerMainButtonActivation;
                SetFTUEEvent(FTUEEvent.MainPlayer);
            }
        }

        public void CheckFTUEAlliesMainButtonActivation()
        {        
            double  gold        = Singleton<PlayerModel>.Instance.Gold;
            // The cost comes from Hero1's AllHeroInfoBoy entry and the unlocked state from
            // AllHeroInfo.
            double  upgCost     = (double)Singleton<HeroesModel>.Instance.AllHeroInfoBoy[HeroID.Hero1].NextUpgradeCost;

            bool    unlocked    = Singleton<HeroesModel>.Instance.AllHeroInfo[HeroID.Hero1].IsUnlocked();

            if(unlocked || CheckFTUEEvent(FTUEEvent.MainAllies))
            {
                ActivateAlliesMainButton();
                GameController.GoldUpdateDelegate -= CheckFTUEAlliesMainButtonActivation;
            }        
            else if(gold >= upgCost)
            {
                ActivateAlliesMainButton();
                GameController.GoldUpdateDelegate -= CheckFTUEAlliesMainButtonActivation;
                SetFTUEEvent(FTUEEvent.MainAllies);

                // Run again here because the reward video check depends on the MainAllies bit just
                // set.
                CheckFTUERewardVideoActivation();
            }
        }

        public void CheckFTUEShopMainButtonActivation()
        {
            // At least 5 diamonds, after the int cast, are needed for the first unlock.
            bool enoughDiamonds = (int)Singleton<PlayerModel>.Instance.Diamonds >= 5;

            // When the step is already recorded, this only unlocks. The branch below requires the
            // bit to be absent and this branch doesn't set it, so at most one runs.
            if(CheckFTUEEvent(FTUEEvent.MainShop))
            {
                ActivateShopMainButton();
                GameController.DiamondUpdateDelegate -= CheckFTUEShopMainButtonActivation;
            }

            if(enoughDiamonds && !CheckFTUEEvent(FTUEEvent.MainShop))
            {
                ActivateShopMainButton();
                // The first unlock also grants the hammer through EquipmentModel before the step
                // is recorded.
                Singleton<EquipmentModel>.Instance.UnlockHammerForFTUE();
                GameController.DiamondUpdateDelegate -= CheckFTUEShopMainButtonActivation;
                SetFTUEEvent(FTUEEvent.MainShop);
            }
        }

        public void CheckFTUERewardVideoActivation()
        {
            // The reward coroutine starts only after the allies step and while the reward video
            // step is still missing.
            if(CheckFTUEEvent(FTUEEvent.MainAllies) && !CheckFTUEEvent(FTUEEvent.RewardVideo))
            {
                PrepareForInitialGoblinVideo();
            }
        }

        private void PrepareForInitialGoblinVideo()
        {
            StartCoroutine(WaitForRewardedVideo());
        }

        IEnumerator WaitForRewardedVideo()
        {
            // Every 30 real-time seconds, which time scale doesn't affect, a FTUE reward is
            // spawned if the step is still unrecorded. The loop ends once the RewardVideo bit is
            // set.
            while(!CheckFTUEEvent(FTUEEvent.RewardVideo))
            {
                yield return new WaitForSecondsRealtime(30);

                if(!CheckFTUEEvent(FTUEEvent.RewardVideo))
                {
                    Singleton<FlyingRewardController>.Instance.ForceSpawn(PowerUpID.FTUEReward);
                }
            }
        }
    }
}
