/*
 * Names four effect types, valued 0 to 3 in declared order.
 */
namespace Lorlara.FX {
    public enum FXType {
        Tap,
        CashOut,
        Boost,
        WoolDrop
    }
}
