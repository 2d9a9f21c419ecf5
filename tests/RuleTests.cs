using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Lorlara.Host;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn.Store;

namespace Lorlara.Tests
{
    /// <summary>
    /// One Game is shared by every class in this collection, and they run one at a time. Game sets
    /// a process-wide environment variable and static state.
    /// </summary>
    [CollectionDefinition("InProcess")]
    public class InProcessCollection : ICollectionFixture<Game> { }

    /// <summary>
    /// The game scene run in this process, as the host builds it, on a save folder of its own.
    /// </summary>
    public sealed class Game : IDisposable
    {
        readonly string data = Directory.CreateTempSubdirectory("lorlara-rules-").FullName;

        public Game()
        {
            // Every save in this process goes to this folder until a test changes the variable and
            // puts it back.
            Environment.SetEnvironmentVariable("LORLARA_DATA", data);
            EngineHost.Log = TextWriter.Null;
            EngineHost.RegisterScene(1, () => GameScene.Build(false));
        }

        public void Dispose()
        {
            try { Directory.Delete(data, true); } catch (IOException) { }
        }

        /// A new game from a save that finished the tutorial, the family at the given level.
        public GameManager Fresh(int coins = 1000, int buttons = 100, int level = 2, Action<ProgressSave> edit = null)
        {
            // A new stat object, so nothing an earlier test set carries over.
            GameStats.SetStatObject(new StatObject());
            foreach (CharacterType t in Enum.GetValues(typeof(CharacterType)))
            {
                GameStats.Set("character_" + t, level);
            }
            GamePersistence p = new GamePersistence();
            p.SaveFileExists();
            p.StartNewSave();
            p.Save.coins = coins;
            p.Save.buttons = buttons;
            // Both tutorials are marked done, so no tutorial steps interfere with the rules under
            // test.
            p.Save.progressSave = new ProgressionData { completedFirstTutorial = true, completedOrdersTutorial = true };
            // The edit runs after the defaults so it can override them, and before saving so its
            // changes, stats included, are written.
            edit?.Invoke(p.Save);
            p.SaveGameData();
            return Reload();
        }

        /// Loads the game scene again from the save, after what GameManager clears before it reloads.
        public GameManager Reload()
        {
            // These statics are filled as the scene loads. Without clearing them, stations and
            // items from the previous load would stay registered.
            Station.stations = new Dictionary<StationType, List<Station>>();
            Station.stationQueues = new Dictionary<StationType, Queue<ActiveDesign>>();
            ActiveDesign.DeleteAllActiveDesigns();
            SellStation.displays = new List<Display>();
            Lorlara.Queue.queueSize = 0;
            EngineHost.LoadSceneNow(1);
            // One frame is run so the scene has started before the manager is handed back.
            EngineHost.RunFrame();
            return GameManager.Instance;
        }

        public static T Find<T>(string name = null) where T : Component
        {
            // The first matching object in engine order is returned. First throws if none has the
            // component.
            return EngineHost.AllObjects().Where(g => name == null || g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
        }

        /// Every text on screen now, popups and notifications included.
        public static string Screen()
        {
            return string.Join("\n", EngineHost.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>()).Where(t => t != null).Select(t => t.text));
        }

        public static object Field(object target, string field)
        {
            // Reads a private instance field by name; a misspelled name fails with a null
            // reference.
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }

    [Collection("InProcess")]
    public class RuleTests
    {
        readonly Game game;

        public RuleTests(Game game)
        {
            this.game = game;
        }

