/*
 * Shows a localized connection-lost message. Pressing OK closes it, sets PlayfabManager's
 * RetryPanelShown flag and opens a ConnectionRetryModalPanel, which clears that flag again when it
 * tears itself down.
 */
using Telvano.TapHero;
using UnityEngine.UI;

public class ConnectionLostModalPanel : ModalPanel
{
    public MeshText Title;
    public MeshText Description;
    public Button OkButton;

    public void InitPanel(string title, string description)
    {
        Title.Text = LocalizationModel.Instance.GetLocalizedString(title);
        Description.Text = LocalizationModel.Instance.GetLocalizedString(description);
    }

    public void OkButtonPressed()
    {
        SoundModel.Instance.Play(SoundEnum.Button);
        HideAndDestroyPanel();
        // The flag is set before the retry panel is created.
        // ConnectionRetryModalPanel.HideAndDestroyPanel resets it to false.
        RenmeNex.PlayfabManager.Instance.RetryPanelShown = true;
        ModalPanelModel.Instance.CreateConnectionRetryPanel();
    }

    protected virtual void HideAndDestroyPanel()
    {
        this.Destroy();
    }
}
