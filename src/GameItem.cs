/*
 * Item data asset, created from the Item menu, with an icon, texts and an inventorable flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameItem", menuName = "Item/GameItem")]
public class GameItem : ScriptableObject
{
    public Sprite icon;
    public string name;
    public string description;
    public bool inventorable;
}
