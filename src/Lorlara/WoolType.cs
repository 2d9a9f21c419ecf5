/*
 * Names four wool grades, valued 0 to 3 in declared order.
 */
namespace Lorlara {
    public enum WoolType {
        Wool,
        FineWool,
        SuperFineWool,
        Silk
    }
}
