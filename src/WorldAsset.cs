/*
 * Per-world data asset: tower material and winning score that Stage applies, created from the
 * "World" asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "World", order = 1)]
public class WorldAsset : ScriptableObject
{
    public string objectName = "New World";
    public Material towerMaterial;
    public Color colorTower = Color.white;
    public int levelScore;
}
