/*
 * Tracks player statistics and achievements against the Steam user-stats API. Initialize loads
 * each stat counter and each achievement's unlocked state from Steam, then hooks block placement
 * and removal. Gameplay code raises the public counters and flags, and callbacks update session
 * counters. Update re-checks every still-locked achievement against its threshold on each call.
 * Unlocks go to Steam at once and are persisted by a StoreStats call in Update, which is retried
 * until it succeeds. All public entry points do nothing while the current game mode turns
 * achievement tracking off.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public static class AchievementHandler {

    /// <summary>
    /// Built once by InitializeStatsAndAchievements and keyed by AchievementType. It stays null
    /// until Initialize runs, and HasUnlocked and the public UnlockAchievement index it without a
    /// null check.
    /// </summary>
    private static Dictionary<AchievementType, Achievement> Achievements;

    // Stats
    public static int Stat_build_foundationCount = 0;
    public static int Stat_build_paintCount = 0;
    public static int Stat_build_removeCount = 0;

    public static int Stat_player_sharkKills = 0;
    public static int Stat_player_birdKills = 0;
    public static int Stat_player_hookCount = 0;
    public static int Stat_player_deaths = 0;

    public static int Stat_player_stoneBirdKills = 0;
    public static int Stat_player_pufferfishKills = 0;
    public static int Stat_player_boarKills = 0;

    public static int Stat_player_capturedAnimals = 0;
    public static int Stat_player_ratKills = 0;
    public static int Stat_player_bearKills = 0;
    public static int Stat_player_captures_bee = 0;

    public static int Stat_player_excevations_treasure = 0;

    public static int Stat_player_botKills = 0;

    public static int Stat_player_zipline_distance = 0;
    public static int Stat_player_zipline_distanceOneGo = 0;

    public static int Stat_player_token_spend_tangaroa = 0;
    public static int Stat_player_instrumentNotes_played = 0;
    public static int Stat_player_fireworks_launched = 0;

    /// <summary>
    /// Per-session flags. OnLeaveGame and ResetAchievements clear them, and block callbacks and
    /// other callers set them.
    /// </summary>
    public static bool TempStat_builtSail = false;
    public static bool TempStat_builtBigAnchor = false;
    public static bool TempStat_cookedARecipie = false;
    public static bool TempStat_allMysteryLootUnlocked = false;

    /// <summary>
    /// Holds the distinct painting indexes placed so far, with no duplicates. OnLeaveGame does not
    /// clear it, so its contents carry across sessions.
    /// </summary>
    private static List<int> uniquePaintingIndexes = new List<int>();

    /// <summary>
    /// This class only reads this flag. SetStat and the public UnlockAchievement do nothing until
    /// it is true.
    /// </summary>
    public static bool UserStatsRecieved = false;
    private static bool initialized = false;

    /// <summary>
    /// Set by the private UnlockAchievement and cleared by Update only when StoreStats reports
    /// success. SetStat does not set it, so stat values are written by the next StoreStats call
    /// that an unlock triggers.
    /// </summary>
    private static bool storeStats = false;

    /// <summary>
    /// Raised on placement and lowered, never below zero, on removal. It is reset to 0 by
    /// OnLeaveGame.
    /// </summary>
    private static int TempStat_pipesPlaced = 0;
    private static int TempStat_beeHivesPlaced = 0;

    /// <summary>
    /// Reads the current game mode on every access, so a change of mode takes effect on the next
    /// check without any re-initialization.
    /// </summary>
    public static bool ShouldTrackAchievements {
        get {
            return GameModeValueManager.GetCurrentGameModeValue().achievementVariables.trackAchievments;
        }
    }

    /// <summary>
    /// The guard makes repeated calls harmless. ResetAchievements clears it, so a later Initialize
    /// subscribes the block events again and reloads everything from Steam.
    /// </summary>
    public static void Initialize() {
        if (initialized) {
            return;
        }
        initialized = true;
        BlockCreator.PlaceBlockCallStack += OnCreateBlock;
        BlockCreator.RemoveBlockCallStack += OnRemoveBlock;
        InitializeStatsAndAchievements();
    }

    private static void InitializeStatsAndAchievements() {

        // Stat - retrieve current values to keep track of them
        SteamUserStats.GetStat(StatType.stat_build_foundationCount.ToString(), out Stat_build_foundationCount);
        SteamUserStats.GetStat(StatType.stat_build_paintCount.ToString(), out Stat_build_paintCount);
        SteamUserStats.GetStat(StatType.stat_build_removeCount.ToString(), out Stat_build_removeCount);

        SteamUserStats.GetStat(StatType.stat_player_birdKills.ToString(), out Stat_player_birdKills);
        SteamUserStats.GetStat(StatType.stat_player_sharkKills.ToString(), out Stat_player_sharkKills);
        SteamUserStats.GetStat(StatType.stat_player_deaths.ToString(), out Stat_player_deaths);
        SteamUserStats.GetStat(StatType.stat_player_hookCount.ToString(), out Stat_player_hookCount);

        SteamUserStats.GetStat(StatType.stat_player_pufferKills.ToString(), out Stat_player_pufferfishKills);
        SteamUserStats.GetStat(StatType.stat_player_stoneBirdKills.ToString(), out Stat_player_stoneBirdKills);
        SteamUserStats.GetStat(StatType.stat_player_boarKills.ToString(), out Stat_player_boarKills);

        SteamUserStats.GetStat(StatType.stat_player_capturedAnimals.ToString(), out Stat_player_capturedAnimals);
        SteamUserStats.GetStat(StatType.stat_player_ratKills.ToString(), out Stat_player_ratKills);
        SteamUserStats.GetStat(StatType.stat_player_bearKills.ToString(), out Stat_player_bearKills);
        SteamUserStats.GetStat(StatType.stat_player_captures_bee.ToString(), out Stat_player_captures_bee);

        SteamUserStats.GetStat(StatType.stat_player_excevations_treasure.ToString(), out Stat_player_excevations_treasure);

        SteamUserStats.GetStat(StatType.stat_player_botKills.ToString(), out Stat_player_botKills);
        SteamUserStats.GetStat(StatType.stat_player_zipline_distance.ToString(), out Stat_player_zipline_distance);
        SteamUserStats.GetStat(StatType.stat_player_zipline_distanceOneGo.ToString(), out Stat_player_zipline_distanceOneGo);

        SteamUserStats.GetStat(StatType.stat_player_token_spend_tangaroa.ToString(), out Stat_player_token_spend_tangaroa);
        SteamUserStats.GetStat(StatType.stat_player_instrumentNotes_played.ToString(), out Stat_player_instrumentNotes_played);
        SteamUserStats.GetStat(StatType.stat_player_fireworks_launched.ToString(), out Stat_player_fireworks_launched);

        // Achievements - Retrieve current status for them
        Achievements = new Dictionary<AchievementType, Achievement>();
        // Casts each integer from 0 to 90 to AchievementType and creates one Achievement for it.
        // Each constructor reads that achievement's current unlocked state from Steam.
        for (int a = 0; a < 91; a++) {
            AddAchievement((AchievementType)a);
        }

    }

    /// <summary>
    /// Subscribes the day-count handler, so survival achievements are checked whenever the world's
    /// day counter changes.
    /// </summary>
    public static void OnJoinGame() {
        WorldManager.DayCounterChange += OnDayCountChange;
    }

    /// <summary>
    /// Clears only the session counters and flags. Steam-backed counters and uniquePaintingIndexes
    /// keep their values.
    /// </summary>
    public static void OnLeaveGame() {
        TempStat_builtSail = false;
        TempStat_builtBigAnchor = false;
        TempStat_pipesPlaced = 0;
        TempStat_beeHivesPlaced = 0;
        TempStat_cookedARecipie = false;
        TempStat_allMysteryLootUnlocked = false;
    }

    /// <summary>
    /// Does nothing until Initialize has run. Evaluation is skipped while tracking is off, but a
    /// pending store is still attempted.
    /// </summary>
    public static void Update() {
        if (!initialized) { return; }
        if (ShouldTrackAchievements) {
            if (Achievements != null) {
                foreach (Achievement ach in Achievements.Values) {
                    EvaluateAchievement(ach);
                }
            }
        }
        if (storeStats) {
            // StoreStats returns false when the request fails. Keeping the flag set in that case
            // makes the next Update try again.
            storeStats = !SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Pushes the value to Steam but leaves the local counter alone, so callers pre-increment the
    /// field and pass the result.
    /// </summary>
    public static void SetStat(StatType type, int value) {
        if (!UserStatsRecieved) { return; }
        if (!ShouldTrackAchievements) { return; }
        SteamUserStats.SetStat(type.ToString(), value);
    }
    public static void SetStat(StatType type, float value) {
        if (!UserStatsRecieved) { return; }
        if (!ShouldTrackAchievements) { return; }
        SteamUserStats.SetStat(type.ToString(), value);
    }

    /// <summary>
    /// Returns true for any type found in the dictionary, even one that was already unlocked.
    /// Returns false when stats have not arrived, tracking is off, or the type is unknown.
    /// </summary>
    public static bool UnlockAchievement(AchievementType type) {
        if (!UserStatsRecieved) { return false; }
        if (!ShouldTrackAchievements) { return false; }
        if (Achievements.ContainsKey(type)) {
            Achievement achievement = Achievements[type];
            // Skipping types that are already unlocked avoids repeat SetAchievement calls and
            // needless stores.
            if (!HasUnlocked(achievement.type)) {
                UnlockAchievement(achievement);
            }
            return true;
        }
        return false;
    }

    public static bool HasUnlocked(AchievementType type) {
        // Types missing from the dictionary count as unlocked. Evaluation code treats them as done
        // rather than trying to unlock them.
        return !Achievements.ContainsKey(type) || Achievements[type].achieved;
    }

    /// <summary>
    /// Reverses Initialize so that Update goes idle until Initialize runs again. The static
    /// counters keep their values until that next Initialize reloads them from Steam.
    /// </summary>
    public static void ResetAchievements() {

        initialized = false;
        BlockCreator.PlaceBlockCallStack -= OnCreateBlock;
        BlockCreator.RemoveBlockCallStack -= OnRemoveBlock;

        // Take care of temporary stats in the session
        OnLeaveGame();

        // Reset stats
        SteamUserStats.ResetAllStats(bAchievementsToo: true);
        SteamUserStats.RequestCurrentStats();
    }

    /// <summary>
    /// Maps a killed AI type to its counter. Paired types share one counter, so a Bear and a
    /// MamaBear both raise bearKills. The local counter rises even when SetStat skips the push, and
    /// the types listed at the end and the default case change nothing.
    /// </summary>
    public static void AddEntityKillByType(AI_NetworkBehaviourType type) {

        switch (type) {
            default:
                break;
            case AI_NetworkBehaviourType.PufferFish:
                SetStat(StatType.stat_player_pufferKills, ++Stat_player_pufferfishKills);
                break;
            case AI_NetworkBehaviourType.Boar:
                SetStat(StatType.stat_player_boarKills, ++Stat_player_boarKills);
                break;
            case AI_NetworkBehaviourType.Shark:
                SetStat(StatType.stat_player_sharkKills, ++Stat_player_sharkKills);
                break;
            case AI_NetworkBehaviourType.BugSwarm_Bee:
                // A bee swarm raises the captures stat, not a kill stat.
                SetStat(StatType.stat_player_captures_bee, ++Stat_player_captures_bee);
                break;
            case AI_NetworkBehaviourType.Bear:
            case AI_NetworkBehaviourType.MamaBear:
                SetStat(StatType.stat_player_bearKills, ++Stat_player_bearKills);
                break;
            case AI_NetworkBehaviourType.StoneBird:
            case AI_NetworkBehaviourType.StoneBird_Caravan:
                SetStat(StatType.stat_player_stoneBirdKills, ++Stat_player_stoneBirdKills);
                break;
            case AI_NetworkBehaviourType.Rat:
            case AI_NetworkBehaviourType.Rat_Tangaroa:
                SetStat(StatType.stat_player_ratKills, ++Stat_player_ratKills);
                break;
            case AI_NetworkBehaviourType.ButlerBot:
                SetStat(StatType.stat_player_botKills, ++Stat_player_botKills);
                break;
            case AI_NetworkBehaviourType.None:
            case AI_NetworkBehaviourType.Llama:
            case AI_NetworkBehaviourType.Goat:
            case AI_NetworkBehaviourType.Chicken:
            case AI_NetworkBehaviourType.TEST:
            case AI_NetworkBehaviourType.Pig:
                break;
        }
    }

    private static void AddAchievement(AchievementType type) {
        Achievements.Add(type, new Achievement(type));
    }

    /// <summary>
    /// Called for every achievement on each Update. Achievements that are already unlocked return
    /// at once, so the work shrinks as unlocks accumulate. Each threshold is a plain &gt;=
    /// comparison, so one pass can unlock several tiers: with Stat_build_foundationCount at 100,
    /// _10 and _100 unlock and _1000 does not.
    /// </summary>
    private static void EvaluateAchievement(Achievement ach) {
        if (!ShouldTrackAchievements) { return; }
        if (ach == null) { return; }
        if (ach.achieved) { return; }

        switch (ach.type) {
            default:
                break;
            case AchievementType.ach_sailor:
                // Both flags must be true in the same session. Removing either block clears its
                // flag again.
                if (TempStat_builtBigAnchor && TempStat_builtSail) {
                    UnlockAchievement(ach);
                }
                break;
            case AchievementType.ach_farmer:
                // Counts the live crop plots and storages, so removing some of them can bring the
                // count back under 20 before the check runs.
                if (PlantManager.allCropplots != null && PlantManager.allCropplots.Count >= 20) {
                    UnlockAchievement(ach);
                }
                break;
            case AchievementType.ach_hoarder:
                if (StorageManager.allStorages != null && StorageManager.allStorages.Count >= 20) {
                    UnlockAchievement(ach);
                }
                break;
            case AchievementType.ach_cemetary:
                if (Stat_player_deaths >= 25) {
                    UnlockAchievement(ach);
                }
                break;
            case AchievementType.ach_build_reorganizer:
                if (Stat_build_removeCount >= 100) {
                    UnlockAchievement(ach);
                }
                break;
            case AchievementType.ach_cookedRecipe:
                if (TempStat_cookedARecipie) {
                    UnlockAchievement(ach);
                }
                break;
            case AchievementType.ach_build_foundation_10:
                if (Stat_build_foundationCount >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_build_foundation_100:
                if (Stat_build_foundationCount >= 100) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_build_foundation_1000:
                if (Stat_build_foundationCount >= 1000) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_sharkKiller_1:
                if (Stat_player_sharkKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_sharkKiller_10:
                if (Stat_player_sharkKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_sharkKiller_50:
                if (Stat_player_sharkKills >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_gatherer_100:
                if (Stat_player_hookCount >= 100) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_gatherer_500:
                if (Stat_player_hookCount >= 500) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_gatherer_5000:
                if (Stat_player_hookCount >= 5000) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_birdKiller_1:
                if (Stat_player_birdKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_birdKiller_10:
                if (Stat_player_birdKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_birdKiller_50:
                if (Stat_player_birdKills >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_pufferKiller_1:
                if (Stat_player_pufferfishKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_pufferKiller_10:
                if (Stat_player_pufferfishKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_pufferKiller_50:
                if (Stat_player_pufferfishKills >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_stoneBirdKiller_1:
                if (Stat_player_stoneBirdKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_stoneBirdKiller_10:
                if (Stat_player_stoneBirdKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_stoneBirdKiller_50:
                if (Stat_player_stoneBirdKills >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_boarKiller_1:
                if (Stat_player_boarKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_boarKiller_10:
                if (Stat_player_boarKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_boarKiller_50:
                if (Stat_player_boarKills >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_build_painter_50:
                if (Stat_build_paintCount >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_build_painter_200:
                if (Stat_build_paintCount >= 200) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_build_painter_1000:
                if (Stat_build_paintCount >= 1000) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_captureAnimal_1:
                if (Stat_player_capturedAnimals >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_captureAnimal_10:
                if (Stat_player_capturedAnimals >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_captureAnimal_50:
                if (Stat_player_capturedAnimals >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_ratKiller_1:
                if (Stat_player_ratKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_ratKiller_10:
                if (Stat_player_ratKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_ratKiller_50:
                if (Stat_player_ratKills >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_bearKiller_1:
                if (Stat_player_bearKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_bearKiller_10:
                if (Stat_player_bearKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_bearKiller_50:
                if (Stat_player_bearKills >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_botKiller_1:
                if (Stat_player_botKills >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_botKiller_10:
                if (Stat_player_botKills >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_botKiller_20:
                if (Stat_player_botKills >= 20) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_zip_100m:
                if (Stat_player_zipline_distance >= 100) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_zip_500m:
                if (Stat_player_zipline_distance >= 500) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_zip_1500m:
                if (Stat_player_zipline_distance >= 1500) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_zip_OneGo:
                // Compares the separate single-trip distance stat, not the total zipline distance.
                if (Stat_player_zipline_distanceOneGo >= 50) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_excevator_1:
                // These cases go through the public overload. They therefore also wait for
                // UserStatsRecieved and look the type up in the dictionary again.
                if (Stat_player_excevations_treasure >= 1) { UnlockAchievement(AchievementType.ach_excevator_1); }
                break;
            case AchievementType.ach_excevator_20:
                if (Stat_player_excevations_treasure >= 20) { UnlockAchievement(AchievementType.ach_excevator_20); }
                break;
            case AchievementType.ach_excevator_50:
                if (Stat_player_excevations_treasure >= 50) { UnlockAchievement(AchievementType.ach_excevator_50); }
                break;
            case AchievementType.ach_pipes_30:
                if (TempStat_pipesPlaced >= 30) { UnlockAchievement(AchievementType.ach_pipes_30); }
                break;
            case AchievementType.ach_beekeeper_10:
                if (TempStat_beeHivesPlaced >= 10) { UnlockAchievement(AchievementType.ach_beekeeper_10); }
                break;
            case AchievementType.ach_beeCaptures_1:
                if (Stat_player_captures_bee >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_beeCaptures_10:
                if (Stat_player_captures_bee >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_beeCaptures_25:
                if (Stat_player_captures_bee >= 25) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_instrument_notes_1:
                if (Stat_player_instrumentNotes_played >= 1) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_token_tangaroa_10:
                if (Stat_player_token_spend_tangaroa >= 10) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_token_tangaroa_20:
                if (Stat_player_token_spend_tangaroa >= 20) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_token_tangaroa_30:
                if (Stat_player_token_spend_tangaroa >= 30) { UnlockAchievement(ach); }
                break;
            case AchievementType.ach_fireworks_50:
                if (Stat_player_fireworks_launched >= 50) { UnlockAchievement(ach); }
                break;
        }
    }

    /// <summary>
    /// Unlocks the achievement for a landmark only once every note of that type is unlocked. Chunk
    /// point types not listed here have no notebook achievement.
    /// </summary>
    public static void EvalueateNoteBookAchievement(ChunkPointType type, NoteBookUI noteBookUI) {
        if (noteBookUI.IsAllNotesUnlockedOfType(type)) {
            switch (type) {
                default:
                    break;
                case ChunkPointType.Landmark_RadioTower: UnlockAchievement(AchievementType.ach_allNotes_RadioTower); break;
                case ChunkPointType.Landmark_Vasagatan: UnlockAchievement(AchievementType.ach_allNotes_Vasagatan); break;
                case ChunkPointType.Landmark_Balboa: UnlockAchievement(AchievementType.ach_allNotes_Balboa); break;
                case ChunkPointType.Landmark_CaravanIsland: UnlockAchievement(AchievementType.ach_allNotes_Caravan); break;
                case ChunkPointType.Landmark_Tangaroa: UnlockAchievement(AchievementType.ach_allNotes_Tangaroa); break;
            }
        }
    }

    /// <summary>
    /// Does not check UserStatsRecieved or the tracking flag, so callers must gate it. It marks the
    /// entry locally so that EvaluateAchievement skips it from then on.
    /// </summary>
    private static void UnlockAchievement(Achievement ach) {
        if (ach == null) { return; }
        ach.achieved = true;
        SteamUserStats.SetAchievement(ach.type.ToString());
        storeStats = true;
    }

    #region evaluation - callbacks

    /// <summary>
    /// Only the local player's placements count, and only while the game mode tracks achievements.
    /// </summary>
    private static void OnCreateBlock(Block block, Network_Player player, bool replicating, int hotSlotIndex) {

        if (block == null || player == null) { return; }
        if (!player.IsLocalPlayer) { return; }
        if (!GameModeValueManager.GetCurrentGameModeValue().achievementVariables.trackAchievments) { return; }

        // store foundations
        CheckAchievementForBuiltUniqueBlockIndex(block.buildableItem.UniqueIndex, replicating);
    }

    /// <summary>
    /// Only blocks removed by the local player are counted. Null blocks and blocks without a
    /// buildableItem are skipped, and the rest of the list is still processed.
    /// </summary>
    public static void OnRemoveBlock(List<Block> blocks, Network_Player playerRemovingBlock) {
        if (blocks == null || playerRemovingBlock == null) { return; }
        if (playerRemovingBlock == null || !playerRemovingBlock.IsLocalPlayer) { return; }
        if (!GameModeValueManager.GetCurrentGameModeValue().achievementVariables.trackAchievments) { return; }

        // check removed blocks
        for (int a = 0; a < blocks.Count; a++) {
            Block block = blocks[a];
            if (block == null) { continue; }
            if (block.buildableItem == null) { continue; }
            CheckAchievementForRemovedUniqueBlockIndex(block.buildableItem.UniqueIndex);
        }
    }

    #endregion

    #region evaluation - sub

    /// <summary>
    /// When replicating is true, the foundation count and the two one-time unlocks are skipped. The
    /// session flags, painting set and placement counters update either way.
    /// </summary>
    public static void CheckAchievementForBuiltUniqueBlockIndex(int uniqueIndex, bool replicating) {

        switch (uniqueIndex) {
            case 2:
                // Pre-increments the local counter and pushes the new total to Steam.
                if (!replicating) { SetStat(StatType.stat_build_foundationCount, ++Stat_build_foundationCount); } // Cobbled foundation, no achievement but store stats
                break;
            case 43:
                if (!replicating) { UnlockAchievement(AchievementType.ach_build_cookingstandOne); }
                break;
            case 91:
                if (!replicating) { UnlockAchievement(AchievementType.ach_build_purifierOne); }
                break;
            case 126:
                TempStat_builtSail = true;
                break;
            case 6:
                TempStat_builtBigAnchor = true;
                break;
            case 331:
            case 332:
            case 333:
            case 334:
            case 335:
            case 336:
            case 337:
            case 338:
                // A repeat index is ignored, so only distinct paintings count. After 331 through
                // 338 have each been placed once the count reaches 8 and the unlock fires. Placing
                // 331 twice still counts as one.
                if (!uniquePaintingIndexes.Contains(uniqueIndex)) {
                    uniquePaintingIndexes.Add(uniqueIndex);
                    if (uniquePaintingIndexes.Count >= 8) { UnlockAchievement(AchievementType.ach_allRBPaintings); }
                }
                break;
            case 277:
            case 341:
                TempStat_pipesPlaced++;
                break;
            case 290:
                TempStat_beeHivesPlaced++;
                break;
        }
    }
    /// <summary>
    /// Reverses the placement bookkeeping for one removed block. Achievements that are already
    /// unlocked stay unlocked.
    /// </summary>
    public static void CheckAchievementForRemovedUniqueBlockIndex(int uniqueIndex) {

        switch (uniqueIndex) {
            case 126:
                TempStat_builtSail = false;
                break;
            case 6:
                TempStat_builtBigAnchor = false;
                break;
            case 331:
            case 332:
            case 333:
            case 334:
            case 335:
            case 336:
            case 337:
            case 338:
                if (uniquePaintingIndexes.Contains(uniqueIndex)) {
                    uniquePaintingIndexes.Remove(uniqueIndex);
                }
                break;
            case 277:
            case 341:
                // Clamping keeps the counter at zero or above. With the counter at 0, removing a
                // pipe gives Clamp(-1, 0, MaxValue) = 0 instead of -1.
                TempStat_pipesPlaced = Mathf.Clamp(TempStat_pipesPlaced - 1, 0, int.MaxValue);
                break;
            case 290:
                TempStat_beeHivesPlaced = Mathf.Clamp(TempStat_beeHivesPlaced - 1, 0, int.MaxValue);
                break;
        }
    }
    /// <summary>
    /// Restores only the two session flags. Pipe, hive and painting counts are not rebuilt by this
    /// path.
    /// </summary>
    public static void CheckAchievementForOnRestoreBlockIndex(int uniqueIndex) {
        switch (uniqueIndex) {
            case 6:
                TempStat_builtBigAnchor = true;
                break;
            case 126:
                TempStat_builtSail = true;
                break;
        }
    }
    /// <summary>
    /// Unlocks the achievement only when HasUnlockedAllItems reports that every listed item's
    /// recipe is learned.
    /// </summary>
    public static void CheckMysterPackageAchievement(List<Item_Base> items) {
        if (HasUnlockedAllItems(items)) {
            UnlockAchievement(AchievementType.ach_allMysteryLootUnlocked);
        }
    }

    /// <summary>
    /// A null list returns false. An empty list returns true, because the loop finds nothing
    /// unlearned.
    /// </summary>
    private static bool HasUnlockedAllItems(List<Item_Base> items) {
        if (items == null) { return false; }
        foreach (Item_Base item in items) {
            if (!item.settings_recipe.Learned) { return false; }
        }
        return true;
    }

    #endregion

    /// <summary>
    /// The thresholds are cumulative and each goes through the public overload. A jump to day 30
    /// unlocks day, week and month in one call, and tiers already unlocked are skipped.
    /// </summary>
    private static void OnDayCountChange(int dayCount) {
        if (!ShouldTrackAchievements) { return; }
        if (dayCount >= 1) { UnlockAchievement(AchievementType.ach_survivor_day); }
        if (dayCount >= 7) { UnlockAchievement(AchievementType.ach_survivor_week); }
        if (dayCount >= 30) { UnlockAchievement(AchievementType.ach_survivor_month); }
        if (dayCount >= 365) { UnlockAchievement(AchievementType.ach_survivor_year); }
    }
}

/// <summary>
/// Holds one achievement's type and its local unlocked flag. The flag is seeded from Steam when the
/// object is built and set to true by the private UnlockAchievement.
/// </summary>
public class Achievement {
    public AchievementType type;
    public bool achieved;

    public Achievement(AchievementType type) {
        this.type = type;
        // GetAchievement writes Steam's current unlocked state for this type into achieved through
        // the out parameter.
        SteamUserStats.GetAchievement(type.ToString(), out achieved);
    }
}