        [Fact]
        public void GameStatsKeepEachKindApartAndReadMissingKeysAsEmpty()
        {
            // The shared stat object is swapped out and always put back, since other tests in the
            // process use it.
            StatObject before = GameStats.GetStatObject();
            try
            {
                // With no stat object, reads give empty values and the increments still take
                // effect.
                GameStats.SetStatObject(null);
                Assert.False(GameStats.ContainsInt("k"));
                Assert.Equal(0, GameStats.GetInt("k"));
                Assert.Equal(string.Empty, GameStats.GetString("k"));
                // Compare gives the argument less the stored value: 10 - 9 = 1 and 2 - 2.5 = -0.5.
                // A missing key gives 0.
                Assert.Equal(0, GameStats.Compare("k", 10));
                GameStats.Increment("k", 7);
                GameStats.Increment("k", 2);
                GameStats.Set("k", 1.5f);
                GameStats.Increment("k", 1f);
                GameStats.Set("k", "text");
                // Int, float and string values under one key are kept apart. 7 + 2 = 9 and 1.5 + 1
                // = 2.5.
                Assert.Equal(9, GameStats.GetInt("k"));
                Assert.Equal(2.5f, GameStats.GetFloat("k"));
                Assert.Equal("text", GameStats.GetString("k"));
                Assert.Equal(1, GameStats.Compare("k", 10));
                Assert.Equal(-0.5f, GameStats.Compare("k", 2f));
                // A stored zero still counts as present.
                GameStats.Set("k", 0);
                Assert.True(GameStats.ContainsInt("k"));
                Assert.Equal(0, GameStats.GetInt("k"));
                Assert.False(GameStats.ContainsFloat("other") || GameStats.ContainsString("other"));
            }
            finally
            {
                GameStats.SetStatObject(before);
            }
        }

        [Fact]
        public void NumberDisplayCutsToUnitsAndFormatsTimes()
        {
            // Digits are cut, not rounded: 999.9 shows 999, 1299 shows 1.2K and 34,560,000 shows
            // 34.5M. Units stop at T, so 5e15 shows 5000T.
            Assert.Equal("999", NumberDisplay.GetDisplay(999.9f));
            Assert.Equal("1K", NumberDisplay.GetDisplay(1000));
            Assert.Equal("1.2K", NumberDisplay.GetDisplay(1299));
            Assert.Equal("999K", NumberDisplay.GetDisplay(999999));
            Assert.Equal("34.5M", NumberDisplay.GetDisplay(34_560_000));
            Assert.Equal("560B", NumberDisplay.GetDisplay(560e9f));
            Assert.Equal("5000T", NumberDisplay.GetDisplay(5e15f));
            Assert.Equal("-1.5K", NumberDisplay.GetDisplay(-1500));
            // Hours always come with two-digit minutes: 3930 s shows 1h 05m. Below an hour,
            // seconds show only when asked: 200 s is 3m 20s or 3m, 45 s is 45s or 0m. A negative
            // time shows 0s.
            Assert.Equal("1h 05m", NumberDisplay.GetTimeFormat(3930, true));
            Assert.Equal("1h 05m", NumberDisplay.GetTimeFormat(3930, false));
            Assert.Equal("3m 20s", NumberDisplay.GetTimeFormat(200, true));
            Assert.Equal("3m", NumberDisplay.GetTimeFormat(200, false));
            Assert.Equal("45s", NumberDisplay.GetTimeFormat(45, true));
            Assert.Equal("0m", NumberDisplay.GetTimeFormat(45, false));
            Assert.Equal("0s", NumberDisplay.GetTimeFormat(-5, true));
        }

