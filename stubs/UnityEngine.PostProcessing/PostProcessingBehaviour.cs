// Stand-in for Post Processing Stack v1 (UnityEngine.PostProcessing): the camera component holds its profile; nothing renders.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject { }
    public class PostProcessingBehaviour : MonoBehaviour { public PostProcessingProfile profile; }
}
