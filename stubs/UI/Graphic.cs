// Stand-in for UnityEngine.UI's Graphic: the base of drawn UI elements; draws nothing, keeps its colour.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
}
