/*
 * Each test plays the first-play tutorial through AfterTutorial in one host session and the
 * commands under test in a second, asserting on that second session's output. A further Play call
 * then checks what the save kept. MakeAndSellItem and MakeAndSellSocks are shared command lists
 * built once.
 */
namespace Lorlara.Tests
{
    /// <summary>
    /// The designer and research, production, selling and decorations, each played on a save that
    /// finished the first-play tutorial.
    /// </summary>
    public class ProductionTests
    {
        /// Ten taps at each station from spin to QA, for an item already in the production queue, and the sale.
        static readonly string[] MakeAndSellItem = Play.Join(Play.Taps("SpinStation", 10), "wait 1", Play.MakeAndSell());

        /// Produces one pair of socks, takes it through the stations and sells it.
        static readonly string[] MakeAndSellSocks = Play.Join("click DesignButton", "click de_woolsocks", "click DesignerExit", MakeAndSellItem);

        /// <summary>
        /// Returns only the second session's output; params object[] lets single commands and
        /// command lists mix, flattened by Play.Join.
        /// </summary>
        static string AfterTutorial(HostRun run, params object[] commands)
        {
            run.Play(Play.FirstTutorial);
            return run.Play(Play.Join(commands));
        }

        [Fact]
        public void DesignerResearchesADesignThatItsConditionUnlocked()
        {
            using var run = new HostRun();
            // Researching and selling socks unlocks underpants and opens the new-item popup.
            // Underpants cost 60 and cannot be bought until two coin purchases; the research then
            // takes 15 taps.
            string output = AfterTutorial(run, "wait 2", "tap ResearchStation", "click de_woolsocks", "click DesignerExit", MakeAndSellItem,
                "click NewItemPopup", "click de_woolunderwear", "click DesignerExit",
                "click ShopButton", "click TabCoins", "click CoinPurchase1", "click CoinPurchase1", "click ShopExit", "wait 2",
                "tap ResearchStation", "click de_woolunderwear", Play.Taps("ResearchStation", 15));
            Assert.Contains("+ de_woolunderwear/LockedOverlay/LockedText: PRODUCE 1 MORE WOOL SOCKS!", output);
            Assert.Contains("opened: NewItemPopup", output);
            Assert.Contains("+ de_woolunderwear/Cost: 60", output);
            Assert.Contains("de_woolunderwear is not clickable now (disabled).", output);
            Assert.Contains("popup: -60", output);
            Assert.Contains("notification: Researched Wool Underpants", output);

            // A new session shows underpants ready to produce, so the research was saved.
            Assert.Contains("+ de_woolunderwear/Action: PRODUCE:", run.Play("click DesignButton"));
        }

        [Fact]
        public void ProductionQueueFeedsTheStationsThatHoldItemsUntilTheNextIsFree()
        {
            using var run = new HostRun();
            // Buys queue slot 3 with buttons while slot 4, priced in coins, is refused. Then
            // produces three socks and clicks slot 3 twice before taking socks through the
            // stations.
            string output = AfterTutorial(run, "click QueueSlot3", "click QueueBuyButtons", "click QueueSlot4", "click QueueBuyCoins",
                "click QueuePurchaseClose", "click DesignButton", "click de_woolsocks", "click de_woolsocks", "click de_woolsocks",
                "click DesignerExit", "click QueueSlot3", "click QueueSlot3", Play.Taps("SpinStation", 10), "wait 1",
                Play.Taps("DyeStation", 10), "wait 12", Play.Taps("DyeStation", 10), "wait 1", "show",
                Play.Taps("KnitStation", 10), "wait 1", Play.Taps("QAStation", 10), "wait 1");
            Assert.Contains("[queue]: [empty] [empty] [locked 20 buttons] -> [empty] [empty] [empty] [locked 250 coins]", output);
            Assert.Contains("QueueBuyCoins is not clickable now (disabled).", output);
            // Producing a sock takes 2 wool, as 18/20 going to 16/20 shows.
            Assert.Contains("WoolAmount: 18/20 -> 16/20", output);
            Assert.Contains("WoolAmount: 14/20 -> 16/20", output);
            Assert.Contains("-> [de_woolsocks] [de_woolsocks] [empty] [locked 250 coins]", output);
            Assert.Contains("- [Dad]: says de_woolsocks hud_knit +hud_cantcontinue", output);
            // The finished sock reaches the empty shelf.
            Assert.Contains("[shelf]: (empty) -> de_woolsocks", output);
        }

        [Fact]
        public void SaleAddsTheQualityBonusAndCountsTheDesignAsSold()
        {
            using var run = new HostRun();
            // Bananas from the shop add 25% quality to the four makers; with Granddad's 1% a sock
            // of 10 coins sells for 10 + 101% of 10.
            string output = AfterTutorial(run, "click ShopButton", "click ShopBoostBananas", "click ShopExit", MakeAndSellSocks, "show");
            Assert.Contains("+ SellNotificationText: Sold 1 Items for 20 coins", output);
            // The sale clears the shelf.
            Assert.Contains("[shelf]: de_woolsocks -> (empty)", output);
            Assert.Contains("opened: NewItemPopup", output);
            // The last line starting "coins " is the summary of the final show.
            Assert.StartsWith("coins 25,", output.Split('\n').Last(line => line.StartsWith("coins ")));
        }

        [Fact]
        public void DecorationShowsAfterEnoughSalesAndIsKeptInTheSave()
        {
            using var run = new HostRun();
            string output = AfterTutorial(run, MakeAndSellSocks);
            // Splits at the echoed sale command: Flowers does not appear before it and is shown
            // after it.
            Assert.DoesNotContain("Flowers", output.Substring(0, output.IndexOf("> tap SellStation")));
            Assert.Contains("shown: Flowers", output.Substring(output.IndexOf("> tap SellStation")));

            // A session with no commands shows Flowers at load, so it came from the save.
            Assert.Contains("shown: Flowers", run.Play());
        }
    }
}
