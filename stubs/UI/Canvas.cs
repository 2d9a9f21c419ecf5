// Stand-in for UnityEngine's Canvas: the root of a UI tree (found with GetComponentInParent).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
