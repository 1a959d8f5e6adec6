using System;
using System.Linq;
using Steamworks;
using UnityEngine;

public partial class Cheat {
	static void Give(string[] entries, CSteamID p_steamID) {
		if (!IsSteamIDLocalPlayer(p_steamID)) {
			return;
		}

		Item_Base item = GetItemFromName(entries[1]);
		if (item == null) {
			ChatManager.LocalDebugChatMessage("Unable to find item: " + entries[1]);
			return;
		}

		player.Inventory.AddItem(item.UniqueName, GetAmountFromEntries(entries, 1));
	}

	static void Set(string[] entries, CSteamID p_steamID) {
		string type = entries[1];
		if (!float.TryParse(entries[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float amount)) {
			return;
		}

		if ("time".Contains(type, StringComparison.OrdinalIgnoreCase)) {
			if (Dravelin_Network.IsHost) {
				ComponentManager<Network_Host>.Value.skyController.timeOfDay.hour = Mathf.Repeat(amount, 24f);
			}
		}
		else if ("frequency".Contains(type, StringComparison.OrdinalIgnoreCase)) {
			Frequencies(entries, p_steamID, amount);
		}
		else if ("blockhealth".Contains(type, StringComparison.OrdinalIgnoreCase)) {
			SetBlockHealth(amount, p_steamID);
		}
		else if ("durability".Contains(type, StringComparison.OrdinalIgnoreCase) && IsSteamIDLocalPlayer(p_steamID)) {
			SetDurability(entries, p_steamID, (int) amount);
		}
		else if ("fireworklifetime".Contains(type, StringComparison.OrdinalIgnoreCase) && IsSteamIDLocalPlayer(p_steamID)) {
			FireworkLifeTime = amount;
		}
		else if ("godmode".Contains(type, StringComparison.OrdinalIgnoreCase) && IsSteamIDLocalPlayer(p_steamID)) {
			UseGodMode = amount > 0;
		}
	}

	static void Build(string[] entries, CSteamID p_steamID) {
		if (!Dravelin_Network.IsHost || entries.Length < 2) {
			return;
		}

		Item_Base item = GetItemFromName(entries[1]);
		Network_Player playerFromID = network.GetPlayerFromID(p_steamID);
		if (item == null || playerFromID == null) {
			return;
		}

		Vector3 position = GameManager.Singleton.lockedPivot.InverseTransformPoint(playerFromID.FeetPosition + playerFromID.transform.forward * 2f);
		player.BlockCreator.CreateBlockCheat(item, position, Vector3.zero);
	}

	static int GetAmountFromEntries(string[] entries, int defaultAmount) {
		if (entries.Length >= 3 && int.TryParse(entries[2], out int amount) && amount > 0) {
			return amount;
		}

		return defaultAmount;
	}

	static Item_Base GetItemFromName(string name) {
		Item_Base[] items = ItemManager.GetAllItems().ToArray();
		return items.FirstOrDefault(item => item.UniqueName.Equals(name, StringComparison.OrdinalIgnoreCase))
			?? items.FirstOrDefault(item => item.UniqueName.Contains(name, StringComparison.OrdinalIgnoreCase));
	}
}
