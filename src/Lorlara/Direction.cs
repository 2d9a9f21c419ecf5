/*
 * Names four diagonal directions, valued 0 to 3 in declared order.
 */
namespace Lorlara {
    public enum Direction {
        NorthEast,
        NorthWest,
        SouthEast,
        SouthWest
    }
}