        [Fact]
        public void PersistenceLoadsItsOwnSaveAndRefusesAnEditedOrForeignOne()
        {
            string data = Environment.GetEnvironmentVariable("LORLARA_DATA");
            StatObject before = GameStats.GetStatObject();
            string folder = Directory.CreateTempSubdirectory("lorlara-save-").FullName;
            // The save is written to its own folder so the shared game save is not touched. The
            // variable is restored in finally.
            Environment.SetEnvironmentVariable("LORLARA_DATA", folder);
            try
            {
                GameStats.SetStatObject(new StatObject());
                GameStats.Set("character_Dad", 7);
                GamePersistence p = new GamePersistence();
                // A new folder has no save yet.
                Assert.False(p.SaveFileExists());
                p.StartNewSave();
                p.Save.coins = 1234;
                p.Save.buttons = 56;
                p.Save.exp = 78;
                p.ActiveSave.savedActiveDesigns.Add(new SavedActiveDesign("de_woolsocks", StationType.Knit, 3));
                p.ActiveSave.queue.Add("de_woolpants");
                p.SaveGameData();

                GamePersistence reader = new GamePersistence();
                Assert.True(reader.SaveFileExists());
                ProgressSave loaded = reader.LoadGameData();
                Assert.True(reader.GameLoadedCorrectly);
                Assert.Equal((1234, 56, 78), (loaded.coins, loaded.buttons, loaded.exp));
                Assert.Equal(7, loaded.stats.intStats["character_Dad"]);
                Assert.Equal(("de_woolsocks", StationType.Knit, 3), (reader.ActiveSave.savedActiveDesigns[0].id, reader.ActiveSave.savedActiveDesigns[0].station, reader.ActiveSave.savedActiveDesigns[0].works));
                Assert.Equal(new[] { "de_woolpants" }, reader.ActiveSave.queue);

                // The save written above lies here. The two helpers below read and write it
                // directly, bypassing the game's checksum.
                string file = Path.Combine(Application.persistentDataPath, "Core/game_progress.shpp");
                Func<ProgressSave> read = () => { using var s = File.OpenRead(file); return (ProgressSave)new BinaryFormatter().Deserialize(s); };
                Action<ProgressSave> write = save => { using var s = File.Create(file); new BinaryFormatter().Serialize(s, save); };

                ProgressSave edited = read();
                // Coins changed without a new checksum make the load refuse the file.
                edited.coins = 999999;
                write(edited);
                GamePersistence refused = new GamePersistence();
                Assert.NotEqual(999999, refused.LoadGameData().coins);
                Assert.False(refused.GameLoadedCorrectly);
                // The refused load still leaves a save that can be written.
                refused.SaveGameData();

                // Another version, with a checksum that fits it.
                edited.coins = 1234;
                // GenerateChecksum is private, taking one ProgressSave. A fitting checksum does
                // not get a save of version "2" accepted.
                edited.version = "2";
                edited.checksum = (string)typeof(GamePersistence).GetMethod("GenerateChecksum", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(ProgressSave) }).Invoke(refused, new object[] { edited });
                write(edited);
                GamePersistence foreign = new GamePersistence();
                Assert.NotEqual(1234, foreign.LoadGameData().coins);
                Assert.False(foreign.GameLoadedCorrectly);

                // A save cut off part way is refused too, rather than thrown on.
                File.WriteAllBytes(file, File.ReadAllBytes(file)[..100]);
                GamePersistence cut = new GamePersistence();
                cut.LoadGameData();
                Assert.False(cut.GameLoadedCorrectly);

                // A wipe forgets the stats and the items at stations, even when the game saves after it.
                p.WipePersistence();
                p.SaveGameData();
                GamePersistence wiped = new GamePersistence();
                wiped.LoadGameData();
                Assert.True(wiped.GameLoadedCorrectly);
                Assert.False(wiped.Save.stats.intStats.ContainsKey("character_Dad"));
                Assert.Empty(wiped.ActiveSave.savedActiveDesigns);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORLARA_DATA", data);
                GameStats.SetStatObject(before);
                Directory.Delete(folder, true);
            }
        }

        /// Runs the time simulation on saved designs and queue; returns where the designs ended up.
        List<(StationType, int)> Simulate(double seconds, List<SavedActiveDesign> designs, List<string> queue, Order order = null)
        {
            TimeSimulation sim = TimeSimulation.Instance;
            // The saved designs and the queue list are handed in. The queue is emptied in place,
            // as the asserts on it show.
            sim.SetData(TimeSpan.FromSeconds(seconds), designs, queue, order, true);
            sim.SimulateTime(true);
            // Only where each design ended up and its works are compared, sorted so the order of
            // the list does not matter.
            return ((List<SavedActiveDesign>)Game.Field(sim, "simulatedDesigns")).Select(d => (d.station, d.works)).OrderBy(d => d).ToList();
        }

