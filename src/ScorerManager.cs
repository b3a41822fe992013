using TMPro;
using UnityEngine;

/// <summary>
/// Coin and gem counters of the HUD, with the pop-text prefabs the pickups spawn.
/// </summary>
public class ScorerManager : Singleton<ScorerManager>
{
    public GameObject scorePopTextCoin;
    public GameObject scorePopTextGem;
    public Transform coins;
    public Transform gems;
    public GameObject keyImage;

    public void CoinReward()
    {
        Reward("Coins", coins);
    }

    public void DiamondReward()
    {
        Reward("Gems", gems);
    }

    void Reward(string key, Transform counter)
    {
        int total = PlayerPrefs.GetInt(key, 0) + 1;
        PlayerPrefs.SetInt(key, total);
        counter.GetComponentInChildren<TextMeshProUGUI>().text = total.ToString();
    }
}
