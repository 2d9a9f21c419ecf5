/*
 * Names UI elements such as bars and buttons; values are implicit, counting up from XpBar at 0 in
 * declared order.
 */
namespace Lorlara {
    public enum UIKey {
        XpBar,
        CoinBar,
        ButtonBar,
        QueBar,
        OptionsButton,
        DesignButton,
        CharacterButton,
        SheepButton,
        ShopButton,
        ButtonButton,
        WoolIcon,
        FirstResearchButton,
        Packs,
        Boost,
        CharacterExit,
        FirstDesignButton
    }
}