        [Fact]
        public void TimeSimulationMovesItemsOnUntilBlockedAndCapsAtAWeek()
        {
            const string socks = "de_woolsocks";
            game.Fresh();
            // The brothers' shelf is filled to its stock. Spin works at 1 per second here, so taps
            // + 5 seconds is enough for one full station.
            int stock = Game.Find<CharacterTab>().GetBrotherStock();
            int taps = Designer.instance.GetTapsNeededForAnItem(socks);
            Assert.Equal(1f, Station.Stations(StationType.Spin)[0].GetWorker().Wps);

            // The brothers' shelf is full, so QA's finished item stays and blocks knit, which blocks
            // dye; the queued item is spun and then held at dye.
            List<SavedActiveDesign> designs = Enumerable.Range(0, stock).Select(i => new SavedActiveDesign(socks, StationType.Sell, 0)).ToList();
            designs.Add(new SavedActiveDesign(socks, StationType.QA, 0));
            designs.Add(new SavedActiveDesign(socks, StationType.Knit, 0));
            List<string> queue = new List<string> { socks };
            List<(StationType, int)> moved = Simulate(taps + 5, designs, queue);
            List<(StationType, int)> expected = Enumerable.Repeat((StationType.Sell, 0), stock).ToList();
            expected.AddRange(new[] { (StationType.Dye, taps), (StationType.Knit, taps), (StationType.QA, taps) });
            Assert.Equal(expected.OrderBy(d => d), moved);
            Assert.Empty(queue);

            // Short of time, an item keeps its partial work and holds its station, so the one behind waits.
            game.Fresh();
            designs = new List<SavedActiveDesign> { new SavedActiveDesign(socks, StationType.QA, 0), new SavedActiveDesign(socks, StationType.Knit, taps - 1) };
            moved = Simulate(taps - 3, designs, new List<string> { socks });
            // Knit needed 1 s and finished, but QA is still at taps - 3, so the knit item waits.
            // The queued sock only gets taps - 3 at spin.
            Assert.Equal(new[] { (StationType.Spin, taps - 3), (StationType.Knit, taps), (StationType.QA, taps - 3) }, moved);

            // The queue feeds spin one item after another; an order takes QA's output first.
            game.Fresh();
            // Three socks queued and 10 × taps seconds: two go to the order, and the third is
            // sold.
            Order order = new Order(Designer.instance.GetDesign(socks), 2, 600, 3) { designId = socks, started = true };
            queue = new List<string> { socks, socks, socks };
            moved = Simulate(10 * taps, new List<SavedActiveDesign>(), queue, order);
            Assert.Equal(2, order.amountMade);
            Assert.Equal(new[] { (StationType.Sell, 0) }, moved);
            Assert.Empty(queue);
            Assert.Contains("away for " + NumberDisplay.GetTimeFormat(10 * taps, true) + ". The family sold 1 item while", Game.Screen());

            // Time away counts for a week at most, and a clock set back counts as a week.
            foreach (double away in new[] { 30 * 86400.0, -60 })
            {
                game.Fresh();
                Simulate(away, new List<SavedActiveDesign>(), new List<string> { socks });
                Assert.Contains("away for 168h 00m. The family sold 1 item while", Game.Screen());
            }

            // A second simulation reports only its own designs.
            game.Fresh();
            // The second call reports one design, not two, so each simulation starts its list
            // anew.
            Simulate(10, new List<SavedActiveDesign> { new SavedActiveDesign(socks, StationType.Sell, 0) }, new List<string>());
            Assert.Equal(new[] { (StationType.Sell, 0) }, Simulate(10, new List<SavedActiveDesign> { new SavedActiveDesign(socks, StationType.Sell, 0) }, new List<string>()));
        }

