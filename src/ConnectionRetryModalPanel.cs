/*
 * Tries to restore the login while it is shown. Show starts a coroutine that calls Login up to
 * three times, waiting two real-time seconds after each try. If the login succeeds and more than
 * 25 seconds have passed since the last connection, it calls OnConnectionRecovered. If the login
 * still fails, it opens a ConnectionLostModalPanel. In both cases the panel then destroys itself
 * and clears RetryPanelShown.
 */
using RenmeNex;
using Telvano.TapHero;
using System.Collections;
using UnityEngine;

public class ConnectionRetryModalPanel : ModalPanel
{
    public const float MIN_TIME_TO_RELOAD = 25f;
    public MeshText Description;

    /// <summary>
    /// The title argument is not used; only the description is localized.
    /// </summary>
    public void InitPanel(string title, string description)
    {
        Description.Text = LocalizationModel.Instance.GetLocalizedString(description);
    }

    public void OkButtonPressed()
    {
        SoundModel.Instance.Play(SoundEnum.Button);
        HideAndDestroyPanel();
    }

    public override void Show()
    {
        base.Show();
        StartCoroutine(Retry());
    }
    private IEnumerator Retry()
    {
        int count = 0;
        while (count < 3 && !PlayfabManager.Instance.LoggedIn)
        {
            PlayfabManager.Instance.Login(null);
            count++;
            // Real-time waits keep the retries running even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(2f);
        }
        if (PlayfabManager.Instance.LoggedIn)
        {
            // Example: LastTimeWithConnection at 100 s and realtimeSinceStartup at 130 s gives a
            // gap of 30 s, which is over 25, so recovery is triggered. A gap of 10 s only closes
            // the panel.
            if (Time.realtimeSinceStartup - PlayfabManager.Instance.LastTimeWithConnection > MIN_TIME_TO_RELOAD)
            {
                PlayfabManager.Instance.OnConnectionRecovered();
            }
        }
        else
        {
            ModalPanelModel.Instance.CreateConnectionLostPanel();
        }
        HideAndDestroyPanel();
    }
    protected virtual void HideAndDestroyPanel()
    {
        PlayfabManager.Instance.RetryPanelShown = false;
        this.Destroy();
    }
}
