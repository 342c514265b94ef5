/*
 * Holds the game's keys, tuning values and formulas in one static class. It defines string-valued
 * key types (tutorials, music, heroes, monsters, equipment, bosses, upgrades), numeric tuning
 * values, and functions that turn levels, floors and ranks into prices, bonuses and display text.
 * Each key type wraps one string, and its named properties build a new instance on every read, so
 * code compares the Value strings rather than instances. The static constructor only creates empty
 * tables, and Init then fills the hero upgrade price and skill time tables. Several functions read
 * the saved game through GameDataManager.Instance or the shared fields GAME_SPEED_BONUS and
 * BONUS_GOLD, which UpdateGameSpeedBonus and UpdateBonusGold set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameContants
{
    /// <summary>
    /// Wraps one tutorial key string. Every static property returns a new instance, so two reads of
    /// the same property are different objects and reference comparison between them is false.
    /// Compare Value instead, as tutorialList and GetTutorialIndex do.
    /// </summary>
    public class Tutorial
    {
        /// <summary>
        /// The private constructor means only the named properties below can create instances, so
        /// the set of keys is fixed inside this class. The same pattern is repeated in every key
        /// type in this file.
        /// </summary>
        private Tutorial(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static Tutorial MerchantMeetsKnight
        {
            get { return new Tutorial("MERCHANT_MEETS_KNIGHT"); }
        }

        public static Tutorial FirstFight
        {
            get { return new Tutorial("FIRST_FIGHT"); }
        }

        public static Tutorial UpgradeHero
        {
            get { return new Tutorial("UPGRADE_HERO"); }
        }

        public static Tutorial CollectMinGoldForUnlockPartyUpgrade
        {
            get { return new Tutorial("COLLECT_MIN_GOLD_FOR_UNLOCK_PARTY_UPGRADE"); }
        }

        public static Tutorial IntroducePartyUpgrade
        {
            get { return new Tutorial("INTRODUCE_PARTY_UPGRADE"); }
        }

        public static Tutorial UnlockHero
        {
            get { return new Tutorial("UNLOCK_HERO"); }
        }
    }

    /// <summary>
    /// Keys for tap events, built the same way as Tutorial: a new instance on each read, identified
    /// only by its Value string.
    /// </summary>
    public class TutorialEvent
    {
        private TutorialEvent(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static TutorialEvent TapKnight
        {
            get { return new TutorialEvent("TAP_KNIGHT"); }
        }

        public static TutorialEvent TapHire
        {
            get { return new TutorialEvent("TAP_HIRE"); }
        }

        public static TutorialEvent TapPortal
        {
            get { return new TutorialEvent("TAP_PORTAL"); }
        }

        public static TutorialEvent TapMerchant
        {
            get { return new TutorialEvent("TAP_MERCHANT"); }
        }

        public static TutorialEvent TapUpgradeHero
        {
            get { return new TutorialEvent("TAP_UPGRADE_HERO"); }
        }

        public static TutorialEvent TapLevelUp
        {
            get { return new TutorialEvent("TAP_LEVEL_UP"); }
        }
    }

    /// <summary>
    /// Music keys. Each property's name matches its string exactly, so a property name can also be
    /// read as its Value.
    /// </summary>
    public class BGMNames {
      private BGMNames(string value) {
		Value = value;
      }

      public string Value { get; set; }

      public static BGMNames BGM_HOME {
        get { return new BGMNames ("BGM_HOME");}
      }

      public static BGMNames BGM_GAME_OVER {
        get { return new BGMNames ("BGM_GAME_OVER");}
      }

      public static BGMNames BGM_MINI_BOSS {
        get { return new BGMNames ("BGM_MINI_BOSS");}
      }

      public static BGMNames BGM_BOSS {
        get { return new BGMNames ("BGM_BOSS");}
      }

      public static BGMNames BGM_DUN_1_19 {
        get { return new BGMNames ("BGM_DUN_1_19");}
      }

      public static BGMNames BGM_DUN_20_39 {
        get { return new BGMNames ("BGM_DUN_20_39");}
      }

      public static BGMNames BGM_DUN_40_59 {
        get { return new BGMNames ("BGM_DUN_40_59");}
      }

      public static BGMNames BGM_DUN_60_79 {
        get { return new BGMNames ("BGM_DUN_60_79");}
      }

      public static BGMNames BGM_DUN_80_99 {
        get { return new BGMNames ("BGM_DUN_80_99");}
      }
    }

    /// <summary>
    /// Damage kinds. GetDamageTypeOfThisHero returns one of these two Value strings for each hero
    /// class.
    /// </summary>
    public class DamageType
    {
        private DamageType(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static DamageType Physical
        {
            get { return new DamageType("PHYSICAL"); }
        }

        public static DamageType Magical
        {
            get { return new DamageType("MAGICAL"); }
        }
    }

    /// <summary>
    /// Hero class keys. None and DruidProtector are not in the heroClasses list, so GetHeroIndex
    /// returns -1 for them, and GetEquipmentTypeForHero gives them an empty string.
    /// </summary>
    public class HeroClass
    {
        private HeroClass(string value)
        {
            Value = value;

        }

        public string Value { get; set; }

        public static HeroClass None
        {
            get { return new HeroClass("NONE"); }
        }

        public static HeroClass Knight
        {
            get { return new HeroClass("KNIGHT"); }
        }

        public static HeroClass Thief
        {
            get { return new HeroClass("THIEF"); }
        }

        public static HeroClass Priest
        {
            get { return new HeroClass("PRIEST"); }
        }

        public static HeroClass Archer
        {
            get { return new HeroClass("ARCHER"); }
        }

        public static HeroClass Wizard
        {
            get { return new HeroClass("WIZARD"); }
        }

        public static HeroClass Barbarian
        {
            get { return new HeroClass("BARBARIAN"); }
        }

        public static HeroClass Druid
        {
            get { return new HeroClass("DRUID"); }
        }

        /// <summary>
        /// Unlike the other keys in this class, this string is in mixed case, so any comparison
        /// must use exactly "DruidProtector".
        /// </summary>
        public static HeroClass DruidProtector
        {
            get { return new HeroClass("DruidProtector"); }
        }

        public static HeroClass Paladin
        {
            get { return new HeroClass("PALADIN"); }
        }

        public static HeroClass Templar
        {
            get { return new HeroClass("TEMPLAR"); }
        }

        public static HeroClass Necromancer
        {
            get { return new HeroClass("NECROMANCER"); }
        }
    }

    /// <summary>
    /// Monster kind keys whose strings match the property names, like the equipment keys below.
    /// </summary>
    public class MonsterType
    {
        private MonsterType(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static MonsterType MeleeWeak
        {
            get { return new MonsterType("MeleeWeak"); }
        }

        public static MonsterType MeleeStrong
        {
            get { return new MonsterType("MeleeStrong"); }
        }

        public static MonsterType RangeWeak
        {
            get { return new MonsterType("RangeWeak"); }
        }

        public static MonsterType RangeStrong
        {
            get { return new MonsterType("RangeStrong"); }
        }

        public static MonsterType MiniMeleeBoss
        {
            get { return new MonsterType("MiniMeleeBoss"); }
        }

        public static MonsterType MiniRangeBoss
        {
            get { return new MonsterType("MiniRangeBoss"); }
        }

        public static MonsterType MeleeBoss
        {
            get { return new MonsterType("MeleeBoss"); }
        }

        public static MonsterType RangeBoss
        {
            get { return new MonsterType("RangeBoss"); }
        }
    }

    /// <summary>
    /// Weapon and ring kinds. GetEquipmentTypeForHero maps each hero class to a weapon kind, and
    /// GetEquipmentPrice prices Ring at twice the rate of the others.
    /// </summary>
    public class EquipmentSubType
    {
        private EquipmentSubType(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static EquipmentSubType Sword
        {
            get { return new EquipmentSubType("Sword"); }
        }

        public static EquipmentSubType Dagger
        {
            get { return new EquipmentSubType("Dagger"); }
        }

        public static EquipmentSubType Bow
        {
            get { return new EquipmentSubType("Bow"); }
        }

        public static EquipmentSubType Staff
        {
            get { return new EquipmentSubType("Staff"); }
        }

        public static EquipmentSubType Axe
        {
            get { return new EquipmentSubType("Axe"); }
        }

        public static EquipmentSubType Mace
        {
            get { return new EquipmentSubType("Mace"); }
        }

        public static EquipmentSubType Spear
        {
            get { return new EquipmentSubType("Spear"); }
        }

        public static EquipmentSubType Ring
        {
            get { return new EquipmentSubType("Ring"); }
        }
    }

    /// <summary>
    /// Ring stat keys, held as strings in the same wrapper pattern as the other key types.
    /// </summary>
    public class RingKey
    {
        private RingKey(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static RingKey RingDmg
        {
            get { return new RingKey("RingDmg"); }
        }

        public static RingKey RingHp
        {
            get { return new RingKey("RingHp"); }
        }

        public static RingKey RingCrit
        {
            get { return new RingKey("RingCrit"); }
        }

        public static RingKey RingLifeSteal
        {
            get { return new RingKey("RingLifeSteal"); }
        }

        public static RingKey RingDamageReduction
        {
            get { return new RingKey("RingDamageReduction"); }
        }

        public static RingKey RingEvasion
        {
            get { return new RingKey("RingEvasion"); }
        }

        public static RingKey RingGold
        {
            get { return new RingKey("RingGold"); }
        }
    }

    /// <summary>
    /// Equipment slot keys: one weapon slot and two ring slots.
    /// </summary>
    public class EquipmentType
    {
        private EquipmentType(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static EquipmentType Weapon
        {
            get { return new EquipmentType("Weapon"); }
        }

        public static EquipmentType RingFirst
        {
            get { return new EquipmentType("RingFirst"); }
        }

        public static EquipmentType RingSecond
        {
            get { return new EquipmentType("RingSecond"); }
        }
    }

    /// <summary>
    /// Equipment rank keys, from Normal up to Legendary.
    /// </summary>
    public class EquipmentRank
    {
        private EquipmentRank(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static EquipmentRank Normal
        {
            get { return new EquipmentRank("Normal"); }
        }

        public static EquipmentRank Enchanted
        {
            get { return new EquipmentRank("Enchanted"); }
        }

        public static EquipmentRank Legendary {
            get { return new EquipmentRank ("Legendary"); }
        }
    }

    /// <summary>
    /// Stat bonus keys for equipment. GameSpeed is the one key missing from both
    /// EquipmentBonusIndices and equipmentBonuses. As a result, GetBonusStatIndex throws for it and
    /// GetEquipmentBonuses leaves it out, while both GetStatString overloads still format it.
    /// </summary>
    public class EquipmentBonus
    {
        private EquipmentBonus(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static EquipmentBonus AttackDamage
        {
            get { return new EquipmentBonus("AttackDamage"); }
        }

        public static EquipmentBonus CriticalChance
        {
            get { return new EquipmentBonus("CriticalChance"); }
        }

        public static EquipmentBonus CriticalDamage
        {
            get { return new EquipmentBonus("CriticalDamage"); }
        }

        public static EquipmentBonus LifeSteal
        {
            get { return new EquipmentBonus("LifeSteal"); }
        }

        public static EquipmentBonus MaxHealth
        {
            get { return new EquipmentBonus("MaxHealth"); }
        }

        public static EquipmentBonus HealthRegen
        {
            get { return new EquipmentBonus("HealthRegen"); }
        }

        public static EquipmentBonus Evasion
        {
            get { return new EquipmentBonus("Evasion"); }
        }

        public static EquipmentBonus DamageReduction
        {
            get { return new EquipmentBonus("DamageReduction"); }
        }

        public static EquipmentBonus BonusGold
        {
            get { return new EquipmentBonus("BonusGold"); }
        }

        public static EquipmentBonus GameSpeed
        {
            get { return new EquipmentBonus("GameSpeed"); }
        }

    }

    /// <summary>
    /// Boss keys. Their order in the bosses list gives GetBossIndex its result: LEVEL_100 is 0 and
    /// LEVEL_1000 is 9.
    /// </summary>
    public class Boss
    {
        private Boss(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static Boss Level100
        {
            get { return new Boss("LEVEL_100"); }
        }

        public static Boss Level200
        {
            get { return new Boss("LEVEL_200"); }
        }

        public static Boss Level300
        {
            get { return new Boss("LEVEL_300"); }
        }

        public static Boss Level400
        {
            get { return new Boss("LEVEL_400"); }
        }

        public static Boss Level500
        {
            get { return new Boss("LEVEL_500"); }
        }

        public static Boss Level600
        {
            get { return new Boss("LEVEL_600"); }
        }

        public static Boss Level700
        {
            get { return new Boss("LEVEL_700"); }
        }

        public static Boss Level800
        {
            get { return new Boss("LEVEL_800"); }
        }

        public static Boss Level900
        {
            get { return new Boss("LEVEL_900"); }
        }

        public static Boss Level1000
        {
            get { return new Boss("LEVEL_1000"); }
        }
    }

    /// <summary>
    /// Mastery upgrade keys. Their caps are in MAX_MASTERY_UPGRADE_LEVEL, and GetUpgradePrice
    /// prices them all with the same 1.3^level formula.
    /// </summary>
    public class MasteryUpgrade
    {
        private MasteryUpgrade(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static MasteryUpgrade PhysicalDamage
        {
            get { return new MasteryUpgrade("PHYSICAL_DAMAGE"); }
        }

        public static MasteryUpgrade MagicalDamage
        {
            get { return new MasteryUpgrade("MAGICAL_DAMAGE"); }
        }

        public static MasteryUpgrade MaxHp
        {
            get { return new MasteryUpgrade("MAX_HP"); }
        }

        public static MasteryUpgrade HpRegen
        {
            get { return new MasteryUpgrade("HP_REGEN"); }
        }

        public static MasteryUpgrade CriticalChance
        {
            get { return new MasteryUpgrade("CRITICAL_CHANCE"); }
        }

        public static MasteryUpgrade CriticalDamage
        {
            get { return new MasteryUpgrade("CRITICAL_DAMAGE"); }
        }

        public static MasteryUpgrade DamageReduction
        {
            get { return new MasteryUpgrade("DAMAGE_REDUCTION"); }
        }

        public static MasteryUpgrade Evasion
        {
            get { return new MasteryUpgrade("EVASION"); }
        }
    }

    /// <summary>
    /// Party upgrade keys. Their caps are in MAX_PARTY_UPGRADE_LEVEL, and each has its own price
    /// formula in GetUpgradePrice.
    /// </summary>
    public class PartyUpgrade
    {
        private PartyUpgrade(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static PartyUpgrade ReloadButtonUpgrade
        {
            get { return new PartyUpgrade("RELOAD_BUTTON"); }
        }

        public static PartyUpgrade HeroPool
        {
            get { return new PartyUpgrade("HERO_POOL"); }
        }

        public static PartyUpgrade GoldBonus
        {
            get { return new PartyUpgrade("GOLD_BONUS"); }
        }

        public static PartyUpgrade CostReductionBonus
        {
            get { return new PartyUpgrade("COST_REDUCTION_BONUS"); }
        }

        public static PartyUpgrade OfflineGoldBonus
        {
            get { return new PartyUpgrade("OFFLINE_GOLD_BONUS"); }
        }

        public static PartyUpgrade GameSpeed
        {
            get { return new PartyUpgrade("GAME_SPEED"); }
        }
    }

    /// <summary>
    /// Gem pack keys, held as strings in the same wrapper pattern.
    /// </summary>
    public class GemPack
    {
        private GemPack(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public static GemPack Large
        {
            get { return new GemPack("GEM_PACK_LARGE"); }
        }

        public static GemPack Medium
        {
            get { return new GemPack("GEM_PACK_MEDIUM"); }
        }

        public static GemPack Small
        {
            get { return new GemPack("GEM_PACK_SMALL"); }
        }

        public static GemPack Tiny
        {
            get { return new GemPack("GEM_PACK_TINY"); }
        }
    }

    /// <summary>
    /// Tuning values. Most are readonly, but SPEED_MODE, GAME_SPEED_BONUS, BONUS_GOLD and
    /// NEXT_TURN_DELAY are plain static fields. Any code can change them, and the change is seen by
    /// everything that reads them.
    /// </summary>
    public static class Values
    {
        public static bool SPEED_MODE;

        //Game speed bonus based on Game Speed upgrade and in-game stats
        public static float GAME_SPEED_BONUS;

        //All bonus gold in the game
        public static float BONUS_GOLD;

        public static readonly float UNIT_MOVE_DELAY;
        /// <summary>
        /// Versions are doubles built from float literals. Whole numbers like these convert
        /// exactly, so equality checks against 1.0 or 2.0 hold.
        /// </summary>
        public static readonly double GAME_VERSION_1_0 = 1.0f;
        public static readonly double GAME_VERSION_2_0 = 2.0f;
        public static readonly double GAME_VERSION_3_0 = 3.0f;
        public static readonly double GAME_VERSION_4_0 = 4.0f;
        public static readonly double GAME_VERSION_5_0 = 5.0f;
        public static readonly double GAME_VERSION_6_0 = 6.0f;
        public static readonly int MAX_UNIVERSE = 5;
        public static readonly int MAX_FREE_BUFF = 10;
        public static readonly int MAX_HERO_LEVEL_FROM_FREE_BUFF = 5;
        /// <summary>
        /// UpdateGameSpeedBonus divides this by 100f, so an active free buff adds 0.5 to
        /// GAME_SPEED_BONUS.
        /// </summary>
        public static readonly int MAX_GAME_SPEED_FROM_FREE_BUFF = 50;
        public static readonly int MAX_MIN_FREE_GEM = 5;
        public static readonly int MAX_MIN_FREE_BUFF = 5;

        public static readonly int FREE_BUFF_FLOOR = 10;
        public static readonly int MAX_MIN_SHOW_AD = 4;
        public static readonly float PANEL_MOVE_UP_TIME = 0.25f;
        public static readonly float PANEL_MOVE_DOWN_TIME = 0.15f;
        public static readonly int MAX_HERO_LEVEL = 100;
        /// <summary>
        /// Not readonly, unlike the timing values around it, so it can be changed at run time.
        /// </summary>
        public static float NEXT_TURN_DELAY = 0.15f;

        public static readonly float SCREEN_FADE_IN_TIME = 0.75f;
        public static readonly float SCREEN_FADE_OUT_TIME = 1f;

        public static readonly float SCREEN_FADE_DELAY_TIME = 1.25f;
        public static readonly float LOADING_SCREEN_DELAY = 1.75f;

        public static readonly float UNIT_MOVE_IN_CASTLE_MIN = 0.4f;
        public static readonly float UNIT_MOVE_IN_CASTLE_MAX = 0.6f;

        public static readonly float UNIT_MOVE_DELAY_IN_CASTLE_MIN = 0.2f;
        public static readonly float UNIT_MOVE_DELAY_IN_CASTLE_MAX = 0.45f;

        public static readonly float UNIT_MOVE_TIME = 0.2f;
        public static readonly float UNIT_MOVE_TO_EXIT_TIME = 0.2f;
        public static readonly float HP_REGEN_DELAY = 0.15f;

        public static readonly float NUMBER_TEXT_MOVE_TIME = 0.25f;

        public static readonly float UNIT_MOVE_ATTACK_TIME = 0.125f;

        public static readonly int TOTAL_RUNE_INVENTORY_SLOT = 100;

        public static readonly int RUNE_PRICE = 1000;

        public static readonly float KNIGHT_SHIELD_HEAL_TIME = 0.15f;

        public static readonly float DOUBLE_ATTACK_DELAY_TIME = 0.3f;

        public static readonly float ARROW_SPEED = 0.10f;

        public static readonly float MIN_HIT_RATE = 27.7f;
        public static readonly float BASED_HIT_RATE = 77.7f;

        /// <summary>
        /// GetGoldDrop passes these to the int overload of UnityEngine.Random.Range, whose upper
        /// bound is exclusive. The roll is therefore 20 to 24, and 25 never comes up.
        /// </summary>
        public static readonly int MIN_GOLD_DROP = 20;
        public static readonly int MAX_GOLD_DROP = 25;
        /// <summary>
        /// A percent chance. DropArtifact rolls 1 to 100 and drops when the roll is at most 12, so
        /// 12 of the 100 rolls drop.
        /// </summary>
        public static readonly int ARTIFACT_DROP_RATE = 12;

        public static readonly int FREE_GEM = 10;

        public static readonly int LARGE_GEM = 4400;
        public static readonly int MEDIUM_GEM = 1350;
        public static readonly int SMALL_GEM = 450;
        public static readonly int TINY_GEM = 200;

        public static readonly int LEGENDARY_CHEST_PRICE = 200;
        public static readonly int RANDOM_NEW_STATS_PRICE = 50;
        /// <summary>
        /// GetUnlockHeroGemPrice picks one of these three by the hero's tier from GetHeroTierLevel.
        /// </summary>
        public static readonly int UNLOCK_HERO_TIER_1_GEM_PRICE = 200;
        public static readonly int UNLOCK_HERO_TIER_2_GEM_PRICE = 350;
        public static readonly int UNLOCK_HERO_TIER_3_GEM_PRICE = 450;
    }


    //Scene id. It must match with the declaration order of scenes in build settings
    public static readonly int MAIN_MENU_SCENE = 0;
    /// <summary>
    /// Build indices that sit next to the main menu's 0. These are plain ints and are separate from
    /// the GAME_SCENE enum below.
    /// </summary>
    public static readonly int GAMEPLAY_SCENE = 1;
    public static readonly int LOADING_SCENE = 2;

    //Scene name
    public static readonly string MAIN_MENU_SCENE_NAME = "MainMenuScene";
    /// <summary>
    /// Scene names that go with the build indices above.
    /// </summary>
    public static readonly string GAMEPLAY_SCENE_NAME = "GameplayScene";
    public static readonly string LOADING_SCENE_NAME = "LoadingScene";

    /// <summary>
    /// The enum numbers its members by declaration order, so LOADING_SCENE is 0 here but
    /// LOADING_SCENE is 2 among the int ids. A cast from this enum therefore cannot stand in for
    /// those build indices.
    /// </summary>
    public enum GAME_SCENE
    {
        LOADING_SCENE,
        MAIN_MENU_SCENE,
        GAMEPLAY_SCENE
    }

    /// <summary>
    /// Says which scene the loading screen leads to.
    /// </summary>
    public enum LOADING_SCREEN_TYPE
    {
        TO_GAMEPLAY,
        TO_MAIN_MENU
    }

    /// <summary>
    /// RUNE_NAME and RUNE_ENUM map each of these ten members, NONE included, so both lookups
    /// succeed for every member.
    /// </summary>
    public enum RUNE_TYPE
    {
        DMG,
        HP,
        CRIT,
        CRIT_DMG,
        EVA,
        EXP,
        GOLD,
        HP_REG,
        DMG_RED,
        NONE
    }

    /// <summary>
    /// GetTutorialIndex uses the order of this list. MerchantMeetsKnight is 0 and UnlockHero is 5,
    /// so inserting an entry shifts every index after it.
    /// </summary>
    private static readonly List<string> tutorialList = new List<string>
    {
        Tutorial.MerchantMeetsKnight.Value,
        Tutorial.FirstFight.Value,
        Tutorial.UpgradeHero.Value,
        Tutorial.CollectMinGoldForUnlockPartyUpgrade.Value,
        Tutorial.IntroducePartyUpgrade.Value,
        Tutorial.UnlockHero.Value
    };

    /// <summary>
    /// Lists only versions 1.0 and 2.0, even though Values declares versions up to 6.0.
    /// </summary>
    public static readonly List<double> GAME_VERSIONS = new List<double>
    {
        Values.GAME_VERSION_1_0,
        Values.GAME_VERSION_2_0
    };

    //Hero class
    private static readonly List<string> heroClasses = new List<string>
    {
        HeroClass.Knight.Value,
        HeroClass.Thief.Value,
        HeroClass.Priest.Value,
        HeroClass.Archer.Value,
        HeroClass.Wizard.Value,
        HeroClass.Barbarian.Value,
        HeroClass.Druid.Value,
        HeroClass.Paladin.Value,
        HeroClass.Templar.Value,
        HeroClass.Necromancer.Value
    };

    //Equipment bonus
    private static readonly Dictionary<string, int> EquipmentBonusIndices = new Dictionary<string, int>
    {
        {EquipmentBonus.AttackDamage.Value, 1},
        {EquipmentBonus.MaxHealth.Value, 2},
        {EquipmentBonus.HealthRegen.Value, 3},
        {EquipmentBonus.CriticalChance.Value, 4},
        {EquipmentBonus.CriticalDamage.Value, 5},
        {EquipmentBonus.LifeSteal.Value, 6},
        {EquipmentBonus.Evasion.Value, 7},
        {EquipmentBonus.DamageReduction.Value, 8},
        {EquipmentBonus.BonusGold.Value, 9}
    };

    //Equipment bonus
    private static readonly List<string> equipmentBonuses = new List<string>
    {
        EquipmentBonus.AttackDamage.Value,
        EquipmentBonus.CriticalChance.Value,
        EquipmentBonus.CriticalDamage.Value,
        EquipmentBonus.LifeSteal.Value,
        EquipmentBonus.MaxHealth.Value,
        EquipmentBonus.HealthRegen.Value,
        EquipmentBonus.Evasion.Value,
        EquipmentBonus.DamageReduction.Value,
        EquipmentBonus.BonusGold.Value
    };

    //Bosses
    private static readonly List<string> bosses = new List<string>
    {
        Boss.Level100.Value,
        Boss.Level200.Value,
        Boss.Level300.Value,
        Boss.Level400.Value,
        Boss.Level500.Value,
        Boss.Level600.Value,
        Boss.Level700.Value,
        Boss.Level800.Value,
        Boss.Level900.Value,
        Boss.Level1000.Value
    };

    //Max level for upgrade
    private static readonly Dictionary<string, int> MAX_PARTY_UPGRADE_LEVEL = new Dictionary<string, int>
    {
        {PartyUpgrade.ReloadButtonUpgrade.Value, 1},
        {PartyUpgrade.HeroPool.Value, 5},
        {PartyUpgrade.GoldBonus.Value, 10},
        {PartyUpgrade.CostReductionBonus.Value, 10},
        {PartyUpgrade.OfflineGoldBonus.Value, 10},
        {PartyUpgrade.GameSpeed.Value, 10}
    };

    /// <summary>
    /// long.MaxValue leaves the first three upgrades with no usable cap. The other five stop at the
    /// numbers shown, and GetMaxUpgradeLevel returns these entries.
    /// </summary>
    private static readonly Dictionary<string, long> MAX_MASTERY_UPGRADE_LEVEL = new Dictionary<string, long>
    {
        {MasteryUpgrade.PhysicalDamage.Value, long.MaxValue},
        {MasteryUpgrade.MagicalDamage.Value, long.MaxValue},
        {MasteryUpgrade.MaxHp.Value, long.MaxValue},
        {MasteryUpgrade.HpRegen.Value, 100},
        {MasteryUpgrade.CriticalChance.Value, 20},
        {MasteryUpgrade.CriticalDamage.Value, 50},
        {MasteryUpgrade.DamageReduction.Value, 20},
        {MasteryUpgrade.Evasion.Value, 20}
    };

    /// <summary>
    /// These must stay above RUNE_NAME and RUNE_ENUM, because static field initializers run in
    /// textual order. Declared later, these names would still be null when the dictionaries are
    /// built, and RUNE_ENUM would fail on a null key.
    /// </summary>
    private static string NAME_RUNE_DMG = "RUNE_DMG";
    private static string NAME_RUNE_HP = "RUNE_HP";
    private static string NAME_RUNE_CRIT = "RUNE_CRIT";
    private static string NAME_RUNE_CRIT_DMG = "RUNE_CRIT_DMG";
    private static string NAME_RUNE_EVA = "RUNE_EVA";
    private static string NAME_RUNE_EXP = "RUNE_EXP";
    private static string NAME_RUNE_GOLD = "RUNE_GOLD";
    private static string NAME_RUNE_HP_REG = "RUNE_HP_REG";
    private static string NAME_RUNE_DMG_RED = "RUNE_DMG_RED";
    private static string NAME_RUNE_NONE = "RUNE_NONE";

    /// <summary>
    /// Enum-to-name lookup. It is the exact inverse of RUNE_ENUM, so the two must be edited
    /// together.
    /// </summary>
    public static readonly Dictionary<RUNE_TYPE, string> RUNE_NAME = new Dictionary<RUNE_TYPE, string>
    {
        {RUNE_TYPE.DMG, NAME_RUNE_DMG},
        {RUNE_TYPE.CRIT, NAME_RUNE_CRIT},
        {RUNE_TYPE.CRIT_DMG, NAME_RUNE_CRIT_DMG},
        {RUNE_TYPE.HP, NAME_RUNE_HP},
        {RUNE_TYPE.HP_REG, NAME_RUNE_HP_REG},
        {RUNE_TYPE.DMG_RED, NAME_RUNE_DMG_RED},
        {RUNE_TYPE.EVA, NAME_RUNE_EVA},
        {RUNE_TYPE.EXP, NAME_RUNE_EXP},
        {RUNE_TYPE.GOLD, NAME_RUNE_GOLD},
        {RUNE_TYPE.NONE, NAME_RUNE_NONE}
    };

    /// <summary>
    /// Name-to-enum lookup. GetRandomRuneType draws from its keys, so any entry added here becomes
    /// a possible random result.
    /// </summary>
    public static readonly Dictionary<string, RUNE_TYPE> RUNE_ENUM = new Dictionary<string, RUNE_TYPE>
    {
        {NAME_RUNE_DMG, RUNE_TYPE.DMG},
        {NAME_RUNE_CRIT, RUNE_TYPE.CRIT},
        {NAME_RUNE_CRIT_DMG, RUNE_TYPE.CRIT_DMG},
        {NAME_RUNE_HP, RUNE_TYPE.HP},
        {NAME_RUNE_HP_REG, RUNE_TYPE.HP_REG},
        {NAME_RUNE_DMG_RED, RUNE_TYPE.DMG_RED},
        {NAME_RUNE_EVA, RUNE_TYPE.EVA},
        {NAME_RUNE_EXP, RUNE_TYPE.EXP},
        {NAME_RUNE_GOLD, RUNE_TYPE.GOLD},
        {NAME_RUNE_NONE, RUNE_TYPE.NONE}
    };

    //Exp table for leveling
    public static List<double> expTable;

    //Rune price table by level
    public static List<int> runePrices;

    //Upgrade table
    private static List<long> upgradeHeroPrices;

    //Skill table
    private static List<int> skillLearningTime;

    private static Dictionary<int, List<int>> hirePrices;

    /// <summary>
    /// Runs after all the field initializers above. It only creates empty tables, so
    /// upgradeHeroPrices and skillLearningTime stay empty until Init is called.
    /// </summary>
    static GameContants()
    {
        expTable = new List<double>();
        runePrices = new List<int>();
        upgradeHeroPrices = new List<long>();
        skillLearningTime = new List<int>();
        hirePrices = new Dictionary<int, List<int>>();
    }

    public static RUNE_TYPE GetRuneTypeEnum(string runeType)
    {
        // Indexing the dictionary throws KeyNotFoundException for any string that is not one of
        // the ten rune names.
        return RUNE_ENUM[runeType];
    }

    public static string GetRuneTypeString(RUNE_TYPE runeType)
    {
        return RUNE_NAME[runeType];
    }

    /// <summary>
    /// Copies the keys into a list and picks a position with the int Random.Range, which excludes
    /// its upper bound. Each of the ten types, RUNE_NONE included, therefore has an equal chance.
    /// </summary>
    public static RUNE_TYPE GetRandomRuneType()
    {
        var keys = new List<string>(RUNE_ENUM.Keys);
        var i = keys[UnityEngine.Random.Range(0, keys.Count)];
        return RUNE_ENUM[i];
    }

    /// <summary>
    /// Appends to the tables rather than replacing them. A second call would grow upgradeHeroPrices
    /// to 200 entries and skillLearningTime to 20.
    /// </summary>
    public static void Init()
    {
        // Levels 1 to 20 use 30 plus log base 1.05 of the level, cut to a long. Level 1 gives 30,
        // level 2 gives 44 (log is about 14.2), and level 20 gives 91 (about 61.4).
        for (int i = 1; i <= 20; i++)
        {
            upgradeHeroPrices.Add((long)(30 + Math.Log(i, 1.05)));
        }

        // From level 21 each price is the previous one times level^0.05. Level 21 gives 91 × 1.164
        // ≈ 105.9, cut to 105. Level n ends up at index n−1, so the table spans indices 0 to 99.
        for (int i = 21; i <= 100; i++)
        {
            var x = upgradeHeroPrices[upgradeHeroPrices.Count - 1];
            upgradeHeroPrices.Add((long)(x * Math.Pow(i, 0.05)));
        }

        //Skill
        for (int i = 1; i <= 10; i++)
        {
            // Stores 20·i² at index i−1: index 0 holds 20, index 1 holds 80, and index 9 holds
            // 2000.
            skillLearningTime.Add((int)(20 * Math.Pow(i, 2)));
        }
    }

    public static int GetTutorialIndex(string tutorialName)
    {
        // Returns -1 when the name is not in tutorialList.
        return tutorialList.IndexOf(tutorialName);
    }

    public static List<string> GetAllHeroClass()
    {
        // Returns the shared list itself, not a copy, so any change a caller makes to it is seen
        // by every later caller and by GetHeroIndex.
        return heroClasses;
    }

    public static int GetHeroIndex(string heroClass)
    {
        // Position in heroClasses: Knight is 0 and Necromancer is 9. None, DruidProtector and
        // unknown strings give -1.
        return heroClasses.IndexOf(heroClass);
    }

    public static List<string> GetBossList()
    {
        // Returns the shared bosses list itself, so changes by a caller alter GetBossIndex
        // results.
        return bosses;
    }

    public static int GetBossIndex(string bossName)
    {
        // Returns -1 for a name that is not in the bosses list.
        return bosses.IndexOf(bossName);
    }

    public static int GetUnlockHeroGemPrice(string heroClass)
    {
        // Only tiers 2 and 3 are tested. Every other class, including unknown strings, falls
        // through to the tier 3 branch? No: tier 1 and any unmatched class end at the last return
        // only if their tier is 3. Tier 1 returns 200, tier 2 returns 350, and tier 3 returns 450.
        var tierLevel = GetHeroTierLevel(heroClass);
        if (tierLevel == 1)
        {
            return Values.UNLOCK_HERO_TIER_1_GEM_PRICE;
        }

        if (tierLevel == 2)
        {
            return Values.UNLOCK_HERO_TIER_2_GEM_PRICE;
        }

        return Values.UNLOCK_HERO_TIER_3_GEM_PRICE;
    }

    /// <summary>
    /// Shrinks a time constant by the game speed bonus. With a bonus of 0.35, a value of 0.25
    /// becomes 0.25 / 1.35 ≈ 0.185. GAME_SPEED_BONUS must already be set by UpdateGameSpeedBonus,
    /// and a bonus of −1 would make the divisor zero.
    /// </summary>
    public static float GetValueConstant(float constant)
    {
        //speed = newSpeed / oldSpeed = (x + Values.GAME_SPEED_BONUS) / (x)
        return constant / (1 + 1.0f * Values.GAME_SPEED_BONUS);
    }

    /// <summary>
    /// Rebuilds the shared bonus from scratch: 0.35 per Game Speed upgrade level, plus the hero
    /// stat percent / 100, plus 0.5 when the free buff is on. For example, level 2 with 10 from
    /// stats gives 0.7 + 0.1 = 0.8, or 1.3 with the buff.
    /// </summary>
    public static void UpdateGameSpeedBonus(float gameSpeedFromHeroStats)
    {
        Values.GAME_SPEED_BONUS = 0;
        var gameSpeedLevel =
            (int)GameDataManager.Instance.GetNewSavedGame().GetUpgradeLevel(PartyUpgrade.GameSpeed.Value);
        // The hero stat arrives as a percent; dividing a float by the int 100 keeps the fraction,
        // so 10 becomes 0.1.
        Values.GAME_SPEED_BONUS = (float)GetGameSpeedValue(gameSpeedLevel) + gameSpeedFromHeroStats/100;

        if (GameDataManager.Instance.GetNewSavedGame().IsFreeBuffAvailable()) {
			// The 100f makes this a float division. With the int 100, 50/100 would be 0 and the
			// buff would add nothing.
			Values.GAME_SPEED_BONUS += Values.MAX_GAME_SPEED_FROM_FREE_BUFF/100f;
		}

        Debug.Log ("totalGameSpeed: " + Values.GAME_SPEED_BONUS);
    }

    /// <summary>
    /// Rebuilds BONUS_GOLD as 0.6 per Gold Bonus level plus the given value, which is added as is,
    /// with no division by 100. Level 3 with 0.2 passed in gives 2.0. GetGoldDrop reads the result.
    /// </summary>
    public static void UpdateBonusGold(float bonusGold)
    {
        //Bonus gold
        Values.BONUS_GOLD = 0;
        var bonusGoldLevel =
            (int)GameDataManager.Instance.GetNewSavedGame().GetUpgradeLevel(PartyUpgrade.GoldBonus.Value);
        Values.BONUS_GOLD = (float)GetGoldBonusValue(bonusGoldLevel) + bonusGold;
        Debug.Log("bonus gold:" + Values.BONUS_GOLD);
    }

    public static int GetMinGoldForUnlockPartyUpgradeTutorial()
    {
        return 150;
    }

    /// <summary>
    /// Floor 1 costs 0, and each higher floor costs one more.
    /// </summary>
    public static int GetWarpPrice(int floor)
    {
        return floor - 1;
    }

    /// <summary>
    /// The base price grows by 15 for every ten floors, and each earlier reload adds half the base
    /// again. For floor 25 the base is 15 × (2 + 1) = 45. With 3 reloads that is 45 + (int)(0.5 × 3
    /// × 45 = 67.5) = 45 + 67 = 112.
    /// </summary>
    public static int GetReloadPrice(int reloadCount, int floor)
    {
        int staticReloadPrice = (15) * (floor/10 + 1);
        int currentReloadPrice = staticReloadPrice + (int)(0.5 * reloadCount * staticReloadPrice);

        return currentReloadPrice;
    }

    public static int GetMasteryPointForUpgradeSkill(int skillLevel)
    {
        // Points needed are 7·level³, rounded up: level 2 needs 56 and level 10 needs 7000.
        return (int)Math.Ceiling(7 * Math.Pow(skillLevel, 3));
    }

    public static int GetLearningSkillTime(int skillLevel)
    {
        // Reads skillLearningTime by direct index, so Init must have run first. Valid levels are 0
        // to 9: level 0 gives 20, and level 10 is past the end and throws.
        return skillLearningTime[skillLevel];
    }

    /// <summary>
    /// Applies the Cost Reduction party upgrade: it subtracts the flat amount, then a percentage of
    /// the original price, and floors the result at 0. The variable named reduction holds the final
    /// price.
    /// </summary>
    private static long GetReductionPrice(long originalPrice)
    {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        var costReductionLevel =
            (int)savedGame.GetUpgradeLevel(PartyUpgrade.CostReductionBonus.Value);
        var costReductionValue = GetCostRecudtionValue(costReductionLevel);

        var finalPrice = originalPrice - GetFlatCostRecudtionValue(costReductionLevel);
        // The percentage is taken from the original price, not the already reduced one. For 1000
        // at level 2 this gives 1000 − 7 − (long)(1000 × 0.09) = 903. At level 0 both reductions
        // are 0 and the price comes back unchanged.
        var reduction = finalPrice - (long)(originalPrice * costReductionValue);

        if (reduction < 0)
        {
            reduction = 0;
        }

        return reduction;
    }

    /// <summary>
    /// Knight costs nothing. Any other hero costs 10 × tier × ceil(level^1.5 / 5) before
    /// reductions. A tier 2 hero at level 4 gives 8 / 5 = 1.6, rounded up to 2, so the price is 40,
    /// and GetReductionPrice then reduces it.
    /// </summary>
    public static long GetHirePrice(string heroClass, int level)
    {
        if (heroClass == HeroClass.Knight.Value)
        {
            return 0;
        }

        var tierLevel = GetHeroTierLevel(heroClass);
        var hirePrice = (long)(10 * tierLevel * Math.Ceiling((Math.Pow((level), 1.5)) / 5));

        return GetReductionPrice(hirePrice);
    }

    public static long GetHeroUpgradePrice(int level)
    {
        // The price is 18 · level^1.8, cut to a long. Level 10 gives 18 × 63.1 ≈ 1135.8, so 1135,
        // before GetReductionPrice reduces it.
        var upgradePrice = (long)(18 * Math.Pow(level, 1.8));

        return GetReductionPrice(upgradePrice);
    }

    /// <summary>
    /// Barbarian, Druid and Paladin are tier 2; Templar and Necromancer are tier 3. Every other
    /// string, unknown ones included, is tier 1. A null argument throws, because Equals is called
    /// on it.
    /// </summary>
    public static int GetHeroTierLevel(string heroClass)
    {
        var tierLevel = 1;
        if (heroClass.Equals(HeroClass.Barbarian.Value) || heroClass.Equals(HeroClass.Druid.Value) || heroClass.Equals(HeroClass.Paladin.Value))
        {
            tierLevel = 2;
        }
        if (heroClass.Equals(HeroClass.Templar.Value) || heroClass.Equals(HeroClass.Necromancer.Value))
        {
            tierLevel = 3;
        }
        return tierLevel;
    }

    /// <summary>
    /// Rolls a base of 20 to 24 and scales it by √floor and universe^0.25, rounding down. A roll of
    /// 20 on floor 16 in universe 1 gives 20 × 4 × 1 = 80. The extra gold from BONUS_GOLD goes to
    /// the saved game through ModifyBonusGold and is not part of the returned amount.
    /// </summary>
    public static int GetGoldDrop(int floor)
    {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();

        var goldBonusLevel =
            (int)savedGame.GetUpgradeLevel(PartyUpgrade.GoldBonus.Value);
        var randomGoldDrop = UnityEngine.Random.Range(Values.MIN_GOLD_DROP, Values.MAX_GOLD_DROP);
        var originGold =
            (int)Math.Floor(randomGoldDrop *
                            Math.Pow(floor, 0.5) * Math.Pow(savedGame.currentUniverse, 0.25));

        // Depends on BONUS_GOLD having been set by UpdateBonusGold. With BONUS_GOLD at 1.8, 80
        // gold adds floor(144.0) = 144.
        var goldFromUpgrade = (int)Math.Floor(originGold * Values.BONUS_GOLD);
        savedGame.ModifyBonusGold(goldFromUpgrade);
        return originGold;
    }

    /// <summary>
    /// Picks one artifact of this boss that is still false in the saved list, unlocks it, and
    /// returns its index. It returns -1 when nothing drops or when every artifact is already
    /// unlocked.
    /// </summary>
    public static int DropArtifact(string bossKey, bool isFirstDrop)
    {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        var artifactList = savedGame.GetArtifactList(bossKey);

        var droppableArtifacts = new List<int>();
        var artifactIndex = -1;
        for (int i = 0; i != artifactList.Count; i++)
        {
            if (artifactList[i] == false)
            {
                droppableArtifacts.Add(i);
            }
        }

        if (droppableArtifacts.Count > 0)
        {
            // The int Random.Range excludes its upper bound, so the roll is 1 to 100. A first drop
            // skips the chance check and always drops as long as one artifact is still available.
            var dropRate = UnityEngine.Random.Range(1, 100 + 1);
            if (dropRate <= Values.ARTIFACT_DROP_RATE || isFirstDrop)
            {
                artifactIndex = droppableArtifacts[UnityEngine.Random.Range(0, droppableArtifacts.Count)];
                savedGame.UnlockArtifact(bossKey, artifactIndex);
                Debug.Log(string.Format("drop artifact, index: {0}, percent: {1}", artifactIndex, dropRate));
            }
            else
            {
                Debug.Log(string.Format("don't drop artifact, index: {0}, percent: {1}", artifactIndex, dropRate));
            }
        }

        return artifactIndex;
    }

    /// <summary>
    /// Prices the next level, since level is raised by one first: a current level of 0 is priced as
    /// level 1. Party keys are checked before mastery keys, and any other string gets 0. These
    /// prices do not go through GetReductionPrice.
    /// </summary>
    public static long GetUpgradePrice(string type, long level)
    {
        long price = 0;

        level++;

        if (MAX_PARTY_UPGRADE_LEVEL.ContainsKey(type))
        {
            if (type.Equals(PartyUpgrade.ReloadButtonUpgrade.Value))
            {
                price = 150;
            }

            if (type.Equals(PartyUpgrade.HeroPool.Value))
            {
                // HeroPool at current level 1 is priced as level 2: 500 × 2^1.5 ≈ 1414.2, so 1414.
                price = (long)Math.Floor(500 * Math.Pow(level, 1.5));
            }

            if (type.Equals(PartyUpgrade.CostReductionBonus.Value))
            {
                price = (long)Math.Floor(1000 * Math.Pow(level, 1.75));
            }

            if (type.Equals(PartyUpgrade.GoldBonus.Value))
            {
                price = (long)Math.Floor(2000 * Math.Pow(level, 1.75));
            }

            if (type.Equals(PartyUpgrade.OfflineGoldBonus.Value))
            {
                price = (long)Math.Floor(2500 * Math.Pow(level, 1.75));
            }

            if (type.Equals(PartyUpgrade.GameSpeed.Value))
            {
                // Game Speed grows with the square of the level: going to level 2 costs 20000 × 4
                // = 80000.
                price = (long)Math.Floor(20000 * Math.Pow(level, 2));
            }
        }
        else if (MAX_MASTERY_UPGRADE_LEVEL.ContainsKey(type))
        {
            // Every mastery key shares this price. Going from level 9 to 10 costs floor(1.3^10 ≈
            // 13.79) = 13.
            price = (long)Math.Floor(Math.Pow(1.3, level));
        }

        return price;
    }

    /// <summary>
    /// Returns the cap from whichever table holds the key, or -1 for an unknown type. The three
    /// uncapped mastery upgrades return long.MaxValue.
    /// </summary>
    public static long GetMaxUpgradeLevel(string type)
    {
        if (MAX_PARTY_UPGRADE_LEVEL.ContainsKey(type))
        {
            return MAX_PARTY_UPGRADE_LEVEL[type];
        }

        if (MAX_MASTERY_UPGRADE_LEVEL.ContainsKey(type))
        {
            return MAX_MASTERY_UPGRADE_LEVEL[type];
        }

        return -1;
    }

    public static int GetMaxHeroSkillLevel()
    {
        return 10;
    }

    public static int GetPartySlotValue(int level)
    {
        // Returns the level itself for 0 to 4 and throws for anything outside that range. A new
        // list is built on each call.
        return new List<int> { 0, 1, 2, 3, 4 }[level];
    }

    public static int GetHeroPoolValue(int level)
    {
        // Same as the party slot value but for levels 0 to 5, which matches the HeroPool cap of 5.
        return new List<int> { 0, 1, 2, 3, 4, 5 }[level];
    }

    public static double GetGoldBonusValue(int level)
    {
        // 0.6 per level, so the capped level 10 gives 6.0. UpdateBonusGold adds this into
        // BONUS_GOLD.
        return 0.6 * (level);
    }

    public static bool IsGoldBonusUnlocked()
    {
        NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame();
        var goldBonusLevel = (int)savedGame.GetUpgradeLevel(PartyUpgrade.GoldBonus.Value);
        return (goldBonusLevel > 0);
    }

    /// <summary>
    /// The level is ignored and every level gets 0.85.
    /// </summary>
    public static double GetGoldBonusFromVideoRewardValue(int level)
    {
        return 0.85;
    }

    /// <summary>
    /// Multiplies the gold by 0.85 and cuts it to a long: 1000 becomes 850.
    /// </summary>
    public static long GetFinalGoldBonusFromVideo(long originalGold)
    {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        var goldBonusLevel =
            (int)savedGame.GetUpgradeLevel(PartyUpgrade.GoldBonus.Value);
        return (long)(originalGold * GetGoldBonusFromVideoRewardValue(goldBonusLevel));
    }

    /// <summary>
    /// Level 0 gives no flat cut, level 1 gives 6, and level 10 gives 15.
    /// </summary>
    public static int GetFlatCostRecudtionValue(int level)
    {
        if (level == 0)
        {
            return 0;
        }

        return 5 + level;
    }

    public static double GetCostRecudtionValue(int level)
    {
        // 4.5% per level, so level 10 takes 45% of the original price in GetReductionPrice.
        return 0.045 * (level);
    }

    public static long GetOfflineGoldBonusValue(int level)
    {
        // Gold per minute for the Offline Gold level: 50 per level, so 500 at level 10.
        return 50 * level;
    }

    public static long GetTotalGoldFromOfflineBonus(int offlineGoldLevel, int minute)
    {
        return GetOfflineGoldBonusValue(offlineGoldLevel) * minute;
    }

    /// <summary>
    /// 3000 per level. The overload below reads the level from the saved game instead of taking it
    /// as an argument.
    /// </summary>
    public static long GetGoldFactoryLimit(int level)
    {
        return 3000 * level;
    }

    public static long GetGoldFactoryLimit()
    {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        long offlineGoldLevel =
            (long)savedGame.GetUpgradeLevel(PartyUpgrade.OfflineGoldBonus.Value);

        return 3000 * offlineGoldLevel;
    }

    /// <summary>
    /// Whole minutes since the saved factory time, times 50 × level, capped at 3000 × level. The
    /// cap is therefore reached after 60 minutes at any level above 0. Level 2 after 45.9 minutes
    /// gives 45 × 100 = 4500, under the 6000 cap.
    /// </summary>
    public static long GetGoldFromFactory()
    {
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        long offlineGoldLevel =
            (long)savedGame.GetUpgradeLevel(PartyUpgrade.OfflineGoldBonus.Value);

        var goldPerMinute = GetOfflineGoldBonusValue((int)offlineGoldLevel);
        DateTime factoryTime = savedGame.GetGoldFactoryTime();
        TimeSpan timeSpan = DateTime.Now.Subtract(factoryTime);
        Debug.Log("TotalMinutes: " + timeSpan.TotalMinutes);
        // Casting TotalMinutes to int drops partial minutes before multiplying.
        var goldFromOfflineGold = ((int)timeSpan.TotalMinutes) * goldPerMinute;

        long limitCanGet = GetGoldFactoryLimit();

        if (goldFromOfflineGold > limitCanGet)
        {
            goldFromOfflineGold = limitCanGet;
        }

        return goldFromOfflineGold;
    }

    public static double GetGameSpeedValue(int level)
    {
        // 0.35 per Game Speed level. UpdateGameSpeedBonus adds this to GAME_SPEED_BONUS, so the
        // capped level 10 contributes 3.5.
        return 0.35 * level;
    }

    public static int GetHeroUnlockPriceValue(string heroClass)
    {
        int tierLevel = GetHeroTierLevel(heroClass);
        // 10000 × tier²: tier 1 costs 10000, tier 2 costs 40000, and tier 3 costs 90000.
        return (int)(10000 * Math.Pow(tierLevel, 2));
    }

    public static int GetHeroUpgradePriceValue(long level)
    {
        // floor(10 × 1.35^level): level 5 gives floor(44.8) = 44.
        return (int)Math.Floor(10 * Math.Pow(1.35, level));
    }

    public static double GetHpUpgradeValue(long level)
    {
        // 5 HP per mastery level. The damage, regen, critical chance, reduction and evasion
        // helpers below return the level unchanged.
        return 5 * level;
    }

    public static double GetHpRegenUpgradeValue(long level)
    {
        return level;
    }

    public static double GetPhysicalDamageUpgradeValue(long level)
    {
        return level;
    }

    public static double GetMagicalDamageUpgradeValue(long level)
    {
        return level;
    }

    public static double GetCriticalUpgradeValue(long level)
    {
        return level;
    }

    public static double GetCriticalDamageUpgradeValue(long level)
    {
        // Critical damage gains 2 per level, so level 50, its cap, gives 100.
        return 2 * level;
    }

    public static double GetDamageReductionUpgradeValue(long level)
    {
        return level;
    }

    public static double GetEvasionUpgrade(long level)
    {
        return level;
    }

    /// <summary>
    /// Weapons cost 500 × 1.45^index and rings cost twice that. Index 2 gives 500 × 2.1025 = 1051
    /// for a weapon and 2102 for a ring, each cut to an int.
    /// </summary>
    public static int GetEquipmentPrice(int index, string equipmentSubType)
    {
        if (!equipmentSubType.Equals(EquipmentSubType.Ring.Value))
        {
            return (int)(500 * Math.Pow(1.45, index));
        }

        return (int)(1000 * Math.Pow(1.45, index));
    }

    public static int GetLegendaryEquipmentPrice(int index)
    {
        // Same growth as equipment, from 2000: index 0 costs 2000 and index 1 costs 2900.
        return (int)(2000 * Math.Pow(1.45, index));
    }

    //Chest level go from 1 -> 20
    //Price = Item -> stats -> level
    public static long GetMysteriousChestGoldPrice(int rank, bool isRing)
    {
        // The rank arrives zero-based and is raised by one, so the bands below compare the raised
        // value.
        rank = rank + 1;
        long basePrice = isRing ? 3000 : 450;
        // Rings keep this rank² for every rank; only non-ring prices switch exponents in the bands
        // below.
        int bonusPrice = (int) (Math.Pow(rank, 2));

        if (!isRing)
        {
            if (rank <= 5)
            {
                bonusPrice = (int) (Math.Pow(rank, 2));
            }
            else if (rank <= 10)
            {
                // For example, an input rank of 7 becomes 8 and gives 8^2.5 ≈ 181.0, so 181. The
                // next band jumps sharply: rank 15 gives 3375 and rank 16 gives 65536.
                bonusPrice = (int) (Math.Pow(rank, 2.5));
            }
            else if (rank <= 15)
            {
                bonusPrice = (int) (Math.Pow(rank, 3));
            }
            else
            {
                bonusPrice = (int) (Math.Pow(rank, 4));
            }
        }

        NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame();
        // Scales by universe^0.25, so universe 16 doubles the price. A non-ring at bonus 181 in
        // universe 1 costs 450 × 181 = 81450 before GetReductionPrice reduces it.
        long finalPrice = (long) (basePrice * bonusPrice * Math.Pow(savedGame.currentUniverse, 0.25));
        return GetReductionPrice(finalPrice);
    }

    //Level go from 1 -> 20
    //GemPrice = Item -> stats -> level
    public static int GetMysteriousChestGemPrice(int rank, bool isRing)
    {
        // Zero-based rank, raised by one. Input rank 0 costs 20 gems for a non-ring and 30 for a
        // ring, and each rank adds 10 or 15.
        rank = rank + 1;

        if (!isRing)
        {
            return 10 + rank * 10;
        }

        return 15 + rank * 15;
	}

    public static string NumberToString(double valueToConvert)
    {
        // Tier 1 uses the first suffix, so the tier number minus one selects from this list.
        List<string> stringRepresentation = new List<string> {"K", "M", "B", "T", "QA", "QI"};
        if (valueToConvert < 1000)
        {
            // Values under 1000, negatives included, are printed with default double formatting
            // and no suffix or rounding, so 12.5 stays "12.5".
            return (string.Empty + valueToConvert);
        }

        // The tier comes from log base 1000. Example: 1500 gives tier = 1, so the text is "1.50K".
        // Values of 1000^7 and above overflow the list of suffixes.
        int tier = (int) (Math.Log(valueToConvert) / Math.Log(1000));
        return ((valueToConvert / Math.Pow(1000, tier)).ToString("0.00") + (stringRepresentation[(tier) - 1]));
    }

    public static List<string> GetEquipmentBonuses()
    {
        // Returns a copy, so callers can change the list without affecting equipmentBonuses.
        // GameSpeed is not in it.
        return new List<string>(equipmentBonuses);
    }

    /// <summary>
    /// Builds one line per nonzero stat from each stat's Max. Attack Damage appears only when both
    /// the minimum and maximum are nonzero. Max values of 10 and 15 with a 5 critical chance give
    /// "Attack Damage: 10 ~ 15\nCritical Chance: 5%".
    /// </summary>
    public static string GetStatString(Stats stats)
    {
        string statsString = string.Empty;
        // With epsilon at 0, each check below passes for any Max whose magnitude is above the
        // smallest positive double, which in practice means any nonzero value.
        float epsilon = 0;

        //Attack Damage
        if (Math.Abs(stats.minAttack.Max - epsilon) > double.Epsilon &&
            Math.Abs(stats.maxAttack.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("Attack Damage: {0} ~ {1}", NumberToString(stats.minAttack.Max),
                NumberToString(stats.maxAttack.Max));
        }

        //Critical chance
        if (Math.Abs(stats.criticalChance.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nCritical Chance: {0}%", NumberToString(stats.criticalChance.Max));
        }

        //Critical damage
        if (Math.Abs(stats.criticalDamage.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nCritical Damage: {0}%", NumberToString(stats.criticalDamage.Max));
        }

        //Life steal
        if (Math.Abs(stats.lifeSteal.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nLife Steal: {0}%", NumberToString(stats.lifeSteal.Max));
        }

        //Health
        if (Math.Abs(stats.health.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nMax Health: {0}", NumberToString(stats.health.Max));
        }

        //Health regen
        if (Math.Abs(stats.healthRegen.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nHealth Regen: {0}/turn", NumberToString(stats.healthRegen.Max));
        }

        //Evasion
        if (Math.Abs(stats.evasionChance.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nEvasion: {0}%", NumberToString(stats.evasionChance.Max));
        }

        //Damage reduction
        if (Math.Abs(stats.damageReduction.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nDamage Reduction: {0}%", NumberToString(stats.damageReduction.Max));
        }

        //Bonus gold
        if (Math.Abs(stats.goldBonus.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nBonus Gold: {0}%", NumberToString(stats.goldBonus.Max));
        }

        //Game Speed
        if (Math.Abs(stats.gameSpeedBonus.Max - epsilon) > double.Epsilon)
        {
            statsString += string.Format("\nGame Speed: {0}%", NumberToString(stats.gameSpeedBonus.Max));
        }

        // The first stat after a missing attack damage adds a leading "\n", which is removed.
        if (statsString.StartsWith("\n", StringComparison.Ordinal))
        {
            statsString = statsString.Substring(1, statsString.Length - 1);
        }

        return statsString;
    }

    /// <summary>
    /// Formats saved bonuses in list order, one line per entry whose key matches an EquipmentBonus
    /// value. Values are printed as stored, with no NumberToString. Unknown keys add nothing, and a
    /// null list throws at the foreach.
    /// </summary>
    public static string GetStatString(List<SavedInventory.SavedStatBonus> savedStats)
    {
        string statsString = string.Empty;

        foreach (SavedInventory.SavedStatBonus stat in savedStats)
        {
            //Attack Damage
            if (stat.key.Equals(EquipmentBonus.AttackDamage.Value))
            {
                statsString += string.Format("\nAttack Damage: {0}", stat.value);
            }

            //Critical chance
            if (stat.key.Equals(EquipmentBonus.CriticalChance.Value))
            {
                statsString += string.Format("\nCritical Chance: {0}%", stat.value);
            }

            //Critical damage
            if (stat.key.Equals(EquipmentBonus.CriticalDamage.Value))
            {
                statsString += string.Format("\nCritical Damage: {0}%", stat.value);
            }

            //Life steal
            if (stat.key.Equals(EquipmentBonus.LifeSteal.Value))
            {
                statsString += string.Format("\nLife Steal: {0}%", stat.value);
            }

            //Health
            if (stat.key.Equals(EquipmentBonus.MaxHealth.Value))
            {
                // This overload labels the stat "Health", while the Stats overload uses "Max
                // Health".
                statsString += string.Format("\nHealth: {0}", stat.value);
            }

            //Health regen
            if (stat.key.Equals(EquipmentBonus.HealthRegen.Value))
            {
                statsString += string.Format("\nHealth Regen: {0}/turn", stat.value);
            }

            //Evasion
            if (stat.key.Equals(EquipmentBonus.Evasion.Value))
            {
                statsString += string.Format("\nEvasion: {0}%", stat.value);
            }

            //Damage reduction
            if (stat.key.Equals(EquipmentBonus.DamageReduction.Value))
            {
                statsString += string.Format("\nDamage Reduction: {0}%", stat.value);
            }

            //Bonus gold
            if (stat.key.Equals(EquipmentBonus.BonusGold.Value))
            {
                statsString += string.Format("\nBonus Gold: {0}%", stat.value);
            }

            //Game Speed
            if (stat.key.Equals(EquipmentBonus.GameSpeed.Value))
            {
                statsString += string.Format("\nGame Speed: {0}%", stat.value);
            }
        }

        // The first matched stat adds a leading "\n", which is removed. Strings with no matched key
        // stay empty.
        if (statsString.StartsWith("\n", StringComparison.Ordinal))
        {
            statsString = statsString.Substring(1, statsString.Length - 1);
        }

        Debug.Log("statString: " + statsString);
        return statsString;
    }

    /// <summary>
    /// Maps a class to its weapon kind. Priest, Wizard, Druid and Necromancer share Staff. None,
    /// DruidProtector and unknown strings get an empty string, and a null class throws.
    /// </summary>
    public static string GetEquipmentTypeForHero(string heroClass)
    {
        string equipmentSubType = string.Empty;
        if (heroClass.Equals(GameContants.HeroClass.Knight.Value))
        {
            equipmentSubType = EquipmentSubType.Sword.Value;
        }

        if (heroClass.Equals(GameContants.HeroClass.Thief.Value))
        {
            equipmentSubType = EquipmentSubType.Dagger.Value;
        }

        if (heroClass.Equals(GameContants.HeroClass.Archer.Value))
        {
            equipmentSubType = EquipmentSubType.Bow.Value;
        }

        if (heroClass.Equals(GameContants.HeroClass.Priest.Value) ||
            heroClass.Equals(GameContants.HeroClass.Wizard.Value) ||
            heroClass.Equals(GameContants.HeroClass.Druid.Value) ||
            heroClass.Equals(GameContants.HeroClass.Necromancer.Value))
        {
            equipmentSubType = EquipmentSubType.Staff.Value;
        }

        if (heroClass.Equals(GameContants.HeroClass.Barbarian.Value))
        {
            equipmentSubType = EquipmentSubType.Axe.Value;
        }

        if (heroClass.Equals(GameContants.HeroClass.Paladin.Value))
        {
            equipmentSubType = EquipmentSubType.Mace.Value;
        }

        if (heroClass.Equals(GameContants.HeroClass.Templar.Value))
        {
            equipmentSubType = EquipmentSubType.Spear.Value;
        }

        Debug.Log ("GetEquipmentTypeForHero: " + heroClass);
        Debug.Log ("GetEquipmentTypeForHero: " + equipmentSubType);

        return equipmentSubType;
    }

    /// <summary>
    /// Priest, Wizard, Druid and Necromancer deal magical damage, the same four classes that use
    /// Staff. Every other string, unknown ones included, counts as physical.
    /// </summary>
    public static string GetDamageTypeOfThisHero(string hero)
    {
        string damageType = DamageType.Physical.Value;
        if (hero.Equals(HeroClass.Priest.Value) || hero.Equals(HeroClass.Wizard.Value) ||
            hero.Equals(HeroClass.Druid.Value) || hero.Equals(HeroClass.Necromancer.Value))
        {
            damageType = DamageType.Magical.Value;
        }

        return damageType;
    }

    /// <summary>
    /// Floors up to 10, including 0 and negatives, give level 1. Above that, integer division
    /// groups floors by tens at 6 levels per group: 11 to 19 give 6, 25 gives 12, and 100 gives 60.
    /// </summary>
    public static int GetMonsterLevelByDungeonFloor(int floor)
    {
        //1 from 1 -> 10
        if (floor <= 10)
        {
            return 1;
        }

        return ((floor / 10) * 6);
    }

    /// <summary>
    /// Indices start at 1: AttackDamage is 1 and BonusGold is 9. They follow a different order from
    /// the equipmentBonuses list, where MaxHealth sits at position 4 but has index 2. GameSpeed or
    /// any unknown key throws KeyNotFoundException.
    /// </summary>
    public static int GetBonusStatIndex(string bonusStat)
    {
        return EquipmentBonusIndices[bonusStat];
    }
}
