/*
 * Debug panel whose handlers grant resources, kill the current enemy, unlock heroes, buy player
 * levels, switch language and show test notifications. Most handlers call singleton models
 * directly and then play the button sound. Amounts typed into the input fields go through
 * int.Parse before they are passed on. InitContent uses reflection to gather every public property
 * of the player info and of up to MaxHeroDebug + 1 heroes into a name-to-text dictionary.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
	public class DebugPanel : Panel
	{
		public Button HideButton;
		public Text LastTapPosition;
		public Text TimeElapsed;
		public Text DPS;
		public InputField UpgradePlayerLevelsValue;
		public InputField GolditoRico, DiamonditoRico, FragmentitoRico, DiamonditoRicoWithGA;
		public Text CurrentEnemyHP;

		public GameObject StatInstance;
		/// <summary>
		/// Maps a stat label to its text; InitContent rebuilds it from scratch each time, so its
		/// keys are unique within one build.
		/// </summary>
		private Dictionary<string, string> m_stats;

		/// <summary>
		/// Highest hero index InitContent reads: with 2 it lists heroes 0, 1 and 2.
		/// </summary>
		public int MaxHeroDebug;

		public void ActivateAutoTap()
		{
			SoundModel.Instance.Play( SoundEnum.Button );
		}

		public void ActivateAutoAverageTap()
		{
			SoundModel.Instance.Play( SoundEnum.Button );
		}

		public void InstaKillEnemy()
		{
			EnemyInfo stageEnemy = Singleton<StageModel>.Instance.CurrentEnemy;

			if (stageEnemy != null)
			{
				// Uses the enemy's remaining HP as the damage amount.
				double dmgDouble = stageEnemy.CurrentHP;
				Singleton<StageModel>.Instance.DamageCurrentEnemy(dmgDouble, 0, 1.15f, true);
			}

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void DropGold()
		{
            double goldTapBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.GoldTap);
            // Gold is the current stage's base gold times the tap gold bonus, with a floor of 1: a
            // base of 0.4 with bonus 2 gives 0.8, which is raised to 1.
            double gold = Singleton<StageModel>.Instance.GetStageBaseGold(Singleton<StageModel>.Instance.CurrentStage) * goldTapBonus;

            if(gold < 1) gold = 1;

            DroppedCoin.ShowCoin(gold, Vector3.up * 2);

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void DropDiamonds()
		{
			Singleton<RewardController>.Instance.ActivateRewardPowerUp(Singleton<PowerUpModel>.Instance.RewardPowerUpInfo[PowerUpID.RewardDiamond], Vector3.up * 2);

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void DropFragments()
		{
			Singleton<DroppedItemsController>.Instance.ShowFragment(Vector3.up * 2, false);
			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void UnlockHero()
		{
			foreach (var hero in Singleton<HeroesController>.Instance.Heroes.Values)
			{
				if(!hero.HeroInfo.IsUnlocked())
				{
					// Credits twice the hero's next upgrade cost, unlocks that hero, then returns,
					// so each press unlocks only the first locked hero.
					double heroCost = hero.HeroInfo.NextUpgradeCost;
					Singleton<PlayerModel>.Instance.Gold += (heroCost * 2);
					Singleton<HeroesModel>.Instance.UnlockHero(hero.HeroID);
					return;
				}
			}

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void UpgradePlayerLevels()
		{
			// int.Parse throws on empty or non-numeric text, so the field must hold an integer.
			int value = int.Parse(UpgradePlayerLevelsValue.text);
			int level = (int)Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel;

			double price;

			// A single level is priced from the current level and larger counts use the
			// multi-level cost; that price is credited as gold before the same number of levels is
			// bought.
			if( value == 1 )
				price = Singleton<PlayerModel>.Instance.PlayerInfo.GetUpgradeCostByLevel( level );
			else
				price = Singleton<PlayerModel>.Instance.PlayerInfo.GetUpgradeCostByMultiLevels( value );

			Singleton<PlayerModel>.Instance.Gold += price;
			Singleton<PlayerModel>.Instance.UpgradePlayer( value );

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void UpdateGold()
		{
			Singleton<PlayerModel>.Instance.AddGold(int.Parse(GolditoRico.text));

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void UpdateDiamonds()
		{
			Singleton<PlayerModel>.Instance.AddDiamond(int.Parse(DiamonditoRico.text));

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void UpdateFragments()
		{
			Singleton<PlayerModel>.Instance.AddFragment(int.Parse(FragmentitoRico.text));

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		private void InitContent()
		{
			m_stats = new Dictionary<string, string>();
			
			PropertyInfo[] properties = typeof(PlayerInfo).GetProperties();

			for (int i=0;i<properties.Length;i++)
			{
				// Each property value must be non-null, because ToString is called on it.
				m_stats.Add(properties[i].Name, properties[i].GetValue(Singleton<PlayerModel>.Instance.PlayerInfo, null).ToString());
			}

			properties = typeof(HeroInfo).GetProperties();

			int heroes = 0;

			foreach (var heroInfo in Singleton<HeroesModel>.Instance.AllHeroInfo.Values)
			{
				if(heroes > MaxHeroDebug) break;
				for (int j=0;j<properties.Length;j++)
				{
					// Keys are "HeroInfo" plus the hero's running index plus the property name,
					// e.g. "HeroInfo0" followed by the name, so the same property of different
					// heroes does not collide.
					m_stats.Add("HeroInfo"+heroes+properties[j].Name, properties[j].GetValue(heroInfo, null).ToString());
				}
				heroes++;
			}

		}

		public void CreateGraphic()
		{
			string graphic = string.Empty;

			// Builds one "stage,hp" line for each stage from 1 to 150, with HP truncated to int.
			for (int i = 1; i <= 150; i++)
			{	
				graphic += i.ToString() + ",";

				int hp = (int)Singleton<StageModel>.Instance.GetStageBaseHP(i);

				graphic += hp.ToString() + "\n";
			}

			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void SetSpanish()
		{
			Singleton<LocalizationModel>.Instance.SetLanguage(Language.Spanish);
			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void SetEnglish()
		{
			Singleton<LocalizationModel>.Instance.SetLanguage(Language.English);
			SoundModel.Instance.Play(SoundEnum.Button);
		}

		public void SetLanguage(Language lang)
		{
			Singleton<LocalizationModel>.Instance.SetLanguage(lang);
			SoundModel.Instance.Play(SoundEnum.Button);
		}

        public void SpawnFlyingReward()
        {
            Singleton<FlyingRewardController>.Instance.SpawnFlyingReward();
        }

		public void TestNotificationsPanel()
		{
			NotificationType type = NotificationType.Normal;

            // Picks a random index over all NotificationType names; 0 to 2 map to Normal, Alert
            // and Error, and any other index keeps Normal.
            switch (UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(NotificationType)).Length)) {
			case 0:
				type = NotificationType.Normal;
			break;
			case 1:
				type = NotificationType.Alert;
			break;
			case 2:
				type = NotificationType.Error;
			break;
			}

			NotificationsPanel.Instance.ShowText("THIS IS A TEST FOR NOTIFICATIONS PANEL!", type);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		void Start()
		{
		}


		public override void RefreshButtonPriceFactored ()
		{
		}


		public override void RefreshButtonsAnimation ()
		{
		}
	}
}