        [Fact]
        public void WoolStopsAtItsCapUnlessAddedOverTheLimit()
        {
            GameManager gm = game.Fresh();
            int cap = gm.MaxWool;
            Assert.True(cap > 5 && gm.MaxFineWool > 0);
            // Five below the cap shows no card. Adding 10 stops at the cap and brings the card.
            gm.AddWool(WoolType.Wool, cap - 5);
            Assert.DoesNotContain("Your wool stocks are full!", Game.Screen());
            gm.AddWool(WoolType.Wool, 10);
            Assert.Equal(cap, gm.Wool);
            Assert.True(gm.IsWoolFull(WoolType.Wool));
            Assert.Contains("Your wool stocks are full!", Game.Screen());
            gm.AddWool(WoolType.FineWool, gm.MaxFineWool + 3);
            Assert.Equal(gm.MaxFineWool, gm.FineWool);
            gm.AddWoolOverLimit(WoolType.Wool, 10);
            Assert.Equal(cap + 10, gm.Wool);
            // Above the cap from AddWoolOverLimit, a normal add sets wool back to the cap: cap +
            // 10 plus 1 gives cap.
            gm.AddWool(WoolType.Wool, 1);
            Assert.Equal(cap, gm.Wool);
        }

        [Fact]
        public void CoinsDoubleForThePurchaseAndTheBoostAndStopShortOfTheMaximum()
        {
            GameManager gm = game.Fresh(coins: 1000);
            int last = gm.Coins;
            Func<int> gained = () => { int g = gm.Coins - last; last = gm.Coins; return g; };
            // The boost doubles and the x2 purchase doubles again: 10 becomes 20, then 40. Passing
            // false adds without either multiplier.
            gm.AddCoins(10);
            Assert.Equal(10, gained());
            gm.SetBoostTimeRemaining(60);
            gm.AddCoins(10);
            Assert.Equal(20, gained());
            gm.BuyX2Coins();
            gm.AddCoins(10);
            Assert.Equal(40, gained());
            gm.AddCoins(10, false);
            Assert.Equal(10, gained());
            gm.SetBoostTimeRemaining(0);
            gm.AddCoins(10);
            Assert.Equal(20, gained());
            // Taking more than the balance changes nothing.
            gm.AddCoins(-gm.Coins - 1, false);
            Assert.Equal(0, gained());

            // 2,099,999,980 plus 10 doubled would reach 2,100,000,000, past 2,099,999,999. That
            // add is refused whole and MAX COINS shows, while an add that exactly reaches the
            // maximum goes through.
            gm = game.Fresh(coins: 2_099_999_980, edit: s => s.x2Coins = true);
            gm.AddCoins(10);
            Assert.Equal(2_099_999_980, gm.Coins);
            Assert.Contains("MAX COINS!", Game.Screen());
            gm.AddCoins(19, false);
            Assert.Equal(2_099_999_999, gm.Coins);
            gm.AddCoins(1, false);
            Assert.Equal(2_099_999_999, gm.Coins);
        }

