// Stand-in for UnityEngine.UI's ScrollRect: scrolls nothing; keeps its content.
namespace UnityEngine.UI
{
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}
