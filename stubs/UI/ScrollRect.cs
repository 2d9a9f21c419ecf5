// Stand-in for UnityEngine.UI's ScrollRect: scrolls nothing; keeps its content and scroll position.
namespace UnityEngine.UI
{
    public class ScrollRect : Behaviour
    {
        public RectTransform content;

        /// 0 is the bottom, 1 the top.
    }
}
