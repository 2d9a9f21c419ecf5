// Stand-in for UnityEngine.UI's Text: keeps the string it shows; the host reads it to print the screen.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
    }
}
