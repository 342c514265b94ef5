/*
 * Reports gameplay, purchase, video-ad and rating-prompt events to Unity Analytics through static
 * methods that callers invoke at the moment an action happens. Each method builds a new parameter
 * dictionary, fills it from its arguments, and makes one Analytics.CustomEvent call. Event names
 * and parameter keys come from two private nested classes of string constants, so callers pass
 * only game values. No state is kept between calls and no call order is required. A few methods
 * choose between two event names using a boolean flag.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticHelper  {
    /// <summary>
    /// Parameter keys shared by the tracking methods below. The same key can carry different
    /// meanings per event: DUNGEON_FLOOR holds an int floor in most events but a combined
    /// "floor_universe" string in the death event.
    /// </summary>
    private class AnalyticKeyConst {
            public static readonly string KEY_HERO_CLASS = "HERO_CLASS";
            public static readonly string KEY_HERO_LEVEL = "HERO_LEVEL";

            public static readonly string KEY_BOSS_NAME = "BOSS_NAME";
            public static readonly string KEY_ARTIFACT_INDEX = "ARTIFACT_INDEX";

            public static readonly string KEY_DUNGEON_FLOOR = "DUNGEON_FLOOR";
            public static readonly string KEY_UNIVERSE = "UNIVERSE";
            public static readonly string KEY_NEXT_UNIVERSE = "NEXT_UNIVERSE";

            public static readonly string KEY_PARTY_UPGRADE_TYPE = "PARTY_UPGRADE_TYPE";
            public static readonly string KEY_NEXT_PARTY_UPGRADE_LEVEL = "NEXT_PARTY_UPGRADE_LEVEL";

            public static readonly string KEY_EQUIPMENT_TYPE = "EQUIPMENT_TYPE";
            public static readonly string KEY_EQUIPMENT_TIER = "EQUIPMENT_TIER";

            public static readonly string KEY_TOTAL_MIN_OF_OFFLINE_GOLD = "TOTAL_MIN_OF_OFFLINE_GOLD";
            public static readonly string KEY_TOTAL_GOLD_OF_OFFLINE_GOLD = "TOTAL_GOLD_OF_OFFLINE_GOLD";
            public static readonly string KEY_WATCH_OFFLINE_GOLD_VIDEO = "WATCH_OFFLINE_GOLD_VIDEO";

            public static readonly string KEY_PLAY_TIME_MIN = "PLAY_TIME_MIN";
        }

        /// <summary>
        /// Event names passed to Analytics.CustomEvent. The string value, not the field name, is
        /// what gets reported, so changing a value changes the name of the event being reported.
        /// </summary>
        private class AnalyticEventConst {
            public static readonly string EVENT_UNLOCK_HERO_GOLD = "UNLOCK_HERO_GOLD";
            public static readonly string EVENT_UNLOCK_HERO_IAP = "UNLOCK_HERO_IAP";

            public static readonly string EVENT_UPGRADE_HERO = "UPGRADE_HERO";

            public static readonly string EVENT_CHOOSE_HERO = "CHOOSE_HERO";

            public static readonly string EVENT_RESTART_AT_BOSS_LEVEL = "RESTART_AT_BOSS_LEVEL";

            public static readonly string EVENT_UNLOCK_ARTIFACT = "UNLOCK_ARTIFACT";

            public static readonly string EVENT_PURCHASE_MYSTERIOS_CHEST_GOLD = "PURCHASE_MYSTERIOS_CHEST_GOLD";
            public static readonly string EVENT_PURCHASE_MYSTERIOS_CHEST_GEM = "PURCHASE_MYSTERIOS_CHEST_GEM";

			public static readonly string EVENT_PURCHASE_LEGENDARY_CHEST = "PURCHASE_LEGENDARY_CHEST";
			public static readonly string EVENT_RANDOM_NEW_STATS_OF_LEGENDARY_EQUIPMENT = "RANDOM_NEW_STATS_OF_LEGENDARY_EQUIPMENT";
            public static readonly string EVENT_RECEIVED_EQUIPMENT_FROMLEGENDARY_CHEST = "RECEIVED_EQUIPMENT_FROMLEGENDARY_CHEST";

			public static readonly string EVENT_PURCHASE_RING_GOLD = "PURCHASE_RING_GOLD";
			public static readonly string EVENT_PURCHASE_RING_GEM = "PURCHASE_RING_GEM";

			public static readonly string EVENT_UPGRADE_PARTY_GOLD = "UPGRADE_PARTY_GOLD";
			public static readonly string EVENT_UPGRADE_PARTY_IAP = "UPGRADE_PARTY_IAP";

			public static readonly string EVENT_DIE_AT_FLOOR = "DIE_AT_FLOOR";

			public static readonly string EVENT_PROCEED_TO_NEXT_UNIVERSE = "PROCEED_TO_NEXT_UNIVERSE";
			public static readonly string EVENT_MAX_REACH_UNIVERSE = "MAX_REACH_UNIVERSE";

			public static readonly string EVENT_SHOW_OFFLINE_GOLD = "SHOW_OFFLINE_GOLD";
			public static readonly string EVENT_WATCH_VIDEO_FOR_OFFLINE_GOLD = "WATCH_VIDEO_FOR_OFFLINE_GOLD";
			public static readonly string EVENT_WATCH_VIDEO_FOR_GAME_OVER = "WATCH_VIDEO_FOR_GAME_OVER";
			public static readonly string EVENT_WATCH_VIDEO_FOR_FREE_GEM = "WATCH_VIDEO_FOR_FREE_GEM";

			public static readonly string EVENT_PURCHASE_LARGE_GEM = "PURCHASE_LARGE_GEM";
			public static readonly string EVENT_PURCHASE_MEDIUM_GEM = "PURCHASE_MEDIUM_GEM";
			public static readonly string EVENT_PURCHASE_SMALL_GEM = "PURCHASE_SMALL_GEM";
			public static readonly string EVENT_PURCHASE_TINY_GEM = "PURCHASE_TINY_GEM";

            public static readonly string EVENT_CLICK_RATE_NOW_FROM_SETTING = "CLICK_RATE_NOW_FROM_SETTING";
            public static readonly string EVENT_CLICK_SHARE_FROM_SETTING = "CLICK_SHARE_FROM_SETTING";

            public static readonly string EVENT_SHOW_RATE_INTERVAL = "SHOW_RATE_INTERVAL";
            public static readonly string EVENT_CLICK_RATE_NOW_FROM_INTERVAL_RATE = "CLICK_RATE_NOW_FROM_INTERVAL_RATE";
            public static readonly string EVENT_CLICK_DONT_SHOW_AGAIN_RATE = "CLICK_DONT_SHOW_AGAIN_RATE";

            public static readonly string EVENT_TOTAL_PLAY_TIME = "TOTAL_PLAY_TIME";

            public static readonly string EVENT_WATCH_VIDEO_FREE_BUFF = "WATCH_VIDEO_FREE_BUFF";

            public static readonly string EVENT_SHOW_INTERSTITIAL = "SHOW_INTERSTITIAL";
        }

        // ==========================================================
        // Hero Event
        // ==========================================================
        public static void TrackUnlockHero(string hero, bool isFromIAP) {
            // A new dictionary per call, so no parameters leak between events. Add throws on a
            // repeated key, so each method must use distinct keys.
            Dictionary<string, object> heroParam = new Dictionary<string, object>();
            heroParam.Add(AnalyticKeyConst.KEY_HERO_CLASS, hero);

            // The flag is tested negated: false sends the gold event and true sends the IAP event.
            if (!isFromIAP) {
                Analytics.CustomEvent(AnalyticEventConst.EVENT_UNLOCK_HERO_GOLD, heroParam);
            } else {
                Analytics.CustomEvent(AnalyticEventConst.EVENT_UNLOCK_HERO_IAP, heroParam);
            }
        }

        /// <summary>
        /// Sends the hero class together with the level the hero has just reached.
        /// </summary>
        public static void TrackUpgradeHero(string hero, int toLevel) {
            Dictionary<string, object> heroParam = new Dictionary<string, object>();
            heroParam.Add(AnalyticKeyConst.KEY_HERO_CLASS, hero);
            heroParam.Add(AnalyticKeyConst.KEY_HERO_LEVEL, toLevel);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_UPGRADE_HERO, heroParam);
        }

        /// <summary>
        /// Carries only the hero class and has no level or cost data.
        /// </summary>
        public static void TrackChooseHero(string hero) {
            Dictionary<string, object> heroParam = new Dictionary<string, object>();
            heroParam.Add(AnalyticKeyConst.KEY_HERO_CLASS, hero);
            Analytics.CustomEvent(AnalyticEventConst.EVENT_CHOOSE_HERO, heroParam);
        }


        /// <summary>
        /// Always reports the gold event. Party upgrades bought through IAP go through
        /// TrackUpgradePartyIAP instead, and that method sends no level.
        /// </summary>
        public static void TrackUpgradeParty(string upgradeType, int toLevel) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            partyParam.Add(AnalyticKeyConst.KEY_PARTY_UPGRADE_TYPE, upgradeType);
            partyParam.Add(AnalyticKeyConst.KEY_NEXT_PARTY_UPGRADE_LEVEL, toLevel);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_UPGRADE_PARTY_GOLD, partyParam);
        }

        /// <summary>
        /// Sends only the upgrade type, because this event has no level parameter.
        /// </summary>
        public static void TrackUpgradePartyIAP(string upgradeType) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            partyParam.Add(AnalyticKeyConst.KEY_PARTY_UPGRADE_TYPE, upgradeType);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_UPGRADE_PARTY_IAP, partyParam);
        }

        /// <summary>
        /// Both branches send the same type and tier parameters. Only the event name shows which
        /// currency was used: true means gold, false means gems.
        /// </summary>
        public static void TrackPurchaseMysteriousChest(string equipmentType, int tier, bool isUsingGold) {
            Dictionary<string, object> equipParam = new Dictionary<string, object>();
            equipParam.Add(AnalyticKeyConst.KEY_EQUIPMENT_TYPE, equipmentType);
            equipParam.Add(AnalyticKeyConst.KEY_EQUIPMENT_TIER, tier);

            if (isUsingGold) {
                Analytics.CustomEvent(AnalyticEventConst.EVENT_PURCHASE_MYSTERIOS_CHEST_GOLD, equipParam);
            } else {
                Analytics.CustomEvent(AnalyticEventConst.EVENT_PURCHASE_MYSTERIOS_CHEST_GEM, equipParam);
            }
        }

        /// <summary>
        /// Uses the same type and tier keys as the mysterious-chest events, so reports can compare
        /// the two chest kinds by equipment.
        /// </summary>
        public static void TrackPurchaseLegendaryChest(string equipmentType, int tier) {
            Dictionary<string, object> equipParam = new Dictionary<string, object>();
            equipParam.Add(AnalyticKeyConst.KEY_EQUIPMENT_TYPE, equipmentType);
            equipParam.Add(AnalyticKeyConst.KEY_EQUIPMENT_TIER, tier);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_PURCHASE_LEGENDARY_CHEST, equipParam);
        }

        /// <summary>
        /// Reports a re-roll of legendary equipment stats under the legendary-equipment event,
        /// using the same type and tier keys.
        /// </summary>
        public static void TrackRandomNewStatsForLegendaryWeapon(string equipmentType, int tier) {
            Dictionary<string, object> equipParam = new Dictionary<string, object>();
            equipParam.Add(AnalyticKeyConst.KEY_EQUIPMENT_TYPE, equipmentType);
            equipParam.Add(AnalyticKeyConst.KEY_EQUIPMENT_TIER, tier);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_RANDOM_NEW_STATS_OF_LEGENDARY_EQUIPMENT, equipParam);
        }

        /// <summary>
        /// Floor and universe are joined into a single string value rather than sent as two
        /// numbers.
        /// </summary>
        public static void TrackDieAtFloor(int floor, int universe) {
            Dictionary<string, object> dungeonParam = new Dictionary<string, object>();
            // String concatenation formats both ints; for example, floor 12 in universe 3 gives
            // "12_3". The result is a string, unlike the int DUNGEON_FLOOR values sent by the
            // other events.
            dungeonParam.Add(AnalyticKeyConst.KEY_DUNGEON_FLOOR, (floor + "_" + universe));

            Analytics.CustomEvent(AnalyticEventConst.EVENT_DIE_AT_FLOOR, dungeonParam);
        }

        /// <summary>
        /// Identifies the boss only by the key string the caller passes in.
        /// </summary>
        public static void TrackRestartAtBossLevel(string bossKey) {
            Dictionary<string, object> bossParam = new Dictionary<string, object>();
            bossParam.Add(AnalyticKeyConst.KEY_BOSS_NAME, bossKey);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_RESTART_AT_BOSS_LEVEL, bossParam);
        }

        /// <summary>
        /// Pairs the boss key with the artifact index, so an artifact is identified by both values
        /// together.
        /// </summary>
        public static void TrackUnlockArtifact(string bossKey, int artifactIndex) {
            Dictionary<string, object> artiParam = new Dictionary<string, object>();
            artiParam.Add(AnalyticKeyConst.KEY_BOSS_NAME, bossKey);
            artiParam.Add(AnalyticKeyConst.KEY_ARTIFACT_INDEX, artifactIndex);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_UNLOCK_ARTIFACT, artiParam);
        }

        /// <summary>
        /// Arguments arrive as (universe, floor) but are stored as floor under DUNGEON_FLOOR and
        /// universe under NEXT_UNIVERSE, so argument order matters at call sites.
        /// </summary>
        public static void TrackProceedToNextUniverse(int nextUniverse, int floorWhenProceed) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            partyParam.Add(AnalyticKeyConst.KEY_DUNGEON_FLOOR, floorWhenProceed);
            partyParam.Add(AnalyticKeyConst.KEY_NEXT_UNIVERSE, nextUniverse);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_PROCEED_TO_NEXT_UNIVERSE, partyParam);
        }

        /// <summary>
        /// Minutes and gold are sent as long values together with whether the player chose to watch
        /// the video. This is a single event, not a separate one per choice.
        /// </summary>
        public static void TrackShowOfflineGold(long totalMin, long totalGold, bool watchVideo) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            partyParam.Add(AnalyticKeyConst.KEY_TOTAL_MIN_OF_OFFLINE_GOLD, totalMin);
            partyParam.Add(AnalyticKeyConst.KEY_TOTAL_GOLD_OF_OFFLINE_GOLD, totalGold);
            partyParam.Add(AnalyticKeyConst.KEY_WATCH_OFFLINE_GOLD_VIDEO, watchVideo);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_SHOW_OFFLINE_GOLD, partyParam);
        }

        /// <summary>
        /// Records where the run ended when the game-over video was watched, as separate int floor
        /// and universe values.
        /// </summary>
        public static void TrackWatchGameOverVideo(int atFloor, int atUniverse) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            partyParam.Add(AnalyticKeyConst.KEY_DUNGEON_FLOOR, atFloor);
            partyParam.Add(AnalyticKeyConst.KEY_UNIVERSE, atUniverse);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_WATCH_VIDEO_FOR_GAME_OVER, partyParam);
        }

        /// <summary>
        /// Uses the CustomEvent overload without a parameter dictionary; only the event name is
        /// recorded.
        /// </summary>
        public static void TrackWatchFreeGemVideo() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_WATCH_VIDEO_FOR_FREE_GEM);
        }

        /// <summary>
        /// The four gem-pack sizes each have their own parameterless event, so the pack size is
        /// encoded only in the event name.
        /// </summary>
        public static void TrackPurchaseLargeGem() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_PURCHASE_LARGE_GEM);
        }

        public static void TrackPurchaseMediumGem() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_PURCHASE_MEDIUM_GEM);
        }

        public static void TrackPurchaseSmallGem() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_PURCHASE_SMALL_GEM);
        }

        public static void TrackPurchaseTinyGem() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_PURCHASE_TINY_GEM);
        }

        /// <summary>
        /// Settings-screen clicks and interval-prompt clicks use separate event names, so reports
        /// can tell the two entry points apart.
        /// </summary>
        public static void TrackClickRateFromSetting() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_CLICK_RATE_NOW_FROM_SETTING);
        }

        public static void TrackClickShareFromSetting() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_CLICK_SHARE_FROM_SETTING);
        }

        /// <summary>
        /// Records that the periodic rating prompt appeared, separately from any click on it.
        /// </summary>
        public static void TrackShowRateFromInterval() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_SHOW_RATE_INTERVAL);
        }

        /// <summary>
        /// Records a rate click from the periodic prompt, which is distinct from the
        /// settings-screen rate click.
        /// </summary>
        public static void TrackClickRateFromInterval() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_CLICK_RATE_NOW_FROM_INTERVAL_RATE);
        }

        /// <summary>
        /// Records the opt-out click on the periodic rating prompt.
        /// </summary>
        public static void TrackClickDontShowRateAgainFromInterval() {
            Analytics.CustomEvent(AnalyticEventConst.EVENT_CLICK_DONT_SHOW_AGAIN_RATE);
        }

        /// <summary>
        /// Play time is sent as formatted text rather than as a number.
        /// </summary>
        public static void TrackTotalPlayTime(double totalPlayTime) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            // "0.##" keeps at most two decimals and drops trailing zeros: 3.14159 becomes "3.14",
            // 12.5 stays "12.5", and 7.0 becomes "7". The current culture decides the decimal
            // separator, so some locales produce a comma.
            partyParam.Add(AnalyticKeyConst.KEY_PLAY_TIME_MIN, totalPlayTime.ToString("0.##"));

            Analytics.CustomEvent(AnalyticEventConst.EVENT_TOTAL_PLAY_TIME, partyParam);
        }

        /// <summary>
        /// The floor passed here is stored under the generic DUNGEON_FLOOR key, the same key other
        /// events use for the current floor.
        /// </summary>
        public static void TrackWatchFreeBuff(int maxReachFloor) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            partyParam.Add(AnalyticKeyConst.KEY_DUNGEON_FLOOR, maxReachFloor);

            Analytics.CustomEvent(AnalyticEventConst.EVENT_WATCH_VIDEO_FREE_BUFF, partyParam);
        }

        /// <summary>
        /// Like the free-buff event, this stores the caller's floor under DUNGEON_FLOOR. The
        /// interstitial event itself carries no further ad details.
        /// </summary>
        public static void TrackShowInterstitial(int maxReachFloor) {
            Dictionary<string, object> partyParam = new Dictionary<string, object>();
            partyParam.Add(AnalyticKeyConst.KEY_DUNGEON_FLOOR, maxReachFloor);

            // The AnalyticsResult returned by CustomEvent is discarded here, as in every method
            // above, so callers never learn whether an event was accepted.
            Analytics.CustomEvent(AnalyticEventConst.EVENT_SHOW_INTERSTITIAL, partyParam);
        }



}
