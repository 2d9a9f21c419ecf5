/*
 * Names sprite states; Default has value 0 and so is the default.
 */
namespace Lorlara.Sprites {
    public enum SpriteState {
        Default,
        InUse,
        Broken,
        Sheared,
        Moving,
        HoldingItem
    }
}
