/*
 * Lists achievement measures by name, with None first so that it is the default value zero.
 */
namespace Lorlara {
    public enum AchievementValues {
        None,
        Wool,
        Taps,
        Gold,
        TotalLevel,
        ItemsSold,
        SuperSheep,
        FineSheep,
        SilkSheep
    }
}
