using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// The player's hero on stage: turns taps into attacks on the current enemy
    /// and shows the equipment the player wears.
    /// </summary>
    public class PlayerController : Singleton<PlayerController>
    {
        #region Fields
        public Animator PlayerAnimator;
        public SpriteRenderer HeadRenderer;
        public SpriteRenderer SuitRenderer;
        public SpriteRenderer WeaponRenderer;

        // Equipment ids shown on the player right now
        public int ShownHeadID { get; private set; }
        public int ShownSuitID { get; private set; }
        public int ShownWeaponID { get; private set; }
        public bool IsWeaponShown { get; private set; }

        // Titans' Legacy while it runs: its orbs attack on their own
        private ActiveSkillInfo m_constantDamageSkill;
        #endregion

        #region Unity API
        private void Awake()
        {
            m_instance = this;
            GameController.SaveLoadedDelegate += SetPlayerCurrentEquipment;
            GameController.ActiveSkillActivatedDelegate += ActiveSkillActivatedHandler;
            GameController.ActiveSkillDeactivatedDelegate += ActiveSkillDeactivatedHandler;
        }

        private void OnDestroy()
        {
            GameController.SaveLoadedDelegate -= SetPlayerCurrentEquipment;
            GameController.ActiveSkillActivatedDelegate -= ActiveSkillActivatedHandler;
            GameController.ActiveSkillDeactivatedDelegate -= ActiveSkillDeactivatedHandler;
        }

        private void Update()
        {
            if (m_constantDamageSkill != null)
            {
                Singleton<ZappingOrbsController>.Instance.DoConstantDamage();
            }
        }
        #endregion

        #region Skills
        /// <summary>
        /// The skills and perks that act on the enemy rather than through a stat bonus: the Tap Damage strike, the
        /// Insta-kill perk, the Finger of God hold and the orbs of Titans' Legacy.
        /// </summary>
        private void ActiveSkillActivatedHandler(ActiveSkillInfo skill)
        {
            switch (skill.BonusType)
            {
                case BonusType.BurstDamage:
                    DoBurstDamage(skill.ActivatedMagnitude);
                    break;
                case BonusType.InstaKill:
                    DoInstaKillDamage();
                    break;
                case BonusType.HoldButtonDamage:
                    EnableFingerOfGod(true);
                    break;
                case BonusType.ConstantDamage:
                    m_constantDamageSkill = skill;
                    Singleton<ZappingOrbsController>.Instance.InitializeAttack();
                    break;
            }
        }

        private void ActiveSkillDeactivatedHandler(ActiveSkillInfo skill)
        {
            if (skill.BonusType == BonusType.HoldButtonDamage)
            {
                EnableFingerOfGod(false);
            }
            else if (skill.BonusType == BonusType.ConstantDamage)
            {
                m_constantDamageSkill = null;
                Singleton<ZappingOrbsController>.Instance.FinishAttack();
            }
        }

        /// <summary>
        /// One strike of the given times the tap damage
        /// </summary>
        private void DoBurstDamage(double magnitude)
        {
            EnemyInfo enemy = Singleton<StageModel>.Instance.CurrentEnemy;
            if (enemy == null || enemy.IsDead)
            {
                return;
            }

            SoundModel.Instance.Play(SoundEnum.SuperPunch);
            Singleton<EnemyController>.Instance.PlayAnimation(EnemyAnimations.Hit, true);
            Singleton<StageModel>.Instance.DamageCurrentEnemy(Singleton<PlayerModel>.Instance.GetTapDamage() * magnitude, 0, 1.15f, isByPlayer: true, isSkill: true);
        }

        /// <summary>
        /// One orb hit of Titans' Legacy: the skill's magnitude times the tap damage
        /// </summary>
        public void DoConstantDamageHit()
        {
            EnemyInfo enemy = Singleton<StageModel>.Instance.CurrentEnemy;
            if (enemy == null || enemy.IsDead)
            {
                return;
            }

            Singleton<StageModel>.Instance.DamageCurrentEnemy(Singleton<PlayerModel>.Instance.GetTapDamage() * m_constantDamageSkill.ActivatedMagnitude, isByPlayer: true, isSkill: true);
        }

        /// <summary>
        /// While Finger of God runs, holding the finger on the tap area keeps hitting
        /// </summary>
        private void EnableFingerOfGod(bool enable)
        {
            Singleton<TapButton>.Instance.EnableHoldButton(enable);
            Singleton<HoldingController>.Instance.ActivateFingerOfGod(enable);
        }
        #endregion

        #region Attack
        /// <summary>
        /// One tap on the enemy: the tap's damage, maybe critical, and the tap gold bonus
        /// </summary>
        /// <param name="position">World position of the tap</param>
        /// <param name="isTouch">True when a finger touched the tap area (false for held or automatic taps)</param>
        public void DoTapAttack(Vector3 position, bool isTouch)
        {
            StageModel stageModel = Singleton<StageModel>.Instance;
            EnemyInfo enemy = stageModel.CurrentEnemy;
            if (enemy == null || enemy.IsDead)
            {
                return;
            }

            PlayerModel playerModel = Singleton<PlayerModel>.Instance;

            double goldBonus = playerModel.GetStatBonus(BonusType.GoldTap);
            if (goldBonus > 0)
            {
                double tapGold = stageModel.GetStageBaseGold(stageModel.CurrentStage) * goldBonus;
                if (tapGold < 1)
                {
                    tapGold = 1;
                }
                DroppedCoin.ShowCoin(tapGold, isTouch ? position : GetEnemyPosition());
            }

            double damage = playerModel.GetTapDamage();
            bool isCritic = UnityEngine.Random.value < (double)playerModel.PlayerInfo.CriticalChance;
            if (isCritic)
            {
                float critPower = UnityEngine.Random.Range(0.3f, 1f);
                damage *= (double)playerModel.PlayerInfo.CriticalDamageMultiplier * critPower;
                AchievementsModel.AddAchieveMetric(Metrics.CriticalHits, 1);
            }
            AchievementsModel.AddAchieveMetric(Metrics.Hits, 1);

            PlayerAnimator.SetTrigger("Attack");
            SoundModel.Instance.Play(SoundEnum.Hit);
            Singleton<EnemyController>.Instance.PlayAnimation(EnemyAnimations.Hit, false);

            stageModel.DamageCurrentEnemy(damage, damagePosition: 0, isByPlayer: true, isCritic: isCritic);
        }

        /// <summary>
        /// The Insta-kill perk's roller hits: the current enemy loses all its life
        /// </summary>
        public void DoInstaKillDamage()
        {
            EnemyInfo enemy = Singleton<StageModel>.Instance.CurrentEnemy;
            if (enemy == null || enemy.IsDead)
            {
                return;
            }

            double damage = enemy.CurrentHP;
            Singleton<EnemyController>.Instance.PlayAnimation(EnemyAnimations.Hit, true);
            Singleton<StageModel>.Instance.DamageCurrentEnemy(damage, 0, 1.15f, true);
        }

        private Vector3 GetEnemyPosition()
        {
            Enemy enemyGO = Singleton<EnemyController>.Instance.CurrentEnemyGO;
            return enemyGO != null ? enemyGO.DamageArea.transform.position : Vector3.up * 2;
        }
        #endregion

        #region Equipment
        public void SetPlayerHead(int equipmentID)
        {
            ShownHeadID = equipmentID;
            HeadRenderer.sprite = GetEquipmentSprite(EquipmentGroupID.Head, equipmentID);
        }

        public void SetPlayerSuit(int equipmentID)
        {
            ShownSuitID = equipmentID;
            SuitRenderer.sprite = GetEquipmentSprite(EquipmentGroupID.Suit, equipmentID);
        }

        public void SetPlayerWeapon(int equipmentID)
        {
            ShownWeaponID = equipmentID;
            WeaponRenderer.sprite = GetEquipmentSprite(EquipmentGroupID.Weapon, equipmentID);
            WeaponRenderer.enabled = true;
            IsWeaponShown = true;
        }

        public void RemoveWeapon()
        {
            WeaponRenderer.enabled = false;
            IsWeaponShown = false;
        }

        /// <summary>
        /// Dresses the player with every piece of a costume set (the student's during graduation)
        /// </summary>
        public void SetPlayerFullSCostume(EquipmentCostumeID costumeID)
        {
            int[] costumeSet;
            if (!Singleton<EquipmentModel>.Instance.SetInfo.TryGetValue(costumeID, out costumeSet))
            {
                // A costume with no pieces in the title data is the basic outfit (id 0, as EquipmentModel resets to)
                SetPlayerHead(0);
                SetPlayerSuit(0);
                return;
            }

            if (costumeSet[(int)EquipmentGroupID.Head] != -1)
            {
                SetPlayerHead(costumeSet[(int)EquipmentGroupID.Head]);
            }
            if (costumeSet[(int)EquipmentGroupID.Suit] != -1)
            {
                SetPlayerSuit(costumeSet[(int)EquipmentGroupID.Suit]);
            }
            if (costumeSet[(int)EquipmentGroupID.Weapon] != -1)
            {
                SetPlayerWeapon(costumeSet[(int)EquipmentGroupID.Weapon]);
            }
        }

        /// <summary>
        /// Shows the equipment the player has selected
        /// </summary>
        public void SetPlayerCurrentEquipment()
        {
            EquipmentModel equipmentModel = Singleton<EquipmentModel>.Instance;
            SetPlayerHead(equipmentModel.GetCurrentEquipment(EquipmentGroupID.Head));
            SetPlayerSuit(equipmentModel.GetCurrentEquipment(EquipmentGroupID.Suit));
            SetPlayerWeapon(equipmentModel.GetCurrentEquipment(EquipmentGroupID.Weapon));
        }

        private Sprite GetEquipmentSprite(EquipmentGroupID groupID, int equipmentID)
        {
            // Same sprite names as the equipment list items
            string format = groupID == EquipmentGroupID.Head ? "000" : "00";
            string spriteName = groupID.ToString() + "_" + equipmentID.ToString(format);
            return Singleton<EquipmentModel>.Instance.EquipmentAtlas.GetSprite(spriteName);
        }
        #endregion

        #region Graduation
        /// <summary>
        /// End of the graduation animation: the player goes back to idle
        /// </summary>
        public void FinishRebirthAnimation()
        {
            PlayerAnimator.SetTrigger("Idle");
        }
        #endregion

        #region Name
        /// <summary>
        /// Asks the player for a name when there is none yet
        /// </summary>
        public void ChangePlayerNameIfEmpty()
        {
            if (string.IsNullOrEmpty(Singleton<PlayerModel>.Instance.PlayerInfo.Name))
            {
                Singleton<ModalPanelModel>.Instance.CreateChangeNameModalPanel(null);
            }
        }
        #endregion
    }
}
