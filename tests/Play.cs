namespace Lorlara.Tests
{
    /// <summary>
    /// Command lists that play the game to a known point.
    /// </summary>
    public static class Play
    {
        /// <summary>
        /// Takes a new save through the whole first-play tutorial: research, one sock through every
        /// station and sold, Granddad's level up, a second sock, shearing and the sheep upgrade.
        /// </summary>
        public static readonly string[] FirstTutorial = Join(
            "wait 4", "tap ResearchStation", "click de_woolsocks", Taps("ResearchStation", 10), "wait 2",
            "tap SpinStation", "click de_woolsocks", "click DesignerExit", Taps("SpinStation", 10), "wait 1",
            MakeAndSell(),
            "click GranddadLevelIcon", "click LevelUpCoins", "click CharacterExit", "wait 1",
            "tap SpinStation", "click de_woolsocks", "click DesignerExit", "tap SpinStation", "wait 10",
            MakeAndSell(),
            "tap Sheep1", "wait 3", "click Sheep1LevelIcon", "click ShopSheep1", "click ShopExit", "tap Sheep1", "wait 4");

        /// <summary>
        /// Taps an item from dye through QA (the given taps a station) and sells it.
        /// </summary>
        public static string[] MakeAndSell(int taps = 10) => Join(Taps("DyeStation", taps), "wait 1", Taps("KnitStation", taps), "wait 1",
            Taps("QAStation", taps), "wait 1", "tap SellStation", "wait 3");

        public static string[] Taps(string name, int count) => Enumerable.Repeat("tap " + name, count).ToArray();

        /// <summary>
        /// Flattens commands and command lists into one list.
        /// </summary>
        public static string[] Join(params object[] parts) =>
            parts.SelectMany(part => part as string[] ?? new[] { (string)part }).ToArray();
    }
}
