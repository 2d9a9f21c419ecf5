/*
 * Declares OnLevelChange, a delegate type that takes no arguments and returns nothing.
 */
namespace Lorlara {
    public delegate void OnLevelChange();
}
