/*
 * Records a short GIF, either of a replay after a death or of a shoe preview, and shares it or a
 * PNG snapshot through the native share sheet. ShowDeathShare and ShowShoeShare set _state, and
 * _state picks the recorder, the re-record coroutine and the localized share text. The recording
 * coroutines lock the GIF controls until capture ends. ShareGif saves the take and polls fields
 * that the recorder callbacks wired in Start update. Both share paths store a skin just before
 * Hide, and OnHide opens the unlock menu for it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class ShareMenuManager : GlitchUIElement
{
    const string PHOTOFILENAME = "donttripshare.png";
    /// <summary>
    /// Passed without an extension to the recorder's Save; GetGifPath appends ".gif" to build the
    /// path given to the share sheet.
    /// </summary>
    const string GIFFILENAME = "donttripshare";

    public RawImage photoTexture;

    public Image gifProgress;
    public RectTransform gifProgressParent;
    public CanvasGroup gifButton;
    public Image gifButtonLockImage;
    public GameObject gifResetButton;

    public Animator animator;

    public MascotteUIController actionReplayGIFMascotte;
    public MascotteUIController actionReplayPNGMascotte;

    public Moments.Recorder actionReplayRecorder;
    public Moments.Recorder previewRecorder;

    /// <summary>
    /// Set by OnFileSaved and polled by ShareGif, which clears it before each save.
    /// </summary>
    bool _fileSavedDone = false;
    /// <summary>
    /// Latest save progress from OnFileSavedProgress, read by ShareGif to drive the progress bar.
    /// </summary>
    float _progress = 0f;

    /// <summary>
    /// Set only by the two Show methods.
    /// </summary>
    State _state = State.actionReplay;
    SkinSO _skinToUnlock = null;

    enum State
    {
        actionReplay,
        preview
    }

    static string GetPhotoPath() { return Path.Combine(Application.persistentDataPath, PHOTOFILENAME); }
    static string GetGifPath() { return Path.Combine(Application.persistentDataPath, GIFFILENAME) + ".gif"; }

    public override void AwakeOnSubclass()
    {
        // Stays inactive until ShowDeathShare enables it; OnHide deactivates both recorders again.
        actionReplayRecorder.gameObject.SetActive(false);
    }

    void Start()
    {
        // Both recorders report to the same handlers, so the shared fields track whichever
        // recorder is currently saving.
        actionReplayRecorder.OnPreProcessingDone = OnProcessingDone;
        actionReplayRecorder.OnFileSaved = OnFileSaved;
        actionReplayRecorder.OnFileSaveProgress = OnFileSavedProgress;

        previewRecorder.OnPreProcessingDone = OnProcessingDone;
        previewRecorder.OnFileSaved = OnFileSaved;
        previewRecorder.OnFileSaveProgress = OnFileSavedProgress;

        gifProgress.fillAmount = 0f;
    }

    public void ShowDeathShare()
    {
        Show();
        // Show runs before _state is assigned; this is fine because OnShow does not read _state.
        _state = State.actionReplay;
        MonoSingleton<ActionReplayGifCameraCanvas>.i.SetValues();
        MonoSingleton<UiManager>.i.actionReplayGifCamera.enabled = true;
        MonoSingleton<UiManager>.i.actionReplayPngCamera.enabled = true;
        actionReplayRecorder.gameObject.SetActive(true);
        StartCoroutine(RecordActionReplayGif());
        actionReplayPNGMascotte.ShowLastText(false, false);
    }

    public void ShowShoeShare(SkinSO skin)
    {
        Show();
        _state = State.preview;
        MonoSingleton<ShoePreviewSpaceManager>.i.gameObject.SetActive(true);
        MonoSingleton<ShoePreviewSpaceManager>.i.SetScene(skin);
        MonoSingleton<UiManager>.i.previewGifCamera.enabled = true;
        previewRecorder.gameObject.SetActive(true);
        StartCoroutine(RecordPreviewGif());
    }

    public override void OnShow()
    {
        MonoSingleton<MascotteManager>.i.mute = true;
        _skinToUnlock = null;
        gifProgressParent.gameObject.SetActive(false);
        // Rebind returns the animator to its default state on every open.
        animator.Rebind();
    }

    public override void OnHide()
    {
        MonoSingleton<MascotteManager>.i.mute = false;
        actionReplayRecorder.gameObject.SetActive(false);
        previewRecorder.gameObject.SetActive(false);
        MonoSingleton<UiManager>.i.actionReplayGifCamera.enabled = false;
        MonoSingleton<UiManager>.i.actionReplayPngCamera.enabled = false;
        MonoSingleton<UiManager>.i.previewGifCamera.enabled = false;
        // Everything either Show method enabled is switched off here, whichever mode was used.
        MonoSingleton<ShoePreviewSpaceManager>.i.gameObject.SetActive(false);

        // Only a completed share sets this, so backing out of the menu never opens the unlock
        // menu.
        if (_skinToUnlock != null)
        {
            MonoSingleton<UiManager>.i.unlockMenu.skin = _skinToUnlock;
            MonoSingleton<UiManager>.i.unlockMenu.isBuyingWithCoins = false;
            MonoSingleton<UiManager>.i.unlockMenu.Show();
        }
    }

    public void OnBackPressed()
    {
        Hide();
    }

    #region Photo

    public void OnPhotoSharePressed()
    {
        StartCoroutine(SharePhoto());
    }

    IEnumerator SharePhoto()
    {
        // Waiting for the end of the frame ensures the render texture holds the finished frame
        // before ReadPixels copies it.
        yield return new WaitForEndOfFrame();

        // ReadPixels copies from RenderTexture.active, so the photo texture is made active first
        // and read from the origin at full size.
        RenderTexture.active = photoTexture.texture as RenderTexture;
        Texture2D tex2D = new Texture2D(photoTexture.texture.width, photoTexture.texture.height);
        tex2D.ReadPixels(new Rect(0, 0, photoTexture.texture.width, photoTexture.texture.height), 0, 0);
        tex2D.Apply();

        var bytes = tex2D.EncodeToPNG();
        // Once the PNG bytes exist the Texture2D is no longer needed, so it is destroyed to avoid
        // leaking it.
        Destroy(tex2D);
        File.WriteAllBytes(GetPhotoPath(), bytes);
        MonoSingleton<AnalyticsManager>.i.SocialShare(_state.ToString(), false);

        NativeShare share = new NativeShare();
        share.SetSubject(LocalizationManager.GetTranslation("$game.title"));
        share.SetTitle(LocalizationManager.GetTranslation("$game.title"));
        string text = string.Empty;
        if (_state == State.actionReplay)
        {
            // "#" in the localized text is replaced by the rounded camera distance, e.g. 123.6
            // metres becomes "124".
            text = LocalizationManager.GetTranslation("$share.death.gif").Replace("#", Mathf.RoundToInt(MonoSingleton<GameManager>.i.GetCurrentCameraDistanceInMeters()) + string.Empty);
        }
        else if (_state == State.preview)
        {
            text = LocalizationManager.GetTranslation("$share.shop.gif");
        }
        share.SetText(text);
        share.AddFile(GetPhotoPath());
        share.Share();
        yield return new WaitForEndOfFrame();

        // This is set after sharing but before Hide, because OnHide reads it to open the unlock
        // menu. OnShow clears it on every open; ShareGif sets it the same way.
        _skinToUnlock = ProgressManager.GetShareShoe();

        Hide();
    }

    #endregion

    #region Gif

    public void OnGifSharePressed()
    {
        // interactable is false while recording or saving, so presses during those phases are
        // ignored.
        if (gifButton.interactable)
            StartCoroutine(ShareGif());
    }

    public void OnGifResetPressed()
    {
        // The reset button is hidden while a recording runs, so a new take cannot start on top of
        // a running one.
        switch (_state)
        {
            case State.actionReplay:
                StartCoroutine(RecordActionReplayGif());
                break;
            case State.preview:
                StartCoroutine(RecordPreviewGif());
                break;
        }
    }

    IEnumerator RecordActionReplayGif()
    {
        actionReplayGIFMascotte.ShowLastText(true, false);
        SetLockGifResetButton(true);
        SetLockGifShareButton(true);
        MonoSingleton<ActionReplayGifCameraCanvas>.i.Reset();
        StartRecording();
        MonoSingleton<ActionReplayManager>.i.Replay();

        // Recording lasts at least 3.5 seconds and continues until the mascot finishes. If the
        // mascot finishes at 2 s, recording stops near 3.5 s; if it finishes at 5 s, recording
        // stops at 5 s.
        float counter = 3.5f;
        while (counter > 0f || !actionReplayGIFMascotte.isFinished)
        {
            counter -= Time.deltaTime;
            yield return null;
        }

        StopRecording();
        SetLockGifResetButton(false);
        SetLockGifShareButton(false);
    }

    IEnumerator RecordPreviewGif()
    {
        SetLockGifResetButton(true);
        SetLockGifShareButton(true);

        // The animation is reset before recording starts, so the take begins at its first frame.
        MonoSingleton<ShoePreviewSpaceManager>.i.ResetAnimation();
        StartRecording();
        // The loop has no timeout; recording ends only when the preview space reports that its
        // animation is complete.
        while (!MonoSingleton<ShoePreviewSpaceManager>.i.animationComplete)
            yield return null;
        StopRecording();

        SetLockGifResetButton(false);
        SetLockGifShareButton(false);
    }

    IEnumerator ShareGif()
    {
        _fileSavedDone = false;
        SetLockGifShareButton(true);
        SetLockGifResetButton(true);

        SaveRecording();

        _progress = 0f;
        gifProgressParent.gameObject.SetActive(true);

        while (!_fileSavedDone)
        {
            // Progress from 0 to 1 is mapped to 0.1 to 1, so the bar shows 10% at once; progress
            // 0.5 gives a target of 0.55. At 60 fps the Lerp factor is about 0.167, which eases
            // the fill toward that target.
            gifProgress.fillAmount = Mathf.Lerp(gifProgress.fillAmount, _progress * 0.9f + 0.1f, 10f * Time.deltaTime);

            yield return null;
        }
        // The bar is snapped full once the file exists, whatever the eased value had reached.
        gifProgress.fillAmount = 1f;
        yield return new WaitForEndOfFrame();

        MonoSingleton<AnalyticsManager>.i.SocialShare(_state.ToString(), true);
        NativeShare share = new NativeShare();
        share.SetSubject(LocalizationManager.GetTranslation("$game.title"));
        share.SetTitle(LocalizationManager.GetTranslation("$game.title"));
        string text = string.Empty;
        if (_state == State.actionReplay)
        {
            text = LocalizationManager.GetTranslation("$share.death.gif").Replace("#", Mathf.RoundToInt(MonoSingleton<GameManager>.i.GetCurrentCameraDistanceInMeters()) + string.Empty);
        }
        else if (_state == State.preview)
        {
            text = LocalizationManager.GetTranslation("$share.shop.gif");
        }
        share.SetText(text);
        share.AddFile(GetGifPath());
        share.Share();
        yield return new WaitForEndOfFrame();

        _skinToUnlock = ProgressManager.GetShareShoe();
        // The controls and progress bar are restored after Hide, so the next open starts unlocked
        // with an empty bar.
        Hide();

        SetLockGifShareButton(false);
        SetLockGifResetButton(false);
        gifProgress.fillAmount = 0f;
        gifProgressParent.gameObject.SetActive(false);
    }

    void OnProcessingDone()
    {
        Debug.Log("Done processing");
    }

    void OnFileSaved(int id, string filepath)
    {
        Debug.Log("Done saving: " + filepath);
        _fileSavedDone = true;
    }

    void OnFileSavedProgress(int id, float progress)
    {
        _progress = progress;
    }

    void StartRecording()
    {
        // Clears the recorder before each take and sets its save folder to persistentDataPath, the
        // folder GetGifPath reads from.
        GetActiveRecorder().FlushMemory();
        GetActiveRecorder().SaveFolder = Application.persistentDataPath;
        GetActiveRecorder().Record();
    }

    void StopRecording()
    {
        // Pausing rather than discarding keeps the captured frames available for a later
        // SaveRecording or a re-record.
        GetActiveRecorder().Pause();
    }

    void SaveRecording()
    {
        GetActiveRecorder().Save(GIFFILENAME);
    }

    void SetLockGifShareButton(bool locked)
    {
        // The lock image is visible exactly when locked. Clearing blocksRaycasts as well as
        // interactable stops the button from catching clicks too.
        gifButtonLockImage.gameObject.SetActive(locked);
        gifButton.interactable = !locked;
        gifButton.blocksRaycasts = !locked;
    }

    void SetLockGifResetButton(bool locked)
    {
        // The reset button is hidden rather than greyed out while locked.
        gifResetButton.SetActive(!locked);
    }

    Moments.Recorder GetActiveRecorder()
    {
        switch (_state)
        {
            // The default case falls through to actionReplay, so any unexpected _state uses
            // actionReplayRecorder.
            default:
            case State.actionReplay:
                return actionReplayRecorder;
            case State.preview:
                return previewRecorder;
        }
    }

    #endregion
}
