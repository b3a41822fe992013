using UnityEngine;

/// <summary>
/// The items a daily gift can hold.
/// </summary>
[CreateAssetMenu(fileName = "Inventory", menuName = "Item/Inventory")]
public class InventoryAsset : ScriptableObject
{
    public GameItem[] items;

    public GameItem ReturnRandomGift()
    {
        return items[Random.Range(0, items.Length)];
    }
}
