// Stand-in for UnityEngine's Sprite: a blank placeholder image that carries only its name.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }
}
