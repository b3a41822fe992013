using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Items won from gifts, by name, with how many are left.
/// </summary>
public class InventoryManager : Singleton<InventoryManager>
{
    public struct ItemDictionary
    {
        public GameItem item;
        public int number;
    }

    public InventoryAsset inventoryAsset;

    public Dictionary<string, ItemDictionary> inventoryDictionary = new Dictionary<string, ItemDictionary>();

    public static bool usingAntiGravityOnThisLevel;

    public bool IsInventoryEmpty()
    {
        foreach (ItemDictionary entry in inventoryDictionary.Values)
        {
            if (entry.number > 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Only inventorable items are kept; others are used when won.
    /// </summary>
    public bool TryAddToInventory(GameItem gameItem)
    {
        if (!gameItem.inventorable)
            return false;

        ItemDictionary entry;
        inventoryDictionary.TryGetValue(gameItem.name, out entry);
        entry.item = gameItem;
        entry.number++;
        inventoryDictionary[gameItem.name] = entry;
        return true;
    }
}
