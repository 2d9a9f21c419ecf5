// Stand-in for UnityEngine's Renderer: draws nothing, keeps whether it is on and its sorting.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }
}
