/*
 * Drives stage presentation and pacing: it counts down the boss kill timer each frame, runs the
 * theme-switch sequence, swaps background prefabs, lights hero platforms, and offers tools that
 * retune hero DPS or the stage so a boss takes 20 to 40 seconds. MoveToNextTheme and
 * PlayStageSwitchAnimationForGraduation start the Enter animation. Its completion handler swaps
 * the background, advances the stage and starts Exit, and Exit's completion hides the overlay
 * texts. SetBackground replaces the background, rebinds the four platform objects and reapplies
 * the m_enabled flags, which outlive each swap. AwakeController must run before any animation so
 * that the completion handler is subscribed.
 */
using UnityEngine;
using System;
using Telvano.TapHero;

namespace Telvano.TapHero
{
  public class StageController : Singleton<StageController>
  {
    /// <summary>
    /// Lower and upper bounds, in seconds, of the boss kill time the Doomsday tools aim for, where
    /// kill time is stage base HP divided by total hero DPS.
    /// </summary>
    private const float MIN_BOSS_KILL_TIME = 20f;
    private const float MAX_BOSS_KILL_TIME = 40f;

    public StageSwitchController StageSwitchController;
    public MeshText StageSwitchThemeText;
    public MeshText StageSwitchUnlockText;
    public MeshText GraduationText;
    public GameObject BackgroundArea;
    public GameObject[] BackgroundInstances;

    /// <summary>
    /// Root of the instantiated background prefab, left under BackgroundArea after its LeftSide and
    /// RightSide children are moved to the hero containers.
    /// </summary>
    private GameObject CurrentBackground;

    public Camera MainCamera;
    /// <summary>
    /// Index for forced background cycling; 0 means not yet seeded, so ForceGetNextStageBackground
    /// seeds it from the current stage. It only grows and is wrapped by modulo when used.
    /// </summary>
    private int m_TestCurrentBackgroundIndex = 0;
    /// <summary>
    /// Set by ForceChangeBackground and cleared by ForceGetNextStageBackground, so only the next
    /// background load is forced.
    /// </summary>
    private bool m_forceThemeChange = false;

    private GameObject m_LeftUpPlatform;
    private GameObject m_LeftDownPlatform;
    private GameObject m_RightUpPlatform;
    private GameObject m_RightDownPlatform;
    public Vector3 CurrentEnemyPosition { get; set; }

    /// <summary>
    /// Desired platform states; they outlive background swaps and are copied onto the freshly found
    /// platform objects by UpdatePlatforms.
    /// </summary>
    private bool m_enabledLeftUpPlatform = false;
    private bool m_enabledLeftDownPlatform = false;
    private bool m_enabledRightUpPlatform = false;
    private bool m_enabledRightDownPlatform = false;
    private ThemeID LastTheme = ThemeID.None;

    /// <summary>
    /// Seconds left to kill the boss; it is only decremented while StageModel reports the kill
    /// timer on, and it may go negative.
    /// </summary>
    public float KillTimeLeft;

    private void Awake()
    {
      m_instance = this;
    }

    /// <summary>
    /// Has to be called explicitly; it subscribes the stage-change and animation-complete handlers
    /// that OnDestroy removes, and hides the three overlay texts.
    /// </summary>
    public void AwakeController()
    {
      GameController.StageChangedDelegate += StageChangedHandler;
      StageSwitchController.AnimationCompleteDelegate += ChangeThemeAnimationCompleteHandler;
      StageSwitchThemeText.gameObject.SetActive(false);
      StageSwitchUnlockText.gameObject.SetActive(false);
      GraduationText.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
      GameController.StageChangedDelegate -= StageChangedHandler;
      StageSwitchController.AnimationCompleteDelegate -= ChangeThemeAnimationCompleteHandler;
    }

    void Start()
    {
    }


