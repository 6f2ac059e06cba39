/*
 * Builds the skill catalogue from JSON config: active skills belong to the player and passive
 * skills belong to heroes. It unlocks and locks skills and routes each passive bonus either to
 * PlayerModel or to the owning hero. It turns skill levels and active and cooldown timers into a
 * save dictionary and reads them back. It also ages timers after time away, prices and clears
 * cooldowns, and logs analytics events. Awake subscribes two one-shot handlers:
 * InitializeAllSkillInfo runs when remote config loads, and GameLoadedHandler runs when the save
 * loads and reapplies the global bonuses, which the save does not store.
 */
using System.Collections.Generic;
using FullSerializer;
using RenmeNex;
using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// This class manager the skills including the active ones.
    /// </summary>
    public class SkillModel : Singleton<SkillModel>
    {
        /// <summary>
        /// Shape of one entry in the active-skills JSON, filled by field name by FullSerializer;
        /// BonusType must be the exact name of a BonusType enum value, or Enum.Parse throws during
        /// initialization.
        /// </summary>
        private class ActiveSkillCloudInfo
        {
            public int SkillID;
            public string Name;
            public string BonusType;
            public int UnlockLevel;
            public int ActiveTime;
            public int CoolDownTime;
            public float BaseMagnitude;
            public float UpgradeMagnitude;
            public int LVLSpacing;
        }

        /// <summary>
        /// Shape of one entry in either passive-skills JSON list; Owner must be the exact name of a
        /// HeroID value, and entries whose hero has no info entry are dropped.
        /// </summary>
        private class PassiveSkillCloudInfo
        {
            public int SkillID;
            public string Owner;
            public string Name;
            public int IconID;
            public string BonusType;
            public float Magnitude;
            public int RequiredLevel;
        }

        /// <summary>
        /// When true, hero skill unlocks go straight to the hero objects in HeroInstances instead
        /// of HeroesController, and locks notify no hero at all.
        /// </summary>
        public bool USE_ONLY_MODEL;

        /// <summary>
        /// Info of all the skills
        /// </summary>
        public Dictionary<int, SkillInfo> AllSkillInfoBoy = new Dictionary<int, SkillInfo>();

        /// <summary>
        /// Coroutine handles keyed by skill ID; entries may be null, and every place that stops
        /// them checks for that first.
        /// </summary>
        private Dictionary<int, Coroutine> m_allActiveTimers = new Dictionary<int, Coroutine>();
        private Dictionary<int, Coroutine> m_allCooldownTimers = new Dictionary<int, Coroutine>();

        /// <summary>
        /// Read-only alias that reads the field on each access, so it still sees the new dictionary
        /// after InitializeAllSkillInfo replaces AllSkillInfoBoy.
        /// </summary>
        public Dictionary<int, SkillInfo> AllSkillInfo => AllSkillInfoBoy;

        /// <summary>
        /// Both handlers unsubscribe themselves when they run, so each runs once per Awake.
        /// </summary>
        private void Awake()
        {
            m_instance = this;
            GameController.SaveLoadedDelegate += GameLoadedHandler;
            PlayfabValues.OnConfigLoadedCallback += InitializeAllSkillInfo;
        }

        /// <summary>
        /// Unlocks the skill.
        /// </summary>
        /// <returns><c>true</c>, if skill was unlocked, <c>false</c> otherwise.</returns>
        /// <param name="skillID">Skill I.</param>
        public bool UnlockSkill(int skillID)
        {
            // An unknown ID logs a warning and returns false before any state changes.
            if (!AllSkillInfo.ContainsKey(skillID))
            {
                Debug.LogWarning("skill " + skillID + " does not exist");
                return false;
            }

            SkillInfo skillToUnlock = AllSkillInfo[skillID];
            if (PlayerModel.Instance.Gold < 0)
                return false;

            // The skill's own state changes first; bonuses and the state-changed event follow, so
            // listeners see it already unlocked.
            skillToUnlock.UnlockSkill();

            // Only passive skills apply a bonus and send the unlock analytics event. A global
            // passive raises the player's stat. A hero-owned one is handed to that hero. A
            // player-owned non-global passive applies nothing here.
            if (!skillToUnlock.IsActive)
            {
                if (skillToUnlock.IsGlobal)
                {
                    PlayerModel.Instance.AddStatBonus(skillToUnlock.BonusType, skillToUnlock.GetMagnitude(), true);
                }
                else if (skillToUnlock.OwnerID != HeroID.Player)
                {
                    // The two routes differ: the controller path goes through HeroesController,
                    // and the model-only path indexes AllHeroes by the numeric HeroID.
                    if (!USE_ONLY_MODEL)
                        HeroesController.Instance.HandleSkillUnlock(skillToUnlock.OwnerID, skillToUnlock);
                    else
                        HeroInstances.Instance.AllHeroes[(int)skillToUnlock.OwnerID].HandleUnlockSkill(skillToUnlock);
                }

                //FB integration
                FirebaseEventPassiveSkillUnlock(
                    (int) skillToUnlock.SkillID,
                    (int) skillToUnlock.OwnerID, 
                    HeroesModel.Instance.AllHeroInfo[skillToUnlock.OwnerID].Name,
                    skillToUnlock.GetLocalizedName(),
                    skillToUnlock.GetMagnitude(), 
                    PlayerModel.Instance.GetStatBonus(skillToUnlock.BonusType)
                );
            }

            // This fires for every successful unlock, active skills included, after any bonus has
            // been applied.
            if (GameController.SkillStateChangedDelegate != null)
                GameController.SkillStateChangedDelegate(skillToUnlock);

            return true;
        }

        /// <summary>
        /// Locks the skill.
        /// </summary>
        /// <param name="skillID">Skill I.</param>
        public void LockSkill(int skillID)
        {
            // An unknown ID only logs a warning; nothing is locked or announced.
            if (!AllSkillInfo.ContainsKey(skillID))
            {
                Debug.LogWarning("skill " + skillID + " does not exist");
                return;
            }

            SkillInfo skillToLock = AllSkillInfo[skillID];
            skillToLock.LockSkill();

            // Unlike UnlockSkill, the state-changed event here fires before the bonus is removed,
            // and it fires for active skills too.
            if (GameController.SkillStateChangedDelegate != null)
                GameController.SkillStateChangedDelegate(skillToLock);

            if (skillToLock.IsActive)
                return;

            if (skillToLock.IsGlobal)
            {
                // The removal uses the magnitude as GetMagnitude reports it now. It cancels what
                // UnlockSkill or GameLoadedHandler added only if the magnitude has not changed
                // since.
                PlayerModel.Instance.RemoveStatBonus(skillToLock.BonusType, skillToLock.GetMagnitude(), true);
            }
            else if (skillToLock.OwnerID != HeroID.Player)
            {
                // In model-only mode nothing on the hero side is told about the removal.
                if (!USE_ONLY_MODEL)
                    HeroesController.Instance.HandleRemoveSkill(skillToLock.OwnerID, skillToLock);
            }
        }
        
        /// <summary>
        /// Gets the unlocked active skills count.
        /// </summary>
        /// <returns>The unlocked active skills count.</returns>
        public int GetUnlockedActiveSkillsCount()
        {
            int count = 0;
            // Walks every ID from Click up to but not including AllSkills. Each ID must be in the
            // dictionary, or the indexer throws KeyNotFoundException.
            for (int skillID = (int)ActiveSkillID.Click; skillID < (int)ActiveSkillID.AllSkills; skillID++)
            {
                if(AllSkillInfoBoy[skillID].IsUnlocked)
                    count++;
            }
            
            return count;
        }

        /// <summary>
        /// Runs once per subscription. It first stops every tracked coroutine, then calls
        /// RunActiveSkillTimer for each active skill. It re-adds global passive bonuses, which are
        /// not in the save, using the same owner test that RemoveAllGlobalStatBonus uses.
        /// </summary>
        private void GameLoadedHandler()
        {
            GameController.SaveLoadedDelegate -= GameLoadedHandler;

            foreach (Coroutine c in m_allActiveTimers.Values)
                if (c != null)
                    StopCoroutine(c);

            foreach (Coroutine c in m_allCooldownTimers.Values)
                if (c != null)
                    StopCoroutine(c);

            foreach (SkillInfo skill in AllSkillInfo.Values)
            {
                if (skill.IsActive)
                {
                    RunActiveSkillTimer((ActiveSkillInfo) skill);
                }
                else if (skill.IsGlobal && skill.IsUnlocked)
                {
                    // The owner must have an entry in AllHeroInfo, or the lookup throws. The bonus
                    // only counts while that hero is unlocked and not dead.
                    HeroInfo heroOwner = HeroesModel.Instance.AllHeroInfo[skill.OwnerID];
                    if (heroOwner.IsUnlocked() && !heroOwner.IsDead)
                        PlayerModel.Instance.AddStatBonus(skill.BonusType, skill.GetMagnitude(), true);
                }
            }
        }

        /// <summary>
        /// Resets all skillls
        /// </summary>
        public void ResetSkills()
        {
            // All active skills are switched off in PlayerModel before any skill is locked.
            PlayerModel.Instance.DeactivateAllActiveSkills();

            foreach (SkillInfo skill in SkillModel.Instance.AllSkillInfo.Values)
            {
                // Skills with RequiredLevel 0 stay unlocked through a reset. For example, a skill
                // unlocked at level 0 keeps its bonus, while one with RequiredLevel 10 is locked
                // and its global bonus removed by LockSkill.
                if (skill.IsUnlocked && skill.RequiredLevel != 0)
                {
                    SkillModel.Instance.LockSkill((int)skill.SkillID);
                    // The skill was locked just above, and locking does not clear the timers, so
                    // active skills also get them reset here.
                    if (skill.IsActive)
                        ((ActiveSkillInfo)skill).ResetTimers();
                }
            }
        }

        /// <summary>
        /// Removes all the global stat bonus
        /// </summary>
        public void RemoveAllGlobalStatBonus()
        {
            // Uses the same conditions under which GameLoadedHandler adds bonuses, so calling the
            // two in pairs leaves the player's stats balanced.
            foreach (SkillInfo skill in AllSkillInfo.Values)
            {
                if (skill.IsUnlocked && skill.IsGlobal)
                {
                    HeroInfo heroOwner = HeroesModel.Instance.AllHeroInfo[skill.OwnerID];
                    if (heroOwner.IsUnlocked() && !heroOwner.IsDead)
                        PlayerModel.Instance.RemoveStatBonus(skill.BonusType, skill.GetMagnitude(), true);
                }
            }
        }
   
        /// <summary>
        /// Returns a string containing the info of all unlocked skills.
        /// </summary>
        /// <returns>The all skill info.</returns>
        public string GetAllSkillInfo()
        {
            // Returns an empty string when nothing is unlocked. Otherwise each unlocked skill adds
            // a line starting with a newline, such as "\n" + skill + ":" + name, so the result
            // begins with a line break.
            string info = string.Empty;

            foreach (SkillInfo skill in AllSkillInfo.Values)
            {
                if (skill.IsUnlocked)
                    info += "\n" + skill + ":" + skill.GetLocalizedName();
            }

            return info;
        }

        /// <summary>
        /// Resets the active skill.
        /// </summary>
        /// <param name="skill">Skill.</param>
        public void RunActiveSkillTimer(ActiveSkillInfo skill)
        {
            // Stops any running active or cooldown coroutine recorded under this skill's ID; IDs
            // with no entry or a null entry are passed over.
            int skillID = (int)skill.SkillID;

            if (m_allActiveTimers.ContainsKey(skillID) && (m_allActiveTimers[skillID] != null))
                StopCoroutine(m_allActiveTimers[skillID]);

            if (m_allCooldownTimers.ContainsKey(skillID) && (m_allCooldownTimers[skillID] != null))
                StopCoroutine(m_allCooldownTimers[skillID]);
        }

        /// <summary>
        /// This method recalculates all skill cds when the player goes back to the game (after a time of being away)
        /// </summary>
        /// <param name="elapsedTimeInSeconds">Elapsed time in seconds.</param>
        public void RecalculateCooldowns(double elapsedTimeInSeconds)
        {
            // Time away is first taken off the active timer, and only what is left over goes to
            // the cooldown. For example, 100 s away with 30 s active left zeroes the active timer
            // and takes 70 s off the cooldown. 20 s away with 30 s active left gives 10 s active
            // and leaves the cooldown untouched.
            if (AllSkillInfo == null) return;

            foreach (SkillInfo skill in AllSkillInfo.Values)
            {
                // Passive skills have no timers and are skipped.
                if (skill == null || !skill.IsActive)
                    continue;

                ActiveSkillInfo activeSkill = (ActiveSkillInfo)skill;

                if (activeSkill == null)
                    continue;
                
                double cooldownElapsed = elapsedTimeInSeconds;
                
                // A skill whose active timer is already 0 passes the whole elapsed time to its
                // cooldown.
                if (activeSkill.ActiveTimer > 0.0)
                {
                    cooldownElapsed = elapsedTimeInSeconds - activeSkill.ActiveTimer;

                    if (cooldownElapsed > 0)
                        activeSkill.SetActiveTimer(0);
                    else
                    {
                        // This branch also covers an exact match: 30 s away with 30 s active left
                        // takes the active timer to 0 and charges nothing to the cooldown.
                        activeSkill.DecreaseFromActiveTimer(elapsedTimeInSeconds);
                        cooldownElapsed = 0;
                        // WE SHOULD NEVER HAVE TO MODIFY SkillModel.m_allActiveTimers HERE
                    }
                }

                if (cooldownElapsed > 0)
                    activeSkill.DecreaseFromCoolDownTimer(cooldownElapsed);
            }
        }

        /// <summary>
        /// Sums a diamond price over every active skill from Click through FingerOfGod that is in
        /// cooldown and not currently running. Each skill costs log10(minutes left) times
        /// SkillResetCostMultiplier, and only when more than one minute is left, which is when the
        /// natural log is above 0. For example, 600 s left is 10 minutes, which costs 1 ×
        /// multiplier; 30 s left costs nothing.
        /// </summary>
        public int GetEndCDDiamondCost()
        {
            float cost = 0;
            for (int i = (int)ActiveSkillID.Click; i <= (int)ActiveSkillID.FingerOfGod; i++)
            {
                ActiveSkillInfo skill = (ActiveSkillInfo) AllSkillInfo[i];
                
                if (skill.ActiveTimer <= 0.0 && skill.CoolDownTimer > 0.0)
                {
                    float minuteCountDown = (float)(skill.CoolDownTimer / 60f);
                    float logMinuteCountDown = Mathf.Log(minuteCountDown);

                    if (logMinuteCountDown > 0f)
                        cost += Mathf.Log10(minuteCountDown) * GameVarsModel.SkillResetCostMultiplier;
                }
            }

            // A zero total stays free, any positive total below 1 costs 1 diamond, and larger
            // totals are truncated, so 2.7 becomes 2.
            if (cost <= 0f)
                cost = 0;
            else if (cost < 1f)
                cost = 1f;
        
            return (int) cost;
        }

        /// <summary>
        /// Clears the cooldown of the same set of skills that GetEndCDDiamondCost looks at,
        /// including skills under a minute that added nothing to the price; running skills keep
        /// their state.
        /// </summary>
        public void EndAllActiveSkillCD()
        {
            for (int i = (int)ActiveSkillID.Click; i <= (int)ActiveSkillID.FingerOfGod; i++)
            {
                ActiveSkillInfo skill = (ActiveSkillInfo) AllSkillInfo[i];
                
                if (skill.CoolDownTimer > 0.0 && skill.ActiveTimer <= 0.0)
                    skill.SetCooldown(0);
            }
        }

        /// <summary>
        /// Forwards to LoadSkillSave.
        /// </summary>
        internal void SetModel(TapHeroPlayfabDataModel.PlayfabSkillModel model)
        {
            LoadSkillSave(model);
        }

        /// <summary>
        /// Loads the skill save.
        /// </summary>
        /// <param name="model">Model.</param>
        public void LoadSkillSave(TapHeroPlayfabDataModel.PlayfabSkillModel model)
        {
            //skills unlock state
            foreach (var item in model.Levels)
            {
                // Keys are decimal skill IDs, as GetSaveDictionary writes them; a key that is not
                // a number makes int.Parse throw, and IDs missing from the catalogue are ignored.
                if(AllSkillInfoBoy.ContainsKey(int.Parse(item.Key)))
                    AllSkillInfoBoy[int.Parse(item.Key)].LoadSave(item.Value);
            }

            //active time
            foreach (var item in model.ActiveTime)
            {
                int id = int.Parse(item.Key);
                if (AllSkillInfoBoy.ContainsKey(id))
                {
                    // Values come back through ShowShortStringInDouble, the reverse of the
                    // ShowDoubleInShortString used when saving.
                    double activeTime = Utils.ShowShortStringInDouble(item.Value);

                    // Only positive timers are restored, and the skill is then marked active in
                    // PlayerModel without its timers being reset. An ID that belongs to a passive
                    // skill would fail the ActiveSkillInfo cast.
                    if (activeTime > 0.0)
                    {
                        ((ActiveSkillInfo) AllSkillInfoBoy[id]).SetActiveTimer(activeTime);
                        PlayerModel.Instance.ForceActivateActiveSkillWithoutAffectingTimers((int)AllSkillInfoBoy[id].SkillID);
                    }
                }
            }

            //cooldown time
            foreach (var item in model.Cooldown)
            {
                int id = int.Parse(item.Key);
                if (AllSkillInfoBoy.ContainsKey(id))
                {
                    double cooldown = Utils.ShowShortStringInDouble(item.Value);

                    // A positive cooldown is stored on the skill and then handed to
                    // ActiveSkillController to count down; 0 or less leaves the skill ready.
                    if (cooldown > 0.0)
                    {
                        ((ActiveSkillInfo) AllSkillInfoBoy[id]).SetCooldown(cooldown);
                        ActiveSkillController.Instance.RunCoolDownTimer((ActiveSkillInfo) AllSkillInfoBoy[id]);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns>The save dictionary.</returns>
        public Dictionary<string,object> GetSaveDictionary()
        {
            // The result has three keys, "Levels", "ActiveTime" and "Cooldown", which
            // LoadSkillSave reads back through model.Levels, model.ActiveTime and model.Cooldown.
            Dictionary<string,object> mainSaveDict = new Dictionary<string,object>();
            Dictionary<string, int> skillLevels = new Dictionary<string,int>();
            Dictionary<string, string> skillActiveTimers = new Dictionary<string,string>();
            Dictionary<string, string> skillCooldowns = new Dictionary<string,string>();
        
            //Skill upgrade level
            foreach(KeyValuePair<int,SkillInfo> i in AllSkillInfoBoy)
            {
                // Every skill gets a level entry, with a key such as "7". The two timer maps below
                // only hold active skills whose timer is above 0, so a missing key means zero when
                // loading.
                skillLevels[i.Key.ToString()+string.Empty] = (int)i.Value.SkillLevel;
            }
        
            //Skill active time
            foreach(SkillInfo s in AllSkillInfoBoy.Values)
            {
                if(s.IsActive)
                {
                    ActiveSkillInfo asi = (ActiveSkillInfo) s;
                    if(asi.ActiveTimer > 0.0)
                        skillActiveTimers[((int)asi.SkillID).ToString()+string.Empty] = Utils.ShowDoubleInShortString(asi.ActiveTimer);
                }
            }
        
            //Skill Cooldown Times
            foreach(SkillInfo s in AllSkillInfoBoy.Values)
            {
                if(s.IsActive)
                {
                    ActiveSkillInfo asi = (ActiveSkillInfo) s;
                    if(asi.CoolDownTimer > 0.0)
                        skillCooldowns[((int)asi.SkillID).ToString()+string.Empty] = Utils.ShowDoubleInShortString(asi.CoolDownTimer);
                }
            }
        
            mainSaveDict["Levels"] = skillLevels;
            mainSaveDict["ActiveTime"] = skillActiveTimers;
            mainSaveDict["Cooldown"] = skillCooldowns;
            return mainSaveDict;
        }

        /// <summary>
        /// Initializes all skill info.
        /// </summary>
        public void InitializeAllSkillInfo()
        {
            // Starts from an empty dictionary, which drops any skills built earlier. Player and
            // hero info are built first because active skills are assigned to PlayerInfoNormal and
            // passive skills need hero entries in AllHeroInfoBoy.
            AllSkillInfoBoy = new Dictionary<int, SkillInfo>();

            PlayerModel.Instance.InitializePlayerInfo();
            HeroesModel.Instance.InitializeAllHeroInfo();
            PlayfabValues.OnConfigLoadedCallback -= InitializeAllSkillInfo;

            //parse skill infos
            fsData activeSkillData = fsJsonParser.Parse(TapHeroValues.ActiveSkills);
            List<ActiveSkillCloudInfo> activeSkillList = null;
            fsSerializer activeSkillSerializer = new fsSerializer();
            fsResult result = activeSkillSerializer.TryDeserialize(activeSkillData, ref activeSkillList);
            // Any deserialization error or warning in the active-skills JSON fails this assertion
            // before a single skill is built.
            result.AssertSuccessWithoutWarnings();
        
            foreach(ActiveSkillCloudInfo skillInfo in activeSkillList)
            {
                // If an active ID appears twice in the JSON, only its first entry is kept.
                if (!AllSkillInfoBoy.ContainsKey(skillInfo.SkillID))
                {
                    BonusType bonusType = (BonusType)System.Enum.Parse(typeof(BonusType), skillInfo.BonusType);
                    ActiveSkillInfo activeSkill = new ActiveSkillInfo(skillInfo.SkillID, HeroID.Player, skillInfo.Name, bonusType, skillInfo.BaseMagnitude, skillInfo.UnlockLevel, skillInfo.ActiveTime, skillInfo.CoolDownTime, skillInfo.UpgradeMagnitude, skillInfo.LVLSpacing);
                    AllSkillInfoBoy.Add(skillInfo.SkillID, activeSkill);
                    PlayerModel.Instance.PlayerInfoNormal.AssignPlayerSkill(activeSkill);
                }
            }
        
            fsData passiveSkillData = fsJsonParser.Parse(TapHeroValues.PassiveSkills1);
            List<PassiveSkillCloudInfo> passiveSkillList1 = null;
            fsSerializer passiveSkillSerializer = new fsSerializer();
            result = passiveSkillSerializer.TryDeserialize(passiveSkillData, ref passiveSkillList1);
            result.AssertSuccessWithoutWarnings();
        
            foreach(PassiveSkillCloudInfo skillInfo in passiveSkillList1)
            {
                // Enum.Parse throws if Owner is not an exact HeroID name.
                HeroID heroID = (HeroID)System.Enum.Parse(typeof(HeroID), skillInfo.Owner);

                if(HeroesModel.Instance.AllHeroInfoBoy.ContainsKey(heroID))
                {
                    BonusType bonusType = (BonusType)System.Enum.Parse(typeof(BonusType), skillInfo.BonusType);
                    SkillInfo skill = new SkillInfo(skillInfo.SkillID, heroID, skillInfo.Name, skillInfo.IconID, bonusType, skillInfo.Magnitude, skillInfo.RequiredLevel);
                    // Unlike the active loop, there is no duplicate check here, so a passive ID
                    // that is already present makes Dictionary.Add throw.
                    AllSkillInfoBoy.Add(skillInfo.SkillID, skill);
                    HeroesModel.Instance.AllHeroInfoBoy[heroID].AssignHeroSkill(skill);
                }
            }
        
            // The second passive list goes through the same steps into the same dictionary, so its
            // IDs must not overlap with the first list or the active list.
            passiveSkillData = fsJsonParser.Parse(TapHeroValues.PassiveSkills2);
            List<PassiveSkillCloudInfo> passiveSkillList2 = null;
            passiveSkillSerializer = new fsSerializer();
            passiveSkillSerializer.TryDeserialize(passiveSkillData, ref passiveSkillList2).AssertSuccessWithoutWarnings();
        
            foreach(PassiveSkillCloudInfo skillInfo in passiveSkillList2)
            {
                HeroID heroID = (HeroID)System.Enum.Parse(typeof(HeroID), skillInfo.Owner);
            
                if(HeroesModel.Instance.AllHeroInfoBoy.ContainsKey(heroID))
                {
                    BonusType bonusType = (BonusType)System.Enum.Parse(typeof(BonusType), skillInfo.BonusType);
                    SkillInfo skill = new SkillInfo(skillInfo.SkillID, heroID, skillInfo.Name, skillInfo.IconID, bonusType, skillInfo.Magnitude, skillInfo.RequiredLevel);
                    AllSkillInfoBoy.Add(skillInfo.SkillID, skill);
                    HeroesModel.Instance.AllHeroInfoBoy[heroID].AssignHeroSkill(skill);
                }
            }
        }

        /// <summary>
        /// Logs one "Event_Active_Skill" analytics event tagged with the player's PlayFab ID;
        /// callers put the kind of action in the Action parameter.
        /// </summary>
        public void FirebaseEventActiveSkill(int index, string itemName, int level, float value, string action)
        {
            Firebase.Analytics.Parameter[] data = new []
            {
                new Firebase.Analytics.Parameter("PlayfabID", PlayfabManager.Instance.PlayfabId),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterIndex, index),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterItemName, itemName),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, level),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterValue, value),
                new Firebase.Analytics.Parameter("Action", action) //levelup, use
            };
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Event_Active_Skill", data);
        }

        /// <summary>
        /// UnlockSkill passes the owner hero's name as itemName, the skill's localized name as
        /// bonus, and the player's total for that bonus type, read after any global bonus was
        /// added, as quantity.
        /// </summary>
        public void FirebaseEventPassiveSkillUnlock(int index, int character, string itemName, string bonus, float value, double quantity)
        {
            Firebase.Analytics.Parameter[] data = new []
            {
                new Firebase.Analytics.Parameter("PlayfabID", PlayfabManager.Instance.PlayfabId),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterIndex, index),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterCharacter, character),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterItemName, itemName),
                new Firebase.Analytics.Parameter("Bonus", bonus),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterValue, value),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterQuantity, quantity)
            };
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Event_Passive_Skill_Unlock", data);
        }
    }
}
