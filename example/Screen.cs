using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Lorlara.UI;

namespace Lorlara.Host
{
    /// <summary>
    /// What the player sees: the Texts on screen, the windows open, the notification cards; and what
    /// changed since the last look.
    /// </summary>
    public class Screen
    {
        /// <summary>
        /// Keyed by printed label, as of the last report; textObjects holds the Text object for
        /// each key.
        /// </summary>
        Dictionary<string, string> texts = new Dictionary<string, string>();
        Dictionary<string, GameObject> textObjects = new Dictionary<string, GameObject>();
        /// <summary>
        /// These sets compare by reference rather than through Unity's object equality.
        /// </summary>
        HashSet<GameObject> open = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Objects already seen by NameNewObjects; each object is renamed at most once.
        /// </summary>
        readonly HashSet<GameObject> named = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        readonly HashSet<NotificationCard> cards = new HashSet<NotificationCard>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Per prefab name, how many clones were numbered so far; it never decreases, so numbers
        /// are not reused.
        /// </summary>
        readonly Dictionary<string, int> cloneCount = new Dictionary<string, int>();
        Dictionary<GameObject, string> labels = new Dictionary<GameObject, string>(ReferenceEqualityComparer.Instance);
        readonly HashSet<Text> popUps = new HashSet<Text>(ReferenceEqualityComparer.Instance);
        readonly HashSet<TouchPromptTarget> prompts = new HashSet<TouchPromptTarget>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// The prompt's private hand object, read by reflection.
        /// </summary>
        static readonly FieldInfo PromptField = typeof(TouchPromptTarget).GetField("prompt", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// -1 matches no scene, so the first report always prints a header.
        /// </summary>
        int scene = -1;
        /// <summary>
        /// Counts notification cards named so far: Notification1, Notification2, and so on.
        /// </summary>
        int notes;

        /// Prints what changed on screen since the last report.
        public void Report()
        {
            StringBuilder sb = new StringBuilder();
            bool newScene = EngineHost.CurrentScene != scene;
            if (newScene)
            {
                scene = EngineHost.CurrentScene;
                sb.AppendLine("== scene " + scene + " (" + (scene == 0 ? "title" : "game") + ") ==");
            }
            // Naming runs first so new clones are read under their final labels.
            NameNewObjects();
            // Kept because ReadTexts replaces textObjects; vanished texts are looked up in the
            // previous map.
            Dictionary<string, GameObject> before = textObjects;
            Dictionary<string, string> now = ReadTexts(out textObjects);
            // w && drops destroyed windows, so a destroyed one is never reported as shown.
            HashSet<GameObject> openNow = new HashSet<GameObject>(Kit.Watched.Where(w => w && w.activeInHierarchy), ReferenceEqualityComparer.Instance);

            // Walks Kit.Watched rather than the set, so openings print in the watch list's order.
            foreach (GameObject w in Kit.Watched.Where(w => openNow.Contains(w) && !open.Contains(w)))
            {
                sb.AppendLine((Kit.Windows.Contains(w) ? "opened: " : "shown: ") + Label(w));
            }
            // Windows destroyed since the last look are not reported as closed.
            List<GameObject> closed = open.Where(w => w && !openNow.Contains(w)).ToList();
            foreach (GameObject w in closed)
            {
                sb.AppendLine((Kit.Windows.Contains(w) ? "closed: " : "hidden: ") + Label(w));
            }
            foreach (KeyValuePair<string, string> t in now)
            {
                if (!texts.TryGetValue(t.Key, out string was))
                {
                    sb.AppendLine("+ " + t.Key + ": " + Flat(t.Value));
                }
                else if (was != t.Value)
                {
                    sb.AppendLine("  " + t.Key + ": " + Flat(was) + " -> " + Flat(t.Value));
                }
            }
            // Texts that went with their window (or their scene) are not listed one by one.
            foreach (KeyValuePair<string, string> t in texts.Where(t => !now.ContainsKey(t.Key)))
            {
                GameObject go = before.TryGetValue(t.Key, out GameObject g) ? g : null;
                // go != null is the plain reference check and !go Unity's destroyed check. A text
                // whose object was destroyed, or that sat under a window just closed, is dropped
                // silently, as is every text on a scene change.
                if (newScene || (go != null && (!go || closed.Any(w => Under(go, w)))))
                {
                    continue;
                }
                sb.AppendLine("- " + t.Key + ": " + Flat(t.Value));
            }
            foreach (NotificationCard card in Live<NotificationCard>())
            {
                // Add is true only on first sight, so each card prints once for as long as it
                // lives.
                if (cards.Add(card) && card.button)
                {
                    sb.AppendLine("notification: " + Flat(card.info.text));
                }
            }
            // floated folds equal popup texts within one report; popUps keeps a popup object from
            // printing again in later reports.
            HashSet<string> floated = new HashSet<string>();
            foreach (Text t in Live<Text>())
            {
                if (t.GetComponentInParent<CreateTextPopUp>() != null && popUps.Add(t) && floated.Add(t.text))
                {
                    sb.AppendLine("popup: " + Flat(t.text));
                }
            }
            foreach (TouchPromptTarget prompt in Live<TouchPromptTarget>())
            {
                // Each prompt is judged once, on first sight: it prints only if its hand is live
                // and active then.
                if (prompts.Add(prompt) && PromptField.GetValue(prompt) is GameObject hand && hand && hand.activeInHierarchy)
                {
                    sb.AppendLine("hand points at: " + Label(prompt.gameObject));
                }
            }
            // The sets drop destroyed objects so they do not grow across scenes.
            texts = now;
            open = openNow;
            named.RemoveWhere(g => !g);
            cards.RemoveWhere(c => !c);
            popUps.RemoveWhere(t => !t);
            prompts.RemoveWhere(p => !p);
            Console.Write(sb.Length == 0 ? "(no change)" + Environment.NewLine : sb.ToString());
        }

        /// Every Text on screen, by its name, then the balances.
        public void Show()
        {
            NameNewObjects();
            // Discards the object map and leaves texts alone, so the next Report still compares
            // against the last report.
            Dictionary<string, string> now = ReadTexts(out _);
            foreach (KeyValuePair<string, string> t in now)
            {
                Console.WriteLine("  " + t.Key + ": " + Flat(t.Value));
            }
            string windows = string.Join(", ", Kit.Watched.Where(w => w && w.activeInHierarchy).Select(Label));
            Console.WriteLine("open: " + (windows.Length == 0 ? "(none)" : windows));
            Console.WriteLine(Balances());
            // What the phone would show later: the local notifications the game has scheduled.
            Console.WriteLine("scheduled: " + string.Join(", ", UTNotifications.Manager.Instance.Scheduled.Select(n =>
                n.title + " (" + NumberDisplay.GetTimeFormat((float)(n.dueTime - DateTime.Now).TotalSeconds, true) + ")").DefaultIfEmpty("(none)")));
        }

        /// The buttons that take a click now and the objects that take a tap.
        public void List()
        {
            NameNewObjects();
            // Only components on the object itself count, not on its children.
            IEnumerable<GameObject> shown = EngineHost.AllObjects().Where(g => g.activeInHierarchy);
            Console.WriteLine("clickable: " + string.Join(", ", shown.Where(g => g.GetComponent<Button>() is Button b && b.enabled && b.interactable && !Kit.Covered(b)).Select(Label)));
            Console.WriteLine("tappable: " + string.Join(", ", shown.Where(g => g.GetComponent<Collider2D>() is Collider2D c && c.enabled).Select(Label)));
        }

        public static string Balances()
        {
            GameManager gm = GameManager.Instance;
            if (EngineHost.CurrentScene != 1 || gm == null)
            {
                return "(no game loaded)";
            }
            object ui = gm.GetUserInterface();
            // The level is a private field of the user interface object, read by reflection.
            object level = ui.GetType().GetField("currentLevel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
            return "coins " + gm.Coins + ", buttons " + gm.Buttons
                + ", wool " + gm.Wool + "/" + gm.MaxWool + ", fine wool " + gm.FineWool + "/" + gm.MaxFineWool
                + ", super fine wool " + gm.SuperFineWool + "/" + gm.MaxSuperFineWool + ", silk " + gm.Silk + "/" + gm.MaxSilkWool
                + ", xp level " + level + " (xp " + gm.Xp + ")";
        }

        /// An object by its printed name, its own name or the end of its path; active ones first.
        public GameObject Find(string name)
        {
            NameNewObjects();
            // Templates under the prefab holder are never matched.
            List<GameObject> all = EngineHost.AllObjects().Where(g => !UnderPrefabs(g)).ToList();
            Func<GameObject, bool>[] tests =
            {
                g => string.Equals(Label(g), name, StringComparison.OrdinalIgnoreCase),
                g => string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase),
                g => Path(g).EndsWith("/" + name, StringComparison.OrdinalIgnoreCase),
            };
            foreach (Func<GameObject, bool> test in tests)
            {
                // Tests run in order: printed name, own name, path end. Within each, an active
                // match wins over an inactive one.
                GameObject hit = all.FirstOrDefault(g => g.activeInHierarchy && test(g)) ?? all.FirstOrDefault(test);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        /// The first component of type T on the object or below it, preferring active objects.
        public static T InTree<T>(GameObject go) where T : Component
        {
            List<T> found = new List<T>();
            Walk(go.transform, found);
            // The object itself is searched first, then depth first; inactive children are
            // included.
            return found.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
        }

        static void Walk<T>(Transform t, List<T> found) where T : Component
        {
            T c = t.GetComponent<T>();
            if (c != null)
            {
                found.Add(c);
            }
            foreach (Transform child in t)
            {
                Walk(child, found);
            }
        }

        /// <summary>
        /// True also when go is root itself.
        /// </summary>
        static bool Under(GameObject go, GameObject root)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject == root)
                {
                    return true;
                }
            }
            return false;
        }

