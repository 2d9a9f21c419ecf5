/*
 * Names currencies; None is declared last, so default(Currency) is Coins, not None.
 */
namespace Lorlara {
    public enum Currency {
        Coins,
        Buttons,
        Wool,
        None
    }
}
