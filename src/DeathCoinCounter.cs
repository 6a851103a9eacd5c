using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The death menu's coin total, counting up from the coins before the run to the new total.
/// </summary>
public class DeathCoinCounter : MonoBehaviour
{
    public TextMeshProUGUI text;
    public float delay = .5f;
    public float duration = 1f;

    int _from;

    public void Init()
    {
        StopAllCoroutines();
        _from = ProgressManager.GetCoins();
        text.text = _from.ToString();
    }

    // Follows the saved coins while the death menu shows: an add counts up, a removal shows the new total.
    void OnEnable()
    {
        ProgressManager.onCoinsAddedEvent += OnCoinsAdded;
        ProgressManager.onCoinsRemovedEvent += Init;
    }

    void OnDisable()
    {
        ProgressManager.onCoinsAddedEvent -= OnCoinsAdded;
        ProgressManager.onCoinsRemovedEvent -= Init;
    }

    void OnCoinsAdded(int amount)
    {
        Animate();
    }

    public void Animate()
    {
        var to = ProgressManager.GetCoins();
        if (_from == to) return;
        StopAllCoroutines();
        StartCoroutine(Count(_from, to));
        _from = to;
    }

    IEnumerator Count(int from, int to)
    {
        if (from == to) yield break;
        yield return new WaitForSeconds(delay);
        SoundManager.i.Play(SoundManager.i.coinStart);
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            text.text = Mathf.RoundToInt(Mathf.Lerp(from, to, t / duration)).ToString();
            yield return null;
        }
        text.text = to.ToString();
        SoundManager.i.Play(SoundManager.i.coinEnd);
    }
}
