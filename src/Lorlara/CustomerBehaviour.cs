/*
 * Names four customer behaviours, valued 0 to 3 in declared order.
 */
namespace Lorlara {
    public enum CustomerBehaviour {
        Enter,
        Leave,
        Loop,
        Purchase
    }
}
