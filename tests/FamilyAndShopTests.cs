/*
 * Each test starts a HostRun on a new save. It plays the shared first-play tutorial in one host
 * session and the commands under test in another, then checks the printed lines or the log file.
 * Every Play call is a separate host process on the same save folder, so a value found in a later
 * call was read back from the save. In the assertions, "+ name: value" is a value listed as it
 * appears, and "name: old -> new" is a change.
 */
namespace Lorlara.Tests
{
    /// <summary>
    /// Sheep and wool, characters, the shop and achievements, each played on a save that finished
    /// the first-play tutorial.
    /// </summary>
    public class FamilyAndShopTests
    {
        [Fact]
        public void ShearingAddsWoolUpToTheCapAndTheWoolStoreRaisesIt()
        {
            using var run = new HostRun();
            run.Play(Play.FirstTutorial);
            // Produces a sock, skips the sheep timer, shears and waits, then clicks the wool store
            // upgrade twice; the second click is expected to find the button locked.
            string output = run.Play("tap SpinStation", "click de_woolsocks", "click DesignerExit",
                "click Sheep1SkipToggle", "click Sheep1SkipButton", "tap Sheep1", "wait 5",
                "click ShopButton", "click TabSheep", "click TabWoolStore", "click WoolUpgradeButtons", "click WoolUpgradeButtons");
            Assert.Contains("popup: Timer Skipped!", output);
            // Shearing fills the store to its cap of 20, which brings the full-stocks
            // notification; the first store upgrade then raises the cap to 40.
            Assert.Contains("WoolAmount: 18/20 -> 20/20", output);
            Assert.Contains("notification: Your wool stocks are full!", output);
            Assert.Contains("Sheep1Time: 20s -> 15s", output);
            Assert.Contains("+ ShopSheep2LockedText: LOCKED", output);
            Assert.Contains("WoolAmount: 20/20 -> 20/40", output);
            Assert.Contains("WoolUpgradeButtons is not clickable now (locked).", output);
        }

        [Fact]
        public void LevelUpAndABoostThatOutlivesASave()
        {
            using var run = new HostRun();
            run.Play(Play.FirstTutorial);
            // LevelUpCoins is refused, LevelUp10 takes Mum from level 1 to 11, and the tea boost
            // bought in the shop fills the first boost slot.
            string output = run.Play("click MumLevelIcon", "click LevelUpCoins", "click LevelUp10", "click CharacterExit",
                "click ShopButton", "click ShopBoostCupofTea", "click ShopExit", "click DadLevelIcon");
            Assert.Contains("+ CharacterName: MUM", output);
            Assert.Contains("LevelUpCoins is not clickable now (disabled).", output);
            Assert.Contains("CharacterLevel: 1 -> 11", output);
            Assert.Contains("Speed: 0 -> 3", output);
            Assert.Contains("+ [boosts]: bo_tea boost_empty", output);

            // This second session reads level 11 and the tea boost back from the save, and the
            // boost slot empties during the 300 seconds waited.
            string later = run.Play("click MumLevelIcon", "wait 300");
            Assert.Contains("+ CharacterLevel: 11", later);
            Assert.Contains("+ [boosts]: bo_tea boost_empty", later);
            Assert.Contains("[boosts]: bo_tea boost_empty -> boost_empty boost_empty", later);
        }

        [Fact]
        public void ShopSellsForButtonsAndCoinsWhileTheStoreAnswersUnpaid()
        {
            using var run = new HostRun();
            run.Play(Play.FirstTutorial);
            // The first TapPowerBuy is refused; after CoinPurchase1, the second one raises tap
            // power from X1 to X2.
            string output = run.Play("click ShopButton", "click ShopBoostCupofTea", "click TabTapPower", "click TapPowerBuy",
                "click TabCoins", "click CoinPurchase1", "click X2Coins", "click TabTapPower", "click TapPowerBuy",
                "click TabButtons", "click BuyButtons1", "click TabPacks", "click ShopPack1", "click BuyPack", "show");
            Assert.Contains("TapPowerBuy is not clickable now (disabled).", output);
            Assert.Contains("+ CoinPurchase1Title: 25 COINS", output);
            Assert.Contains("TapPowerNow: X1 -> X2", output);
            Assert.Contains("X2Coins is not clickable now (disabled).", output);
            // The real-money button offer gets no price from the store, so its price text reads as
            // asserted.
            Assert.Contains("+ BuyButtons1Price: Unavaliable", output);
            Assert.Contains("BuyPack is not clickable now (disabled).", output);
            Assert.Contains("coins 10, buttons 10,", output);
        }

        [Fact]
        public void TapsKeptInTheSaveUnlockAnAchievement()
        {
            using var run = new HostRun();
            run.Play(Play.FirstTutorial);
            Assert.DoesNotContain("Achievement unlocked", run.Log);

            // This session sends 49 taps (one, then twelve at each of four stations), fewer than
            // 100, so the unlock has to count the tutorial's taps kept in the save.
            run.Play(Play.Join("tap SpinStation", "click de_woolsocks", "click DesignerExit", Play.Taps("SpinStation", 12), "wait 1",
                Play.Taps("DyeStation", 12), "wait 1", Play.Taps("KnitStation", 12), "wait 1", Play.Taps("QAStation", 12),
                "click AchievementsButton"));
            Assert.Contains("Achievement unlocked: ach_taps_100", run.Log);
            Assert.Contains("Achievement ach_taps_100: 100", run.Log);
        }
    }
}