    void Update()
    {
      // While the timer stays on at or below zero, KillBossInTimeFail is called on every frame;
      // the LossPanelShown check keeps a second loss panel from being created while one is shown.
      if (Singleton<StageModel>.Instance.KillTimerOn)
      {
        KillTimeLeft -= Time.deltaTime;
        if (KillTimeLeft <= 0)
        {
          Singleton<StageModel>.Instance.KillBossInTimeFail();
          if (!Singleton<ModalPanelModel>.Instance.LossPanelShown)
          {
            Singleton<ModalPanelModel>.Instance.CreateLossFightBossModalPanel();
          }
        }
      }
    }

    /// <summary>
    /// Adds 6 seconds with no upper cap, so repeated calls keep extending the boss timer.
    /// </summary>
    public void IncreaseKillTimeLeftForDoom()
    {
      KillTimeLeft += 6f;
    }

    /// <summary>
    /// SetBackground runs first because it binds the platform objects that
    /// CheckAlliesToEnablePlatforms then resets and enables.
    /// </summary>
    public void GameLoadedHandler()
    {
      SetBackground();
      CheckAlliesToEnablePlatforms();

      StageSwitchThemeText.gameObject.SetActive(false);
      StageSwitchUnlockText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts the theme switch; the rest happens in ChangeThemeAnimationCompleteHandler once the
    /// Enter animation ends.
    /// </summary>
    public void MoveToNextTheme()
    {
      StageSwitchController.PlayAnimation(StageSwitchAnimation.Enter);
      SetSwitchThemeTextVisible();
      SoundModel.Instance.Play(SoundEnum.NewTheme, true);
    }

    /// <summary>
    /// Uses the same Enter animation as a theme change, so its completion also swaps the background
    /// and advances the stage; the graduation text is hidden when Exit completes.
    /// </summary>
    public void PlayStageSwitchAnimationForGraduation()
    {
      StageSwitchController.PlayAnimation(StageSwitchAnimation.Enter);
      GraduationText.gameObject.SetActive(true);
      StageSwitchController.UpdateLanguage();
      SoundModel.Instance.Play(SoundEnum.NewTheme, true);
    }

    /// <summary>
    /// True when total hero DPS times the boss timer covers the current enemy's max HP. For
    /// example, DPS 100 over a 30 s timer deals 3000, enough for a 2500 HP boss. Returns false when
    /// there is no current enemy.
    /// </summary>
    public bool CanKillBossWithoutTapping()
    {
      var result = false;
      if (Singleton<StageModel>.Instance.CurrentEnemy != null && Singleton<StageModel>.Instance.CurrentEnemy.MaxHP <= (double)Singleton<HeroesModel>.Instance.CurrentAllHeroDPS * Singleton<StageModel>.Instance.GetBossTimerInSeconds())
      {
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Reports the stage read from StageModel, not from stageInfo, as a higher-is-better
    /// achievement metric.
    /// </summary>
    private void StageChangedHandler(StageInfo stageInfo)
    {
      AchievementsModel.HigherAchieveMetric(Metrics.Stage, Singleton<StageModel>.Instance.CurrentStage);
    }

    /// <summary>
    /// Only damagePosition 0 produces a hit text; any other value returns at once. When picking the
    /// pool, skill hits take precedence over critical ones.
    /// </summary>
    public void DamageFeedback(bool isCritic, int damagePosition, double damage, bool isSkill = false)
    {
      if (damagePosition != 0)
      {
        return;
      }

      HitText hit;
      if (isSkill)
      {
        hit = HitSkillTextPooling.Instance.GetAvailable().GetComponent<HitText>();
      }
      else if (isCritic)
      {
        hit = HitCriticalTextPooling.Instance.GetAvailable().GetComponent<HitText>();
      }
      else
      {
        hit = HitTextPooling.Instance.GetAvailable().GetComponent<HitText>();
      }

      // Pooled texts are reused, so scale and position are reset; the integer Random.Range gives
      // an offset from -25 to 24 on each axis.
      hit.transform.localScale = Vector3.one;
      hit.transform.localPosition = new Vector3(UnityEngine.Random.Range(-25, 25) + damagePosition, UnityEngine.Random.Range(-25, 25), 0f);

      // Damage is scaled by UIMultiplier only for display, then shortened to a string.
      hit.Initialize(Utils.ShowDoubleInShortString(damage * GameVarsModel.UIMultiplier));
    }

    /// <summary>
    /// Enter completion performs the background swap and the stage change; Exit completion only
    /// hides the overlay texts.
    /// </summary>
    void ChangeThemeAnimationCompleteHandler(StageSwitchAnimation completedAnimation)
    {
      if (completedAnimation == StageSwitchAnimation.Enter)
      {
        // The background is chosen before MoveToNextStage, so GetNextStageBackground reads the
        // stage being left.
        SetBackground();
        Singleton<StageModel>.Instance.MoveToNextStage();
        StageSwitchController.PlayAnimation(StageSwitchAnimation.Exit);
        Invoke("SetSwitchThemeTextInvisible", 1.3f);
        Resources.UnloadUnusedAssets();
        // Requires an unrated game, stage 30 or higher, and a stage one past a multiple of ten
        // where stage minus one isn't FirstStageToShowFragment. Stage 31 passes (30 % 10 == 0);
        // stage 30 does not.
        if (!Singleton<GameModel>.Instance.HasRatedGame &&
            Singleton<StageModel>.Instance.CurrentStage >= 30 &&
            (Singleton<StageModel>.Instance.CurrentStage - 1) % 10 == 0
            && (Singleton<StageModel>.Instance.CurrentStage - 1) != GameVarsModel.FirstStageToShowFragment)
        {
          ShowRateGamePanelSoon();
        }
      }
      else if (completedAnimation == StageSwitchAnimation.Exit)
      {
        StageSwitchThemeText.gameObject.SetActive(false);
        StageSwitchUnlockText.gameObject.SetActive(false);
        GraduationText.gameObject.SetActive(false);
      }
    }


    /// <summary>
    /// Order matters: the old pieces go first, the new prefab's sides must be parented before
    /// InitPlatformReferences looks them up by name, and UpdatePlatforms needs those references.
    /// </summary>
    private void SetBackground()
    {
      Transform LeftSideContainer = Singleton<HeroesController>.Instance.LeftSide.transform;
      Transform RightSideContainer = Singleton<HeroesController>.Instance.RightSide.transform;
      RemoveCurrentBackground(LeftSideContainer, RightSideContainer);
      LoadNextBackground(LeftSideContainer, RightSideContainer);
      InitPlatformReferences();
      UpdatePlatforms();
    }

    /// <summary>
    /// Each background covers five stages and the list wraps. Stages 1 to 5 use index 0 and 6 to 10
    /// use index 1; with 4 backgrounds, stage 22 gives 21 / 5 = 4, and 4 % 4 = 0.
    /// </summary>
    private GameObject GetNextStageBackground()
    {
      var StageBGIndex = Mathf.Abs(Singleton<StageModel>.Instance.CurrentStage - 1) / 5;
      var BackgroundIndex = StageBGIndex % BackgroundInstances.Length;
      return BackgroundInstances[BackgroundIndex];
    }

    private void ShowRateGamePanelSoon()
    {
    }

    /// <summary>
    /// Reads the theme of CurrentStage + 1 because the text is shown before MoveToNextStage
    /// advances the stage.
    /// </summary>
    private void SetSwitchThemeTextVisible()
    {
      StageSwitchThemeText.ForceText = Singleton<LocalizationModel>.Instance.GetLocalizedString("THEME_" + Singleton<StageModel>.Instance.GetThemeID(Singleton<StageModel>.Instance.CurrentStage + 1));
      StageSwitchUnlockText.ForceText = Singleton<LocalizationModel>.Instance.GetLocalizedString("UNLOCKED") + "!";
      StageSwitchThemeText.gameObject.SetActive(true);
      StageSwitchUnlockText.gameObject.SetActive(true);
    }

    private void SetSwitchThemeTextInvisible()
    {
    }
    /// <summary>
    /// Makes the next background load step through the list instead of following the stage; the
    /// switch still advances the stage.
    /// </summary>
    public void ForceChangeBackground()
    {
      m_forceThemeChange = true;
      MoveToNextTheme();
    }
    private void RemoveCurrentBackground(Transform leftSideContainer, Transform rightSideContainer)
    {
      // GetChild(0) assumes BackgroundArea already holds a background.
      Destroy(BackgroundArea.transform.GetChild(0).gameObject);

      // Destroy takes effect at the end of the frame, so the old sides are renamed first;
      // otherwise the Find calls in InitPlatformReferences, which run in this same frame, could
      // match them instead of the new ones.
      Transform OldLeftBackground = leftSideContainer.Find("LeftSide");
      Transform OldRightBackground = rightSideContainer.Find("RightSide");

      if (OldLeftBackground) { OldLeftBackground.name += "ToRemove"; Destroy(OldLeftBackground.gameObject); }
      if (OldRightBackground) { OldRightBackground.name += "ToRemove"; Destroy(OldRightBackground.gameObject); }

    }

    private void LoadNextBackground(Transform leftSideContainer, Transform rightSideContainer)
    {
      // The prefab must contain children named LeftSide and RightSide; they are moved under the
      // hero side containers and placed at local depth 10.
      CurrentBackground = Instantiate(!m_forceThemeChange ? GetNextStageBackground() : ForceGetNextStageBackground(), BackgroundArea.transform);

      GameObject LeftSide = CurrentBackground.transform.Find("LeftSide").gameObject;
      GameObject RightSide = CurrentBackground.transform.Find("RightSide").gameObject;
      LeftSide.transform.SetParent(leftSideContainer, false);
      LeftSide.transform.localPosition = new Vector3(0, 0, 10);

      RightSide.transform.SetParent(rightSideContainer, false);
      RightSide.transform.localPosition = new Vector3(0, 0, 10);
    }

    /// <summary>
    /// Seeds from CurrentStage / 5, without the minus one used by GetNextStageBackground, then
    /// steps one past it. With stage 12 and 4 backgrounds it seeds 2 and returns index 3; the next
    /// forced call returns 4 % 4 = 0.
    /// </summary>
    private GameObject ForceGetNextStageBackground()
    {
      if (m_TestCurrentBackgroundIndex == 0)
      {
        var StageBGIndex = Singleton<StageModel>.Instance.CurrentStage / 5;
        m_TestCurrentBackgroundIndex = StageBGIndex % BackgroundInstances.Length;
      }
      m_TestCurrentBackgroundIndex++;
      m_forceThemeChange = false;
      return BackgroundInstances[m_TestCurrentBackgroundIndex % BackgroundInstances.Length];

    }

    /// <summary>
    /// Adds one hero's platforms to the current set without clearing the others.
    /// </summary>
    public void UpdatePlatforms(HeroID heroID)
    {
      EnablePlatforms(heroID);
    }

    /// <summary>
    /// Reapplies the stored flags; this is needed after each background swap, since the newly found
    /// platform objects carry the prefab's own active state.
    /// </summary>
    public void UpdatePlatforms()
    {
      m_LeftDownPlatform.SetActive(m_enabledLeftDownPlatform);
      m_LeftUpPlatform.SetActive(m_enabledLeftUpPlatform);
      m_RightDownPlatform.SetActive(m_enabledRightDownPlatform);
      m_RightUpPlatform.SetActive(m_enabledRightUpPlatform);
    }

    /// <summary>
    /// Clears both the flags and the live objects, so the platform references must already be
    /// bound.
    /// </summary>
    private void ResetPlatforms()
    {
      m_enabledLeftDownPlatform = false;
      m_enabledLeftUpPlatform = false;
      m_enabledRightDownPlatform = false;
      m_enabledRightUpPlatform = false;

      m_LeftDownPlatform.SetActive(false);
      m_LeftUpPlatform.SetActive(false);
      m_RightDownPlatform.SetActive(false);
      m_RightUpPlatform.SetActive(false);
    }

    /// <summary>
    /// Rebuilds platform state from scratch: after the reset no flag is set, and unlocked heroes
    /// are applied in dictionary order until all four platforms are on.
    /// </summary>
    private void CheckAlliesToEnablePlatforms()
    {
      ResetPlatforms();

      var isAllPlatformsEnabled = m_enabledRightUpPlatform &&
                                  m_enabledRightDownPlatform &&
                                  m_enabledLeftUpPlatform &&
                                  m_enabledLeftDownPlatform;

      var allHeroes = Singleton<HeroesModel>.Instance.AllHeroInfo;

      foreach (var keyValue in allHeroes)
      {
        if (!isAllPlatformsEnabled && keyValue.Value.IsUnlocked())
        {
          EnablePlatforms(keyValue.Value.HeroID);
          isAllPlatformsEnabled = m_enabledRightUpPlatform &&
                                  m_enabledRightDownPlatform &&
                                  m_enabledLeftUpPlatform &&
                                  m_enabledLeftDownPlatform;
        }
      }
    }

    /// <summary>
    /// The left side gets the first try. The right side is only tried when the left call did not
    /// claim the hero, and a fully enabled side is skipped. Hero IDs missing from AllHeroInfo do
    /// nothing.
    /// </summary>
    private void EnablePlatforms(HeroID heroID)
    {
      if (Singleton<HeroesModel>.Instance.AllHeroInfo.ContainsKey(heroID))
      {
        var heroInfo = Singleton<HeroesModel>.Instance.AllHeroInfo[heroID];
        bool isLeftPlatformSetted = m_enabledLeftDownPlatform && m_enabledLeftUpPlatform;
        bool isRightPlatformSetted = m_enabledRightDownPlatform && m_enabledRightUpPlatform;
        bool wasSet = false;

        if (!isLeftPlatformSetted)
        {
          wasSet = EnableLeftPlatforms(heroID, heroInfo.SquadID);
        }

        if (!isRightPlatformSetted && !wasSet)
        {
          EnableRightPlatforms(heroID, heroInfo.SquadID);
        }
      }
    }

    /// <summary>
    /// Claims ModerateFour heroes and FreeAgents other than Hero9. Hero14 and Hero22 light both
    /// left platforms and other ModerateFour heroes only the lower one. Other FreeAgents light
    /// nothing yet still return true, which keeps them off the right side.
    /// </summary>
    private bool EnableLeftPlatforms(HeroID heroID, SquadID squadID)
    {
      var wasSetted = false;

      if (squadID == SquadID.ModerateFour || (squadID == SquadID.FreeAgents && heroID != HeroID.Hero9))
      {
        if (heroID == HeroID.Hero14 || heroID == HeroID.Hero22)
        {
          m_LeftUpPlatform.SetActive(true);
          m_enabledLeftUpPlatform = true;
          m_LeftDownPlatform.SetActive(true);
          m_enabledLeftDownPlatform = true;
        }
        else if (squadID == SquadID.ModerateFour)
        {
          m_LeftDownPlatform.SetActive(true);
          m_enabledLeftDownPlatform = true;
        }
        wasSetted = true;
      }

      return wasSetted;
    }


    /// <summary>
    /// Claims Doorkeepers and XDudes. XDudes other than Hero31 and Hero21 light both right
    /// platforms and Doorkeepers only the lower one. Hero31 or Hero21 light nothing but still
    /// return true.
    /// </summary>
    private bool EnableRightPlatforms(HeroID heroID, SquadID squadID)
    {
      var wasSetted = false;

      if (squadID == SquadID.Doorkeepers || squadID == SquadID.XDudes)
      {
        if (squadID == SquadID.XDudes && heroID != HeroID.Hero31 && heroID != HeroID.Hero21)
        {
          m_RightUpPlatform.SetActive(true);
          m_enabledRightUpPlatform = true;
          m_RightDownPlatform.SetActive(true);
          m_enabledRightDownPlatform = true;
        }
        else if (squadID == SquadID.Doorkeepers)
        {
          m_RightDownPlatform.SetActive(true);
          m_enabledRightDownPlatform = true;
        }
        wasSetted = true;
      }

      return wasSetted;
    }

    /// <summary>
    /// Finds the Up and Down children of the LeftSide and RightSide pieces now parented under the
    /// hero containers; a missing piece leaves the previous reference in place.
    /// </summary>
    private void InitPlatformReferences()
    {
      // FindPlatformFromLeftSide
      Transform LeftSideFolder = Singleton<HeroesController>.Instance.LeftSide.transform;
      Transform PlatformFolder = LeftSideFolder.Find("LeftSide");
      if (PlatformFolder != null)
      {
        Transform PlatformDown = PlatformFolder.Find("Down");
        if (PlatformDown != null)
        {
          m_LeftDownPlatform = PlatformDown.gameObject;
        }
        Transform PlatformUp = PlatformFolder.Find("Up");
        if (PlatformUp != null)
        {
          m_LeftUpPlatform = PlatformUp.gameObject;
        }
      }

      // FindPlatformFromRightSide
      Transform RightSideFolder = Singleton<HeroesController>.Instance.RightSide.transform;
      Transform PlatformFolderRight = RightSideFolder.Find("RightSide");
      if (PlatformFolderRight != null)
      {
        Transform PlatformDown = PlatformFolderRight.Find("Down");

        if (PlatformDown != null)
        {
          m_RightDownPlatform = PlatformDown.gameObject;
        }
        Transform PlatformUp = PlatformFolderRight.Find("Up");
        if (PlatformUp != null)
        {
          m_RightUpPlatform = PlatformUp.gameObject;
        }
      }


    }

    #region Doomsday
    /// <summary>
    /// Resets heroes, runs graduation handling and recomputes DPS, then unlocks heroes until a boss
    /// at the current stage's base HP takes 40 s or less.
    /// </summary>
    public void FixDPSToStageClear()
    {
      Singleton<HeroesModel>.Instance.QA_ForceResetHeroes();
      Singleton<MenuInstances>.Instance.AlliesPanel.HandleGraduation();
      Singleton<HeroesModel>.Instance.UpdateAllDPS();
      UnlockHeroesToFixStage(Singleton<StageModel>.Instance.GetStageBaseHP(Singleton<StageModel>.Instance.currentStage), MIN_BOSS_KILL_TIME, MAX_BOSS_KILL_TIME);

    }
    /// <summary>
    /// Evaluation 1 means too weak, so heroes are unlocked; -1 means too strong, so heroes are
    /// reset and rebuilt; 0 leaves everything as is.
    /// </summary>
    public void FixDPSToStage()
    {
      int dpsEvaluated = CheckIsGoodDPSForStage(Singleton<HeroesModel>.Instance.CurrentAllHeroDPS, Singleton<StageModel>.Instance.GetStageBaseHP(Singleton<StageModel>.Instance.currentStage), MIN_BOSS_KILL_TIME, MAX_BOSS_KILL_TIME);
      if (dpsEvaluated > 0)
      {
        UnlockHeroesToFixStage(Singleton<StageModel>.Instance.GetStageBaseHP(Singleton<StageModel>.Instance.currentStage), MIN_BOSS_KILL_TIME, MAX_BOSS_KILL_TIME);
      }
      else if (dpsEvaluated < 0)
      {
        FixDPSToStageClear();
      }

    }

    /// <summary>
    /// Force-unlocks locked heroes in dictionary order, rechecking after each one, and stops once
    /// the kill time is 40 s or less. When DPS starts too strong, the first locked hero is still
    /// unlocked before the check ends the loop.
    /// </summary>
    private void UnlockHeroesToFixStage(double stageHP, float minTime, float maxTime)
    {
      int evaluatedDPS = CheckIsGoodDPSForStage(Singleton<HeroesModel>.Instance.CurrentAllHeroDPS, stageHP, minTime, maxTime);

      if (evaluatedDPS != 0)
      {
        foreach (var key in Singleton<HeroesModel>.Instance.AllHeroInfo.Keys)
        {
          if (!Singleton<HeroesModel>.Instance.AllHeroInfo[key].IsUnlocked())
          {
            Singleton<HeroesModel>.Instance.QA_ForceUnlockHero(key);
            if (CheckIsGoodDPSForStage(Singleton<HeroesModel>.Instance.CurrentAllHeroDPS, stageHP, minTime, maxTime) <= 0)
            {
              break;
            }
          }
        }
        Singleton<MenuInstances>.Instance.AlliesPanel.HandlePlayerGoldUpdatedDelayed();
      }
    }

    /// <summary>
    /// Moves the stage rather than the heroes so the current DPS fits the 20 to 40 s window.
    /// </summary>
    public void FixStageToDPS()
    {
      double currentDPS = Singleton<HeroesModel>.Instance.CurrentAllHeroDPS;
      int stageToGo = FindGoodStageForDPS(currentDPS, MIN_BOSS_KILL_TIME, MAX_BOSS_KILL_TIME);
      ForceStageChange(stageToGo);
    }

    /// <summary>
    /// Sets stage progress to the target stage, then kills the current enemy at once.
    /// </summary>
    public void ForceStageChange(int stage)
    {
      Singleton<StageModel>.Instance.SetStageProgress(stage, stage, 0, true);
      Singleton<EnemyController>.Instance.QA_InstaKillEnemy();

    }



    /// <summary>
    /// Walks one stage at a time from the current one: down while too weak (not below 0) and up
    /// while too strong. It stops on a fit, on stage 0 while still too weak, or after 3500 steps;
    /// the step limit also bounds flipping between two stages that straddle the window.
    /// </summary>
    private int FindGoodStageForDPS(double dps, float minTime, float maxTime)
    {
      int maxTries = 3500;
      int index = 0;
      bool doneTesting = false;
      int currentStage = Singleton<StageModel>.Instance.currentStage;
      int tentativeStage = currentStage;
      int evaluation;
      while (!doneTesting && index < maxTries)
      {
        index++;
        evaluation = CheckIsGoodDPSForStage(dps, Singleton<StageModel>.Instance.GetStageBaseHP(tentativeStage), minTime, maxTime);
        if (evaluation > 0 && tentativeStage > 0)
        {
          tentativeStage--;
        }
        else if (evaluation < 0)
        {
          tentativeStage++;
        }
        else
        {
          doneTesting = true;
        }
      }

      return tentativeStage;
    }

    /// <summary>
    /// Kill time is HP / DPS, so 3000 HP at 100 DPS is 30 s, giving 0. Under 20 s gives -1 and over
    /// 40 s gives 1. Zero DPS with positive HP gives infinity, hence 1.
    /// </summary>
    private int CheckIsGoodDPSForStage(double dps, double stageHP, float minTime, float maxTime)
    {
      float time = (float)(stageHP / dps);
      int evaluation;
      if (time < minTime)
      {
        evaluation = -1;
      }
      else if (time > maxTime)
      {
        evaluation = 1;
      }
      else
      {
        evaluation = 0;
      }
      return evaluation;
    }

    #endregion
  }
}
