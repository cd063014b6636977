// A plain stand-in for Unity's post-processing stack, written from the scripts' calls: a
// profile is a named asset, the behaviour holds the camera's current one.
namespace UnityEngine.PostProcessing
{
    public sealed class PostProcessingProfile : ScriptableObject { }

    public sealed class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public static class GraphicsUtils
    {
        /// <summary>Destroys the object, at the end of the frame as while playing.</summary>
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
