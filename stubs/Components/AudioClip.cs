// Stand-in for UnityEngine's AudioClip: a silent placeholder that carries only its name.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }
}
