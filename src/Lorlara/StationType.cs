/*
 * Names station kinds, with None at 0 as the default and Unassigned last.
 */
namespace Lorlara {
    public enum StationType {
        None,
        Research,
        Spin,
        Dye,
        Knit,
        QA,
        Prepare,
        Sell,
        Unassigned
    }
}
