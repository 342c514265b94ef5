/*
 * Holds a player's persistent game state (currencies, floor and universe progress, hero levels,
 * unlocks and skill upgrades, party slots, tutorials, bosses, artifacts and cooldown timestamps)
 * and provides the methods that read and change it. Many mutators call
 * GameDataManager.Instance.Save() right after writing, while others, such as the reload counter,
 * hero levels, bonus gold and the floor setters, leave saving to the caller. A brand-new save is
 * built by FirstInit, and InitVersion upgrades older saves by running each version step whose key
 * is missing from initVersions. Timed skill learning keeps LearningSkillProcess entries in an
 * active list that a DOTween sequence polls once a second, moving each one to a finished list when
 * its time passes, where it waits until LevelUpHeroSkill consumes it. ToTheNextUniverse wipes
 * per-universe progress and then reapplies owned store purchases from Unity IAP.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

[Serializable]
public class NewSavedGame : NewSavedGame.ILearningSkillProcess
{
    /// <summary>
    /// One timed skill-learning job, identified by hero class plus skill index; it sits in
    /// learningSkillProcesses while running and in finishedSkillProcesses once done.
    /// </summary>
    [Serializable]
    public class LearningSkillProcess
    {
        /// <summary>
        /// Absolute local time at which learning completes, set by StartLearnSkill as now plus the
        /// requested seconds.
        /// </summary>
        public DateTime finishTime;
        public string heroClass;
        public int skillIndex;
        /// <summary>
        /// Recomputed from finishTime by UpdateLearningTime; it is not changed anywhere else in
        /// this class.
        /// </summary>
        public bool finished;
        public int toLevel;

        private ILearningSkillProcess callback;

        public void SetCallback(ILearningSkillProcess callback)
        {
            this.callback = callback;
        }

        public void Log()
        {
            var elapse = finishTime.Subtract(DateTime.Now);
            Debug.Log(string.Format("{0:00}:{1:00}:{2:00}",
                elapse.Hours, elapse.Minutes, elapse.Seconds));
        }

        /// <summary>
        /// Formats only the Hours, Minutes and Seconds components of the remaining span, so whole
        /// days are not shown: 1 h 5 min 3 s prints "01:05:03", and 26 hours prints "02:00:00".
        /// </summary>
        public string GetLearningTimeLeft()
        {
            TimeSpan elapse = finishTime.Subtract(DateTime.Now);

            return string.Format("{0:00}:{1:00}:{2:00}",
                elapse.Hours, elapse.Minutes, elapse.Seconds);
        }

        /// <summary>
        /// Finished means the finish time is now or already past; the poll loop and
        /// InitUpdatingLearningSkillProcesses call this before checking the flag.
        /// </summary>
        public void UpdateLearningTime()
        {
            var elapse = finishTime.Subtract(DateTime.Now);
            finished = elapse.TotalSeconds <= 0;
        }
    }

    /// <summary>
    /// NewSavedGame implements this itself, and its onFinishedLearning just forwards to
    /// FinishLearningSkill.
    /// </summary>
    public interface ILearningSkillProcess
    {
        void onFinishedLearning(LearningSkillProcess learningSkillProcess);
    }

    /// <summary>
    /// Start of the current offline span; UpdateLastPauseTime measures offline minutes from here,
    /// and ResetLastPauseTime and ResetOfflineGold move it to now.
    /// </summary>
    public DateTime lastPauseTime;

    /// <summary>
    /// Cooldown anchor: IsFreeGemAvailable compares elapsed minutes since this against
    /// MAX_MIN_FREE_GEM.
    /// </summary>
    public DateTime lastFreeGemTime;

    public DateTime lastFreeBuffTime;

    /// <summary>
    /// Set to now when the offline gold upgrade first reaches level 1, by InitVersion6 for older
    /// saves that already own it, and by ResetGoldFactoryTime.
    /// </summary>
    public DateTime goldFactoryTime;

    public int currentFloor;

    public int maxReachedFloor;

    public int currentUniverse;

    /// <summary>
    /// Running sum of every amount passed to ModifyGold, negative amounts included; only
    /// ResetEarnedGold zeroes it.
    /// </summary>
    private long earnedGold;

    /// <summary>
    /// Accumulated by ModifyBonusGold without saving; ApplyBonusGold adds it to gold but leaves it
    /// in place until ResetEarnedGold.
    /// </summary>
    private long bonusGold;

    public long gold;

    /// <summary>
    /// Result of the last UpdateLastPauseTime computation; ResetOfflineGold clears it.
    /// </summary>
    public long offlineGold;

    public long offlineMin;

    public long gem;

    public bool enableAds;

    public bool enableRate;

    public long masteryPoints;

    /// <summary>
    /// Tutorial name to completion flag; IsTutorialFinish reads with the indexer, so names not
    /// added in FirstInit throw KeyNotFoundException.
    /// </summary>
    public Dictionary<string, bool> finishedTutorials = new Dictionary<string, bool>();

    public Dictionary<string, int> heroLevels = new Dictionary<string, int>();

    public Dictionary<string, bool> heroUnlocks = new Dictionary<string, bool>();

    /// <summary>
    /// Hero class to a two-entry list of skill upgrade levels, so valid skill indexes are 0 and 1.
    /// </summary>
    public Dictionary<string, List<int>> heroSkillUpgrades = new Dictionary<string, List<int>>();

    public Dictionary<string, Dictionary<int, LearningSkillProcess>> heroSkillLearningTime =
        new Dictionary<string, Dictionary<int, LearningSkillProcess>>();

    /// <summary>
    /// Active learning jobs; entries are removed from here as they finish, so loops over it run
    /// backwards.
    /// </summary>
    public List<LearningSkillProcess> learningSkillProcesses = new List<LearningSkillProcess>();

    /// <summary>
    /// Completed jobs waiting to be claimed; LevelUpHeroSkill removes one,
    /// ClearFinisedLearningSkillProcess removes all.
    /// </summary>
    public List<LearningSkillProcess> finishedSkillProcesses = new List<LearningSkillProcess>();

    /// <summary>
    /// Party slot index 0 to 3 mapped to (hero class, hero name); an empty slot holds
    /// HeroClass.None with an empty name.
    /// </summary>
    public Dictionary<int, KeyValuePair<string, string>> partySlots = new Dictionary<int, KeyValuePair<string, string>>();

    public Dictionary<string, bool> defeatedBoss = new Dictionary<string, bool>();

    public Dictionary<string, List<bool>> artifactUnlocks = new Dictionary<string, List<bool>>();

    public Dictionary<string, long> partyUpgradeLevels = new Dictionary<string, long>();

    public Dictionary<string, bool> masteryUnlocks = new Dictionary<string, bool>();

    /// <summary>
    /// Version constant to flag; a key's presence alone marks that InitVersionN has already run for
    /// this save.
    /// </summary>
    public Dictionary<double, bool> initVersions = new Dictionary<double, bool>();

    public int playTimeCounts;

    /// <summary>
    /// Incremented, reset and read without calling Save.
    /// </summary>
    private int reloadCount;

    public int freeBuffCount;

    /// <summary>
    /// The DOTween sequence that currently schedules the next one-second learning poll; Stop kills
    /// whichever sequence this holds.
    /// </summary>
    private Sequence updateSequence;

    /// <summary>
    /// Builds a fresh save using Dictionary.Add, so it expects empty dictionaries and throws
    /// ArgumentException if a key is already present.
    /// </summary>
    public void FirstInit()
    {
        lastPauseTime = DateTime.Now;
        currentFloor = 1;
        maxReachedFloor = 1;
        currentUniverse = 1;
        gold = 0;
        offlineGold = 0;
        offlineMin = 0;
        masteryPoints = 0;
        playTimeCounts = 0;
        reloadCount = 0;

        enableAds = true;
        enableRate = true;

        // ReSharper disable once PossibleNullReferenceException
        finishedTutorials.Add(GameContants.Tutorial.MerchantMeetsKnight.Value, false);
        finishedTutorials.Add(GameContants.Tutorial.FirstFight.Value, false);
        finishedTutorials.Add(GameContants.Tutorial.UpgradeHero.Value, false);
        finishedTutorials.Add(GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value, false);
        finishedTutorials.Add(GameContants.Tutorial.IntroducePartyUpgrade.Value, false);

        heroLevels.Add(GameContants.HeroClass.Knight.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Thief.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Priest.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Archer.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Wizard.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Barbarian.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Druid.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Paladin.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Templar.Value, 1);
        heroLevels.Add(GameContants.HeroClass.Necromancer.Value, 1);
        
        heroSkillUpgrades.Add(GameContants.HeroClass.Knight.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Thief.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Priest.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Archer.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Wizard.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Barbarian.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Druid.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Paladin.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Templar.Value, new List<int>{0,0});
        heroSkillUpgrades.Add(GameContants.HeroClass.Necromancer.Value, new List<int>{0,0});
        
        heroUnlocks.Add(GameContants.HeroClass.Knight.Value, true);
        heroUnlocks.Add(GameContants.HeroClass.Thief.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Priest.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Archer.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Wizard.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Barbarian.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Druid.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Paladin.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Templar.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Necromancer.Value, false);

        partySlots.Add(0, new KeyValuePair<string, string>(GameContants.HeroClass.None.Value, string.Empty));
        partySlots.Add(1, new KeyValuePair<string, string>(GameContants.HeroClass.None.Value, string.Empty));
        partySlots.Add(2, new KeyValuePair<string, string>(GameContants.HeroClass.None.Value, string.Empty));
        partySlots.Add(3, new KeyValuePair<string, string>(GameContants.HeroClass.None.Value, string.Empty));

        partyUpgradeLevels.Add(GameContants.PartyUpgrade.ReloadButtonUpgrade.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.HeroPool.Value, 1);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.GoldBonus.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.OfflineGoldBonus.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.CostReductionBonus.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.GameSpeed.Value, 0);

        masteryUnlocks.Add(GameContants.MasteryUpgrade.PhysicalDamage.Value, false);
        masteryUnlocks.Add(GameContants.MasteryUpgrade.MagicalDamage.Value, false);
        masteryUnlocks.Add(GameContants.MasteryUpgrade.MaxHp.Value, false);
        masteryUnlocks.Add(GameContants.MasteryUpgrade.HpRegen.Value, false);
        masteryUnlocks.Add(GameContants.MasteryUpgrade.CriticalChance.Value, false);
        masteryUnlocks.Add(GameContants.MasteryUpgrade.CriticalDamage.Value, false);
        masteryUnlocks.Add(GameContants.MasteryUpgrade.DamageReduction.Value, false);
        masteryUnlocks.Add(GameContants.MasteryUpgrade.Evasion.Value, false);

        defeatedBoss.Add(GameContants.Boss.Level100.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level200.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level300.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level400.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level500.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level600.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level700.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level800.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level900.Value, false);
        defeatedBoss.Add(GameContants.Boss.Level1000.Value, false);

        artifactUnlocks.Add(GameContants.Boss.Level100.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level200.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level300.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level400.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level500.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level600.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level700.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level800.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level900.Value, new List<bool> { false, false, false, false });
        artifactUnlocks.Add(GameContants.Boss.Level1000.Value, new List<bool> { false, false, false, false });

        // Registers the 2.0 version key so that a later InitVersion skips step 2; the 6.0 key is
        // not added here, so InitVersion still runs InitVersion6 on a fresh save.
        InitVersion2();
    }

    /// <summary>
    /// Migration entry point for loaded saves: each step runs only when its version key is absent,
    /// and every step adds its own key, so each runs once per save.
    /// </summary>
    public void InitVersion()
    {
        if (!initVersions.ContainsKey(GameContants.Values.GAME_VERSION_2_0))
        {
            InitVersion2();
        }

        if (!initVersions.ContainsKey(GameContants.Values.GAME_VERSION_6_0))
        {
            InitVersion6();
        }
    }
    
    /// <summary>
    /// Uses Add, so a second direct call on the same save throws; InitVersion guards it with
    /// ContainsKey.
    /// </summary>
    public void InitVersion2()
    {
        initVersions.Add(GameContants.Values.GAME_VERSION_2_0, true);

        freeBuffCount = 0;

        // Backdates both cooldown anchors by exactly their thresholds, so the strict greater-than
        // checks pass as soon as any further time has elapsed (the buff also needs its floor).
        lastFreeGemTime = DateTime.Now.AddMinutes(-GameContants.Values.MAX_MIN_FREE_GEM);
        lastFreeBuffTime = DateTime.Now.AddMinutes(-GameContants.Values.MAX_MIN_FREE_BUFF);
    }

    /// <summary>
    /// For saves that bought the offline gold upgrade before goldFactoryTime existed, this starts
    /// its clock now; with level 0 it stays unset until LevelUpUpgrade reaches level 1.
    /// </summary>
    public void InitVersion6()
    {
        initVersions.Add(GameContants.Values.GAME_VERSION_6_0, true);

        if (GetUpgradeLevel(GameContants.PartyUpgrade.OfflineGoldBonus.Value) > 0)
        {
            goldFactoryTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Sets every hero to level 100, unlocks all heroes, finishes all tutorials and grants large
    /// progress and currency values, then saves once at the end.
    /// </summary>
    public void Cheat()
    {
        heroLevels[GameContants.HeroClass.Knight.Value] = 100;
        heroLevels[GameContants.HeroClass.Thief.Value] = 100;
        heroLevels[GameContants.HeroClass.Priest.Value] = 100;
        heroLevels[GameContants.HeroClass.Archer.Value] = 100;
        heroLevels[GameContants.HeroClass.Wizard.Value] = 100;
        heroLevels[GameContants.HeroClass.Barbarian.Value] = 100;
        heroLevels[GameContants.HeroClass.Druid.Value] = 100;
        heroLevels[GameContants.HeroClass.Paladin.Value] = 100;
        heroLevels[GameContants.HeroClass.Templar.Value] = 100;
        heroLevels[GameContants.HeroClass.Necromancer.Value] = 100;

        UnlockHero(GameContants.HeroClass.Knight.Value);
        UnlockHero(GameContants.HeroClass.Thief.Value);
        UnlockHero(GameContants.HeroClass.Priest.Value);
        UnlockHero(GameContants.HeroClass.Archer.Value);
        UnlockHero(GameContants.HeroClass.Wizard.Value);
        UnlockHero(GameContants.HeroClass.Priest.Value);
        UnlockHero(GameContants.HeroClass.Barbarian.Value);
        UnlockHero(GameContants.HeroClass.Druid.Value);
        UnlockHero(GameContants.HeroClass.Paladin.Value);
        UnlockHero(GameContants.HeroClass.Templar.Value);
        UnlockHero(GameContants.HeroClass.Necromancer.Value);

        FinishTutorial(GameContants.Tutorial.MerchantMeetsKnight.Value);
        FinishTutorial(GameContants.Tutorial.FirstFight.Value);
        FinishTutorial(GameContants.Tutorial.UpgradeHero.Value);
        FinishTutorial(GameContants.Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value);
        FinishTutorial(GameContants.Tutorial.IntroducePartyUpgrade.Value);

        currentUniverse = 10;
        maxReachedFloor = 500;
        freeBuffCount = 10;

        gold = 9999999;
        gem = 9999999;

        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Resets hero unlocks, party upgrades, hero levels, floors, gold, offline gold and the reload
    /// count for a new universe, while gem, mastery points, tutorials, skill upgrades, bosses,
    /// artifacts and learning jobs are kept. It does not call Save itself, apart from the saves
    /// that purchase re-application makes.
    /// </summary>
    public void ToTheNextUniverse()
    {
        heroUnlocks.Clear();
        heroUnlocks.Add(GameContants.HeroClass.Knight.Value, true);
        heroUnlocks.Add(GameContants.HeroClass.Thief.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Priest.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Archer.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Wizard.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Barbarian.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Druid.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Paladin.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Templar.Value, false);
        heroUnlocks.Add(GameContants.HeroClass.Necromancer.Value, false);

        partyUpgradeLevels.Clear();
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.ReloadButtonUpgrade.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.HeroPool.Value, 1);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.GoldBonus.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.OfflineGoldBonus.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.CostReductionBonus.Value, 0);
        partyUpgradeLevels.Add(GameContants.PartyUpgrade.GameSpeed.Value, 0);

        heroLevels.Clear();
        var defaultLevel = 1;
        heroLevels.Add(GameContants.HeroClass.Knight.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Thief.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Priest.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Archer.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Wizard.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Barbarian.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Druid.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Paladin.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Templar.Value, defaultLevel);
        heroLevels.Add(GameContants.HeroClass.Necromancer.Value, defaultLevel);

        currentUniverse++;
        currentFloor = 1;
        maxReachedFloor = 1;

        gold = 0;
        offlineGold = 0;
        offlineMin = 0;

        reloadCount = 0;

        // The clears above erase purchased hero unlocks and maxed upgrades, so owned products with
        // receipts are applied again; this step is skipped when IAP isn't initialized.
        if (PurchaseManager.Instance.IsInitialized())
        {
            ApplySaveFromPurchase(PurchaseManager.Instance.GetAllProduct());
        }
    }

    /// <summary>
    /// Unlike AddFreeGem, this restarts the free gem cooldown before granting the gems.
    /// </summary>
    public void GiveFreeGem()
    {
        lastFreeGemTime = DateTime.Now;
        ModifyGem(GameContants.Values.FREE_GEM);
        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Strictly more than MAX_MIN_FREE_GEM minutes since the last claim; a lastFreeGemTime in the
    /// future gives a negative span and returns false.
    /// </summary>
    public bool IsFreeGemAvailable()
    {
        TimeSpan elapse = DateTime.Now.Subtract(lastFreeGemTime);
        Debug.Log("free gem min: " + elapse.TotalMinutes);
        return elapse.TotalMinutes > GameContants.Values.MAX_MIN_FREE_GEM;
    }

    public int GetFreeBuffCount()
    {
        return freeBuffCount;
    }

    /// <summary>
    /// Refills the charges to MAX_FREE_BUFF rather than adding to them.
    /// </summary>
    public void GiveFreeBuff()
    {
        freeBuffCount = GameContants.Values.MAX_FREE_BUFF;
        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Does nothing at zero charges and saves nothing; spending the last charge starts the refill
    /// cooldown.
    /// </summary>
    public void SpendFreeBuff()
    {
        if (freeBuffCount > 0)
        {
            freeBuffCount--;

            // The cooldown runs from the moment the charges run out, not from when they were
            // granted.
            if (freeBuffCount == 0)
            {
                lastFreeBuffTime = DateTime.Now;
            }

            GameDataManager.Instance.Save();
        }
    }

    public bool IsFreeBuffAvailable()
    {
        return freeBuffCount > 0;
    }

    /// <summary>
    /// Both the cooldown since the last empty pool and a minimum reached floor of FREE_BUFF_FLOOR
    /// are required.
    /// </summary>
    public bool IsFreeBuffAvailableToGet()
    {
        TimeSpan elapse = DateTime.Now.Subtract(lastFreeBuffTime);
        Debug.Log("buff elapse: " + elapse.TotalMinutes);
        return elapse.TotalMinutes > GameContants.Values.MAX_MIN_FREE_BUFF && maxReachedFloor >= GameContants.Values.FREE_BUFF_FLOOR;
    }

    public void LogElapseTime()
    {
    }

    public void IncreaseReloadCount()
    {
        reloadCount++;
    }

    public void ResetReloadCount()
    {
        reloadCount = 0;
    }

    public int GetReloadCount()
    {
        return reloadCount;
    }

    /// <summary>
    /// Throws KeyNotFoundException for names not present; FinishTutorial's indexer set instead adds
    /// missing names.
    /// </summary>
    public bool IsTutorialFinish(string tutorialName)
    {
        return finishedTutorials[tutorialName];
    }

    public void FinishTutorial(string tutorialName)
    {
        finishedTutorials[tutorialName] = true;
        GameDataManager.Instance.Save();
    }

    public void onFinishedLearning(LearningSkillProcess learningSkillProcess)
    {
        FinishLearningSkill(learningSkillProcess);
    }

    /// <summary>
    /// Startup pass: finishes every job whose time passed while the game was closed, then logs all
    /// finished jobs, including older unclaimed ones, and removes any of them still in the active
    /// list.
    /// </summary>
    public void InitUpdatingLearningSkillProcesses()
    {
        // Runs backwards because FinishLearningSkill removes the current entry from this list.
        for (int i = learningSkillProcesses.Count - 1; i >= 0; i--)
        {
            var learnProcess = learningSkillProcesses[i];
            learnProcess.UpdateLearningTime();

            if (learnProcess.finished)
            {
                FinishLearningSkill(learnProcess);
            }
        }

        // Remove returns false for entries that are not in the active list, so this only logs
        // those.
        for (int i = 0; i != finishedSkillProcesses.Count; i++)
        {
            var finishedSkillProcess = finishedSkillProcesses[i];
            learningSkillProcesses.Remove(finishedSkillProcess);
            Debug.Log(string.Format("finish learning: {0}, {1}", finishedSkillProcess.heroClass, finishedSkillProcess.skillIndex));
        }

        GameDataManager.Instance.Save();
    }

    public void ClearFinisedLearningSkillProcess()
    {
        finishedSkillProcesses.Clear();
        GameDataManager.Instance.Save();
    }

    public bool HasFinishedLearningSkillProcess()
    {
        return finishedSkillProcesses.Count > 0;
    }

    /// <summary>
    /// Schedules a single poll one second from now; the callback reschedules itself, so polling
    /// continues every second until the active list is empty.
    /// </summary>
    public void StartUpdateLearningSkillTime()
    {
        // With no active jobs no sequence is created, which ends the poll loop.
        if (learningSkillProcesses.Count == 0)
        {
            return;
        }

        updateSequence = DOTween.Sequence();
        // Walks backwards because FinishLearningSkill removes entries mid-loop; entries already
        // marked finished are skipped.
        updateSequence.AppendCallback(() =>
        {
            for (int i = learningSkillProcesses.Count - 1; i >= 0; i--)
            {
                var learnProcess = learningSkillProcesses[i];

                if (learnProcess.finished)
                {
                    continue;
                }

                learnProcess.UpdateLearningTime();

                if (learnProcess.finished)
                {
                    FinishLearningSkill(learnProcess);
                }
                else
                {
                    Debug.Log(string.Format("{0}: skill:{1} time:{2}", learnProcess.heroClass, learnProcess.skillIndex, learnProcess.GetLearningTimeLeft()));
                }
            }

            // Killing the current sequence before starting a new one keeps only the newest
            // sequence in updateSequence pending, even after FinishLearningSkill restarted one
            // inside this loop.
            StopUpdateLearningSkillTime();
            StartUpdateLearningSkillTime();
        });
        // The delay is the polling interval in seconds.
        updateSequence.SetDelay(1f);
        updateSequence.Play();
    }

    public void StopUpdateLearningSkillTime()
    {
        if (updateSequence != null)
        {
            updateSequence.Kill();
        }
    }

    /// <summary>
    /// Adds a new job without checking for an existing one with the same hero and skill;
    /// GetLearningSkillProcess would then return the first one added.
    /// </summary>
    public void StartLearnSkill(string heroClass, int skillIndex, int totalTime)
    {
        var learnProcess = new LearningSkillProcess();
        learnProcess.heroClass = heroClass;
        learnProcess.skillIndex = skillIndex;
        learnProcess.finished = false;
        // The four-argument TimeSpan is days, hours, minutes, seconds, so totalTime is in seconds:
        // 90 gives a finish 1 min 30 s from now.
        learnProcess.finishTime = DateTime.Now + new TimeSpan(0, 0, 0, totalTime);
        learningSkillProcesses.Add(learnProcess);

        GameDataManager.Instance.Save();

        // Restarts the poll so that a loop which ended on an empty list starts again.
        StopUpdateLearningSkillTime();
        StartUpdateLearningSkillTime();
    }

    /// <summary>
    /// Moves the job from the active list to the finished list and saves; it pauses polling during
    /// the move and restarts it, and the restart ends at once if no active jobs remain.
    /// </summary>
    public void FinishLearningSkill(LearningSkillProcess learningSkillProcess)
    {
        StopUpdateLearningSkillTime();

        Debug.Log(string.Format("finish learning: {0}, {1}", learningSkillProcess.heroClass, learningSkillProcess.skillIndex));

        finishedSkillProcesses.Add(learningSkillProcess);
        learningSkillProcesses.Remove(learningSkillProcess);

        GameDataManager.Instance.Save();

        StartUpdateLearningSkillTime();
    }

    /// <summary>
    /// Linear search over active jobs; returns null when none matches.
    /// </summary>
    public LearningSkillProcess GetLearningSkillProcess(string heroClass, int skill)
    {
        foreach (var learnProcess in learningSkillProcesses)
        {
            if (learnProcess.heroClass.Equals(heroClass) && learnProcess.skillIndex == skill)
            {
                return learnProcess;
            }
        }

        return null;
    }

    public LearningSkillProcess GetFinishedLearningSkillProcess(string heroClass, int skill)
    {
        foreach (var finishedLearningSkillProcess in finishedSkillProcesses)
        {
            if (finishedLearningSkillProcess.heroClass.Equals(heroClass) && finishedLearningSkillProcess.skillIndex == skill)
            {
                return finishedLearningSkillProcess;
            }
        }

        return null;
    }

    public List<LearningSkillProcess> GetFinishedLearningSkillProcesses()
    {
        return finishedSkillProcesses;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown class and ArgumentOutOfRangeException for a skill
    /// index outside the two-entry list.
    /// </summary>
    public int GetHeroSkillLevel(string heroClass, int skill)
    {
        return heroSkillUpgrades[heroClass][skill];
    }

    /// <summary>
    /// Claims a finished job: the matching finished entry is dropped and the skill level rises by
    /// one.
    /// </summary>
    public void LevelUpHeroSkill(string heroClass, int skill)
    {
        var learningSkillProcess = GetFinishedLearningSkillProcess(heroClass, skill);
        // If no finished job matches, Remove(null) just returns false and the level is still
        // incremented.
        finishedSkillProcesses.Remove(learningSkillProcess);
        heroSkillUpgrades[heroClass][skill]++;
        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Unknown keys read as level 0 instead of throwing.
    /// </summary>
    public long GetUpgradeLevel(string type)
    {
        if (partyUpgradeLevels.ContainsKey(type))
        {
            return partyUpgradeLevels[type];
        }

        return 0;
    }

    /// <summary>
    /// Charges the price of the level being left, then raises the level by one, clamped to the
    /// type's maximum, and saves.
    /// </summary>
    public void LevelUpUpgrade(string type)
    {
        // deduct gold
        var currentLevel = 0L;

        if (partyUpgradeLevels.ContainsKey(type))
        {
            currentLevel = partyUpgradeLevels[type];
        }

        // Priced from the level before the increment: moving from 3 to 4 costs
        // GetUpgradePrice(type, 3). ModifyGold floors gold at 0 and does not check that the player
        // can afford it.
        var gold = GameContants.GetUpgradePrice(type, currentLevel);
        ModifyGold(-gold);

        // level up
        currentLevel += 1;
        // Mathf.Clamp works on floats, so the level goes through float and back to long.
        currentLevel = (long)Mathf.Clamp(currentLevel, 0f, GameContants.GetMaxUpgradeLevel(type));
        
        // A key the save does not hold yet (a mastery) is stored here too.
        partyUpgradeLevels[type] = currentLevel;
        if (partyUpgradeLevels.ContainsKey(type))
        {
            partyUpgradeLevels[type] = currentLevel;

            // Reaching level 1 of the offline gold upgrade is what starts goldFactoryTime.
            if (type.Equals(GameContants.PartyUpgrade.OfflineGoldBonus.Value))
            {
                if (currentLevel == 1)
                {
                    goldFactoryTime = DateTime.Now;
                }
            }
        }

        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Sets the stored level straight to the maximum with no gold charged; ApplySaveFromPurchase
    /// uses this for purchased upgrades.
    /// </summary>
    public void MaxLevelPartyUpgrade(string upgradeKey)
    {
        // level up
        partyUpgradeLevels[upgradeKey] = GameContants.GetMaxUpgradeLevel(upgradeKey);
        GameDataManager.Instance.Save();
    }

    public void IncreasePlayTimeCounts()
    {
        playTimeCounts++;
    }

    public int GetPlayTimeCounts()
    {
        return playTimeCounts;
    }

    /// <summary>
    /// Advances one floor, or jumps to GameDataManager's test floor when that is enabled, raises
    /// maxReachedFloor if it was passed, and saves.
    /// </summary>
    public int NextFloor()
    {
        if (!GameDataManager.Instance.enableTestFloor)
        {
            currentFloor++;
        }
        else
        {
            currentFloor = GameDataManager.Instance.testFloor;
        }

        if (currentFloor > maxReachedFloor)
        {
            maxReachedFloor = currentFloor;
        }

        GameDataManager.Instance.Save();
        return currentFloor;
    }

    /// <summary>
    /// Changes only the current floor: maxReachedFloor is not raised and nothing is saved.
    /// </summary>
    public void SetCurrentFloor(int currentFloor)
    {
        this.currentFloor = currentFloor;
    }

    public int GetCurrentFloor()
    {
        return currentFloor;
    }

    public int GetMaxReachFloor()
    {
        return maxReachedFloor;
    }

    public bool IsAdsEnabled()
    {
        return enableAds;
    }

    public void SetEnableAds(bool enable)
    {
        enableAds = enable;
        GameDataManager.Instance.Save();
    }

    public void SetEnableRate(bool enable)
    {
        enableRate = enable;
        GameDataManager.Instance.Save();
    }

    public bool IsRateEnable()
    {
        return enableRate;
    }

    public void AddFreeGem()
    {
        ModifyGem(GameContants.Values.FREE_GEM);
    }

    /// <summary>
    /// Adds a signed amount and floors the total at 0, so spending more than held leaves 0 rather
    /// than a negative balance; it saves every time.
    /// </summary>
    public void ModifyGem(long newGem)
    {
        gem += newGem;
        if (gem <= 0)
        {
            gem = 0;
        }


        GameDataManager.Instance.Save();
    }

    public long GetGem()
    {
        return gem;
    }

    /// <summary>
    /// Same floor-at-zero rule as ModifyGem, and also feeds earnedGold.
    /// </summary>
    public void ModifyGold(long newGold)
    {
        // The raw amount is added here before clamping, so spending 50 out of 30 held lowers
        // earnedGold by 50 while gold stops at 0.
        earnedGold += newGold;

        gold += newGold;
        if (gold < 0)
        {
            gold = 0;
        }

        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Only accumulates; nothing reaches gold until ApplyBonusGold.
    /// </summary>
    public void ModifyBonusGold(long gold)
    {
        bonusGold += gold;
        Debug.Log("bonus gold: " + bonusGold + ", " + gold);
    }

    /// <summary>
    /// Routes through ModifyGold, so the bonus also counts toward earnedGold and is saved;
    /// bonusGold itself keeps its value.
    /// </summary>
    public void ApplyBonusGold()
    {
        ModifyGold(bonusGold);
    }

    public long GetBonusGold()
    {
        return bonusGold;
    }

    public long GetGold()
    {
        return gold;
    }

    public long GetEarnedGold()
    {
        return earnedGold;
    }

    /// <summary>
    /// Clears both per-session gold totals, without saving.
    /// </summary>
    public void ResetEarnedGold()
    {
        earnedGold = 0;
        bonusGold = 0;
    }

    /// <summary>
    /// Moves the current floor to the first floor of the ten-floor block holding maxReachedFloor,
    /// with multiples of ten counted as the last floor of their block.
    /// </summary>
    public void ResetDungeonFloor()
    {
        int mod = maxReachedFloor % 10;
        
        if (mod > 0)
        {
            // For example, max 57: 57 % 10 = 7, so 57 - 7 + 1 = 51.
            currentFloor = maxReachedFloor - (maxReachedFloor % 10) + 1;
        }
        else
        {
            // For example, max 60: the remainder is 0, so 60 - 0 - 9 = 51; max 10 gives 1.
            currentFloor = (maxReachedFloor - (maxReachedFloor % 10)) - 9;
        }
    }

    /// <summary>
    /// Steps back nine floors with no lower bound: from floor 60 to 51, while floor 5 would give
    /// -4.
    /// </summary>
    public void RestartDungeonFloor()
    {
        currentFloor -= 9;
    }

    /// <summary>
    /// Indexer read, so a class not added at init throws KeyNotFoundException.
    /// </summary>
    public int GetHeroLevel(string heroClass)
    {
        return heroLevels[heroClass];
    }

    public bool IsHeroUnlocked(string heroClass)
    {
        return heroUnlocks[heroClass];
    }

    public void UnlockHero(string heroClass)
    {
        heroUnlocks[heroClass] = true;
    }

    /// <summary>
    /// Returns every unlocked class except the Knight, which starts unlocked.
    /// </summary>
    public List<string> GetAllUnlockHero()
    {
        List<string> heroes = new List<string>();

        foreach (var heroUnlockKvp in heroUnlocks)
        {
            if (heroUnlockKvp.Value)
            {
                if (!heroUnlockKvp.Key.Equals(GameContants.HeroClass.Knight.Value))
                {
                    heroes.Add(heroUnlockKvp.Key);
                }
            }
        }

        return heroes;
    }

    /// <summary>
    /// Rewrites all four slots to the empty marker; the indexer set keeps existing keys, so slot
    /// indexes 0 to 3 stay present.
    /// </summary>
    public void ResetPartySlot()
    {
        for (int i = 0; i != 4; i++)
        {
            partySlots[i] = new KeyValuePair<string, string>(GameContants.HeroClass.None.Value, string.Empty);
        }
    }

    /// <summary>
    /// Full only when none of the four slots holds the None class.
    /// </summary>
    public bool IsPartyFull()
    {
        for (int i = 0; i != 4; i++)
        {
            var slot = partySlots[i];

            if (slot.Key.Equals(GameContants.HeroClass.None.Value))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Fills the first empty slot and returns its index; when none is empty nothing changes and 0
    /// is still returned, so check IsPartyFull first.
    /// </summary>
    public int AssignHeroToPartySlot(string heroClass, string heroName)
    {
        int slotIndex = 0;

        for (int i = 0; i != 4; i++)
        {
            var slot = partySlots[i];

            if (slot.Key.Equals(GameContants.HeroClass.None.Value))
            {
                Debug.Log("assign: " + heroClass + ", i: " + i);
                var kvp = new KeyValuePair<string, string> (heroClass, heroName);
                partySlots[i] = kvp;
                slotIndex = i;
                break;
            }
        }

        return slotIndex;
    }

    /// <summary>
    /// Empties the slot and then compacts the party so occupied slots come first: with slots A, B,
    /// C, empty, removing index 1 leaves A, C, empty, empty.
    /// </summary>
    public void RemoveHeroFromPartySlot(int slotIndex)
    {
        partySlots[slotIndex] = new KeyValuePair<string, string>(GameContants.HeroClass.None.Value, string.Empty);

        // Occupied slots are collected in the dictionary's enumeration order before all four slots
        // are reset and refilled from index 0.
        var remainHeroClasses = new List<KeyValuePair<string, string>>();
        foreach (var kvp in partySlots)
        {
            var pairs = kvp.Value;
            if (!pairs.Key.Equals(GameContants.HeroClass.None.Value))
            {
                remainHeroClasses.Add(pairs); 
            }
        }

        ResetPartySlot();
        for (int i = 0; i != 4; i++)
        {
            if (i < remainHeroClasses.Count)
            {
                partySlots[i] = remainHeroClasses[i];
            }
        }
    }

    public string GetHeroClassFromPartyIndex(int slotIndex)
    {
        return partySlots[slotIndex].Key;
    }

    public string GetHeroNameFromPartyIndex(int slotIndex)
    {
        return partySlots[slotIndex].Value;
    }

    public bool IsThereOnlyOneHeroInParty()
    {
        int heroCount = 0;

        foreach (var kvp in partySlots)
        {
            var pairs = kvp.Value;
            if (!pairs.Key.Equals(GameContants.HeroClass.None.Value))
            {
                heroCount++;
            }
        }

        return heroCount >= 2;
    }

    public Dictionary<int, KeyValuePair<string, string>> GetPartySlots()
    {
        return partySlots;
    }

    /// <summary>
    /// Adds levels with no upper cap and without saving.
    /// </summary>
    public void UpgradeHero(string heroClass, int totalLevel)
    {
        heroLevels[heroClass]+= totalLevel;
    }

    /// <summary>
    /// A boss counts as met once maxReachedFloor reaches its floor: Level300 needs 300 or more.
    /// Keys outside the ten known bosses return false.
    /// </summary>
    public bool HasMetThisBoss(string boss)
    {
        bool metBoss = false;

        if (boss.Equals(GameContants.Boss.Level100.Value))
        {
            metBoss = maxReachedFloor >= 100;
        }

        if (boss.Equals(GameContants.Boss.Level200.Value))
        {
            metBoss = maxReachedFloor >= 200;
        }

        if (boss.Equals(GameContants.Boss.Level300.Value))
        {
            metBoss = maxReachedFloor >= 300;
        }

        if (boss.Equals(GameContants.Boss.Level400.Value))
        {
            metBoss = maxReachedFloor >= 400;
        }

        if (boss.Equals(GameContants.Boss.Level500.Value))
        {
            metBoss = maxReachedFloor >= 500;
        }

        if (boss.Equals(GameContants.Boss.Level600.Value))
        {
            metBoss = maxReachedFloor >= 600;
        }

        if (boss.Equals(GameContants.Boss.Level700.Value))
        {
            metBoss = maxReachedFloor >= 700;
        }

        if (boss.Equals(GameContants.Boss.Level800.Value))
        {
            metBoss = maxReachedFloor >= 800;
        }

        if (boss.Equals(GameContants.Boss.Level900.Value))
        {
            metBoss = maxReachedFloor >= 900;
        }

        if (boss.Equals(GameContants.Boss.Level1000.Value))
        {
            metBoss = maxReachedFloor >= 1000;
        }

        return metBoss;
    }

    /// <summary>
    /// Indexer set, so an unknown key is added rather than rejected.
    /// </summary>
    public void DefeatBoss(string boss)
    {
        defeatedBoss[boss] = true;
        GameDataManager.Instance.Save();
        Debug.Log("defeat: " + boss);
    }

    public bool IsBossDefeated(string boss)
    {
        return defeatedBoss[boss];
    }

    public Dictionary<string, List<bool>> GetAllArtifact()
    {
        return artifactUnlocks;
    }

    public List<bool> GetArtifactList(string bossName)
    {
        return artifactUnlocks[bossName];
    }

    /// <summary>
    /// Each boss has four artifact flags from FirstInit, so valid indexes are 0 to 3.
    /// </summary>
    public void UnlockArtifact(string bossKey, int artifactIndex)
    {
        artifactUnlocks[bossKey][artifactIndex] = true;
        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Computes offline earnings from the time since lastPauseTime, and only when the offline gold
    /// upgrade is above level 0; otherwise offlineGold and offlineMin keep their previous values.
    /// lastPauseTime is not moved here.
    /// </summary>
    public void UpdateLastPauseTime()
    {
        TimeSpan elapse = DateTime.Now.Subtract(lastPauseTime);

        Debug.Log(string.Format("UpdateLastPauseTime: {0:00}:{1:00}:{2:00}",
            elapse.Hours, elapse.Minutes, elapse.Seconds));

        Debug.Log(string.Format("mins: {0}", elapse.TotalMinutes));

        var level = (int)GetUpgradeLevel(GameContants.PartyUpgrade.OfflineGoldBonus.Value);

        if (level > 0)
        {
            // Truncates to whole minutes: 90.7 elapsed minutes count as 90.
            offlineMin = (int)elapse.TotalMinutes;

            offlineGold = GameContants.GetTotalGoldFromOfflineBonus(level, (int) offlineMin);
            
            Debug.Log(String.Format("bonus offline gold: {0}", offlineGold));
        }
    }

    public DateTime GetGoldFactoryTime()
    {
        return goldFactoryTime;
    }

    /// <summary>
    /// Restarts the gold factory clock without saving.
    /// </summary>
    public void ResetGoldFactoryTime()
    {
        goldFactoryTime = DateTime.Now;
    }

    public void ResetLastPauseTime()
    {
        lastPauseTime = DateTime.Now;
        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Clears the claimed earnings and restarts the offline span from now, so the next
    /// UpdateLastPauseTime counts only time after this call.
    /// </summary>
    public void ResetOfflineGold()
    {
        offlineGold = 0;
        lastPauseTime = DateTime.Now;
        GameDataManager.Instance.Save();
    }

    public long GetOfflineGold()
    {
        return offlineGold;
    }

    public long GetOfflineMin()
    {
        return offlineMin;
    }

    /// <summary>
    /// Universe N looks up the boss at index N - 1 of GetBossList; moving on needs that boss in
    /// defeatedBoss to be true and currentUniverse below MAX_UNIVERSE.
    /// </summary>
    public bool CanGoToNextUniverse()
    {
        string currentUniverseBossKey = GameContants.GetBossList()[currentUniverse - 1];
        return defeatedBoss[currentUniverseBossKey] && currentUniverse < GameContants.Values.MAX_UNIVERSE;
    }

    /// <summary>
    /// For each product that has a receipt, "unlock" ids unlock the hero they map to, "max_level"
    /// ids max the upgrade they map to, and any receipted product turns ads off.
    /// </summary>
    public void ApplySaveFromPurchase(Product[] products)
    {
        foreach (var product in products)
        {
            var productId = product.definition.id;
            if (product.hasReceipt)
            {
                // Prefixes are matched ordinally, and GetKeyOfProductID turns the product id into
                // the hero class or upgrade key.
                if (productId.StartsWith("unlock", StringComparison.Ordinal))
                {
                    var heroClass = PurchaseManager.ProductId.GetKeyOfProductID(productId);
                    if (!IsHeroUnlocked(heroClass))
                    {
                        if (product.hasReceipt)
                        {
                            UnlockHero(heroClass);
                        }
                    }
                }
                else if (productId.StartsWith("max_level", StringComparison.Ordinal))
                {
                    var upgradeKey = PurchaseManager.ProductId.GetKeyOfProductID(productId);
                    MaxLevelPartyUpgrade(upgradeKey);
                }

                // Any owned purchase disables ads, whatever its prefix; SetEnableAds saves.
                if (IsAdsEnabled())
                {
                    SetEnableAds(false);
                }
            }
        }
    }
}