        [Fact]
        public void TapPowerTiersNeedTheirResearchAndCoinsAndAreKept()
        {
            TapPowerData[] tiers = Resources.Load<TapPower>("TapPower").dataArray;
            // Enough coins for every tier plus half of tier 1's cost.
            GameManager gm = game.Fresh(coins: tiers.Sum(t => t.Cost) + tiers[1].Cost / 2);
            Assert.Equal(1, gm.GetTapBoost());
            // Without the research nothing is bought, although the coins make CanBuy true.
            gm.PurchaseNextTapBoost();
            Assert.True(gm.CanBuyNextTapBoost());
            Assert.False(gm.HasUnlockedNextTapBoost());
            int coins = gm.Coins;
            // Each tier needs its research, is bought in order and takes its own cost.
            for (int i = 0; i < tiers.Length; i++)
            {
                GameStats.Set("researched_" + tiers[i].Unlock, 1);
                gm.PurchaseNextTapBoost();
                Assert.Equal(tiers[i].Multipler, gm.GetTapBoost());
                coins -= tiers[i].Cost;
                Assert.Equal(coins, gm.Coins);
            }
            Assert.True(gm.NoNextTapBoost());
            Assert.False(gm.CanBuyNextTapBoost());
            Assert.Equal(0, gm.CostOfNextTapPower());
            // With no next tier, a purchase charges nothing. The last multiplier survives a save
            // and reload.
            gm.PurchaseNextTapBoost();
            Assert.Equal(coins, gm.Coins);
            gm.SaveGame();
            Assert.Equal(tiers[^1].Multipler, game.Reload().GetTapBoost());

            // A researched tier that costs more than the coins held is not bought.
            gm = game.Fresh(coins: tiers[1].Cost - 1);
            // One coin short of tier 1 after tier 0 was paid: tier 0 is bought, tier 1 is not.
            GameStats.Set("researched_" + tiers[0].Unlock, 1);
            GameStats.Set("researched_" + tiers[1].Unlock, 1);
            gm.PurchaseNextTapBoost();
            Assert.False(gm.CanBuyNextTapBoost());
            gm.PurchaseNextTapBoost();
            Assert.Equal((tiers[0].Multipler, tiers[1].Cost - 1 - tiers[0].Cost), (gm.GetTapBoost(), gm.Coins));

            // Once the next tier is researched and its coins held, a card says so.
            game.Fresh(coins: tiers[0].Cost);
            // The card shows within half a second of the research once the scene has run 1.5 s.
            EngineHost.RunSeconds(1.5f);
            GameStats.Set("researched_" + tiers[0].Unlock, 1);
            EngineHost.RunSeconds(0.5f);
            Assert.Contains("You can upgrade your tap power!", Game.Screen());
        }

        /// Opens the family window on granddad.
        static Character Granddad(GameManager gm)
        {
            gm.GetUserInterface().OpenCharacters();
            Assert.True(EngineHost.Click(Game.Find<Button>("SelectGranddad")));
            return Game.Find<CharacterTab>().characters.First(c => c.characterType == CharacterType.Granddad);
        }

        [Fact]
        public void CharacterLevelsCostTheirRowAndTheTenLevelBuyTheNextTenInButtons()
        {
            GrandpaData[] rows = Resources.Load<Grandpa>("Grandpa").dataArray;
            GameManager gm = game.Fresh(coins: 1000, buttons: 100, level: 2);
            Character granddad = Granddad(gm);
            Assert.True(EngineHost.Click(Game.Find<Button>("LevelUpCoins")));
            // Going from level L to L + 1 costs rows[L]: level 2 to 3 costs rows[2].
            Assert.Equal((3, 1000 - rows[2].Cost), (granddad.level, gm.Coins));
            // The ten-level buy prices the coin costs of levels 3 to 12 in buttons, and the price
            // text shows that same number.
            int tenCost = gm.CoinstoButtons(Enumerable.Range(3, 10).Sum(l => rows[l].Cost));
            Assert.Equal(NumberDisplay.GetDisplay(tenCost), Game.Find<Text>("LevelUp10Cost").text);
            Assert.True(EngineHost.Click(Game.Find<Button>("LevelUp10")));
            Assert.Equal((13, 100 - tenCost), (granddad.level, gm.Buttons));
            // Granddad's speed is what the spin worker uses.
            Assert.Equal(granddad.Wps, Station.Stations(StationType.Spin)[0].GetWorker().Wps);
            gm.SaveGame();
            Assert.Equal(13, Granddad(game.Reload()).level);

            // Without the coins or buttons nothing is bought, even when the buttons' calls are made.
            gm = game.Fresh(coins: 0, buttons: 0, level: rows.Length - 12);
            granddad = Granddad(gm);
            Assert.False(Game.Find<Button>("LevelUpCoins").interactable || Game.Find<Button>("LevelUp10").interactable);
            Game.Find<CharacterTab>().LevelUpCoins();
            Game.Find<CharacterTab>().LevelUpButtons();
            Assert.Equal(rows.Length - 12, granddad.level);

            // Ten levels before the top the ten-level buy goes; the coin buy goes on to the top.
            gm = game.Fresh(coins: rows.Skip(rows.Length - 11).Take(10).Sum(r => r.Cost), buttons: 10_000, level: rows.Length - 11);
            granddad = Granddad(gm);
            Assert.False(Game.Find<Button>("LevelUp10").gameObject.activeSelf);
            Game.Find<CharacterTab>().LevelUpButtons();
            Assert.Equal((rows.Length - 11, 10_000), (granddad.level, gm.Buttons));
            for (int i = 0; i < 20 && EngineHost.Click(Game.Find<Button>("LevelUpCoins")); i++)
            {
            }
            Assert.Equal((rows.Length - 1, 0), (granddad.level, gm.Coins));
            Game.Find<CharacterTab>().LevelUpCoins();
            Assert.Equal(rows.Length - 1, granddad.level);
        }

