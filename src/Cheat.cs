/*
 * Parses chat cheat commands and runs developer actions on the game world, the local player, the
 * raft, world events and spawned creatures. Initialize caches scene managers and the local player
 * into static fields, then decides UseCheats from dev and admin checks. HandleCheatCode splits the
 * text after the command delimiter into words and sends it to one handler, picked by the first
 * word. Most handlers act only when the sender is the local player, or only on the host. Some
 * handlers report back through chat. Initialize must run before the handlers, because they read
 * the cached statics without setting them up again.
 */
using System;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Steamworks;
using Unity.RemoteConfig;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Cheat : MonoBehaviour_ID_Network {
	/// <summary>
	/// Fills the static manager references that the handlers use later, loads the Steam user
	/// assets, and caches the cheat permission for the local player. It must run after those
	/// components are registered, or the fields stay null and later handlers throw on first use.
	/// </summary>
	public static void Initialize() {
		player = ComponentManager<Network_Player>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
		weatherManager = FindObjectOfType<WeatherManager>();
		raft = ComponentManager<Raft>.Value;
		networkHostEntities = ComponentManager<Network_Host_Entities>.Value;
		network = ComponentManager<Dravelin_Network>.Value;
		chunkManager = ComponentManager<ChunkManager>.Value;
		treasurePointManager = ComponentManager<TreasurePointManager>.Value;

		LoadSteamUserSO();

		// Runs last because the permission check reads the player field assigned above and the
		// steamUsers array loaded just before.
		UseCheats = AllowCheatsForLocalPlayer();
	}

	/// <summary>
	/// Loads the SO_SteamUser assets from the Resources folder "SteamUsers" only on the first call;
	/// later calls reuse the cached array. Resources.LoadAll returns an empty array when nothing
	/// matches, so the permission loops can run without a null check.
	/// </summary>
	public static void LoadSteamUserSO() {
		if (steamUsers == null) {
			steamUsers = Resources.LoadAll<SO_SteamUser>("SteamUsers");
		}
	}

	/// <summary>
	/// Dispatches one chat command to a handler. The else-if chain means only the first matching
	/// branch runs, so order matters: "questitem" is tested before "quest" and "worldeventstop"
	/// before "worldevent", because the shorter names are substrings of the longer ones. When a
	/// branch's word-count guard fails, testing moves on to the later branches. For example, a bare
	/// "give" matches nothing else and does nothing.
	/// </summary>
	public static void HandleCheatCode(string p_message, string p_commandDelimeter, CSteamID p_steamID) {
		// Takes the text after the delimiter. With a one-character delimiter such as "/", "/give
		// plank 5" becomes "give plank 5".
		string cheatText = p_message.Substring(p_commandDelimeter.Length, p_message.Length - 1);
		if (cheatText == string.Empty) {
			return;
		}

		// Words are split on single spaces, so two spaces in a row produce an empty entry that
		// handlers see as an argument.
		string[] entries = cheatText.Split(' ');
		if (entries.Length == 0) {
			return;
		}

		//Give Items
		if (entries[0].Contains("give") && entries.Length >= 2) {
			Give(entries, p_steamID);
		}
		//Set Times
		else if (entries[0].Contains("set") && entries.Length >= 3) {
			Set(entries, p_steamID);
		}
		else if (entries[0].Contains("shift")) {
			WorldShift(p_steamID);
		}
		else if (entries[0].Contains("reset") && entries.Length >= 2) {
			Reset(entries, p_steamID);
		}
		else if (entries[0].Contains("landmark") && entries.Length >= 2) {
			Landmark(entries, p_steamID);
		}
		else if (entries[0].Contains("spawn") && entries.Length >= 2) {
			Spawn(entries, p_steamID);
		}
		else if (entries[0].Contains("tp") && entries.Length >= 2) {
			Teleport(entries, p_steamID);
		}
		else if (entries[0].Contains("show") && entries.Length >= 2) {
			Show(entries, p_steamID);
		}
		else if (entries[0].Contains("animals") && entries.Length >= 2) {
			Animals(entries, p_steamID);
		}
		else if (entries[0].Contains("questitem") && entries.Length >= 2) {
			QuestItem(entries, p_steamID);
		}
		else if (entries[0].Contains("quest") && entries.Length >= 2) {
			Quest(entries, p_steamID);
		}
		else if (entries[0].Contains("raft") && entries.Length >= 2) {
			Raft(entries, p_steamID);
		}
		else if (entries[0].Contains("weather") && entries.Length >= 2) {
			Weather(entries, p_steamID);
		}
		else if (entries[0].Contains("notebook") && entries.Length >= 2) {
			Notebook(entries, p_steamID);
		}
		else if (entries[0].Contains("nuke")) {
			Nuke();
		}
		else if (entries[0].Contains("build")) {
			Build(entries, p_steamID);
		}
		else if (entries[0].Contains("camera") && entries.Length >= 2) {
			Camera(entries, p_steamID);
		}
		else if (entries[0].Contains("weight") && entries.Length == 1) {
			// Handled inline: reports the raft's foundation weight only when "weight" is the only
			// word.
			ComponentManager<ChatTextFieldController>.Value.AddUITextMessage("Raft weight = "+RaftWeightManager.FoundationWeight,p_steamID);
		}
		else if (entries[0].Contains("reciever") && entries.Length >= 1) {
			Reciever(entries, p_steamID);
		}
		else if (entries[0].Contains("reflection")) {
			Reflections(entries, p_steamID);
		}
		// Contains
		else if (entries[0].Contains("kit", StringComparison.OrdinalIgnoreCase)) {
			Kit(entries, p_steamID);
		}
		else if (entries[0].Contains("environmentlight", StringComparison.OrdinalIgnoreCase)) {
			EnvironmentLight(entries, p_steamID);
		}
		else if (entries[0].Contains("simulate", StringComparison.OrdinalIgnoreCase)) {
			Simulate(entries, p_steamID);
		}
		else if (entries[0].Contains("mark", StringComparison.OrdinalIgnoreCase)) {
			Mark(entries, p_steamID);
		}
		else if (entries[0].Contains("recall", StringComparison.OrdinalIgnoreCase)) {
			Recall(entries, p_steamID);
		}
		else if (entries[0].Contains("worldeventstop", StringComparison.OrdinalIgnoreCase)) {
			WorldEventStop(entries,p_steamID);
		}
		else if (entries[0].Contains("worldevent", StringComparison.OrdinalIgnoreCase)) {
			WorldEvent(entries,p_steamID);
		}
		else if (entries[0].Contains("print", StringComparison.OrdinalIgnoreCase)) {
			PrintCheat(entries, p_steamID);        
		}
		else if (entries[0].Contains("swimspeed", StringComparison.OrdinalIgnoreCase)) {
			SwimSpeed(entries, p_steamID);
		}
	}

	/// <summary>
	/// Handles terminal commands. Only a first word containing "cheat" does anything, and it posts
	/// a debug message only when the local Steam ID passes the remote-config dev check.
	/// </summary>
	public static void HandleTerminalCommand(string p_message, string p_commandDelimeter, CSteamID p_steamID) {
		string cheatText = p_message.Substring(p_commandDelimeter.Length, p_message.Length - 1);
		if (cheatText == string.Empty) {
			return;
		}

		string[] entries = cheatText.Split(' ');
		if (entries.Length == 0) {
			return;
		}
		if (entries[0].Contains("cheat") && RemoteConfigManager.ExternalLocalUserIsDevCheck(network.LocalSteamID)) {
			ChatManager.SendDebugChatMessage("LocalPlayer is considered a DEV.");
		}
	}

	/// <summary>
	/// Fetches the local player on demand in case Initialize ran before the player was registered.
	/// Returns false while no player exists, so callers get a plain answer instead of an exception.
	/// </summary>
	public static bool AllowCheatsForLocalPlayer() {
		if (player == null) {
			player = ComponentManager<Network_Player>.Value;
		}

		if (player == null) {
			return false;
		}

		return AllowCheatsForUser(player.steamID);
	}

	/// <summary>
	/// Grants cheats to a remote-config developer, or to any user listed in the Steam user assets
	/// with a level other than USER. The remote-config checks come first, and a hit returns at once
	/// without scanning the assets.
	/// </summary>
	public static bool AllowCheatsForUser(CSteamID cSteamID) {
		bool foundDev = false;
		bool isAdmin = false;
		LoadSteamUserSO();

		if (!steamUsers.ContainsItems()) {
			isAdmin = false;
		}

		//Dev can be loaded from remoteconfig
		if (RemoteConfigManager.validDevIds.Contains(cSteamID)) {
			foundDev = true;
		}
		else {
			foundDev = RemoteConfigManager.CheckIfUserIsDev(cSteamID);
		}

		if (foundDev) {
			return foundDev;
		}

		// Scans every asset without breaking early, so duplicate entries for one ID are harmless:
		// a single non-USER entry is enough.
		for (int i = 0; i < steamUsers.Length; i++) {
			if (steamUsers[i].ID == cSteamID.m_SteamID && steamUsers[i].userLevel != SO_SteamUser.UserLevel.USER) {
				isAdmin = true;
			}
		}

		return isAdmin;
	}

	/// <summary>
	/// Same lazy player lookup as AllowCheatsForLocalPlayer, but answers the stricter
	/// developer-only question.
	/// </summary>
	public static bool IsLocalPlayerDev() {
		if (player == null) {
			player = ComponentManager<Network_Player>.Value;
		}

		if (player == null) {
			return false;
		}

		return IsUserDev(player.steamID);
	}

	/// <summary>
	/// Differs from AllowCheatsForUser only in the asset scan: a listed user counts only at exactly
	/// DEVELOPER level, while remote-config developers pass either way.
	/// </summary>
	public static bool IsUserDev(CSteamID cSteamID) {
		bool foundDev = false;
		bool isDev = false;

		LoadSteamUserSO();

		if (RemoteConfigManager.validDevIds.Contains(cSteamID)) {
			foundDev = true;
		}
		else {
			foundDev = RemoteConfigManager.CheckIfUserIsDev(cSteamID);
		}

		if (foundDev) {
			return foundDev;
		}

		for (int i = 0; i < steamUsers.Length; i++) {
			if (steamUsers[i].ID == cSteamID.m_SteamID && steamUsers[i].userLevel == SO_SteamUser.UserLevel.DEVELOPER) {
				isDev = true;
			}
		}

		return isDev;
	}

	#region Spawn

	/// <summary>
	/// Places or clears chunk points by enum name. "clear all" clears everything, "clear X" clears
	/// the first ChunkPointType whose name contains X, and any other word adds one point of the
	/// first type whose name contains it. Enum values are tried in declaration order, and the
	/// method returns after the first match.
	/// </summary>
	static void Landmark(string[] entries, CSteamID steamID) {
		string landmarkType = entries[1];
		var chunkTypes = Enum.GetValues(typeof(ChunkPointType));
		// Default distance for the new point; the switch below shortens it for smaller landmark
		// types.
		int range = 150;
		foreach (ChunkPointType chunkPointType in chunkTypes) {
			// Needs a third word. "landmark clear" on its own falls to the else branch, which
			// looks for a type whose name contains "clear".
			if (landmarkType.Contains("clear", StringComparison.OrdinalIgnoreCase) && entries.Length >= 3) {
				string target = entries[2];
				if (target.Contains("all", StringComparison.OrdinalIgnoreCase)) {
					chunkManager.ClearAllChunkPoints();
					return;
				}

				if (!chunkPointType.ToString().Contains(target, StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				chunkManager.ClearChunkPoints(chunkPointType);

				return;
			}
			else {
				if (chunkPointType.ToString().Contains(landmarkType, StringComparison.OrdinalIgnoreCase)) {
					switch (chunkPointType) {
						case ChunkPointType.Landmark_Small:
						case ChunkPointType.Landmark_RadioTower:
							range = 50;
							break;
						case ChunkPointType.Landmark_FloatingRaft:
							range = 30;
							break;
					}

					// global:: is needed because this class has a method named Raft, which would
					// otherwise hide the type. The point is placed along the raft's normalized
					// heading times the range, e.g. 30 units for Landmark_FloatingRaft.
					chunkManager.AddChunkPointCheat(chunkPointType, global::Raft.direction.normalized * range);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Host-only creature spawner. It finds the first AI_NetworkBehaviourType whose name contains
	/// the second word, spawns the amount parsed from the entries, then stops looking. Each
	/// creature starts two units in front of the sender's feet, and the switch overrides that
	/// position per type.
	/// </summary>
	static void Spawn(string[] entries, CSteamID p_steamID) {
		if (!Dravelin_Network.IsHost) {
			return;
		}

		string entityType = entries[1];
		Network_Player playerFromID = network.GetPlayerFromID(p_steamID);
		var types = Enum.GetValues(typeof(AI_NetworkBehaviourType));
		foreach (AI_NetworkBehaviourType type in types) {
			string typeName = type.ToString();

			if (typeName.Contains(entityType, StringComparison.OrdinalIgnoreCase)) {
				int currentAmount = GetAmountFromEntries(entries, 1);
				for (int i = 0; i < currentAmount; i++) {
					// Recomputed on every pass so each spawn starts from the sender's current
					// position before any per-type override.
					Vector3 position = playerFromID.FeetPosition + playerFromID.transform.forward * 2f;

					switch (type) {
						case AI_NetworkBehaviourType.Shark:
							position = networkHostEntities.GetSharkSpawnPosition();
							break;
						case AI_NetworkBehaviourType.Rat:
							break;
						case AI_NetworkBehaviourType.PufferFish:
							position = playerFromID.FeetPosition + playerFromID.transform.forward * 4f;
							// Caps the height at -1, so a pufferfish spawned from a raft deck
							// still starts below y = -1.
							if (position.y > -1f) {
								position.y = -1f;
							}
							break;
						case AI_NetworkBehaviourType.StoneBird:
						case AI_NetworkBehaviourType.StoneBird_Caravan:
							// Adds a random 3 to 10 units on x and z and 10 units up, then raises
							// the height to at least 15. Feet at y = 2 give 12, which is lifted to
							// 15.
							position = playerFromID.FeetPosition + new Vector3(UnityEngine.Random.Range(3f,10f),10,UnityEngine.Random.Range(3f,10f));
							if(position.y < 15){
								position.y = 15;
							}
							break;
						case AI_NetworkBehaviourType.Llama:
						case AI_NetworkBehaviourType.Goat:
						case AI_NetworkBehaviourType.Chicken:
							position = playerFromID.FeetPosition + playerFromID.transform.forward;
							break;
						case AI_NetworkBehaviourType.Dolphin:
						case AI_NetworkBehaviourType.Turtle:
						case AI_NetworkBehaviourType.Stingray:
							// Searches outward from the default position. If no spot is found, the
							// whole method returns, so any remaining spawns in the count are
							// skipped too.
							if (!networkHostEntities.GetSpawnPositionDontCollideWithChunkPoint(ref position, 50f, 10)) {
								return;
							}

							break;
						case AI_NetworkBehaviourType.Whale:
							// Same search as the smaller sea creatures, with 300 in place of 50 as
							// the first argument.
							if (!networkHostEntities.GetSpawnPositionDontCollideWithChunkPoint(ref position, 300f, 10)) {
								return;
							}

							break;
						case AI_NetworkBehaviourType.BirdPack:
							if (!networkHostEntities.GetBirdpackSpawnPosition(ref position)) {
								return;
							}

							break;
					}

					AI_NetworkBehaviour networkBehaviour = networkHostEntities.CreateAINetworkBehaviour(type, position);
					// Domestic creatures are tamed right after creation.
					if (networkBehaviour is AI_NetworkBehaviour_Domestic) {
						(networkBehaviour as AI_NetworkBehaviour_Domestic)?.QuickTameLate(); // Tame the spawn
					}
				}

				return;
			}
		}
	}

	/// <summary>
	/// Sets the Uses value of the item in the local player's selected hotbar slot. It acts on the
	/// cached local player, not on the sender ID, and does nothing when the slot is empty.
	/// </summary>
	static void SetDurability(string[] entries, CSteamID p_steamID, int amount) {
		Slot selectedHotbarSlot = player.Inventory.GetSelectedHotbarSlot();

		if (selectedHotbarSlot != null && selectedHotbarSlot.HasValidItemInstance()) {
			selectedHotbarSlot.itemInstance.Uses = amount;
		}
	}

	/// <summary>
	/// With four words, the amount selects an entry in RecieverFrequency.AllFrequencies and the
	/// fourth word's digits overwrite its numbers, one digit each. The digit count must equal the
	/// number count, e.g. "472" for three numbers gives [4,7,2]. Otherwise every Reciever in the
	/// scene is set to frequency index (int)amount.
	/// </summary>
	static void Frequencies(string[] entries, CSteamID p_steamID, float amount) {
		if (entries.Length == 4) {
			string frequencyArguments = entries[3];
			RecieverFrequency frequency = RecieverFrequency.AllFrequencies[(int) amount];

			if (frequency != null && frequencyArguments.Length == frequency.numbers.Length) {
				for (int i = 0; i < frequency.numbers.Length; ++i) {
					// Char.GetNumericValue returns -1 for a character that is not a digit, and
					// that -1 is stored as is.
					int number = (int) Char.GetNumericValue(frequencyArguments.ElementAt(i));
					frequency.numbers[i] = number;
				}
			}
		}
		else {
			var allRecievers = FindObjectsOfType<Reciever>();
			for (int i = 0; i < allRecievers.Length; i++) {
				allRecievers[i].SetFrequencyIndexCheat((int) amount);
			}
		}
	}

	#endregion

	#region Debug

	/// <summary>
	/// Local-only info command. "landmark" reports the nearest active landmark, and "treasure"
	/// reports how many treasure points are found. Both checks are independent ifs, so a word
	/// containing both keywords prints both.
	/// </summary>
	static void Show(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		string type = entries[1];
		if (type.Contains("landmark")) {
			ChatTextFieldController chatTextField = ComponentManager<ChatTextFieldController>.Value;
			if (player != null && chatTextField != null) {
				Landmark closestLandmark = null;
				float distance = float.MaxValue;
				for (int i = 0; i < WorldManager.AllLandmarks.Count; i++) {
					Landmark landmark = WorldManager.AllLandmarks[i];
					if (landmark != null && landmark.gameObject.activeInHierarchy) {
						// Distance ignores height (XZ only), so a landmark straight below the
						// player counts as zero units away.
						float currentDistance = (landmark.transform.position.DistanceXZ(player.transform.position));
						if (currentDistance < distance) {
							distance = currentDistance;
							closestLandmark = landmark;
						}
					}
				}

				string output = closestLandmark == null
					? "Can't find any landmark"
					: $"Landmark Index [{closestLandmark.uniqueLandmarkIndex}] {distance:F1} units away from you.";
				chatTextField.AddUITextMessage(output, player.steamID);
			}
		}

		if (type.Contains("treasure")) {
			ChatTextFieldController chatTextField = ComponentManager<ChatTextFieldController>.Value;

			// A range of 9999 makes this a count of effectively every treasure point returned for
			// the area.
			chatTextField.AddUITextMessage("There are currently " + treasurePointManager.GetTreasurePointsInAreaTo(player.transform.position, 9999, true, true).Count + " treasurePoints", player.steamID);
		}
	}

	/// <summary>
	/// Looks a quest up by its exact second word and prints its completion flag to the local
	/// player's chat. The sender is not checked.
	/// </summary>
	static void Quest(string[] entries, CSteamID p_steamID) {
		Quest quest = QuestProgressTracker.GetQuestByName(entries[1]);
		if (quest != null) {
			ChatTextFieldController chatTextField = ComponentManager<ChatTextFieldController>.Value;
			if (player != null && chatTextField != null) {
				string output = "Quest '" + quest.questType + "' = " + quest.isQuestComplete;
				chatTextField.AddUITextMessage(output, player.steamID);
			}
		}
	}

	/// <summary>
	/// Host-only raft repositioning. Both commands move the RaftCollisionManager found under the
	/// raft's parent, which is looked up once and then cached.
	/// </summary>
	static void Raft(string[] entries, CSteamID p_steamID) {
		if (!Dravelin_Network.IsHost) {
			return;
		}

		string type = entries[1];
		if (type.Equals("unstuck")) {
			if (raftColliManager == null) {
				raftColliManager = raft.transform.parent.GetComponentInChildren<RaftCollisionManager>();
			}

			Network_Player playerFromID = network.GetPlayerFromID(p_steamID);

			if (playerFromID != null) {
				// "unstuck" moves the collision manager to the sender's position. If the sender's
				// player can't be found, it logs and changes nothing.
				raftColliManager.transform.position = playerFromID.transform.position;
			}
			else {
				Debug.Log("Unable to find player with id in cheat");
			}
		}

		if (type.Equals("target")) {
			Reciever reciever = FindObjectOfType<Reciever>();
			Vector3 targetPos = Vector3.zero;
			bool targetRaw = false;
			if (reciever != null) {
				Reciever_Dot[] recieverRadarDots = reciever.GetRecieverRadarDots();
				// Uses the first Reciever found in the scene. If several dots are targeted, the
				// last one in the array wins.
				foreach (Reciever_Dot dot in recieverRadarDots) {
					if (!dot.targetedByReciever) {
						continue;
					}

					targetPos = dot.chunkPoint.worldPosition;
					targetRaw = true;
				}
			}

			if (targetRaw) {
				// "target" needs a numeric third word, the distance to stop short of the target.
				float offSetDesired = float.Parse(entries[2]);
				Vector3 direction = (targetPos - raft.transform.position).normalized;
				// Height is zeroed after normalizing, so with a height difference the vector is
				// shorter than 1 and the stand-off shrinks with it.
				direction.y = 0;

				if (raftColliManager == null) {
					raftColliManager = raft.transform.parent.GetComponentInChildren<RaftCollisionManager>();
				}

				// Places the raft the given distance short of the target, on the raft's side. Raft
				// at (0,0,0), target (100,0,0) and offset 20 give (80,0,0).
				raftColliManager.transform.position = targetPos - (direction * offSetDesired);

				ChatManager.SendDebugChatMessage("Moving raft to reciever dot" + entries[2]);
			}
			else {
				ChatManager.SendDebugChatMessage("Unsable To: Move Raft no Rec target! ");
			}
		}
	}

	/// <summary>
	/// Host-only. Passes the second word to SetWeather; the second argument is true unless a third
	/// word contains "lerp".
	/// </summary>
	static void Weather(string[] entries, CSteamID p_steamID) {
		if (!Dravelin_Network.IsHost) {
			return;
		}

		string weatherType = entries[1];

		bool lerpEnabled = entries.Length == 3 && entries[2].Contains("lerp", StringComparison.OrdinalIgnoreCase);
		if (!weatherType.IsNullOrEmpty()) {
			weatherManager.SetWeather(weatherType, !lerpEnabled);
		}
	}

	/// <summary>
	/// Local-only. "all" unlocks every note; any other word must parse as an integer note index,
	/// and negative indexes are ignored.
	/// </summary>
	static void Notebook(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		NoteBook noteBook = ComponentManager<NoteBook>.Value;

		string type = entries[1];

		if (type.Equals("all")) {
			noteBook.UnlockAllNotes();
			return;
		}

		// int.Parse throws on text that is not a number.
		int noteToUnlock = int.Parse(type);

		if (noteToUnlock >= 0 && noteBook != null) {
			noteBook.UnlockSpecificNoteNetworked(noteToUnlock);
			ComponentManager<ChatTextFieldController>.Value.AddUITextMessage("Unlocked note: " + noteToUnlock, player.steamID);
		}
	}

	/// <summary>
	/// Local-only. "check" logs and "clear" removes all quest items. Any other word adds the parsed
	/// amount of every QuestItemType whose name contains it. The loop has no break, so a short word
	/// can add several item types at once.
	/// </summary>
	static void QuestItem(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		if (string.IsNullOrEmpty(entries[1])) {
			return;
		}

		string type = entries[1];
		if (type == "check") {
			QuestItemManager.LogAllQuestItems();
			return;
		}

		if (type == "clear") {
			QuestItemManager.ClearAllQuestItems();
			return;
		}

		QuestItemType[] questItemTypes = (QuestItemType[]) Enum.GetValues(typeof(QuestItemType));
		foreach (QuestItemType questItemType in questItemTypes) {
			if (questItemType.ToString().Contains(type, StringComparison.OrdinalIgnoreCase)) {
				int amount = GetAmountFromEntries(entries, 1);
				ComponentManager<QuestItemManager>.Value.AddQuestItemsNetworked(true, new QuestItem(QuestItemManager.GetSOQuestItemFromType(questItemType), amount));
			}
		}
	}

	#endregion

	#region Animals

	/// <summary>
	/// Local-only animal tools. "starve" zeroes and "feed" refills the hunger timer of every
	/// domestic animal, but only on the host. "changematerial" needs no host.
	/// </summary>
	public static void Animals(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		AI_NetworkBehaviour_Domestic[] animals = FindObjectsOfType<AI_NetworkBehaviour_Domestic>();
		string animalTypeValue = entries[1];
		// On a client, "starve" does not return here and goes on to the later checks.
		if (animalTypeValue.Contains("starve") && Dravelin_Network.IsHost) {
			foreach (AI_NetworkBehaviour_Domestic animal in animals) {
				animal.HungerTimer = 0f;
			}

			Debug.Log("Cheat::Starving animals");
			return;
		}

		if (animalTypeValue.Contains("feed") && Dravelin_Network.IsHost) {
			foreach (AI_NetworkBehaviour_Domestic animal in animals) {
				// Feeding sets the timer to the game mode's hunger gain value, then puts each
				// animal back into its move state.
				animal.HungerTimer = GameModeValueManager.GetCurrentGameModeValue().domesticVariables.hungerGain;
				animal.SetToMoveState();
			}

			Debug.Log("Cheat::Feeding animals");
			return;
		}

		if (animalTypeValue.Contains("changematerial")) {
			ChangeMaterial(entries, p_steamID);
		}
	}

	#endregion

	/// <summary>
	/// Local-only tuning for the flight camera. The comparisons are reversed
	/// ("acceleration".Contains(word)), so any fragment of a setting name works. "acc" selects
	/// acceleration and "off" selects targetoffset, and the first branch whose name contains the
	/// fragment wins.
	/// </summary>
	private static void Camera(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		string nameOfValue = entries[1];
		// Defaults to 1 when no third word is given; a third word that fails to parse is logged
		// and also leaves 1.
		float value = 1f;
		if (entries.Length >= 3 && !string.IsNullOrEmpty(entries[2])) {
			try {
				value = float.Parse(entries[2]);
			}
			catch (Exception e) {
				Debug.Log(e);
			}
		}

		// Typing "acceleration" lands here even though "deacceleration" also contains it, because
		// this branch is tested first; "deacc" reaches the next one.
		if ("acceleration".Contains(nameOfValue, StringComparison.OrdinalIgnoreCase)) {
			player.flightCamera.accelerationSpeed = value;
		}
		else if ("deacceleration".Contains(nameOfValue, StringComparison.OrdinalIgnoreCase)) {
			player.flightCamera.deAccelerationSpeed = value;
		}
		else if ("maxspeed".Contains(nameOfValue, StringComparison.OrdinalIgnoreCase)) {
			player.flightCamera.maxVelocity = value;
		}
		else if ("mouselerp".Contains(nameOfValue, StringComparison.OrdinalIgnoreCase)) {
			player.flightCamera.mouseLookScript.lerpSpeed = value;
		}
		else if ("target".Contains(nameOfValue, StringComparison.OrdinalIgnoreCase)) {
			if (entries.Length >= 3) {
				if (entries[2] == "null") {
					player.flightCamera.cameraLockTarget = null;
					return;
				}
				Network_Player playerFromName = network.GetPlayerFromName(entries[2]);
				player.flightCamera.cameraLockTarget = playerFromName != null ? playerFromName.transform : null;
			}
		}
		else if ("targetoffset".Contains(nameOfValue, StringComparison.OrdinalIgnoreCase)) {
			player.flightCamera.cameraOffset = value;
		}
	}

	/// <summary>
	/// Local-only item kits. Most branches check whether the kit word contains a keyword. The
	/// painting kits check the reverse, so any fragment of "painting_priverix" such as "paint"
	/// picks the priverix set, because that branch comes before "paintbrush".
	/// </summary>
	private static void Kit(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		if (entries.Length < 2) {
			return;
		}

		string kitValue = entries[1];
		if (kitValue.Contains("treasure", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Shovel", 1);
			player.Inventory.AddItem("MetalDetector", 1);
		}
		else if ("painting_priverix".Contains(kitValue, StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Placeable_Painting_Member1", 1);
			player.Inventory.AddItem("Placeable_Painting_Member2", 1);
			player.Inventory.AddItem("Placeable_Painting_Member3", 1);
			player.Inventory.AddItem("Placeable_Painting_Member4", 1);
			player.Inventory.AddItem("Placeable_Painting_Member5", 1);
			player.Inventory.AddItem("Placeable_Painting_Member6", 1);
			player.Inventory.AddItem("Placeable_Painting_Dravelin", 1);
			player.Inventory.AddItem("Placeable_Painting_Member7", 1);
		}
		else if ("painting_tangaroa".Contains(kitValue, StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Placeable_Painting_Tangaroa_1", 1);
			player.Inventory.AddItem("Placeable_Painting_Tangaroa_2", 1);
			player.Inventory.AddItem("Placeable_Painting_Tangaroa_3", 1);
			player.Inventory.AddItem("Placeable_Painting_Tangaroa_4", 1);
			player.Inventory.AddItem("Placeable_Painting_Tangaroa_5", 1);
		}
		else if (kitValue.Contains("paintbrush", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("PaintBrush", 1);
			player.Inventory.AddItem("Color_Red", 10000);
			player.Inventory.AddItem("Color_Yellow", 10000);
			player.Inventory.AddItem("Color_Blue", 10000);
			player.Inventory.AddItem("Color_Black", 10000);
			player.Inventory.AddItem("Color_White", 10000);
		}
		else if (kitValue.Contains("resources", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Scrap", 1000);
			player.Inventory.AddItem("Rope", 1000);
			player.Inventory.AddItem("Thatch", 1000);
			player.Inventory.AddItem("SeaVine", 1000);
			player.Inventory.AddItem("Stone", 1000);
			player.Inventory.AddItem("Plastic", 1000);
			player.Inventory.AddItem("Plank", 1000);
			player.Inventory.AddItem("MetalIngot", 1000);
			player.Inventory.AddItem("Nail", 1000);
		}
		else if (kitValue.Contains("flower", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Placeable_Flower_AloeVera", 100);
			player.Inventory.AddItem("Placeable_Flower_Monstera", 100);
			player.Inventory.AddItem("Placeable_Flower_Hibiscus", 100);
			player.Inventory.AddItem("Placeable_Flower_Cactus", 100);
			player.Inventory.AddItem("Placeable_Flower_Rose", 100);
			player.Inventory.AddItem("Placeable_Flower_Sunflower", 100);
			//Tangaroa
			player.Inventory.AddItem("Placeable_TangaroaPlant_1", 100);
			player.Inventory.AddItem("Placeable_TangaroaPlant_2", 100);
			player.Inventory.AddItem("Placeable_TangaroaPlant_3", 100);
			player.Inventory.AddItem("Placeable_TangaroaPlant_4", 100);
			player.Inventory.AddItem("Placeable_TangaroaPlant_5", 100);
			player.Inventory.AddItem("Placeable_TangaroaPlant_6", 100);
		}
		else if (kitValue.Contains("seedflower", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Seed_Flower_Black", 1000);
			player.Inventory.AddItem("Seed_Flower_White", 1000);
			player.Inventory.AddItem("Seed_Flower_Yellow", 1000);
			player.Inventory.AddItem("Seed_Flower_Blue", 1000);
			player.Inventory.AddItem("Seed_Flower_Red", 1000);
		}
		else if (kitValue.Contains("seed", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Seed_Banana", 500);
			player.Inventory.AddItem("Seed_Strawberry", 500);
			player.Inventory.AddItem("Seed_Birch", 500);
			player.Inventory.AddItem("Seed_Pine", 500);
			player.Inventory.AddItem("Seed_Palm", 500);
			player.Inventory.AddItem("Seed_Mango", 500);
			player.Inventory.AddItem("Seed_Watermelon", 500);
			player.Inventory.AddItem("Seed_Pineapple", 500);
		}
		else if (kitValue.Contains("armor", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Equipment_LeatherChest", 1);
			player.Inventory.AddItem("Equipment_LeatherHelmet", 1);
			player.Inventory.AddItem("Equipment_LeatherLegs", 1);
			player.Inventory.AddItem("Backpack", 1);
		}
		else if (kitValue.Contains("tiki", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Placeable_TikiPole_Feet", 1);
			player.Inventory.AddItem("Placeable_TikiPole_Mid_1", 1);
			player.Inventory.AddItem("Placeable_TikiPole_Mid_2", 1);
			player.Inventory.AddItem("Placeable_TikiPole_Top", 1);
			player.Inventory.AddItem("Placeable_TikiPole_Complete", 1);
		}
		else if (kitValue.Contains("radio", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem("Placeable_Radio", 1);
			player.Inventory.AddItem("Cassette_EDM", 1);
			player.Inventory.AddItem("Cassette_Pop", 1);
			player.Inventory.AddItem("Cassette_Rock", 1);
			player.Inventory.AddItem("Cassette_Classical", 1);
			player.Inventory.AddItem("Cassette_Elevator", 1);
		}
		else if (kitValue.Contains("cassette", StringComparison.OrdinalIgnoreCase))
		{
			player.Inventory.AddItem("Cassette_EDM", 1);
			player.Inventory.AddItem("Cassette_Pop", 1);
			player.Inventory.AddItem("Cassette_Rock", 1);
			player.Inventory.AddItem("Cassette_Classical", 1);
			player.Inventory.AddItem("Cassette_Elevator", 1);
		}
		else if (kitValue.Contains("recipebowl", StringComparison.OrdinalIgnoreCase)) {
			// Adds one result item for each valid cooking recipe asset found under
			// "CookingPot_RecipeAssets".
			SO_CookingTable_Recipe[] assets = Resources.LoadAll<SO_CookingTable_Recipe>("CookingPot_RecipeAssets");
			foreach (SO_CookingTable_Recipe recipe in assets) {
				if (recipe.IsValid) {
					player.Inventory.AddItem(recipe.Result.UniqueName, 1);
				}
			}
		}
		else if (kitValue.Contains("recipepaper", StringComparison.OrdinalIgnoreCase)) {
			SO_CookingTable_Recipe[] assets = Resources.LoadAll<SO_CookingTable_Recipe>("CookingPot_RecipeAssets");
			foreach (SO_CookingTable_Recipe recipe in assets) {
				if (recipe.IsValid) {
					// Builds the placeable recipe name from the text after the last underscore of
					// the asset name. An asset named "A_B_Soup" gives "Placeable_Recipe_Soup".
					player.Inventory.AddItem("Placeable_Recipe_" + recipe.name.Split('_').Last(), 1);
				}
			}
		}
		else if (kitValue.Contains("foodraw", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem(ItemManager.GetItemByIndex(15).UniqueName, 5); //Banana
			player.Inventory.AddItem(ItemManager.GetItemByIndex(129).UniqueName, 5); //Mango
			player.Inventory.AddItem(ItemManager.GetItemByIndex(98).UniqueName, 5); //Orange
			player.Inventory.AddItem(ItemManager.GetItemByIndex(289).UniqueName, 5); //Pineapple
			player.Inventory.AddItem(ItemManager.GetItemByIndex(131).UniqueName, 5); //Strawberry
			player.Inventory.AddItem(ItemManager.GetItemByIndex(16).UniqueName, 5); //Watermelon
			player.Inventory.AddItem(ItemManager.GetItemByIndex(132).UniqueName, 5); //RawBacon
			player.Inventory.AddItem(ItemManager.GetItemByIndex(17).UniqueName,5); //RawFish
			player.Inventory.AddItem(ItemManager.GetItemByIndex(130).UniqueName, 5); //RawSteak
			player.Inventory.AddItem(ItemManager.GetItemByIndex(18).UniqueName, 5); //Egg
													//Tangaroa animals
			player.Inventory.AddItem(ItemManager.GetItemByIndex(138).UniqueName, 5); //RawSharkMeat

		}
		else if (kitValue.Contains("foodcooked", StringComparison.OrdinalIgnoreCase)) {
			player.Inventory.AddItem(ItemManager.GetItemByIndex(11).UniqueName, 5); //Banana
			player.Inventory.AddItem(ItemManager.GetItemByIndex(135).UniqueName, 5); //Mango
			player.Inventory.AddItem(ItemManager.GetItemByIndex(99).UniqueName, 5); //Orange
			player.Inventory.AddItem(ItemManager.GetItemByIndex(288).UniqueName, 5); //Pineapple
			player.Inventory.AddItem(ItemManager.GetItemByIndex(136).UniqueName, 5); //Strawberry
			player.Inventory.AddItem(ItemManager.GetItemByIndex(12).UniqueName, 5); //Watermelon
			player.Inventory.AddItem(ItemManager.GetItemByIndex(134).UniqueName, 5); //Bacon
			player.Inventory.AddItem(ItemManager.GetItemByIndex(13).UniqueName, 5); //Cooked Fish
			player.Inventory.AddItem(ItemManager.GetItemByIndex(133).UniqueName, 5); //Steak
			player.Inventory.AddItem(ItemManager.GetItemByIndex(14).UniqueName, 5); //Sunny Side Up
													//Tangaroa animals
			player.Inventory.AddItem(ItemManager.GetItemByIndex(137).UniqueName, 5); //Cooked Shark Meat

		}
	}

	/// <summary>
	/// Local-only. Stores the player's current position for Recall; the mark is shared static state
	/// and is not saved.
	/// </summary>
	static void Mark(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		markLocation = player.transform.position;

		ChatManager.SendDebugChatMessage("'Marking' Position : " + markLocation);
	}

	/// <summary>
	/// Moves the player to the stored mark. Without an earlier Mark, markLocation is still
	/// Vector3.zero, the world origin.
	/// </summary>
	static void Recall(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		player.transform.position = markLocation;

		ChatManager.SendDebugChatMessage("'Recalling to' Position : " + markLocation);
	}

	/// <summary>
	/// Host-only. Starts every world event whose type name contains the second word; the loop has
	/// no break, so one fragment can start several events. An event that is already active only
	/// gets a chat notice.
	/// </summary>
	static void WorldEvent(string[] entries, CSteamID p_steamID) {
		if (!Dravelin_Network.IsHost) {
			return;
		}

		var types = Enum.GetValues(typeof(SO_WorldEvent.WorldEventType));
		foreach (SO_WorldEvent.WorldEventType type in types) {
			string typeName = type.ToString();
			if (typeName.Contains(entries[1], StringComparison.OrdinalIgnoreCase)) {
				WorldEventManager worldEventManager = ComponentManager<WorldEventManager>.Value;
				WorldEvent worldEvent = WorldEventManager.GetWorldEventFromType(type);

				// Because forceEvent is true, the start goes ahead whether or not IsEventStartable
				// passes. The restrictions are still evaluated, but their results do not affect
				// the decision.
				bool forceEvent = true;

				if (worldEvent.eventData.IsEventStartable() || forceEvent) {
					if (forceEvent) {
						foreach (Restriction restriction in worldEvent.eventData.eventStartRestrictions) {
							restriction.IsRestricted(worldEvent);
						}
					}

					if (worldEvent.isActive) {
						ChatManager.SendDebugChatMessage("event via cheat is already active!: " + worldEvent.eventData.worldEventType + " Forcing: " + forceEvent);
					}
					else {
						worldEventManager.StartEvent(worldEvent);
						ChatManager.SendDebugChatMessage("Starting event via cheat: " + worldEvent.eventData.worldEventType + " Forcing: " + forceEvent);
					}
				}
				else {
					ChatManager.SendDebugChatMessage("Unable to start event " + worldEvent.eventData.worldEventType + " was restricted");
				}
			}
		}
	}

	/// <summary>
	/// Local-only. Looks for a ragdoll collider up to 15 units under the cursor, follows its
	/// redirect to the entity, and assigns that entity's RareMaterial. The material index comes
	/// from the third word when it parses as a uint, otherwise it is random.
	/// </summary>
	public static void ChangeMaterial(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		// The mask has only the bit for the "Ragdoll" layer set, so no other layer can be hit.
		if (Helper.HitAtCursor(out RaycastHit hit, 15f, 1 << LayerMask.NameToLayer("Ragdoll"))) {
			Network_Entity_Redirect redirect = hit.collider.transform.GetComponentInParent<Network_Entity_Redirect>();

			if (redirect != null) {
				Network_Entity entity = redirect.entity;
				if (entity != null) {
					RareMaterial rareMaterial = entity.GetComponentInChildren<RareMaterial>();

					if ((entries.Length > 2) && (entries[2] != string.Empty)) {
						if (uint.TryParse(entries[2], out uint index)) {
							rareMaterial.AssignSpecificMaterial(index);
						}
						else {
							rareMaterial.AssignRandomRareMaterial();
						}
					}
					else {
						rareMaterial.AssignRandomRareMaterial();
					}

					// After the local change, the host sends the material to all other peers,
					// while a client sends it only to the host. Either way the message carries the
					// entity's AI object index, so the entity must have an AI_NetworkBehaviour.
					if (Dravelin_Network.IsHost) {
						network.RPC(new Message_RareMaterial(Messages.RareMaterial, network.NetworkIDManager, entity.gameObject.GetComponent<AI_NetworkBehaviour>().ObjectIndex, rareMaterial), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					}
					else {
						network.SendP2P(network.HostID, new Message_RareMaterial(Messages.RareMaterial, network.NetworkIDManager, entity.gameObject.GetComponent<AI_NetworkBehaviour>().ObjectIndex, rareMaterial), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					}
				}
			}
		}
		else {
			ChatManager.LocalDebugChatMessage("Unable to find valid target to change material on, are you aiming at one?");
		}
	}

	/// <summary>
	/// Host-only. Stops every world event whose type name contains the second word, posting a chat
	/// line for each.
	/// </summary>
	static void WorldEventStop(string[] entries, CSteamID p_steamID) {
		if (!Dravelin_Network.IsHost) {
			return;
		}

		var types = Enum.GetValues(typeof(SO_WorldEvent.WorldEventType));
		foreach (SO_WorldEvent.WorldEventType type in types) {
			string typeName = type.ToString();
			if (typeName.Contains(entries[1], StringComparison.OrdinalIgnoreCase)) {
				WorldEventManager worldEventManager = ComponentManager<WorldEventManager>.Value;
				WorldEvent worldEvent = WorldEventManager.GetWorldEventFromType(type);
				ChatManager.SendDebugChatMessage("Stopping event via cheat:" + worldEvent.eventData.worldEventType);
				worldEventManager.StopEvent(worldEvent);
			}
		}
	}

	/// <summary>
	/// Local-only. "worldevent" lists active event types separated by " / ". Any fragment of
	/// "gametime", such as "time", prints the time played to one decimal place.
	/// </summary>
	static void PrintCheat(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		if (entries[1].Contains("worldevent", StringComparison.OrdinalIgnoreCase)) {
			string output = "Active Events Are: ";
			foreach (WorldEvent worldEvent in WorldEventManager.worldEvents) {
				if (worldEvent.isActive) {
					output += $"{worldEvent.eventData.worldEventType} / ";
				}
			}

			ChatManager.SendDebugChatMessage(output);
		}
		else if ("gametime".Contains(entries[1], StringComparison.OrdinalIgnoreCase)) {
			ChatManager.SendDebugChatMessage("GameTime = " + GameManager.TimePlayed.ToString("F1"));
		}
	}

	/// <summary>
	/// Local-only. Flips the TurboSwim flag read elsewhere and announces the new value.
	/// </summary>
	private static void SwimSpeed(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		TurboSwim = !TurboSwim;
		ChatManager.SendDebugChatMessage("Setting Turbo Swim to: " + TurboSwim);
	}

	/// <summary>
	/// Local-only. "pickup" needs a numeric third word as a radius. "motorweight" prints motor
	/// strength, foundation weight and anchor count.
	/// </summary>
	static void Simulate(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		string type = entries[1];
		if (type.Contains("pickup")) {
			float range = float.Parse(entries[2]);
			// A sphere of the given radius is cast upward without limit on the item mask, triggers
			// included, so it catches items around and above the player. Each hit carrying a
			// PickupItem is picked up.
			RaycastHit[] hits = Physics.SphereCastAll(player.transform.position, range, Vector3.up, float.PositiveInfinity, LayerMasks.MASK_Item, QueryTriggerInteraction.Collide);
			foreach (var hit in hits) {
				PickupItem pickupItem = hit.transform.gameObject.GetComponent<PickupItem>();
				if (pickupItem != null) {
					player.PickupScript.PickupItemByType(pickupItem, true);
				}
			}
		}
		else if (type.Contains("motorweight")) {
			ChatManager.SendDebugChatMessage("MotorStenght : " + RaftVelocityManager.motorStrength + " Raft Weight : " + RaftWeightManager.FoundationWeight + "Raft Anchors :" + raft.AnchorCount);
		}
	}

	/// <summary>
	/// Local-only reflection switches. With no argument it toggles ForceReflectionsOff; "on" and
	/// "off" set the flag; "follow" and "sphere" change the reflection sphere under the player's
	/// ReflectionProbeUpdater.
	/// </summary>
	static void Reflections(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		string subValue = string.Empty;
		if (entries.Length >= 2) {
			subValue = entries[1];
		}

		ReflectionProbeUpdater reflectionProbeUpdater = player.GetComponentInChildren<ReflectionProbeUpdater>(true);

		// Has to be checked first, because "sphere".Contains("") is true and the last branch would
		// otherwise catch an empty argument.
		if (subValue == string.Empty) {
			ForceReflectionsOff = !ForceReflectionsOff;
			ChatManager.LocalDebugChatMessage("Reflections = " + (ForceReflectionsOff ? "Off" : "On"));
		}
		else if (subValue.Contains("on", StringComparison.OrdinalIgnoreCase)) {
			ForceReflectionsOff = false;
			ChatManager.LocalDebugChatMessage("Reflections = On");
		}
		else if (subValue.Contains("off", StringComparison.OrdinalIgnoreCase)) {
			ForceReflectionsOff = true;
			ChatManager.LocalDebugChatMessage("Reflections = Off");
		}
		else if (subValue.Contains("follow", StringComparison.OrdinalIgnoreCase)) {
			if (reflectionProbeUpdater != null) {
				// Moves the sphere one unit in front of the player. It then swaps its parent
				// between the updater and the player's parent, so each "follow" flips between
				// following and staying put.
				reflectionProbeUpdater.reflectionSphere.transform.position = player.transform.position + player.transform.forward;

				if (reflectionProbeUpdater.reflectionSphere.transform.parent == reflectionProbeUpdater.transform) {
					reflectionProbeUpdater.reflectionSphere.transform.SetParentSafe(player.transform.parent);
				}
				else {
					reflectionProbeUpdater.reflectionSphere.transform.SetParentSafe(reflectionProbeUpdater.transform);
				}

				ChatManager.LocalDebugChatMessage("Reflection sphere follow = " + ((reflectionProbeUpdater.reflectionSphere.transform.parent == reflectionProbeUpdater.transform) ? "On" : "Off"));
			}
		}
		else if ("sphere".Contains(subValue, StringComparison.OrdinalIgnoreCase)) {
			if (reflectionProbeUpdater != null) {
				// Toggles the sphere on or off. On activation it is placed in front of the player
				// and parented to the updater again, so it starts out following.
				reflectionProbeUpdater.reflectionSphere.gameObject.SetActiveSafe(!reflectionProbeUpdater.reflectionSphere.gameObject.activeSelf);
				if (reflectionProbeUpdater.reflectionSphere.gameObject.activeSelf) {
					reflectionProbeUpdater.reflectionSphere.transform.position = player.transform.position + player.transform.forward;
					reflectionProbeUpdater.reflectionSphere.transform.SetParentSafe(reflectionProbeUpdater.transform);
				}

				ChatManager.LocalDebugChatMessage("Reflection sphere = " + (reflectionProbeUpdater.reflectionSphere.gameObject.activeSelf ? "On" : "Off"));
			}
		}
	}

	/// <summary>
	/// Local-only. Toggles the point light of the player's environment light manager and reports
	/// its new state.
	/// </summary>
	static void EnvironmentLight(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		PlayerEnvironmentLightManager envLightmanager = player.GetComponentInChildren<PlayerEnvironmentLightManager>(true);
		envLightmanager.pointLight.gameObject.SetActiveSafe(!envLightmanager.pointLight.gameObject.activeSelf);
		ChatManager.LocalDebugChatMessage("Environment light = " + (envLightmanager.pointLight.gameObject.activeSelf ? "On" : "Off"));
	}

	/// <summary>
	/// Toggles ForceRecieverToggle when the second word contains "force". The sender is not
	/// checked.
	/// </summary>
	static void Reciever(string[] entries, CSteamID p_steamID) {
		string type = entries[1];
		if (type.Contains("force")) {
			ForceRecieverToggle = !ForceRecieverToggle;
			ChatManager.LocalDebugChatMessage("Setting Reciever Mode-Forced:" + ForceRecieverToggle);
		}
	}

	/// <summary>
	/// Set by Initialize from the local player's permission check.
	/// </summary>
	public static bool UseCheats = false;
	public static bool UseGodMode = false;

	/// <summary>
	/// Local-only. Any fragment of "achievements" resets achievements. Any fragment of
	/// "interactables" calls ResetFromCheat on every QuestEventBase in the scene. Achievements is
	/// tested first, so a fragment in both words, such as "a", resets achievements.
	/// </summary>
	static void Reset(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		string target = entries[1];

		if ("achievements".Contains(target, StringComparison.OrdinalIgnoreCase)) {
			AchievementHandler.ResetAchievements();
			ChatManager.LocalDebugChatMessage("Achievements has been reset");
		}
		else if ("interactables".Contains(target, StringComparison.OrdinalIgnoreCase)) {
			QuestEventBase[] questEventBases = FindObjectsOfType<QuestEventBase>();
			foreach (QuestEventBase questEventBase in questEventBases) {
				questEventBase.ResetFromCheat();
			}

			ChatManager.LocalDebugChatMessage("Interactables has been reset");
		}
	}

	#region Raft Controls

	/// <summary>
	/// Deals 9999 damage, with EntityType.Player as the damage type, to every Network_Entity found
	/// in the scene through the Network_Host component.
	/// </summary>
	static void Nuke() {
		Network_Entity[] entities = FindObjectsOfType<Network_Entity>();
		if (entities.Length > 0) {
			foreach (var entity in entities) {
				ComponentManager<Network_Host>.Value.DamageEntity(entity, entity.transform, 9999, entity.transform.position, Vector3.up, EntityType.Player, null);
			}
		}
	}

	#endregion

	/// <summary>
	/// Moves the local player to the raft bed, the nearest treasure, a named remote player or an
	/// object of interest. With three words it moves the first named player to the second. Most
	/// targets only fill targetPosition, and the move happens once at the end.
	/// </summary>
	static void Teleport(string[] entries, CSteamID p_steamID) {
		string target = entries[1];
		Vector3 nullVector = Vector3.zero;
		Vector3 targetPosition = Vector3.zero;
		bool changeToRaftParent = false;

		// The raft target is the object tagged "RespawnPointBed"; the player is parented to the
		// raft's pivot so the position follows the raft.
		if (IsSteamIDLocalPlayer(p_steamID) && target.Contains("raft", StringComparison.OrdinalIgnoreCase)) {
			GameObject respawnPoint = GameObject.FindWithTag("RespawnPointBed");

			if (respawnPoint != null) {
				targetPosition = respawnPoint.transform.position;
				changeToRaftParent = true;
			}
		}
		else if (IsSteamIDLocalPlayer(p_steamID) && target.Contains("selection", StringComparison.OrdinalIgnoreCase)) {
		}
		else if (IsSteamIDLocalPlayer(p_steamID) && target.Contains("treasure", StringComparison.OrdinalIgnoreCase)) {
			float outDistance;
			// Treasure is the one target that moves the player right away, 3 units above the
			// closest point, without reparenting.
			TreasurePoint closestLocation = treasurePointManager.GetClosestTreasurePointTo(player.FeetPosition, 9999f, false, true, out outDistance);
			ChatTextFieldController chatTextField = ComponentManager<ChatTextFieldController>.Value;
			if (closestLocation != null) {
				player.transform.position = closestLocation.transform.position + Vector3.up * 3f; 
				chatTextField.AddUITextMessage("Teleporting to closest treasure", p_steamID);
			}
			else {
				chatTextField.AddUITextMessage("Unable To find treasurePoint via cheat", p_steamID);
			}
		}
		else if (IsSteamIDLocalPlayer(p_steamID) && entries.Length == 2) {
			//Check if we are Teleporting to a player.
			Network_Player targetPlayerModel = GetPlayerFromName(target);
			if (targetPlayerModel != null) {
				targetPosition = targetPlayerModel.transform.position;
				// Keeps raft parenting in step with the target player, so landing beside someone
				// on the raft also attaches you to it.
				changeToRaftParent = targetPlayerModel.transform.ParentedToRaft();
			}
			else //If we are not trying to teleport to a player then we are trying to teleport to landmarks
			{
				var types = Enum.GetValues(typeof(ObjectOfInterestType));
				// When no remote player matches, the first ObjectOfInterestType name containing
				// the word is used, and the search stops there whether it succeeds or not. An
				// inactive object only gets a chat message.
				foreach (ObjectOfInterestType type in types) {
					string typeName = type.ToString();

					if (typeName.Contains(target, StringComparison.OrdinalIgnoreCase)) {
						Transform landmark = ObjectManager.GetObjectOfInterest(type);
						if (landmark != null) {
							if (!landmark.gameObject.activeInHierarchy) {
								ChatManager.SendDebugChatMessage("Location " + type + " is not active in hierarchy");
								break;
							}

							targetPosition = landmark.position;
							changeToRaftParent = false;
						}

						break;
					}
				}
			}
		}
		else if (entries.Length == 3) //If you do /tp [player] [player]
		{
			// The two-player form has no local-sender check and returns without touching the
			// caller.
			string targetPlayerName = entries[2];
			Network_Player targetPlayerModelOne = GetPlayerFromName(target);
			Network_Player targetPlayerModelTwo = GetPlayerFromName(targetPlayerName);

			if ((targetPlayerModelOne != null) && (targetPlayerModelTwo != null)) {
				// Player one keeps raft parenting only if already on the raft, and is switched to
				// ground control before being moved to player two.
				targetPlayerModelOne.transform.SetParentSafe(targetPlayerModelOne.transform.ParentedToRaft() ? GameManager.Singleton.lockedPivot : null);
				targetPlayerModelOne.PersonController.SwitchControllerType(global::ControllerType.Ground);
				targetPlayerModelOne.transform.position = targetPlayerModelTwo.transform.position;
			}

			return;
		}

		// Vector3.zero means no target was found, so a target that sits exactly at the world
		// origin is skipped as well.
		if (targetPosition != nullVector) {
			player.transform.SetParentSafe(changeToRaftParent ? GameManager.Singleton.lockedPivot : null);
			player.PersonController.SwitchControllerType(global::ControllerType.Ground);
			player.transform.position = targetPosition;
		}
	}

	/// <summary>
	/// Local-only. Sets the block under the cursor to a fraction of its maximum health, truncated
	/// to an int, then syncs it. An amount of 0.5 on a 400-health block gives 200.
	/// </summary>
	private static void SetBlockHealth(float amount, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		if (Helper.HitAtCursor(out RaycastHit hit, Player.UseDistance, LayerMasks.MASK_Block)) {
			Block block = hit.transform.GetComponentInParent<Block>();
			if (block != null) {
				block.SetHealth((int) (block.MaxHealth * amount));
				BlockCreator.UpdateHealthNetwork(block);
			}
		}
	}

	#region World Shift

	/// <summary>
	/// Host-only. Resets the world shift back to center if a WorldShiftManager exists.
	/// </summary>
	static void WorldShift(CSteamID p_steamID) {
		if (!Dravelin_Network.IsHost) {
			return;
		}

		WorldShiftManager worldShift = FindObjectOfType<WorldShiftManager>();
		if (worldShift != null) {
			worldShift.ResetToCenter();
		}
	}

	#endregion

	#region Helper

	/// <summary>
	/// Compares against the cached local player, so Initialize must already have set player or this
	/// throws.
	/// </summary>
	static bool IsSteamIDLocalPlayer(CSteamID p_steamID) {
		//Check if the one using the codes is you.
		return (player.steamID == p_steamID);
	}

	/// <summary>
	/// Searches only remote users, so the local player is never found. It returns the first player
	/// whose name contains the text, ignoring case, in dictionary order. "al" would match the first
	/// of two players named "Alex" and "Sal".
	/// </summary>
	private static Network_Player GetPlayerFromName(string name) {
		if ((network != null) && (network.remoteUsers != null)) {
			foreach (Network_Player player in network.remoteUsers.Values) {
				if (player.characterSettings.Name.Contains(name, StringComparison.OrdinalIgnoreCase)) {
					return player;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Shared by Mark and Recall; starts at the origin.
	/// </summary>
	private static Vector3 markLocation = Vector3.zero;
	public static bool ForceRecieverToggle = false;
	public static bool ForceReflectionsOff = false;
	public static bool TurboSwim = false;
	public static float FireworkLifeTime = 0;
	public static Raft raft;
	private static CanvasHelper canvas;
	private static Network_Player player;
	private static WeatherManager weatherManager;
	private static Network_Host_Entities networkHostEntities;
	private static ChunkManager chunkManager;
	/// <summary>
	/// Looked up lazily by the Raft command and kept from then on.
	/// </summary>
	private static RaftCollisionManager raftColliManager;
	private static TreasurePointManager treasurePointManager;

	#endregion

	private static Dravelin_Network network;
	/// <summary>
	/// Filled once by LoadSteamUserSO and read by both permission checks.
	/// </summary>
	private static SO_SteamUser[] steamUsers;
	private static RemoteConfigManager remoteConfigManager;
}
