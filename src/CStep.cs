using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One step of a project: its items (each shown at its OrderNo), the orders (OrderTable[n] is order
/// n: duration, audio, camera) and an optional looping background sound.
/// </summary>
public class CStep {
	public CStep() {
		Items = new List<CItem>();
		OrderTable = new List<COrder>();
	}

	public List<CItem> Items { get; set; }
	public CSound BackgroundSound { get; set; }
	public List<COrder> OrderTable { get; set; }

	public bool ExistsItem(int pItemId) {
		return FindItem(pItemId) != null;
	}

	public CItem FindItem(int pItemId) {
		return Items.Find(item => item.ItemId == pItemId);
	}

	public List<CItem> FindItemsAtOrder(int pOrderNo) {
		return Items.FindAll(item => item.OrderNo == pOrderNo);
	}

	// A character is an item that holds per-order moves (CCharController.CharTrans) in its DataTable.
	private static bool IsCharacter(CItem pItem) {
		return pItem.DataTable != null && pItem.DataTable.Count > 0;
	}

	public bool CharacterExists() {
		return Items.Exists(IsCharacter);
	}

	public List<CObject> GetCharacters() {
		List<CObject> characters = new List<CObject>();
		foreach (CItem item in Items) {
			if (!IsCharacter(item))
				continue;
			CObject obj = IOManager.GetInstantiatedObject(item.ItemId);
			if (obj)
				characters.Add(obj);
		}
		return characters;
	}
}