        Dictionary<string, string> ReadTexts(out Dictionary<string, GameObject> objects)
        {
            Dictionary<string, string> now = new Dictionary<string, string>();
            objects = new Dictionary<string, GameObject>();
            foreach (Text t in Live<Text>())
            {
                // Notification and popup texts are left out here because Report prints them on
                // their own lines.
                if (!t.enabled || !t.gameObject.activeInHierarchy || t.GetComponentInParent<NotificationCard>() != null || t.GetComponentInParent<CreateTextPopUp>() != null)
                {
                    continue;
                }
                string key = Label(t.gameObject);
                // Two Texts labelled "Price" become "Price" and "Price#2", in scene order.
                for (int i = 2; now.ContainsKey(key); i++)
                {
                    key = Label(t.gameObject) + "#" + i;
                }
                now[key] = t.text ?? "";
                objects[key] = t.gameObject;
            }
            foreach (KeyValuePair<string, Func<string>> line in Kit.StatusLines)
            {
                string value = line.Value();
                if (value != null)
                {
                    // Status lines are keyed in brackets; a null value leaves the line out.
                    now["[" + line.Key + "]"] = value;
                }
            }
            return now;
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (UnderPrefabs(go))
                {
                    continue;
                }
                foreach (T c in go.GetComponents<T>())
                {
                    yield return c;
                }
            }
        }

