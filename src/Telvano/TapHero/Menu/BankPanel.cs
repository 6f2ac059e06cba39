/*
 * Keeps the gold, diamond and fragment labels in step with the player's balances, refreshing each
 * label when the game controller raises the matching update event and then raising its own UI
 * event for listeners. A "tricky" mode lets a label lag behind the real balance. Setting a tricky
 * amount shows the balance minus that amount. Later UpdateTricky calls add collected portions back
 * until the accumulated total reaches the maximum, and then direct refreshes resume. Gold is
 * scaled by the UI multiplier and diamonds are truncated to an integer.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class BankPanel : Singleton<BankPanel>
    {
        public MeshText Gold, Diamonds, Fragments;

        public static System.Action GoldUpdateDelegateUI;
        public static System.Action DiamondUpdateDelegateUI;
        public static System.Action FragmentUpdateDelegateUI;

        /// <summary>
        /// Amount added back to each counter so far during a tricky display; reset to zero whenever
        /// that counter refreshes directly.
        /// </summary>
        private double m_AccumulatedTrickyFragments = 0, m_AccumulatedTrickyGold = 0, m_AccumulatedTrickyDiamonds = 0;
        /// <summary>
        /// Amount each counter is held back by when a tricky display starts.
        /// </summary>
        private double m_MaxTrickyFragments = 0, m_MaxTrickyGold = 0, m_MaxTrickyDiamonds = 0;

        /// <summary>
        /// True when the label may show the real balance directly; while accumulated is below max
        /// it is false, so update events take the tricky path instead.
        /// </summary>
        private bool m_UpdateFragments = true, m_UpdateGold = true, m_UpdateDiamonds = true;

        void Awake()
        {
            // Subscribed here and removed in OnDestroy so the static events do not keep calling a
            // destroyed panel.
            GameController.GoldUpdateDelegate += GoldUpdated; 
            GameController.DiamondUpdateDelegate += DiamondsUpdated;
            GameController.FragmentUpdateDelegate += FragmentsUpdated;
        }

        void OnDestroy()
        {
            GameController.GoldUpdateDelegate -= GoldUpdated;
            GameController.DiamondUpdateDelegate -= DiamondsUpdated;
            GameController.FragmentUpdateDelegate -= FragmentsUpdated;
            GameController.GameLoadedDelegate -= Initialize;
        }

        public void Initialize()
        {
            GoldUpdated();
            FragmentsUpdated();
            DiamondsUpdated();            
        }

        void GoldUpdated()
        {
            // In tricky mode, passing zero re-renders the held-back value against the new balance
            // without advancing the accumulation.
            if (m_UpdateGold)
            {
                m_AccumulatedTrickyGold = 0;
                // Example: gold 500 and UIMultiplier 2 show the short form of 1000.
                Gold.Text = Utils.ShowDoubleInShortString(PlayerModel.Instance.Gold * GameVarsModel.UIMultiplier);
            }
            else
                UpdateTrickyGold(0);

            if (GoldUpdateDelegateUI != null)
                GoldUpdateDelegateUI();
        }

        void FragmentsUpdated()
        {
            if (m_UpdateFragments)
            {
                m_AccumulatedTrickyFragments = 0;
                Fragments.Text = Utils.ShowDoubleInShortString(PlayerModel.Instance.Fragments);
            }
            else
                UpdateTrickyFragments(0);
            if (FragmentUpdateDelegateUI != null)
                FragmentUpdateDelegateUI();
        }

        void DiamondsUpdated()
        {
            if (m_UpdateDiamonds)
            {
                m_AccumulatedTrickyDiamonds = 0;
                Diamonds.Text = Utils.ShowDoubleInShortString((int)PlayerModel.Instance.Diamonds);
            }
            else
                UpdateTrickyDiamonds(0);

            if (DiamondUpdateDelegateUI != null)
                DiamondUpdateDelegateUI();
        }

        public void FragmentsPressed()
        {
        }

        public void GoldPressed()
        {
        }

        public void DiamondsPressed()
        {
        }

        public void SetFragmentsTrickyAmount(double trickyAmount)
        {
            // Nothing is added here, so the zero update only recomputes the flag and label; a
            // positive max with nothing accumulated turns direct updates off.
            m_MaxTrickyFragments = trickyAmount;
            UpdateTrickyFragments(0);
        }

        public void SetDiamondsTrickyAmount(double trickyAmount)
        {
            m_MaxTrickyDiamonds = trickyAmount;
            UpdateTrickyDiamonds(0);
        }

        public void SetGoldTrickyAmount(double trickyAmount)
        {
            m_MaxTrickyGold = trickyAmount;
            UpdateTrickyGold(0);
        }

        public void UpdateTrickyFragments(double amount)
        {
            m_AccumulatedTrickyFragments += amount;

            // Example: max 50 and balance 200; after UpdateTrickyFragments(20) the label shows 170
            // and direct updates stay off, and once the accumulated total reaches 50 the flag
            // turns back on.
            m_UpdateFragments = m_AccumulatedTrickyFragments >= m_MaxTrickyFragments;

            // For fragments, an accumulation past the max shows the real balance; at exactly the
            // max the formula already yields the balance.
            if (m_AccumulatedTrickyFragments > m_MaxTrickyFragments)
                Fragments.Text = Utils.ShowDoubleInShortString(PlayerModel.Instance.Fragments);
            else
                Fragments.Text = Utils.ShowDoubleInShortString(PlayerModel.Instance.Fragments + m_AccumulatedTrickyFragments - m_MaxTrickyFragments);
        }

        public void UpdateTrickyDiamonds(double amount)
        {
            m_AccumulatedTrickyDiamonds += amount;

            m_UpdateDiamonds = m_AccumulatedTrickyDiamonds >= m_MaxTrickyDiamonds;

            // Diamonds are truncated before the offset is added, so the fractional part of the
            // balance is never shown.
            Diamonds.Text = Utils.ShowDoubleInShortString((int)PlayerModel.Instance.Diamonds + m_AccumulatedTrickyDiamonds - m_MaxTrickyDiamonds);
        }

        public void UpdateTrickyGold(double amount)
        {
            m_AccumulatedTrickyGold += amount;

            m_UpdateGold = m_AccumulatedTrickyGold >= m_MaxTrickyGold;
            // The offset is applied before scaling, e.g. gold 300, max 100, accumulated 40 and
            // multiplier 2 give (300 + 40 − 100) × 2 = 480.
            Gold.Text = Utils.ShowDoubleInShortString((PlayerModel.Instance.Gold + m_AccumulatedTrickyGold - m_MaxTrickyGold) * GameVarsModel.UIMultiplier);
        }
    }
}
