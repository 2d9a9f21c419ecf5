/*
 * Sessions are compared through the host's show summary (Balances) and single listed lines (Line)
 * to check that a restart reads the save back. The save test reads the binary save with
 * BinaryFormatter, edits a field and writes it back. Where the edit should keep a valid checksum,
 * it computes one with the game's private GenerateChecksum through reflection. The host is then
 * expected to refuse both edited saves and start a new game.
 */
#pragma warning disable SYSLIB0011 // the game saves with BinaryFormatter; the test edits such a save
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Lorlara.Tests
{
    /// <summary>
    /// The start, the first-play tutorial, the step tutorial and saving.
    /// </summary>
    public class StartAndSaveTests
    {
        /// The host's closing summary of a `show`: coins, buttons, each wool n/max, xp level.
        static string Balances(string output) => output.Split('\n').Last(line => line.StartsWith("coins "));

        /// <summary>
        /// Returns the last line whose trimmed text starts with start, trimmed; throws when there
        /// is none.
        /// </summary>
        static string Line(string output, string start) => output.Split('\n').Last(line => line.Trim().StartsWith(start)).Trim();

        [Fact]
        public void NewSaveStartsWithTheSettingsAndASavedGameIsReadBack()
        {
            using var run = new HostRun();
            string fresh = run.Play("show");
            Assert.Contains("== scene 0 (title) ==", fresh);
            // A new save begins with these balances.
            Assert.StartsWith("coins 50, buttons 25, wool 10/20, fine wool 0/20, super fine wool 0/20, silk 0/20, xp level 1", Balances(fresh));

            // Two socks are produced and one is taken to spin, so after the restart one stays
            // queued while Granddad holds the other at spin.
            string played = run.Play(Play.Join(Play.FirstTutorial, "click DesignButton", "click de_woolsocks", "click de_woolsocks",
                "click DesignerExit", "tap SpinStation", "show"));
            string saved = run.Play("show", "click DesignButton");
            // The restart must give the same balances, queue and Granddad level as the session
            // that saved them.
            Assert.Equal(Balances(played), Balances(saved));
            Assert.Contains("+ Coins: ", saved);
            Assert.Contains("+ WoolAmount: ", saved);
            Assert.StartsWith("[queue]: [de_woolsocks] [empty]", Line(saved, "[queue]"));
            Assert.Equal(Line(played, "[queue]"), Line(saved, "[queue]"));
            Assert.Equal(Line(played, "GranddadLevel:"), Line(saved, "GranddadLevel:"));
            Assert.Contains("says de_woolsocks hud_spin", Line(saved, "[Granddad]"));
            Assert.Contains("+ de_woolsocks/Action: PRODUCE:", saved);
        }

        [Fact]
        public void FirstPlayTutorialLeadsThroughTheJobsAndIsNotRunAgain()
        {
            using var run = new HostRun();
            string first = run.Play(Play.FirstTutorial);
            // No coin counter is listed before the hand first points at the research station.
            Assert.DoesNotContain("+ Coins: ", first.Substring(0, first.IndexOf("hand points at: ResearchStation")));
            foreach (string step in new[] { "hand points at: ResearchStation", "hand points at: DyeStation", "Sold 1 Items",
                "hand points at: GranddadLevelIcon", "hand points at: Sheep1", "hand points at: Sheep1LevelIcon", "shown: DesignButton" })
            {
                Assert.Contains(step, first);
            }
            // The design button appears only after the sheep upgrade step.
            Assert.True(first.IndexOf("hand points at: Sheep1LevelIcon") < first.IndexOf("shown: DesignButton"));

            // In a second session the tutorial does not run again.
            string second = run.Play("wait 5", "show");
            Assert.DoesNotContain("InfoBox", second);
            Assert.Contains("open: Customer, XpBar, CoinBar, ButtonBar, WoolIcons, DesignButton, CharacterButton", second);
        }

        [Fact]
        public void StepTutorialRunsItsSequencesAndAPausedStepWaitsForItsCondition()
        {
            using var run = new HostRun();
            // Past the first-play tutorial, with room in the wool store, so the paused step that
            // wants a full store has to wait for shearing.
            run.Play(Play.Join(Play.FirstTutorial, "click WoolIcon", "click WoolUpgradeButtons"));
            // The --step-tutorial argument makes this session run the step tutorial.
            string output = run.PlayWith(new[] { "--step-tutorial" }, Play.Join("click TutorialNext", Space(3), "wait 20", "tap Sheep1",
                Space(12), "wait 20", "tap Sheep1", "wait 20", "tap Sheep1", Space(1), "click WoolIcon", "click ShopExit",
                "wait 1", "click WoolIcon", "click ShopExit", Space(1)));

            Assert.Contains("TutorialText: Welcome to Lorlara! -> Lets start by researching a design.", output);
            Assert.Contains("Tap the sheep to harvest wool. -> Tap Granddad to begin production.", output);
            Assert.Contains("It's time to upgrade your sheep!", output);
            // The wool store is full only after the last shearing.
            int full = output.LastIndexOf("> tap Sheep1");
            Assert.True(output.IndexOf("TutorialText: Lets upgrade you wool store!") > full);
            Assert.True(output.IndexOf("TutorialText: Brrrzt Hello!") > full);
            // The wool icon and the close button that ended the store steps skip no later step.
            Assert.True(output.IndexOf("TutorialText: Brrrzt Hello!") > output.LastIndexOf("> key space"));
        }

        /// <summary>
        /// Space(2) gives key space, wait 0.1, key space, wait 0.1.
        /// </summary>
        static string[] Space(int count) => Enumerable.Repeat(new[] { "key space", "wait 0.1" }, count).SelectMany(pair => pair).ToArray();

        [Fact]
        public void SaveIsReadBackUnlessTamperedOrFromAnotherVersionAndResetDeletesIt()
        {
            using var run = new HostRun();
            // The sock reaches Dad after the last save on a change, so only the save on pause keeps it there.
            string played = run.Play(Play.Join(Play.FirstTutorial, "click DesignButton", "click de_woolsocks", "click DesignerExit",
                "tap SpinStation", "wait 12", Play.Taps("DyeStation", 5), "show"));
            string path = Path.Combine(run.DataFolder, "Core", "game_progress.shpp");
            // The good bytes are kept so that each edit starts from the same save and can be
            // restored.
            byte[] good = File.ReadAllBytes(path);

            string back = run.Play("show");
            Assert.Equal(Balances(played), Balances(back));
            Assert.Contains("says de_woolsocks hud_dye", Line(back, "[Dad]"));

            // Coins are changed without a new checksum, and the host starts over with a new game's
            // balances.
            Rewrite(path, good, save => save.coins += 1000);
            Assert.StartsWith("coins 50, buttons 25, wool 10/20", Balances(run.Play("show")));

            // A different version with a matching checksum is refused as well.
            Rewrite(path, good, save => { save.version = "0"; save.checksum = Checksum(save); });
            Assert.StartsWith("coins 50, buttons 25, wool 10/20", Balances(run.Play("show")));

            File.WriteAllBytes(path, good);
            // Resetting quits the host and removes the save, so the next session starts the
            // first-play tutorial again.
            Assert.Contains("The game quit.", run.Play("click OptionsButton", "click ResetProgress"));
            Assert.False(File.Exists(path));
            Assert.Contains("InfoBoxText: Welcome to the Sheep Shop", run.Play("wait 4"));
        }

        /// <summary>
        /// Always starts from the good bytes, so edits do not add up; File.Create overwrites the
        /// existing save.
        /// </summary>
        static void Rewrite(string path, byte[] good, Action<ProgressSave> edit)
        {
            var formatter = new BinaryFormatter();
            var save = (ProgressSave)formatter.Deserialize(new MemoryStream(good));
            edit(save);
            using var file = File.Create(path);
            formatter.Serialize(file, save);
        }

        /// <summary>
        /// Calls the non-public instance method GenerateChecksum(ProgressSave) on a new
        /// GamePersistence; if no such method exists, GetMethod gives null and the Invoke call
        /// throws.
        /// </summary>
        static string Checksum(ProgressSave save) => (string)typeof(GamePersistence)
            .GetMethod("GenerateChecksum", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(ProgressSave) })
            .Invoke(new GamePersistence(), new object[] { save });
    }
}