        [Fact]
        public void AdsDrawFromTheBankWhichRefillsAfterTheCooldown()
        {
            GameManager gm = game.Fresh();
            AdManager ads = AdManager.Instance;
            int rewards = 0;
            // These five plays empty a bank of four, after which no video can play.
            Assert.Equal(4, gm.Persistence.Save.adBank);
            Assert.True(ads.PlayRewardedVideoAd(() => rewards++));
            Assert.True(ads.PlayRewardedVideoAd(() => rewards++, true));
            Assert.True(ads.PlayVideoAd() && ads.PlayVideoAd() && ads.PlayVideoAd());
            Assert.Equal((2, 0), (rewards, gm.Persistence.Save.adBank));
            Assert.False(ads.CanPlayVideoAd());
            Assert.False(ads.PlayVideoAd());
            // The empty bank is still 0 after 89 s and full at 4 after 91 s, refilled whole.
            EngineHost.RunSeconds(89);
            Assert.Equal(0, gm.Persistence.Save.adBank);
            EngineHost.RunSeconds(2);
            Assert.Equal(4, gm.Persistence.Save.adBank);

            // A bank saved short refills what it lacks.
            gm = game.Fresh(edit: s => s.adBank = 1);
            Assert.Equal(1, gm.Persistence.Save.adBank);
            EngineHost.RunSeconds(91);
            Assert.Equal(4, gm.Persistence.Save.adBank);
        }

        [Fact]
        public void SkippingTheSavedOrderWaitCostsThePriceShown()
        {
            // 25 minutes left of the saved wait.
            GameManager gm = game.Fresh(buttons: 100, edit: s => { s.timeUntilNextOrder = 1500; GameStats.Set("de_woolunderwear", 1); });
            EngineHost.RunSeconds(1);
            Orders.instance.BoxTapped();
            // After 1 s, 1499 s are left and the price shown is 24 buttons; the click takes
            // exactly that, 100 - 24 = 76.
            Assert.Equal("24", Game.Find<Text>("SkipOrderWaitPrice").text);
            Assert.True(EngineHost.Click(Game.Find<Button>("SkipOrderWait")));
            Assert.Equal(76, gm.Buttons);
        }

        [Fact]
        public void ASavedOrderFinishedAsItsTimeRunsOutIsCompletedAndPaysItsOwnBonus()
        {
            GameManager gm = game.Fresh(edit: s =>
            {
                // A time of 0.3 runs out within the first second, with all 2 items already made,
                // so the order completes.
                s.activeOrder = new Order(null, 2, 0.3f, 3) { designId = "de_woolsocks", started = true, amountMade = 2 };
                GameStats.Set("de_woolunderwear", 1);
                GameStats.Set("researched_de_woolsocks", 1);
            });
            Assert.Equal(new[] { "de_woolsocks" }, Designer.instance.MostRecentUnlockIds(0));
            EngineHost.RunSeconds(1);
            Assert.True(Orders.instance.activeOrder.completed);
            Orders.instance.BoxTapped();
            string shown = Game.Find<Text>("OrderCollectCoins").text;
            int coins = gm.Coins;
            Assert.True(EngineHost.Click(Game.Find<Button>("CollectOrder")));
            // What the collect window shows is what the click pays.
            Assert.Equal(NumberDisplay.GetDisplay(gm.Coins - coins), shown);
        }

