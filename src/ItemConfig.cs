/*
 * An item's id and name; its type is derived from the id, with the two currency ids mapping to
 * COIN and DIAMOND and every other id to ITEM.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemConfig
{
	public int itemId;
	public string itemName;
	public ItemType itemType
	{
		get
		{
			if (itemId == ConstGameData.COIN_ITEM_ID)
				return ItemType.COIN;
			else if (itemId == ConstGameData.DIAMOND_ITEM_ID)
				return ItemType.DIAMOND;
			else
				return ItemType.ITEM;
		}
	}
}
