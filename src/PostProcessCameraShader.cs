using UnityEngine;

// Image effect of a camera: the effect material drawn over the camera's image (nothing renders here).
public class PostProcessCameraShader : MonoBehaviour
{
    public Material effect;

    void Awake()
    {
        // On only with a material; AutoApplyPostProcessing switches it for each shoe.
        enabled = effect != null;
    }
}
