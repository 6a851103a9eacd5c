using TMPro;
using UnityEngine;

// The run's distance and coins, shown once the in-game buttons are out of the way.
public class DestinationPointer : MonoBehaviour
{
    public TextMeshProUGUI distanceText;
    public TextMeshProUGUI coinsText;

    public void Reset()
    {
        SetActive(false);
        Refresh();
    }

    public void AddCoins(int coins)
    {
        Refresh();
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        Refresh();
    }

    void Update()
    {
        Refresh();
    }

    // Reads GameManager, so a continued run shows the coins it kept.
    void Refresh()
    {
        var gm = GameManager.i;
        if (distanceText != null)
            distanceText.text = Mathf.RoundToInt(gm.GetDistanceWalkedThisRun()) + gm.settings.game.measurementString;
        if (coinsText != null)
            coinsText.text = gm.coinsCollectedThisRun.ToString();
    }
}
