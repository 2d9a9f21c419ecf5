/*
 * Names sprite kinds; Default has value 0 and so is the default.
 */
namespace Lorlara.Sprites {
    public enum SpriteType {
        Default,
        DesignDisplay,
        SpinningWall,
        Lab,
        DyeStation,
        Computer,
        Character
    }
}
