/*
 * Drives one row of the equipment shop list: it shows an item's sprite, localized name and bonus,
 * its lock state and what it takes to unlock, and plays Animator triggers on its button.
 * Initialize stores the EquipmentInfo and its IDs, then ResetUI rebuilds the row from that info.
 * UnlockItem and LockItem switch the row between its two states. Presses are passed on to
 * MenuInstances, which turns them into selection or unlock requests. The new-item badge is kept in
 * step with UIAlertShopPanel and with EquipmentModel's count of new items. m_Unlocked is the row's
 * shown state, and m_EquipInfo.IsUnlocked is the model's state; CheckIfCanUnlock reconciles the
 * two.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class EquipmentListItem : MonoBehaviour
    {
        public MeshText           Description;
        public Image              Item;
        public GameObject         SetImage;
        public Image              ItemLocked;
        public GameObject         UnlockAt;
        public MeshText           UnlockAtValue;
        public GameObject         NewIcon;
        public MeshText           BonusType;
        public MeshText           BonusTypeValue;
        public MeshText           Value;
        public MeshText           Requirement;
        public MeshText           EquipedText;
        public MeshText           ToEquipText;
        public MeshText           ToEquipDisabledText;
        public MeshText           UnlockedAtText;
        public MeshText           UnlockedAtLvlText;
        public Image              RequirementIcon;
        public MeshText           ValueNeeded;
        public GameObject         Button;
        public GameObject         IconBackground;
        public GameObject         IconBackgroundSelected; 
        public EquipmentGroupID   GroupID             { get; private set; }
        public int                EquipmentID         { get; private set; }
        public EquipmentCostumeID CostumeID           { get; private set; }
        /// <summary>
        /// Taken from Button in Awake; every UpdateBuyButton and ResetUI call sets triggers on it,
        /// so Awake must run before either.
        /// </summary>
        private Animator          m_animator;
        private EquipmentInfo     m_EquipInfo;
        /// <summary>
        /// Lock state the row is currently showing; it can lag behind m_EquipInfo.IsUnlocked until
        /// CheckIfCanUnlock or ResetUI runs.
        /// </summary>
        private bool              m_Unlocked;
        private bool              m_IsEquiped;
        /// <summary>
        /// Set for Level, Stage and Graduation unlocks; it makes UpdateBuyButton use the "Disabled"
        /// trigger instead of "Normal" while the item is locked.
        /// </summary>
        private bool              m_LockedByEvent;
        private EquipmentPanel    m_EquipPanel;
        /// <summary>
        /// Last badge state sent to UIAlertShopPanel, so the alert is only re-sent when the state
        /// actually changes.
        /// </summary>
        private bool              m_NewIconState;
        void Awake()
        {
            EquipedText.gameObject.SetActive(true);
            ToEquipText.gameObject.SetActive(true);
            ToEquipDisabledText.gameObject.SetActive(true);
            // Caches the Animator from the button object; the button's visual state is driven only
            // through these triggers.
            m_animator = Button.GetComponent<Animator>();
        }
        /// <summary>
        /// The IDs must be copied before ResetUI, because LocalizeDescription, the sprite lookup
        /// and ManageAlert all read GroupID and EquipmentID.
        /// </summary>
        public void Initialize(EquipmentInfo info, bool isNew)
        {
            m_EquipInfo  = info;
            GroupID      = info.GroupID;
            EquipmentID  = info.EquipmentID;
            CostumeID    = info.CostumeID;

            ResetUI(isNew);
        }
        /// <summary>
        /// Swaps in fresh info without touching the UI; the caller must follow with ResetUI for the
        /// row to reflect the new data.
        /// </summary>
        public void SetInfoList(EquipmentInfo info)
        {
            m_EquipInfo = info;
        } 
        public void ShowBonusStatsForUnboughtItem(bool show)
        {
            Value.gameObject.SetActive(show);
        }
        public void ShowNewIcon(bool show)
        {
            if (NewIcon != null)
            {
                NewIcon.SetActive(show);
            }
        }
        /// <summary>
        /// Hides the lock and the price, then refreshes the button texts and trigger against the
        /// now-unlocked state.
        /// </summary>
        public void UnlockItem(bool showNewIcon)
        {
            EnableLockIcon(false);
            m_Unlocked = true;
            UpdateBuyButtonText();
            UpdateBuyButton();
            ValueNeeded.gameObject.SetActive(false);
            EnableRequerimentIcon(false);
        }
        public void LockItem()
        {
            EnableLockIcon(true);
            m_Unlocked = false;
            UpdateBuyButtonText();
            UpdateBuyButton();
            ValueNeeded.gameObject.SetActive(true);
            EnableRequerimentIcon(true);
        }
        /// <summary>
        /// Starts from the locked layout so every element begins from a known state, fills in the
        /// static content, sets up the parts for the unlock type, and then applies the real lock
        /// state from the info.
        /// </summary>
        public void ResetUI(bool isNew = false)
        {
            LockItem();
            var localization = LocalizationModel.Instance;
            LocalizeDescription();
            // Sprite names use zero-padded IDs, with three digits for heads and two for other
            // groups: head 7 becomes "Head_007" and suit 7 becomes "Suit_07", when the enum names
            // print that way.
            var idFormat = "00";
            if(GroupID == EquipmentGroupID.Head)
            {
                idFormat = "000";
            }
            var spriteName = GroupID.ToString() + "_" + string.Format("{0:" + idFormat + "}", m_EquipInfo.EquipmentID);
            Item.sprite = EquipmentModel.Instance.EquipmentAtlas.GetSprite(spriteName);
            LocalizeBonus();
            // Percent is a fraction: 0.25 becomes 25 after the * 100d and shows as "+25%". A zero
            // percent leaves the label empty, as LocalizeBonus does for the bonus title.
            if (m_EquipInfo.Percent != 0)
            {
                BonusTypeValue.Text = "+" + (float)(m_EquipInfo.Percent * 100d) + "%";
            }
            else
            {
                BonusTypeValue.Text = string.Empty;
            }

            // Items with no unlock requirement, or ones already unlocked, go straight to the
            // purchased look.
            if (m_EquipInfo.UnlockType == EquipmentUnlockType.None || m_EquipInfo.IsUnlocked)
            {
                EnableLockIcon(false);
                m_animator.SetTrigger("Purchased");
            }
            else if (   m_EquipInfo.UnlockType == EquipmentUnlockType.Level ||
                        m_EquipInfo.UnlockType == EquipmentUnlockType.Stage || 
                        m_EquipInfo.UnlockType == EquipmentUnlockType.Graduation)
            {
                if(m_EquipInfo.UnlockType == EquipmentUnlockType.Level)
                {
                    Requirement.Localization = "UNLOCK_TYPE_LEVEL";
                    RequirementIcon.sprite = IconsCache.Instance.PlayerBoy.Avatar;
                    m_LockedByEvent = true;
                }
                else if(m_EquipInfo.UnlockType == EquipmentUnlockType.Stage)
                {
                    Requirement.Localization = "UNLOCK_TYPE_STAGE";
                    UnlockedAtText.Localization = "REACH";
                    RequirementIcon.gameObject.SetActive(false);
                    m_LockedByEvent = true;
                }
                else if(m_EquipInfo.UnlockType == EquipmentUnlockType.Graduation)
                {
                    Requirement.Localization = "UNLOCK_TYPE_REBORN";
                    UnlockedAtText.Localization = "GRADUATIONS";
                    RequirementIcon.sprite = IconsCache.Instance.Graduation;
                    m_LockedByEvent = true;
                }
                localization.LocalizeMeshText(Requirement);
                localization.LocalizeMeshText(UnlockedAtText); 
                // For these types UnlockCost holds the threshold to reach, such as a level or
                // stage number, not a price.
                ValueNeeded.Text = m_EquipInfo.UnlockCost.ToString();
            }
            else if(m_EquipInfo.UnlockType == EquipmentUnlockType.Diamonds)
            {
                Requirement.Localization = "UNLOCK";
                localization.LocalizeMeshText(Requirement);
                EnableLockIcon(false);
                ValueNeeded.Text = m_EquipInfo.UnlockCost.ToString(); 
            }
            // The final lock state comes from the model; the Lock or Unlock call below repeats the
            // button updates now that m_LockedByEvent is set.
            m_Unlocked = m_EquipInfo.IsUnlocked;
			
            if (m_Unlocked)
            {
                UnlockItem(false);
            }
            else
            {
                LockItem();
            }

            InitNewIcon(isNew);
            UpdateBuyButtonText();
        }

        /// <summary>
        /// Hides the set marker when the item belongs to no costume set; otherwise it leaves the
        /// marker as it is.
        /// </summary>
        public void UpdateSetIcon()
        {
            if(CostumeID == EquipmentCostumeID.None)
            {
                SetImage.gameObject.SetActive(false);
                return;
            }
        }

        /// <summary>
        /// Every press clears the new badge. The player model is only re-dressed when the row is
        /// unlocked, so locked items never reach PlayerController from here.
        /// </summary>
        public void SelectButtonPressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            MenuInstances.Instance.EquipmentSelected(GroupID, EquipmentID);
            ManageNewIcon(false);

            if (m_Unlocked)
            {
                UpdatePlayerEquipment();
            }
        }
        /// <summary>
        /// Reads the model rather than m_Unlocked, so a row the model has already unlocked acts as
        /// a plain selection even before its UI catches up.
        /// </summary>
        public void UnlockButtonPressed()
        {
            if (!m_EquipInfo.IsUnlocked)
            {
                MenuInstances.Instance.EquipmentTryToUnlock(GroupID, EquipmentID);
            }
            else
            {
                SelectButtonPressed();
            }
        }
        /// <summary>
        /// Runs the transition only when the model is unlocked and the row is not; UnlockItem sets
        /// m_Unlocked, so later calls do nothing.
        /// </summary>
        public void CheckIfCanUnlock(bool isNew)
        {
            if (m_EquipInfo.IsUnlocked && !m_Unlocked)
            {
                UnlockItem(false);

                ManageNewIcon(isNew);
            }
        }

        /// <summary>
        /// Only head, suit and weapon change the player; trails and any other group fall through
        /// without effect.
        /// </summary>
        public void UpdatePlayerEquipment()
        {
            switch (GroupID)
            {
                case EquipmentGroupID.Head:
                    PlayerController.Instance.SetPlayerHead(EquipmentID);
                    break;

                case EquipmentGroupID.Suit:
                    PlayerController.Instance.SetPlayerSuit(EquipmentID);
                    break;

                case EquipmentGroupID.Weapon:
                    PlayerController.Instance.SetPlayerWeapon(EquipmentID);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Registers the badge with the shop alert panel under the row's group, records the state,
        /// then has the model recount new items for the group.
        /// </summary>
        void InitNewIcon(bool isNew)
        {
            ManageAlert(isNew);

            m_NewIconState = isNew;
            //Update the boolean in the model and the different uis.
            EquipmentModel.Instance.CheckNewItems(m_EquipInfo.GroupID);
        }

        void ManageAlert(bool isNew)
        {
            switch (GroupID)
            {
                case EquipmentGroupID.Head:
                    UIAlertShopPanel.Instance.SetEquipHeadAlert(NewIcon, isNew);
                    break;
                case EquipmentGroupID.Suit:
                    UIAlertShopPanel.Instance.SetEquipBodyAlert(NewIcon, isNew);
                    break;
                case EquipmentGroupID.Weapon:
                    UIAlertShopPanel.Instance.SetEquipWeaponAlert(NewIcon, isNew);
                    break;
                case EquipmentGroupID.Trail:
                    UIAlertShopPanel.Instance.SetEquipTrailAlert(NewIcon, isNew);
                    break;
            }
        }
        /// <summary>
        /// Skips ManageAlert when the state is unchanged, so the alert panel does not receive the
        /// same badge state twice.
        /// </summary>
        void UpdateNewIcon(bool isNew)
        {
            //if its not the same, update the UIAlert.
            if (isNew != m_NewIconState)
            {
                ManageAlert(isNew);
                m_NewIconState = isNew;

            }
        }


        /// <summary>
        /// Acts only when the model's IsNew flag differs from the requested state. It updates the
        /// alert, writes the flag back to the info and asks the model to recount, so the group's
        /// new-item count stays in step.
        /// </summary>
        public void ManageNewIcon(bool isNew)
        {
            if (m_EquipInfo.IsNew != isNew)
            {
                UpdateNewIcon(isNew);

                m_EquipInfo.SetToNew(isNew);
                //Update the model.
                EquipmentModel.Instance.CheckNewItems(m_EquipInfo.GroupID);
                Debug.LogWarning("APARENTEMENTE NO SE ESTA INICIANDO BIEN EL NEWICON DE UN EQUIPMENT");
            }
        }

        /// <summary>
        /// The key is the group prefix plus the upper-cased enum name for the ID. For an ID with no
        /// matching enum member, C# prints the number instead, such as "HEAD_12".
        /// </summary>
        void LocalizeDescription()
        {
            switch (GroupID)
            {
                case EquipmentGroupID.Head:
                    Description.Text = LocalizationModel.Instance.GetLocalizedString("HEAD_" + ((EquipmentHeadID)EquipmentID).ToString().ToUpper());
                    break;
                case EquipmentGroupID.Suit:
                    Description.Text = LocalizationModel.Instance.GetLocalizedString("SUIT_" + ((EquipmentSuitID)EquipmentID).ToString().ToUpper());
                    break;
                case EquipmentGroupID.Weapon:
                    Description.Text = LocalizationModel.Instance.GetLocalizedString("WEAPON_" + ((EquipmentWeaponID)EquipmentID).ToString().ToUpper());
                    break;
                case EquipmentGroupID.Trail:
                    Description.Text = LocalizationModel.Instance.GetLocalizedString("TRAIL_" + ((EquipmentTrailID)EquipmentID).ToString().ToUpper());
                    break;
            }
        }
        /// <summary>
        /// The key is built from the group name, for example "WEAPON_BONUS", followed by a colon;
        /// it is empty when the item gives no bonus.
        /// </summary>
        void LocalizeBonus()
        {
            if (m_EquipInfo.Percent != 0)
            {
                BonusType.Text = LocalizationModel.Instance.GetLocalizedString(GroupID.ToString().ToUpper() + "_BONUS") + ":";
            }
            else
            {
                BonusType.Text = string.Empty;
            }
        }
        public void Localize()
        {
            LocalizationModel.Instance.LocalizeMeshText(Value);
            LocalizationModel.Instance.LocalizeMeshText(EquipedText);
            LocalizationModel.Instance.LocalizeMeshText(ToEquipText);
            LocalizationModel.Instance.LocalizeMeshText(ToEquipDisabledText);
            LocalizationModel.Instance.LocalizeMeshText(UnlockedAtText);
            LocalizationModel.Instance.LocalizeMeshText(UnlockedAtLvlText);

            LocalizeBonus();
            LocalizeDescription();
        }
        
        public void SetItemAsSelected(bool selected)
        {
            SetEquipedButton(selected);
        }

        void SetEquipedButton(bool equiped)
        {
            m_IsEquiped = equiped;
            UpdateBuyButtonText();
            UpdateBuyButton();
        }

        /// <summary>
        /// Visibility rules: the price shows only for locked diamond items, the disabled equip text
        /// only for locked Stage or Graduation items, and the equipped text whenever the row is
        /// equipped. The equip prompt shows only when the row is unlocked and not equipped. A
        /// locked diamond row shows just its price, and an unlocked, unequipped row shows just the
        /// equip prompt.
        /// </summary>
        void UpdateBuyButtonText()
        {
            Value.gameObject.SetActive(!m_Unlocked && m_EquipInfo.UnlockType == EquipmentUnlockType.Diamonds);
            ValueNeeded.gameObject.SetActive(!m_Unlocked && m_EquipInfo.UnlockType == EquipmentUnlockType.Diamonds);
            ToEquipDisabledText.gameObject.SetActive(!m_Unlocked && (m_EquipInfo.UnlockType == EquipmentUnlockType.Stage || m_EquipInfo.UnlockType == EquipmentUnlockType.Graduation));
            EquipedText.gameObject.SetActive(m_IsEquiped);
            ToEquipText.gameObject.SetActive(!m_IsEquiped && m_Unlocked);
        }

        /// <summary>
        /// Trigger priority is Equipped, then Purchased, then Normal or Disabled. The Purchased
        /// check reads the model's IsUnlocked, not m_Unlocked.
        /// </summary>
        public void UpdateBuyButton()
        {
            if (m_IsEquiped)
            {
                m_animator.SetTrigger("Equiped");
            }
            else
            {
                if (m_EquipInfo.IsUnlocked)
                {
                    m_animator.SetTrigger("Purchased");
                }
                else
                {
                    if (!m_LockedByEvent)
                    {
                        m_animator.SetTrigger("Normal");
                    }
                    else
                    {
                        m_animator.SetTrigger("Disabled");
                    }
                }
            }
        }
        public bool IsUnlocked()
        {
            return m_EquipInfo.IsUnlocked;
        }

        /// <summary>
        /// The requirement icon is only toggled for diamond items; for every other unlock type it
        /// stays hidden here.
        /// </summary>
        void EnableRequerimentIcon(bool enable)
        {
            if (m_EquipInfo.UnlockType != EquipmentUnlockType.Diamonds)
            {
                RequirementIcon.gameObject.SetActive(false);
            }
            else
                RequirementIcon.gameObject.SetActive(enable);
        }
        /// <summary>
        /// The "unlock at" badge and its value are used only for Stage and Graduation unlocks, and
        /// both follow the lock overlay.
        /// </summary>
        void EnableLockIcon(bool enable)
        {
            ItemLocked.gameObject.SetActive(enable);
            if (m_EquipInfo.UnlockType == EquipmentUnlockType.Stage || m_EquipInfo.UnlockType == EquipmentUnlockType.Graduation)
            {
                UnlockAt.gameObject.SetActive(enable);
                UnlockAtValue.Text = m_EquipInfo.UnlockCost.ToString();
            }
            else
            {
                UnlockAt.gameObject.SetActive(false);
            }
        }
    }
}
