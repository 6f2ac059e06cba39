/*
 * Shows a purchase confirmation for one equipment item and passes the player's choice back to the
 * caller. InitPanel must run first: it adds the caller's purchase and close handlers to the
 * delegate fields, then fills the icon, title, description, bonus and price from the equipment
 * group, id, bonus fraction and price. Each button plays the click sound if PlayClickSound is set,
 * tears the panel down, and then invokes its delegate with this panel. Handlers are added with +=,
 * so calling InitPanel again on the same panel stacks a second set.
 */
using Telvano.TapHero;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPurchaseModalPanel : ModalPanel
{
    public delegate void PurchaseButtonDelegate(ModalPanel modalPanel);
    public delegate void CloseButtonDelegate(ModalPanel modalPanel);

    public PurchaseButtonDelegate purchaseButtonDelegate;
    public CloseButtonDelegate closeButtonDelegate;

    public Image IconSprite;
    public MeshText DescriptionText;
    public MeshText PriceText;
    public MeshText BonusText;
    public MeshText TitleText;

    public bool PlayClickSound = true;
    public bool PressButtonDestroyPanel = true;

    /// <summary>
    /// Example: Weapon with id 7 gives sprite "Weapon_007", while Suit with id 7 gives "Suit_07".
    /// Weapons pad the id to three digits and the other groups pad it to two. A percent of 0 leaves
    /// the bonus text empty.
    /// </summary>
    public void InitPanel(PurchaseButtonDelegate purchaseButtonDelegate, CloseButtonDelegate closeButtonDelegate, EquipmentGroupID equipmentGroupID, int equipmentID, float percent, float price, string title)
    {
        this.purchaseButtonDelegate += purchaseButtonDelegate;
        this.closeButtonDelegate += closeButtonDelegate;

        string number = "00";
        if (equipmentGroupID == EquipmentGroupID.Weapon)
        {
            number = "000";
        }

        // The pad width becomes part of the format string, so "{0:000}" or "{0:00}" adds leading
        // zeros. Ids wider than the pad are printed in full, not cut short.
        var spriteName = equipmentGroupID.ToString() + "_" + string.Format("{0:" + number + "}", equipmentID);

        TitleText.Text = LocalizationModel.Instance.GetLocalizedString(title);
        IconSprite.sprite = EquipmentModel.Instance.EquipmentAtlas.GetSprite(spriteName);
        this.LocalizeDescription(equipmentGroupID, equipmentID);
        // LocalizeBonus returns an empty string when percent is 0. In that case the line below
        // appends nothing, and BonusText stays empty.
        this.BonusText.Text = this.LocalizeBonus(equipmentGroupID, percent);

        if(percent != 0)
        {
            // The fraction is shown as a percentage. Example: percent 0.25 gives "<bonus
            // label>:+25%".
            BonusText.Text = BonusText.Text + "+" + (percent * 100) + "%";
        }
        else
        {
            BonusText.Text += string.Empty;
        }

        PriceText.Text = price.ToString();
    }

    /// <summary>
    /// Builds a key from the group prefix and the upper-cased name of the id cast to that group's
    /// enum, for example "HEAD_" plus the name. Any group not listed in the switch leaves
    /// DescriptionText unchanged. An id that is not a defined enum member prints as its number.
    /// </summary>
    private void LocalizeDescription(EquipmentGroupID groupID, int equipmentID)
    {
        switch (groupID)
        {
            case EquipmentGroupID.Head:
                this.DescriptionText.Text = LocalizationModel.Instance.GetLocalizedString("HEAD_" + ((EquipmentHeadID)equipmentID).ToString().ToUpper());
                break;
            case EquipmentGroupID.Suit:
                this.DescriptionText.Text = LocalizationModel.Instance.GetLocalizedString("SUIT_" + ((EquipmentSuitID)equipmentID).ToString().ToUpper());
                break;
            case EquipmentGroupID.Weapon:
                this.DescriptionText.Text = LocalizationModel.Instance.GetLocalizedString("WEAPON_" + ((EquipmentWeaponID)equipmentID).ToString().ToUpper());
                break;
            case EquipmentGroupID.Trail:
                this.DescriptionText.Text = LocalizationModel.Instance.GetLocalizedString("TRAIL_" + ((EquipmentTrailID)equipmentID).ToString().ToUpper());
                break;
        }
    }

    /// <summary>
    /// The key is the group name upper-cased plus "_BONUS", for example "WEAPON_BONUS", with a
    /// colon added after the localized text.
    /// </summary>
    private string LocalizeBonus(EquipmentGroupID groupID, float percent)
    {
        if (percent != 0)
        {
            return LocalizationModel.Instance.GetLocalizedString(groupID.ToString().ToUpper() + "_BONUS") + ":";
        }

        return string.Empty;
    }

    /// <summary>
    /// Always destroys the panel first. The close delegate then receives the panel after Destroy
    /// has been called on it.
    /// </summary>
    public void SmallClosePressed()
    {
        if (PlayClickSound)
        {
            SoundModel.Instance.Play(SoundEnum.Button);
        }

        this.HideAndDestroyPanel();

        if (closeButtonDelegate != null)
        {
            closeButtonDelegate(this);
        }
    }

    /// <summary>
    /// Teardown here can be turned off with PressButtonDestroyPanel, so the caller's purchase
    /// handler may run while the panel is still shown.
    /// </summary>
    public void PurchaseButtonPressed()
    {
        if (PlayClickSound)
        {
            SoundModel.Instance.Play(SoundEnum.Button);
        }

        if (PressButtonDestroyPanel)
        {
            this.HideAndDestroyPanel();
        }

        if (purchaseButtonDelegate != null)
        {
            this.purchaseButtonDelegate(this);
        }
    }

    /// <summary>
    /// Both button handlers go through this method, so a subclass override changes teardown for
    /// both.
    /// </summary>
    protected virtual void HideAndDestroyPanel()
    {
        this.Destroy();
    }
}
