/*
 * Fills one mission row's texts and check mark, and scales the row or its check mark with DOTween.
 * The row's hide and reveal tweens share _tween, so each new one kills the running one first, and
 * AnimateHidden snaps the row to zero scale with no tween.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// One mission on the death menu's missions panel, with its check mark and its show/hide animations.
/// </summary>
public class MissionUIBlock : MonoBehaviour
{
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI numberText;
    public GameObject checkmark;

    Tween _tween;

    public void ShowMission(string description, string progress, bool complete, int index)
    {
        descriptionText.text = description;
        progressText.text = progress;
        // index is zero-based and the row shows it one-based, so index 0 reads "1".
        numberText.text = (index + 1).ToString();
        checkmark.SetActive(complete);
    }

    public void AnimateComplete()
    {
        checkmark.SetActive(true);
        // The check mark starts at twice its size and shrinks to 1 over 0.3 s. This tween is not
        // kept in _tween, so the row's scale calls do not stop it.
        checkmark.transform.localScale = Vector3.one * 2;
        checkmark.transform.DOScale(1, .3f).SetEase(Ease.OutBack);
    }

    public void AnimateHide()
    {
        Scale(0, Ease.InBack);
    }

    public void AnimateHidden()
    {
        _tween?.Kill();
        transform.localScale = Vector3.zero;
    }

    public void AnimateReveal()
    {
        Scale(1, Ease.OutBack);
    }

    void Scale(float to, Ease ease)
    {
        _tween?.Kill();
        _tween = transform.DOScale(to, .3f).SetEase(ease);
    }
}
