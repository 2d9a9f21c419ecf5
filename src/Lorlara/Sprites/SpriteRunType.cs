/*
 * Names three ways a sprite can run, valued 0 to 2.
 */
namespace Lorlara.Sprites {
    public enum SpriteRunType {
        Toggle,
        Timed,
        OneShot
    }
}
