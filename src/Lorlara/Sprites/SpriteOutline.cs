using UnityEngine;

namespace Lorlara.Sprites
{
    /// <summary>
    /// Marks a sprite as drawn with an outline; the game only keeps a reference to it.
    /// </summary>
    public class SpriteOutline : MonoBehaviour
    {
    }
}