        /// Gives readable names to what the game made from prefabs, and works out the printed names.
        void NameNewObjects()
        {
            HashSet<string> prefabNames = new HashSet<string>(Kit.Prefabs.Select(p => p.name));
            foreach (GameObject go in EngineHost.AllObjects())
            {
                // Add is false for objects seen before; objects under the prefab holder are marked
                // but never renamed.
                if (!named.Add(go) || UnderPrefabs(go))
                {
                    continue;
                }
                string baseName = go.name.Replace("(Clone)", "").Trim();
                // Objects not made from a known prefab, and the templates themselves, only lose
                // "(Clone)".
                if (!prefabNames.Contains(baseName) || Kit.Prefabs.Contains(go))
                {
                    go.name = baseName;
                    continue;
                }
                DesignUI designUi = go.GetComponent<DesignUI>();
                if (designUi != null)
                {
                    go.name = ((Design)typeof(DesignUI).GetField("design", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(designUi)).Id;
                    continue;
                }
                if (go.GetComponent<NotificationCard>() != null)
                {
                    go.name = "Notification" + (++notes);
                    continue;
                }
                Text label = null;
                foreach (Transform child in go.transform)
                {
                    label = child.GetComponent<Text>();
                    if (label != null)
                    {
                        break;
                    }
                }
                // A child Text "Buy 10!" gives tag "Buy10", so a ShopItem clone becomes
                // "ShopItemBuy10"; without a Text the third such clone is "ShopItem3".
                string tag = label == null ? "" : new string(label.text.Where(char.IsLetterOrDigit).Take(20).ToArray());
                cloneCount[baseName] = cloneCount.TryGetValue(baseName, out int n) ? n + 1 : 1;
                go.name = baseName + (tag.Length > 0 ? tag : cloneCount[baseName].ToString());
                // Among siblings a taken name gets 2, 3 and so on appended: a second
                // "ShopItemBuy10" becomes "ShopItemBuy102". Root objects are not checked.
                if (go.transform.parent != null)
                {
                    int k = 2;
                    string unique = go.name;
                    while (Siblings(go).Any(s => s.name == unique))
                    {
                        unique = go.name + k++;
                    }
                    go.name = unique;
                }
            }
            // Labels are rebuilt every time because renames change paths.
            MakeLabels();
        }

        static IEnumerable<GameObject> Siblings(GameObject go)
        {
            foreach (Transform t in go.transform.parent)
            {
                if (t.gameObject != go)
                {
                    yield return t.gameObject;
                }
            }
        }

        /// Each object's printed name: the shortest end of its path that no other object shares.
        void MakeLabels()
        {
            List<GameObject> all = EngineHost.AllObjects().Where(g => !UnderPrefabs(g)).ToList();
            Dictionary<GameObject, List<string>> parts = new Dictionary<GameObject, List<string>>(ReferenceEqualityComparer.Instance);
            Dictionary<string, int> counts = new Dictionary<string, int>();
            foreach (GameObject g in all)
            {
                List<string> p = new List<string>();
                for (Transform t = g.transform; t != null; t = t.parent)
                {
                    p.Insert(0, t.gameObject.name);
                }
                parts[g] = p;
                // Counts every tail of every path, from the object's own name up to the full path.
                for (int k = 1; k <= p.Count; k++)
                {
                    string s = string.Join("/", p.Skip(p.Count - k));
                    counts[s] = counts.TryGetValue(s, out int c) ? c + 1 : 1;
                }
            }
            labels = new Dictionary<GameObject, string>(ReferenceEqualityComparer.Instance);
            foreach (GameObject g in all)
            {
                List<string> p = parts[g];
                string label = string.Join("/", p);
                // "Canvas/Shop/Buy" and "Canvas/Bank/Buy" share "Buy", so they print as "Shop/Buy"
                // and "Bank/Buy"; a full path shared by two objects is kept whole.
                for (int k = 1; k <= p.Count; k++)
                {
                    string s = string.Join("/", p.Skip(p.Count - k));
                    if (counts[s] == 1)
                    {
                        label = s;
                        break;
                    }
                }
                labels[g] = label;
            }
        }

        string Label(GameObject go)
        {
            // Objects without a label, such as those under the prefab holder, print by their own
            // name.
            return labels.TryGetValue(go, out string l) ? l : go.name;
        }

        static string Path(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                p = t.gameObject.name + "/" + p;
            }
            return p;
        }

        static bool UnderPrefabs(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject == Kit.PrefabHolder)
                {
                    return true;
                }
            }
            return false;
        }

        static string Flat(string s)
        {
            // Carriage returns are removed and newlines become " | ", so each value stays on one
            // output line; null prints as empty.
            return (s ?? "").Replace("\r", "").Replace("\n", " | ");
        }
    }
}
