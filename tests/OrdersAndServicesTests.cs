/*
 * The tests start from two shared saves, each built lazily once per test process: UnderwearMade
 * from a new game, and ShortsResearched from a copy of it. From copies a save folder into a fresh
 * HostRun, so a test never changes a shared folder; Prepare keeps its folder by not disposing its
 * run. Make lists the commands for one hand-made, sold item. Coins, Scheduled and Due read from
 * host output the coins in the show summary, the last list of scheduled notifications and a
 * notification's seconds left.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Lorlara.Tests
{
    /// <summary>
    /// Orders, the boost ad, time away, notifications, options, rating the app and the daily login
    /// state.
    /// </summary>
    public class OrdersAndServicesTests
    {
        /// One item made by hand: shear, open the designer (past a new-design popup), produce, spin, dye, knit, QA, sell.
        static string[] Make(string design, int taps) => Play.Join("tap Sheep1", "click DesignButton", "click NewItemPopup", "click " + design,
            "click DesignerExit", "tap SpinStation", "wait " + (taps + 2), Play.MakeAndSell(taps));

        /// <summary>
        /// Repeats a whole command list, so Times(2, [a, b]) gives [a, b, a, b].
        /// </summary>
        static string[] Times(int count, string[] commands) => Enumerable.Repeat(commands, count).SelectMany(c => c).ToArray();

        /// <summary>
        /// Socks take 10 taps at each station; every other design takes 12.
        /// </summary>
        static int Taps(string design) => design == "de_woolsocks" ? 10 : 12;

        /// A save past the tutorial with six more socks sold, underpants researched and one sold, so orders come.
        static readonly Lazy<string> UnderwearMade = new Lazy<string>(() => Prepare(null, Play.Join(Play.FirstTutorial,
            Times(6, Make("de_woolsocks", 10)), "click DesignButton", "click de_woolunderwear",
            Play.Taps("ResearchStation", 15), "wait 2", Make("de_woolunderwear", 12))));

        /// Five more underpants sold and the shorts researched, which offers the boost ad.
        static readonly Lazy<string> ShortsResearched = new Lazy<string>(() => Prepare(UnderwearMade.Value, Play.Join(
            Times(5, Make("de_woolunderwear", 12)), "click DesignButton", "click de_woolshorts",
            Play.Taps("ResearchStation", 20), "wait 2")));

        /// Plays the commands on a copy of a saved game (or a new one) and keeps the save folder.
        static string Prepare(string from, string[] commands)
        {
            // A null source gives a new save.
            HostRun run = From(from);
            run.Play(commands);
            return run.DataFolder;
        }

        /// A run that starts from a copy of a saved game.
        static HostRun From(string folder)
        {
            HostRun run = new HostRun();
            if (folder != null)
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    // Keeping each file's relative path keeps subfolders such as Core in the copy.
                    string target = Path.Combine(run.DataFolder, Path.GetRelativePath(folder, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
            return run;
        }

        /// <summary>
        /// Takes the number after "coins " from the first line that starts with it; int.Parse
        /// throws when the output holds no show summary.
        /// </summary>
        static int Coins(string showOutput) => int.Parse(Regex.Match(showOutput, @"^coins (\d+),", RegexOptions.Multiline).Groups[1].Value);

        /// <summary>
        /// Last throws when no line starts with "scheduled: ".
        /// </summary>
        static string Scheduled(string output) => output.Split('\n').Last(line => line.StartsWith("scheduled: "));

        /// Seconds until the titled local notification, as last listed in the output.
        static int Due(string output, string title) => Regex.Matches(output, Regex.Escape(title) + @" \((?:(\d+)m )?(\d+)s\)").Select(m =>
            (m.Groups[1].Success ? int.Parse(m.Groups[1].Value) * 60 : 0) + int.Parse(m.Groups[2].Value)).Last();

        [Fact]
        public void OrderArrivesIsFilledFromQaAndPaysTwiceAfterAnAd()
        {
            using HostRun run = From(UnderwearMade.Value);
            // The saved wait goes on from when the shared save was made, so the order may be in at load.
            string arrived = run.Play("wait 600", "tap OrderBox");
            // The order text may already read "New Order In!" at load or change to it, so the
            // arrow is optional.
            Assert.Matches(@"OrderBoxText: +(-> )?New Order In!", arrived);
            string design = Regex.Match(arrived, @"\[order\]: (\S+)").Groups[1].Value;
            int amount = int.Parse(Regex.Match(arrived, @"OrderInAmount: x(\d+)").Groups[1].Value);
            Assert.Matches(@"OrderInTime: \d+m to complete the order!", arrived);

            // Makes the ordered amount of the ordered design, with a show before and after
            // collecting the doubled reward.
            string done = run.Play(Play.Join("tap OrderBox", "click StartOrder", Times(amount, Make(design, Taps(design))),
                "show", "tap OrderBox", "click CollectOrderX2", "show"));
            Assert.Contains($"OrderBoxText: 0/{amount} Wool", done);
            Assert.Contains($"-> {amount}/{amount} Wool", done);
            Assert.Contains("notification: Order Completed!", done);
            int reward = int.Parse(Regex.Match(done, @"OrderCollectCoins: (\d+)").Groups[1].Value);
            // Splitting at the echoed command puts the show after filling the order in shows[1]
            // and the one after CollectOrderX2 in shows[2]; with 100 coins and a reward of 40, 180
            // is expected.
            string[] shows = done.Split("> tap OrderBox");
            Assert.Equal(Coins(shows[1]) + 2 * reward, Coins(shows[2]));

            // The wait for the next order goes on across a restart, less the time away.
            var away = Stopwatch.StartNew();
            string skipped = run.Play("show", "tap OrderBox", "click SkipOrderWait");
            // The arrival time listed after the restart may be earlier only by the real time
            // between the two readings plus 5 seconds of slack.
            Assert.InRange(Due(done, "New Order Arrived!") - Due(skipped, "New Order Arrived!"), 0, away.Elapsed.TotalSeconds + 5);
            Assert.Contains("OrderBoxText:  -> New Order In!", skipped);
        }

        [Fact]
        public void BoostAdDoublesCoinsAndItsTimeLeftIsSaved()
        {
            using HostRun run = From(ShortsResearched.Value);
            // Takes the boost through the ad, makes and sells one sock, then waits an hour.
            string boosted = run.Play(Play.Join("show", "click BoostButton", "click WatchAd", Make("de_woolsocks", 10), "show", "wait 3600"));
            Assert.Contains("opened: BoostWindow", boosted);
            Assert.Contains("shown: BoostOn", boosted);
            string[] shows = boosted.Split("> click BoostButton");
            // A sock sells for 10 coins, so under the doubling boost the sale adds 20.
            Assert.Equal(Coins(shows[0]) + 20, Coins(shows[1]));

            // The boost shows again at load and is still on after 3400 more seconds, then ends
            // during the last 300.
            string later = run.Play("wait 3400", "show", "wait 300");
            Assert.Contains("shown: BoostOn", later.Split("> wait 3400")[0]);
            Assert.DoesNotContain("hidden: BoostOn", later.Split("> show")[0]);
            Assert.Contains("hidden: BoostOn", later.Split("> show")[1]);
        }

        [Fact]
        public void BackAfterFortySecondsReloadsAndCatchesUpTheItems()
        {
            using HostRun run = From(UnderwearMade.Value);
            // SkipLast(2) drops the sale from both items, leaving them unsold, and a third sock is
            // started before the pause.
            string[] before = Play.Join(Times(2, Make("de_woolsocks", 10).SkipLast(2).ToArray()), "click DesignButton", "click de_woolsocks",
                "click DesignerExit", "tap SpinStation", "wait 2", "pause");
            // The host is started by hand because the pause has to last real time between
            // commands, which HostRun.Play cannot do.
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Lorlara.Host.dll"));
            info.Environment["LORLARA_DATA"] = run.DataFolder;
            using Process host = Process.Start(info);
            foreach (string command in before)
            {
                host.StandardInput.WriteLine(command);
            }
            host.StandardInput.Flush();
            string line;
            // Reads until the host echoes the pause, so the real wait begins only once the host
            // has paused.
            while ((line = host.StandardOutput.ReadLine()) != null && line != "> pause")
            {
            }
            // 42 seconds away; the alert pattern below allows any absence from 40 to 49 seconds.
            Thread.Sleep(42000);
            host.StandardInput.WriteLine("resume");
            host.StandardInput.WriteLine("wait 2");
            host.StandardInput.WriteLine("quit");
            string back = host.StandardOutput.ReadToEnd();
            host.WaitForExit();

            Assert.Contains("== scene 0 (title) ==", back);
            // The host comes back through the title scene and reports the two unsold items as sold
            // while away.
            Assert.Matches(@"IdleAlertText: Welcome back! You were away for 4\ds\. The family sold 2 items while you were gone\.", back);
            Assert.Contains("[shelf]: de_woolsocks de_woolsocks", back);
            Assert.Contains("[Dad]: says de_woolsocks hud_dye", back);
        }

        [Fact]
        public void CardsWaitForTheTutorialAndLocalNotificationsFollowTheGame()
        {
            using HostRun run = new HostRun();
            // During the tutorial the store fills without a notification; the full-stocks
            // notification comes only after it.
            string played = run.Play(Play.Join(Play.FirstTutorial, "wait 20", "tap Sheep1", "show"));
            string[] parts = played.Split("> wait 20");
            Assert.Contains("WoolAmount: 12/20 -> 20/20", parts[0]);
            Assert.DoesNotContain("notification:", parts[0]);
            Assert.Contains("notification: Your wool stocks are full!", parts[1]);
            // With no order running, only the reminder is scheduled.
            Assert.Contains("We miss you!", Scheduled(played));
            Assert.DoesNotContain("New Order", Scheduled(played));

            using HostRun orders = From(UnderwearMade.Value);
            // Starting the order drops the arrival notification and schedules its running-out
            // warning.
            string started = orders.Play("wait 600", "tap OrderBox", "click StartOrder", "show");
            Assert.DoesNotContain("New Order Arrived!", Scheduled(started));
            Assert.Contains("Order running out!", Scheduled(started));
            // The order runs out two minutes after its warning; 15 s on, the new wait (50 s at least) is scheduled.
            string failed = orders.Play("wait " + (Due(started, "Order running out!") + 135), "show");
            Assert.Contains("New Order Arrived!", Scheduled(failed));
            Assert.DoesNotContain("Order running out!", Scheduled(failed));
        }

        [Fact]
        public void OptionsSetTheMixerAndAreKept()
        {
            using HostRun run = From(UnderwearMade.Value);
            string set = run.Play("click OptionsButton", "slide MusicSlider 0.5", "slide FxSlider 0");
            // Music at half the slider gives -15 dB, and effects at zero give -80 dB on the mixer.
            Assert.Contains("[sound]: MusicVol 0 dB, FxVol 0 dB -> MusicVol -15 dB, FxVol 0 dB", set);
            Assert.Contains("-> MusicVol -15 dB, FxVol -80 dB", set);
            // A new session lists the same levels when options open, so they came from the save.
            Assert.Contains("+ [sound]: MusicVol -15 dB, FxVol -80 dB", run.Play("click OptionsButton"));
        }

        [Fact]
        public void RateWindowAsksAfterEnoughOpensAndRatingPays()
        {
            using HostRun run = From(UnderwearMade.Value);
            string[] look = { "click DesignButton", "click DesignerExit", "show" };
            // Each Play is one more session of opening and closing the designer. The window stays
            // away in sessions 2 to 4 and comes in the 5th; after RateLater it comes again only in
            // the 10th.
            for (int open = 2; open < 5; open++)
            {
                Assert.DoesNotContain("opened: RateWindow", run.Play(look));
            }
            Assert.Contains("opened: RateWindow", run.Play(Play.Join(look, "click RateLater")));
            for (int open = 6; open < 10; open++)
            {
                Assert.DoesNotContain("opened: RateWindow", run.Play(look));
            }
            string rated = run.Play(Play.Join(look, "click RateButton", "show"));
            Assert.Contains("opened: RateWindow", rated);
            string[] shows = rated.Split("> click RateButton");
            // Rating adds 5000 coins and leaves 75 buttons.
            Assert.Equal(Coins(shows[0]) + 5000, Coins(shows[1]));
            Assert.Contains("buttons 75,", shows[1]);
            // The store link goes through OpenURL, which the host records in its log.
            Assert.Contains("OpenURL: market://details?id=com.example.LorlaRa", run.Log);
            // Once the game is rated, the window is not offered again.
            Assert.DoesNotContain("opened: RateWindow", run.Play(look));
        }

        [Fact]
        public void DailyLoginIsFirstThenEarlyThenOnTimeOnANewDay()
        {
            using HostRun run = new HostRun();
            // A first launch, then a second launch on the same day.
            Assert.Contains("[login]: FirstTime", run.Play());
            Assert.Contains("[login]: Early", run.Play());
            string prefs = Path.Combine(run.DataFolder, "PlayerPrefs.json");
            string today = DateTime.Today.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Every occurrence of today's date in the prefs file is set back one day, in the same
            // invariant-culture form that is searched for.
            File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(today, DateTime.Today.AddDays(-1).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            Assert.Contains("[login]: OnTime", run.Play());
            // The on-time login stores today's date again, so the next launch counts as early.
            Assert.Contains(today, File.ReadAllText(prefs));
            Assert.Contains("[login]: Early", run.Play());
        }
    }
}
