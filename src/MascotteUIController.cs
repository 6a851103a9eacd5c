using System.Collections;
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// The mascot's speech: a random line of a MascotteEntrySO (terms I2Lprefix + 1..count), typed out
/// while the mascot talks. The last line is shared, so the share screens can say it again.
/// </summary>
public class MascotteUIController : MonoBehaviour
{
    public TextMeshProUGUI text;
    public float charDelay = .03f;
    public bool isFinished = true;

    static string _lastText = "";

    /// <summary>
    /// key is the moment ("death.fire", "death.roomba"); subKey "death" is the default line, and
    /// another subKey ("death.dogpoop") takes the place of the key's entry when it has one.
    /// </summary>
    public void ShowText(string key, string subKey)
    {
        var entry = Find(subKey == "death" ? key : subKey) ?? Find(key) ?? Find(subKey);
        _lastText = (entry == null ? null : LocalizationManager.GetTranslation(entry.I2Lprefix + Random.Range(1, entry.count + 1))) ?? "";
        ShowLastText(true, true);
    }

    static MascotteEntrySO Find(string key)
    {
        MascotteEntrySO entry;
        return MascotteManager.i.dictionary.TryGetValue(key.ToLower(), out entry) ? entry : null;
    }

    /// <summary>
    /// talk: typed out with the mascot talking, else shown at once; final: the mascot ends with its
    /// final words rather than going straight back to idle.
    /// </summary>
    public void ShowLastText(bool talk, bool final)
    {
        StopAllCoroutines();
        StartCoroutine(Say(talk, final));
    }

    IEnumerator Say(bool talk, bool final)
    {
        isFinished = false;
        var mascot = MascotteManager.i;
        if (talk) mascot.SetState(MascotteManager.States.Talking);
        for (int n = talk ? 0 : _lastText.Length; n <= _lastText.Length; n++)
        {
            text.text = _lastText.Substring(0, n);
            if (n < _lastText.Length) yield return new WaitForSeconds(charDelay);
        }
        if (talk) mascot.SetState(final ? MascotteManager.States.TalkingFinal : MascotteManager.States.Idle);
        isFinished = true;
    }

    public void Hide()
    {
        StopAllCoroutines();
        text.text = "";
        isFinished = true;
        MascotteManager.i.SetState(MascotteManager.States.Hidden);
    }
}
