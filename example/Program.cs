using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara.Host
{
    /// <summary>
    /// The console host: loads the title, hands over to the game, then plays the typed commands.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed at start, on help and after an unknown command; it lists the verbs Run handles,
        /// except help itself.
        /// </summary>
        const string Help = "commands: tap NAME | click NAME | slide NAME VALUE | key space | wait SECONDS | pause | resume | show | list | quit";

        public static int Main(string[] args)
        {
            // Both new threads and the current thread use the invariant culture, so numbers such
            // as "0.5" parse and print with a dot whatever the machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Handed to the game scene when it is built.
            bool stepTutorial = args.Contains("--step-tutorial");

            string data = Application.persistentDataPath;
            // The log is overwritten on each run; AutoFlush keeps it complete even if the process
            // stops mid-command.
            StreamWriter log = new StreamWriter(Path.Combine(data, "log.txt"), false) { AutoFlush = true };
            EngineHost.Log = log;

            // Scene 0 is the title and scene 1 the game; Screen's scene header and Balances rely
            // on the same numbering.
            EngineHost.RegisterScene(0, TitleScene.Build);
            EngineHost.RegisterScene(1, () => GameScene.Build(stepTutorial));

            Screen screen = new Screen();
            Console.WriteLine("Lorlara. Save folder: " + data + " (log in log.txt). " + Help);
            EngineHost.LoadSceneNow(0);
            screen.Report();
            // The title loads the game half a second in; the game shows its loading canvas for a second.
            for (int i = 0; i < 90 && EngineHost.CurrentScene != 1; i++)
            {
                // The cap of 90 frames keeps a title that never hands over from hanging the host.
                Kit.Frames(1);
            }
            // 1.2 seconds outlasts the one-second loading canvas, so the first game report shows
            // the game itself.
            Kit.Seconds(1.2f);
            screen.Report();

            // With piped input each command is echoed, so the output reads as a transcript.
            bool echo = Console.IsInputRedirected;
            string line;
            // Ends at end of input, where ReadLine gives null, or when the game asks to quit.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so scripts can carry
                // comments.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                // The line is non-empty after Trim, so words always has a first entry; runs of
                // spaces count as one.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Matched before lowercasing, so only the lower-case forms end the loop here.
                if (words[0] == "quit" || words[0] == "exit")
                {
                    break;
                }
                // A failing command is reported, its full exception goes to the log, and the
                // session goes on.
                try
                {
                    Run(screen, words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("host error: " + e.Message);
                    log.WriteLine(e);
                }
                if (EngineHost.QuitRequested)
                {
                    Console.WriteLine("The game quit.");
                }
            }
            if (!EngineHost.QuitRequested && EngineHost.CurrentScene == 1)
            {
                // Closing the app on a phone sends it to the background first, so the game saves.
                EngineHost.SetPaused(true);
            }
            Console.WriteLine("Bye.");
            log.Flush();
            return 0;
        }

        /// <summary>
        /// Runs one command. Commands that act on the game end with a report of what changed; show,
        /// list, help, usage errors and unknown verbs return without one.
        /// </summary>
        static void Run(Screen screen, string[] words)
        {
            string verb = words[0].ToLowerInvariant();
            // arg is null when only the verb was given; each command checks it before use.
            string arg = words.Length > 1 ? words[1] : null;
            switch (verb)
            {
                case "tap":
                    {
                        GameObject go = Need(screen, arg);
                        if (go == null)
                        {
                            return;
                        }
                        if (!go.activeInHierarchy)
                        {
                            Console.WriteLine(arg + " is hidden.");
                            return;
                        }
                        Vector3 p = go.transform.position;
                        // Only x and y of the world position are used for the tap.
                        EngineHost.QueueTap(new Vector2(p.x, p.y));
                        // The tap is only queued; the frames after it let it take effect before
                        // the report.
                        Kit.Frames(3);
                        break;
                    }
                case "click":
                    {
                        GameObject go = Need(screen, arg);
                        if (go == null)
                        {
                            return;
                        }
                        // The Button may sit on the named object or anywhere below it, active ones
                        // first.
                        Button b = go.GetComponent<Button>() ?? Screen.InTree<Button>(go);
                        if (b == null)
                        {
                            Console.WriteLine(arg + " is not clickable.");
                            return;
                        }
                        // Checked before Click so a covered button is reported as locked rather
                        // than as disabled or hidden.
                        if (Kit.Covered(b))
                        {
                            Console.WriteLine(arg + " is not clickable now (locked).");
                            return;
                        }
                        if (!EngineHost.Click(b))
                        {
                            Console.WriteLine(arg + " is not clickable now (" + (b.gameObject.activeInHierarchy ? "disabled" : "hidden") + ").");
                            return;
                        }
                        Kit.Frames(1);
                        break;
                    }
                case "slide":
                    {
                        GameObject go = Need(screen, arg);
                        if (go == null)
                        {
                            return;
                        }
                        Slider s = go.GetComponent<Slider>() ?? Screen.InTree<Slider>(go);
                        if (s == null || words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                        {
                            Console.WriteLine(s == null ? arg + " is not a slider." : "usage: slide NAME VALUE");
                            return;
                        }
                        s.value = v;
                        // The value is read back because the Slider clamps it to its range.
                        Console.WriteLine(arg + " = " + s.value.ToString(CultureInfo.InvariantCulture));
                        Kit.Frames(1);
                        break;
                    }
                case "key":
                    {
                        // Parsing ignores case, so "space" gives KeyCode.Space.
                        if (arg == null || !Enum.TryParse(arg, true, out KeyCode key))
                        {
                            Console.WriteLine("Unknown key: " + arg + " (try: key space)");
                            return;
                        }
                        EngineHost.QueueKey(key);
                        Kit.Frames(1);
                        break;
                    }
                case "wait":
                    {
                        // Negative waits are refused along with unreadable ones.
                        if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                        {
                            Console.WriteLine("usage: wait SECONDS");
                            return;
                        }
                        Kit.Seconds(seconds);
                        break;
                    }
                case "pause":
                case "resume":
                    EngineHost.SetPaused(verb == "pause");
                    Kit.Frames(1);
                    break;
                case "show":
                    screen.Show();
                    return;
                case "list":
                    screen.List();
                    return;
                case "help":
                    Console.WriteLine(Help);
                    return;
                default:
                    Console.WriteLine("Unknown command: " + verb + ". " + Help);
                    return;
            }
            screen.Report();
        }

        /// <summary>
        /// Prints a hint and gives null when no name was given or nothing matches; callers then
        /// return without a report.
        /// </summary>
        static GameObject Need(Screen screen, string name)
        {
            if (name == null)
            {
                Console.WriteLine("Which object? (show or list prints the names)");
                return null;
            }
            GameObject go = screen.Find(name);
            if (go == null)
            {
                Console.WriteLine("No object named " + name + " (show or list prints the names).");
            }
            return go;
        }
    }
}
