/*
 * Names character expressions; the first member, value 0, is the default.
 */
namespace Lorlara {
    public enum Expression {
        Defualt,
        Board,
        Happy,
        Shocked,
        Unhappy
    }
}
