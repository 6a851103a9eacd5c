/*
 * Keeps each camera's post-processing profile and shader effect matched to the current shoe. A
 * single static call pushes the values to every registered instance.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.PostProcessing.PostProcessingBehaviour))]
[RequireComponent(typeof(PostProcessCameraShader))]
public class AutoApplyPostProcessing : MonoBehaviour
{
    public static System.Action OnApplyPostProcessingEvent;

    private UnityEngine.PostProcessing.PostProcessingBehaviour _postProcessing;
    private PostProcessCameraShader _cameraShader;

    private void Awake()
    {
        // Static event: one ApplyPostProcessing call updates every live instance that has run
        // Awake; OnDestroy takes the instance off again.
        OnApplyPostProcessingEvent += Apply;
        _postProcessing = this.RequireComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
        _cameraShader = this.RequireComponent<PostProcessCameraShader>();
    }

    private void OnDestroy()
    {
        OnApplyPostProcessingEvent -= Apply;
    }

    public static void ApplyPostProcessing()
    {
        OnApplyPostProcessingEvent?.Invoke();
    }

    /// <summary>
    /// Reads both the profile and the material from the shoe returned by ProgressManager.GetShoe.
    /// </summary>
    private void Apply()
    {
        _postProcessing.profile = ProgressManager.GetShoe().postProcessing;

        _cameraShader.effect = ProgressManager.GetShoe().postProcessingMaterial;
        // With no material for the shoe, the shader component is switched off rather than run
        // without an effect.
        _cameraShader.enabled = _cameraShader.effect != null;
    }
}
