/*
 * Shows the damage stats panel: allies DPS, player damage, an attack speed indicator and a
 * combined DPS value. Player hits are kept with their time, and each damage event or half-second
 * tick drops hits older than one second and sums the rest as player DPS. The hit count in that
 * window drives a bar width, a colour and a text jitter. Event handlers are subscribed in Awake
 * and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;
using System;
using TMPro;
using System.Collections.Generic;

namespace Telvano.TapHero
{
    public class InfoPanel : MonoBehaviour
    {
        public MeshText DPSLabel;
        public MeshText DPSValue;
        public MeshText DPSAlliesLabel;
        public MeshText DPSAlliesValue;
        public MeshText DamageLabel;
        public MeshText DamageValue;
        public MeshText AttackSpeedValue;

        public RectTransform DPSMetter;
        public RectTransform DPSMetterDecline;

        public Image DPSMetterImage;
        public Image DPSMetterDeclineImage;

        TextMeshProUGUI m_DPSValue;

        /// <summary>
        /// Cached allies DPS from HeroesModel, added to the player DPS on each tick.
        /// </summary>
        double m_DPSAllies = 0;
        double m_DPSPlayer = 0;
        /// <summary>
        /// m_nextUpdate counts down from m_updateTime; the total DPS text refreshes each time it
        /// reaches zero.
        /// </summary>
        float m_updateTime = 0.5f;
        float m_nextUpdate = 0;
        float m_lastHitTime = 0;
        List<Hit> hitList;
        /// <summary>
        /// Hit count, capped at 20, from the previous meter update; it is the start width of the
        /// next bar tween.
        /// </summary>
        int m_taps = 0;
        float m_mettersize = 0f;
        float m_currentMetterSize = 0f;

        private void Awake()
        {
            GameController.AllHeroesDPSUpdatedDelegate += AllHeroesDPSUpdatedHandler;
            GameController.PlayerStatsUpdatedDelegate += PlayerStatsUpdatedHandler;
            GameController.DeltDamageDelegate += DeltDamageHandler;
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;

            hitList = new List<Hit>();

            // The TextMeshPro component behind DPSValue, kept so its colour and spacing can be
            // changed directly.
            m_DPSValue = DPSValue.GetComponent<TextMeshProUGUI>();
        }

        private void OnDestroy()
        {
            GameController.AllHeroesDPSUpdatedDelegate -= AllHeroesDPSUpdatedHandler;
            GameController.PlayerStatsUpdatedDelegate -= PlayerStatsUpdatedHandler;
            GameController.DeltDamageDelegate -= DeltDamageHandler;
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        private void Start()
        {
            UpdateLanguage();
            AllHeroesDPSUpdatedHandler();
        }

        public void Initialize()
        {
            UpdateLanguage();
            AllHeroesDPSUpdatedHandler();
        }

        void DeltDamageHandler(double damage, bool byPlayer)
        {
            // Only player damage feeds the rolling window; damage from other sources is ignored
            // here.
            if(byPlayer)
            {
                // Zero damage adds no hit, so the call from Update only prunes old hits and
                // recomputes the sum.
                if(damage > 0)
                {
                    hitList.Add(new Hit()
                    {
                        damage = damage,
                        time = Time.time
                    });
                }

                float now = Time.time;

                m_DPSPlayer = 0;

                // The index advances only on keep, because RemoveAt shifts later hits down. With
                // now = 10.4, a hit at 9.2 (1.2 s old) is removed and one at 9.8 (0.6 s old) is
                // summed.
                for(int i = 0; i < hitList.Count;)
                {
                    if((now - hitList[i].time) > 1f)
                    {
                        hitList.RemoveAt(i);
                    }
                    else
                    {
                        m_DPSPlayer += hitList[i].damage;
                        i++;
                    }
                }

                Singleton<PlayerModel>.Instance.DPSPlayer = m_DPSPlayer;

                SetDPSMetter();
            }
        }

        void SetDPSMetter()
        {
            // The window's hit count is capped at 20, the full scale of the bar.
            int currentTaps = hitList.Count;
            
            if(currentTaps > 20)
                currentTaps = 20;

            // The width is 310 per 20 hits, so 10 hits give 155.
            m_mettersize = 310 * m_taps / 20.0f;
            m_currentMetterSize = 310 * currentTaps / 20.0f;

            // The green and blue channels fall from 255 toward 0 as hits approach 20. At 10 hits,
            // 255 - (int)127.5 = 128, giving (255, 128, 128).
            int colorG = 255 - (int)(255 * (double)currentTaps / 20.0);
            Color32 color = new Color32(255, (byte)colorG, (byte)colorG, 255);
            Color32 declineColor = Color.blue;

            InclineDPSMetter(currentTaps, color);
           
            // The second bar is tweened only when the count did not rise, and it takes 0.3 s
            // against the main bar's 0.15 s.
            if(currentTaps <= m_taps)
            {
                DeclineDPSMetter(currentTaps, declineColor);
            }

            UpdateFont(currentTaps, color);

            // Saved as the start point for the next tween and decline comparison.
            m_taps = currentTaps;
        }
        
        private void UpdateFont(int taps, Color32 color)
        {
            m_DPSValue.color = color;

            // Above 15 hits, each update randomises the spacing between 0 and 3 and the maximum
            // font size between 68 and 84.
            if(taps > 15)
            {
                m_DPSValue.characterSpacing = UnityEngine.Random.value * 3;
                m_DPSValue.fontSizeMax = 68f + 16 * UnityEngine.Random.value;
            }
        }

        private void InclineDPSMetter(int currentTaps, Color32 color)
        {
            LeanTween.value(m_mettersize, m_currentMetterSize, 0.15f)
            .setOnUpdate((float value) =>
            {
                // The tween can outlive the panel; a destroyed RectTransform compares equal to
                // null in Unity, so the write is skipped.
                if(DPSMetter != null)
                {
                    DPSMetter.sizeDelta = new Vector2(value, 10);
                }
            })
            .setEaseLinear();

            DPSMetterImage.color = color;
        }

        private void DeclineDPSMetter(int currentTaps, Color32 color)
        {
            LeanTween.value(m_mettersize, m_currentMetterSize, 0.3f)
            .setOnUpdate((float value) => {
                if(DPSMetterDecline != null)
                {
                    DPSMetterDecline.sizeDelta = new Vector2(value, 10);                
                }
            })
            .setEaseLinear();

            DPSMetterDeclineImage.color = color;
        }

        void AllHeroesDPSUpdatedHandler()
        {
            m_DPSAllies = Singleton<HeroesModel>.Instance.CurrentAllHeroDPS;
            // The multiplier is applied for display only; m_DPSAllies keeps the raw value for the
            // total.
            DPSAlliesValue.Text = Utils.ShowDoubleInShortString(m_DPSAllies * GameVarsModel.UIMultiplier);
        }

        void PlayerStatsUpdatedHandler()
        {
            DamageValue.Text = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.PlayerInfo.CurrentDamage * GameVarsModel.UIMultiplier);

            double atkSpeedBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.HeroAttackSpeedActive);

            // The attack speed indicator is shown only while that bonus is positive.
            if(atkSpeedBonus > 0)
                AttackSpeedValue.gameObject.SetActive(true);
            else
                AttackSpeedValue.gameObject.SetActive(false);
        }

        void UpdateLanguage()
        {
            DPSLabel.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(DPSLabel.Localization);
            DPSAlliesLabel.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(DPSAlliesLabel.Localization);
            DamageLabel.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(DamageLabel.Localization);
        }

        void Update()
        {
            m_nextUpdate -= Time.deltaTime;

            if(m_nextUpdate <= 0)
            {
                m_nextUpdate = m_updateTime;
                // The total uses the player DPS from the last computation; the zero-damage call
                // below updates it for the next tick, so stale hits decay even without new taps.
                double dpsTotal = m_DPSAllies + m_DPSPlayer;
                DPSValue.Text = Utils.ShowDoubleInShortString(dpsTotal * GameVarsModel.UIMultiplier);
                DeltDamageHandler(0, true);
            }
        }

        public void ShowPlayerPanel()
        {
            // The panels can't be opened while a graduation is in progress.
            if(!Singleton<GameController>.Instance.IsGraduating)
                PlayerMainPanel.Instance.ShowPanel();    
        }

        public void ShowAlliesPanel()
        {
            if(!Singleton<GameController>.Instance.IsGraduating)
                AlliesMainPanel.Instance.ShowPanel();    
        }

        /// <summary>
        /// One player hit, with Time.time marking its age in the window.
        /// </summary>
        private struct Hit
        {
            public double damage;
            public float time;
        }
    }
}