        [Fact]
        public void AStationWaitingForAThrownItemTakesNoSecondOne()
        {
            game.Fresh();
            Design socks = Designer.instance.GetDesign("de_woolsocks");
            // Both items are thrown from the same spot. Dye takes the first, and the second gets
            // no station.
            ActiveDesign first = new ActiveDesign(socks) { worldLocation = Vector2.one }, second = new ActiveDesign(socks) { worldLocation = Vector2.one };
            Station.AddDesignToStationQueue(StationType.Dye, first);
            Station.AddDesignToStationQueue(StationType.Dye, second);
            Assert.Equal((StationType.Dye, StationType.None), (first.CurrentStation, second.CurrentStation));
        }

        [Fact]
        public void XpPastTheLastLevelShowsTheTopLevel()
        {
            LevelsData[] levels = Resources.Load<Levels>("Levels").dataArray;
            // XP 100 past the last level shows the last index, levels.Length - 1.
            game.Fresh(edit: s => s.exp = (int)levels[^1].Xpneeded + 100);
            Assert.Equal((levels.Length - 1).ToString(), Game.Find<Text>("XpLevel").text);
        }

        [Fact]
        public void CardsCalledWhileHeldBackStayOffScreenAndAStoppedBubbleHidesItsMark()
        {
            game.Fresh();
            NotificationsManager.instance.CallNotification(null, "held back");
            EngineHost.RunSeconds(0.5f);
            NotificationCard card = EngineHost.AllObjects().Select(g => g.GetComponent<NotificationCard>()).First(c => c != null && c.info.text == "held back");
            // A card called while cards are held back stays at its off-screen position.
            Assert.Equal(card.offScreenPos, card.transform.localPosition);

            Worker dad = Station.Stations(StationType.Dye)[0].GetWorker();
            dad.Talk(null, null, true);
            // Stopping the talk hides Dad's speech mark too.
            dad.StopTalking();
            Assert.False(Game.Find<Image>("DadSpeechOverlay").gameObject.activeSelf);
        }

        [Fact]
        public void TheStoreSellsNothingUntilItIsSetToPay()
        {
            try
            {
                foreach (bool paying in new[] { false, true })
                {
                    // The store setting is process-wide. It is set back to not paying in finally
                    // for the tests that follow.
                    AppStore.SetPaying(paying);
                    GameManager gm = game.Fresh(coins: 1000, buttons: 100);
                    gm.GetUserInterface().OpenShop();
                    Button buttons = Game.Find<Button>("BuyButtons1"), x2 = Game.Find<Button>("X2Coins"), buy = Game.Find<Button>("BuyPack");
                    Assert.Equal(paying, buttons.interactable && x2.interactable);
                    Game.Find<PacksHolder>().OpenPack(1);
                    Assert.Equal(paying, buy.interactable);
                    Assert.Equal(paying ? "$0.99" : "Unavaliable", Game.Find<Text>("BuyButtons1Price").text);
                    // What the buttons call, clickable or not.
                    Game.Find<PacksHolder>().BuyPack();
                    Game.Find<IapManager>().BuyButtons(0);
                    Game.Find<IapManager>().Buy2xCoins();
                    CharacterTab tab = Game.Find<CharacterTab>();
                    Assert.Equal(paying, gm.PurchasedPacks.Contains(1));
                    // From 1000 coins and 100 buttons, paying gives 6000 coins, 300 buttons, 2
                    // bananas and x2 coins. Not paying leaves everything as it was.
                    Assert.Equal(paying ? (6000, 300, 2, true) : (1000, 100, 0, false), (gm.Coins, gm.Buttons, tab.GetInventoryAmount("bo_bananas"), gm.X2Coins));
                }
            }
            finally
            {
                AppStore.SetPaying(false);
            }
        }
    }
}
